/*
 * Plays a one-shot reaction. PlayAnimation starts the named animator clip, every particle system
 * in parList and the lights, and can hide hideObject. Update then sends the animator back to the
 * idle clip and turns the lights off once that clip has run through.
 */
using System.Collections.Generic;
using UnityEngine;

public class Daxiang : TargetBase {
    public static Daxiang Instance;

    public List<ParticleSystem> parList;

    public override void Awake ()
    {
        base.Awake ();

        Instance = this;
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start ();
    }
	
    // Update is called once per frame
    public override void Update ()
    {
        base.Update ();

        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);

            if (lights != null)
            {
                lights.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        // parList must be assigned, because its Count is read here; an empty list simply plays no
        // particles.
        for (int i = 0; i < parList.Count; i++)
        {
            parList[i].Play();
        }
        if (isHide)
        {
            hideObject.SetActive(false);
        }

        if (lights != null)
        {
            lights.SetActive(true);
        }
    }
}
