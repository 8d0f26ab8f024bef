using UnityEngine;

public class TestTween : MonoBehaviour {

    public TweenAlpha t1;
    public TweenPosition t2; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        // Enabling the tweens starts them from their current state; a second press does not reset
        // a finished tween.
        if (GUI.Button(new Rect(0,0,100,30),"play"))
        {
            t1.enabled = true;
            t2.enabled = true;
        }
    }
}
