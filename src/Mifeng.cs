/*
 * PlayAnimation starts this target's clip, particles, hiding and lights together. Once
 * needPlayAnimationName has completed one pass, Update plays idle and reverses the visual changes.
 * It shows hideObject only when isHide is set and turns lights off only when lights is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蜜蜂类
/// </summary>
public class Mifeng : TargetBase
{
    public static Mifeng Instance;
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
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (isHide)
            {
                hideObject.SetActive(true);
            }
            // if (lights) uses Unity's object truth test, so an unassigned or destroyed lights
            // object is skipped.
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
        for (int i = 0; i < parList.Count; i++)
        {
            parList[i].Play();
        }
        if (isHide)
        {
            hideObject.SetActive(false);
        }
        if (lights)
        {
            lights.SetActive(true);
        }
    }
}
