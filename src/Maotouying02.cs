/*
 * Uses a countdown to end play. PlayAnimation lights the target and, if isTimer is set, starts
 * needPlayAnimationName and sets isPlay. While isPlay holds, Update counts time down by frame
 * time.
 */
using UnityEngine;

/// <summary>
/// 白天猫头鹰类
/// </summary>
public class Maotouying02 : TargetBase
{
    public static Maotouying02 Instance;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    // Use this for initialization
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
            // For example, once time has been reloaded to a timer of 2, a play at 60 fps subtracts
            // about 0.0167 per frame and ends after roughly 120 frames.
            if (time <= 0)
            {
                isPlay = false;
                animator.Play(idleAnimationName);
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
