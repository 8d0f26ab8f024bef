/*
 * Plays a one-shot reaction. PlayAnimation starts the named clip, the particles and the lights,
 * and can hide hideObject. Update returns the animator to idle and turns the lights off when the
 * clip ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class Daxiang02 : TargetBase {
    public static Daxiang02 Instance;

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

        // The clip having run through is not enough on its own: timer must also be above 30. With
        // timer at 30 or below, this branch never runs and the animator stays on the named clip.
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName) && timer > 30)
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
