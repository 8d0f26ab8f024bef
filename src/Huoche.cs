/*
 * Runs a full start-and-reset cycle. PlayAnimation starts the named clip, enables roateList, plays
 * parList, can hide hideObject and turns the lights on. When Update sees the clip has run through,
 * it plays idle and undoes each of those steps: it re-shows hideObject, darkens the lights,
 * disables roateList and stops the particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class Huoche : TargetBase {
    public static Huoche Instance;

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

        // Holds once per play, when the clip PlayAnimation started has run through.
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);

            if (isHide)
            {
                hideObject.SetActive(true);
            }

            if (lights != null)
            {
                lights.SetActive(false);
            }

            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = false;
            }
            for (int i = 0; i < parList.Count; i++)
            {
                // Stop with no arguments stops emitting, including on children, and lets particles
                // already alive finish their lifetime.
                parList[i].Stop();
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();
        animator.Play(needPlayAnimationName);

        // roateList is enabled without an isRoate check, like the disable in Update, so it must be
        // assigned.
        for (int i = 0; i < roateList.Count; i++)
        {
            roateList[i].enabled = true;
        }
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
