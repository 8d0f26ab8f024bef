/*
 * Runs a clip with lights on at each trigger and reverts to idle with lights off once the animator
 * reports the clip finished.
 */
using UnityEngine;
using LitJson;

public class Chuan02 : TargetBase
{

    public static Chuan02 Instance;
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
        // stateInfo is refreshed by base.Update just above, so this reads the current frame's
        // state of layer 0.
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (lights)
            {
                lights.SetActive(false);
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        if (lights != null)
        {
            lights.SetActive(true);
        }
    }
}
