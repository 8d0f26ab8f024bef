/*
 * PlayAnimation plays needPlayAnimationName, fires each ParticleSystem in parList, hides
 * hideObject if isHide is true and switches lights on. When stateInfo shows that state at
 * normalizedTime 1 or beyond, for example 4 seconds into a 4-second clip, Update goes back to idle
 * and switches lights off. Nothing here makes hideObject visible again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zhu : TargetBase
{
    public static Zhu Instance;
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
            if(lights)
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

        if(lights)
        {
            lights.SetActive(true);
        }
    }
}
