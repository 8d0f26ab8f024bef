/*
 * Each PlayAnimation call switches the animator between two clips. After needPlayAnimationName
 * finishes it plays possAnimationName, and after that finishes, or while in the idle state at any
 * time, it plays needPlayAnimationName. A call made during an unfinished clip changes nothing.
 */
using UnityEngine;

/// <summary>
/// 动画
/// </summary>
public class ZhiquAnim : TargetBase
{
    public static ZhiquAnim Instance;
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
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public override void PlayAnimation()

    {

        base.PlayAnimation();
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(possAnimationName);
        }
        else if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(possAnimationName) || stateInfo.IsName(idleAnimationName))
        {
            animator.Play(needPlayAnimationName);
        }

    }


}
