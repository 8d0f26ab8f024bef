/*
 * PlayAnimation plays the particles in parList, turns the lights on, hides hideObject if isHide is
 * set and enables roateList if isRoate is set. When the named state has run through, Update plays
 * idle, shows hideObject and darkens the lights.
 */
using System.Collections.Generic;
using UnityEngine;

public class Feiji06 : TargetBase {
    public static Feiji06 Instance;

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

            // This reactivation is not gated by isHide, so hideObject must be assigned.
            hideObject.SetActive(true);

            if (lights != null)
            {
                lights.SetActive(false);
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();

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

        // Nothing in this class disables these entries again, so once enabled they stay enabled
        // after the clip ends.
        if (isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }
}
