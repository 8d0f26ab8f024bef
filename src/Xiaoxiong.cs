/*
 * Starts needPlayAnimationName and turns lights on with each PlayAnimation call, and counts down
 * to a return to idle only if isTimer is set; without it, this class keeps the lights on. Update
 * takes deltaTime off time and, once time is at or below zero, plays idle, turns lights off and
 * resets time to timer.
 */
using UnityEngine;
/// <summary>
/// 跳跳动物
/// </summary>
public class Xiaoxiong : TargetBase
{
    public static Xiaoxiong Instance;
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
    /// 执行动画方法
    /// </summary>
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        if (isTimer) { isPlay = true; }
        if (lights != null)
        {
            lights.SetActive(true);
        }
    }

}
