using UnityEngine;

/// <summary>
/// 鹿类
/// </summary>
public class Lu3 : TargetBase
{
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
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
        // Returns to idle after one full pass of the clip (normalizedTime 1.0); IsName keeps the
        // looping idle state, whose time also passes 1, from retriggering.
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
    }
}
