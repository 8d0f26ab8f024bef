/*
 * Runs a timed play cycle: when isTimer is set, PlayAnimation starts needPlayAnimationName, sets
 * isPlay and turns lights on. Update then counts time down each frame, and at zero goes back to
 * idleAnimationName, turns lights off and refills time from timer.
 */
using UnityEngine;

public class Shizi01 : TargetBase
{

    public static Shizi01 Instance;

    public override void Awake()
    {

        base.Awake();
        Instance = this;
    }
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (isPlay)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                isPlay = false;
                animator.Play(idleAnimationName);
                // Unity's object truth test skips this when lights is unassigned or destroyed.
                if (lights)
                {
                    lights.SetActive(false);
                }
                time = timer;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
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
