/*
 * PlayAnimation starts the named clip, the particles in parList and the lights, and hides
 * hideObject when isHide is set. Once that clip has played through, Update plays idle, shows
 * hideObject and turns the lights off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Haitun02 : TargetBase {
    public static Haitun02 Instance;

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

            // This is not gated by isHide, so hideObject must be assigned on every instance.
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
