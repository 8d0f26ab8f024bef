/*
 * Runs a timed animation. PlayAnimation starts the named clip and the lights and, when isTimer is
 * set, arms a countdown. Update subtracts frame time from time; when time reaches zero it returns
 * to idle, switches the lights off and reloads time from timer.
 */
using UnityEngine;

public class Fangzi01 : TargetBase {
    public static Fangzi01 Instance;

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

                // Reloading time here means the next play counts down the full timer again instead
                // of starting near zero.
                time = timer;

                isPlay = false;

                if (lights != null)
                {
                    lights.SetActive(false);
                }
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();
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
