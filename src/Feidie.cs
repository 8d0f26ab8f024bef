/*
 * PlayAnimation plays the named clip, all particle systems in parList and the lights, and hides
 * hideObject when isHide is set. Once the clip has run through, Update moves the animator to idle,
 * undoes the hide and switches the lights off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Feidie : TargetBase {
    public static Feidie Instance;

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

            // This uses the same isHide flag as the hide in PlayAnimation, so hideObject is only
            // touched when that option is on.
            if (isHide)
            {
                hideObject.SetActive(true);
            }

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
