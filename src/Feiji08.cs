/*
 * PlayAnimation enables every entry of roateList, plays every particle system in parList, turns
 * the lights on and can hide hideObject. Once the named clip has run through, Update returns to
 * idle, re-shows hideObject if isHide is set, turns the lights off and disables roateList again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Feiji08 : TargetBase {
    public static Feiji08 Instance;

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
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();

        // roateList is enabled here without an isRoate check, which matches the unconditional
        // disable in Update. Both lists must be assigned.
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
