/*
 * Starts rotation and the lights on PlayAnimation and, when isTimer is set, stops them after a
 * countdown. Update subtracts Time.deltaTime from time each frame; at zero or below it returns the
 * animator to idle, turns the lights off and disables every roateList entry.
 */
using UnityEngine;

public class Fengche01 : TargetBase {
    public static Fengche01 Instance;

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

                // time is reloaded from timer, so a timer of 4 gives about four seconds before the
                // stop on each later play.
                time = timer;

                isPlay = false;

                if (lights != null)
                {
                    lights.SetActive(false);
                }

                for (int i = 0; i < roateList.Count; i++)
                {
                    roateList[i].enabled = false;
                }
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();

        if (isTimer)
        {
            isPlay = true;
        }

        if (lights != null)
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
