/*
 * Plays a clip with lights on when triggered; with the countdown enabled it goes back to idle
 * after the set time rather than at the clip's end.
 */
using UnityEngine;
using LitJson;

public class Chuan03 : TargetBase
{
    // Use this for initialization
    public static Chuan03 Instance;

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
            // With time 3 and 60 fps, about 180 frames pass before idle is restored; time is then
            // reset from timer for the next trigger.
            if (time<=0)
            {
                animator.Play(idleAnimationName);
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
        if (lights != null)
        {
            lights.SetActive(true);
        }
    }
}
