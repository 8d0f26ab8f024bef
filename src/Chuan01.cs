/*
 * Plays a clip with lights on when triggered and, once that clip completes a full pass, switches
 * back to idle and turns the lights off.
 */
using UnityEngine;
using LitJson;

public class Chuan01 : TargetBase
{

    public static Chuan01 Instance;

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
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            // The implicit bool test on a Unity object is false when it is unassigned or
            // destroyed.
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
        if (lights!=null)
        {
            lights.SetActive(true);
        }
    }
}
