/*
 * PlayAnimation turns the lights on and, if isTimer is set, plays the named clip and sets isPlay.
 * Update counts time down by Time.deltaTime; at zero or below it clears isPlay, plays idle, turns
 * the lights off and reloads time from timer.
 */
using UnityEngine;

public class Hudie01 : TargetBase {
    public static Hudie01 Instance;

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
                if (lights != null)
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

        if (lights != null)
        {
            lights.SetActive(true);
        }
    }
}
