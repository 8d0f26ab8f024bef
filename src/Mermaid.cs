/*
 * Plays needPlayAnimationName and starts every particle system in parList. Update puts the
 * animator back to idle once that state has run one full pass. There is no hide or lights handling
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mermaid : TargetBase
{
    public static Mermaid Instance;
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
        // IsName ties the check to the played state, since idle's normalizedTime also climbs past
        // 1.
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        for (int i = 0; i < parList.Count; i++)
        {
            parList[i].Play();
        }
    }
}
