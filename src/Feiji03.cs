/*
 * PlayAnimation starts every particle system in parList and the lights, and hides hideObject if
 * isHide is set. It plays no clip here. Update, after the named state completes one pass, switches
 * to idle, reactivates hideObject and switches the lights off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Feiji03 : TargetBase {
    public static Feiji03 Instance;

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

            // Unlike the hide, this reactivation ignores isHide, so hideObject must always be
            // assigned.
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
    }
}
