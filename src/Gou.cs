/*
 * PlayAnimation turns the lights on and, only if isTimer is set, plays the named clip and starts
 * the countdown. Update counts time down by Time.deltaTime; at zero it returns to idle, turns the
 * lights off and reloads time from timer.
 */
using UnityEngine;

public class Gou : TargetBase {
    public static Gou Instance;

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
                isPlay = false;
                animator.Play(idleAnimationName);
                // Unity's bool test on an Object is false both for null and for destroyed objects.
                if (lights)
                {
                    lights.SetActive(false);
                }
                time = timer;
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();

        if (isTimer)
        {
            animator.Play(needPlayAnimationName);
            isPlay = true;
        }

        if (lights)
        {
            lights.SetActive(true);
        }
    }
}
