/*
 * Runs this target's play reaction. PlayAnimation fires its particle systems, hides hideObject
 * when isHide is set, turns lights on, and enables roateList when isRoate is set. Update returns
 * the animator to idle once the needPlayAnimationName state has played through once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卡车类
/// </summary>
public class Kache1 : TargetBase
{
    public static Kache1 Instance;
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
        // normalizedTime reaches 1 when one full pass of the state is done; for example, after 2 s
        // of a 2 s clip.
        if (stateInfo.normalizedTime >= 1f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            hideObject.SetActive(true);
            if (lights)
            {
                lights.SetActive(false);
            }
        }
    }

    /// <summary>
    /// No animator state is started here, so the reset in Update needs the animator to already be
    /// in needPlayAnimationName.
    /// </summary>
    public override void PlayAnimation()
    {
        base.PlayAnimation();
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
        if (isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }
}
