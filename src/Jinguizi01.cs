/*
 * PlayAnimation plays the named clip, every particle system in parList and the lights, and hides
 * hideObject when isHide is set. Once the named state has completed one pass, Update switches the
 * animator to idle, re-shows hideObject and turns the lights off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Jinguizi01 : TargetBase {
    public static Jinguizi01 Instance;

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

            // This uses the same isHide check as PlayAnimation, so hideObject is only required
            // when hiding is enabled.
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
