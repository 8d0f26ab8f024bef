/*
 * Plays needPlayAnimationName and turns lights on. Once that state has run one full pass, Update
 * returns to idle and turns lights off.
 */
using UnityEngine;

/// <summary>
/// 圣诞老人类
/// </summary>
public class SantaClaus3 : TargetBase
{
    public static SantaClaus3 Instance;
    // Use this for initialization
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
        // For example, with a 4 s clip this fires about 4 s after the play starts, when
        // normalizedTime reaches 1.
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (lights)
            {
                lights.SetActive(false);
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
