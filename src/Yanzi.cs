/*
 * Shows a timed animation that hides hideObject while it runs. On every call, PlayAnimation turns
 * lights on and, with isHide, hides hideObject, but it plays needPlayAnimationName and starts the
 * countdown only with isTimer. When time, cut by deltaTime each frame, reaches zero, Update plays
 * idle, turns lights off, re-shows hideObject and resets time to timer.
 */
using UnityEngine;
public class Yanzi : TargetBase
{
    public static Yanzi Instance;
    public override void Awake() 
    {
        base.Awake();
        Instance = this;
    }

    public override void Start()
    {
        base.Start();
    }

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
                if (lights)
                {
                    lights.SetActive(false);
                }
                if (isHide)
                {
                    hideObject.SetActive(true);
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
        if (isHide)
        {
            hideObject.SetActive(false);
        }
    }
}
