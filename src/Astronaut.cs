/*
 * Triggered by PlayAnimation, it plays a clip and lights up; with the countdown enabled, Update
 * returns it to idle and turns the lights off when time runs out.
 */
using UnityEngine;

public class Astronaut : TargetBase
{

    public static Astronaut Instance;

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
            time -= Time.deltaTime;
            if (time <= 0)
            {
                animator.Play(idleAnimationName);
                // Restoring time from timer, captured in the base Start, lets the next trigger
                // count down the full span again.
                time = timer;
                isPlay = false;
                if (lights!=null)
                {
                    lights.SetActive(false);
                }
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        if (isTimer)
        {
            isPlay = true;
        }
        if (lights!=null)
        {
            lights.SetActive(true);
        }
    }
}
