/*
 * Enables rotation and particle effects, then waits for the animator state named
 * needPlayAnimationName to finish before undoing them. PlayAnimation enables every roateList
 * entry, plays each ParticleSystem in parList, hides hideObject when isHide is set and turns
 * lights on, without starting that state itself. Update, after base.Update, checks stateInfo: once
 * it is that state at normalizedTime 1 or more, it plays idle, re-shows hideObject, turns lights
 * off and disables the rotations.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zhishengji01 : TargetBase
{
    public static Zhishengji01 Instance;
    public List<ParticleSystem> parList;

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
        if (stateInfo.normalizedTime >= 1 && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (isHide)
            {
                hideObject.SetActive(true);
            }
            if (lights)
            {
                lights.SetActive(false);
            }
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = false;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        //执行旋转
        for (int i = 0; i < roateList.Count; i++)
        {
            roateList[i].enabled = true;
        }
        //执行动画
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
