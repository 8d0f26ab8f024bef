/*
 * With isTimer set, PlayAnimation plays the named clip and sets isPlay. Update then subtracts
 * Time.deltaTime from time each frame; at zero or below it clears isPlay, plays the idle clip and
 * reloads time from timer for the next play.
 */
using UnityEngine;

public class Haibao : TargetBase {
    public static Haibao Instance;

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
    }
}
