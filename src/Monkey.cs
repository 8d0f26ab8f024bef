using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 合照
/// </summary>
public class Monkey : TargetBase
{
    public static Monkey Instance;
    public List<ParticleSystem> parList;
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
        // Returns to idle after one full pass of the clip (normalizedTime 1.0); IsName keeps the
        // idle loop from re-firing this.
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        // parList must be assigned; an empty list plays nothing.
        for (int i = 0; i < parList.Count; i++)
        {
            parList[i].Play();
        }
    }
}
