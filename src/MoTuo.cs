/*
 * Ends play with a countdown. PlayAnimation always starts needPlayAnimationName and turns lights
 * on, but only arms the countdown when isTimer is set. Update counts time down by frame time. At
 * zero, it returns to idle, reloads time from timer, clears isPlay and turns lights off.
 */
using UnityEngine;

/// <summary>
/// 磨豆浆机摩托类
/// </summary>
public class MoTuo : TargetBase
{
    public static MoTuo Instance;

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
