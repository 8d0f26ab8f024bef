/*
 * A countdown-driven target. PlayAnimation starts the named clip, turns the lights on and, with
 * isTimer, sets isPlay. Update then counts time down by Time.deltaTime; at zero or below it
 * restores idle, clears isPlay, reloads time from timer and turns the lights off.
 */
using UnityEngine;

public class Fangzi03 : TargetBase {
    public static Fangzi03 Instance;

    public override void Awake ()
    {
        base.Awake ();

        Instance = this;
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start ();
    }
	
    // Update is called once per frame
    public override void Update ()
    {
        base.Update ();

        if (isPlay)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                animator.Play(idleAnimationName);

                time = timer;

                isPlay = false;

                if (lights != null)
                {
                    lights.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public override void PlayAnimation ()
    {
        base.PlayAnimation ();
        animator.Play(needPlayAnimationName);

        // Without isTimer, isPlay stays false and nothing here returns the animator to idle.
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
