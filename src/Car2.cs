/*
 * Scrolls a ground material sideways while a countdown runs instead of playing a clip; lights and
 * optional rotators switch on at the trigger and off when time runs out.
 */
using UnityEngine;

public class Car2 : TargetBase {

    public static Car2 Instance;
    public Material jingche_ground;

    /// <summary>
    /// Not reset when playback stops, so each run continues scrolling from where the last ended.
    /// </summary>
    private float offest_x =0;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
	public override void Start ()
    {
        base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        base.Update();
        if (isPlay)
        {
            // The step is per frame, not scaled by deltaTime, so scroll speed follows frame rate:
            // 60 frames move the offset by -0.6.
            offest_x -= 0.01f;
            jingche_ground.mainTextureOffset = new Vector2(offest_x, 0);

            time -= Time.deltaTime;

            if (time <= 0)
            {
                isPlay = false;
                if (lights!=null)
                {
                    lights.SetActive(false);
                }
                for (int i = 0; i < roateList.Count; i++)
                {
                    roateList[i].enabled = false;
                }
                time = timer;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();

        if (isTimer)
        {
            isPlay = true;
        }
        if (lights!=null)
        {
            lights.SetActive(true);
        }
        if (isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }
}
