/*
 * PlayAnimation plays the named animator clip and starts each particle system in parList. Update
 * swaps to the idle clip when the named state shows a normalized time of 1.0 or more, and leaves
 * the particles alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hema : TargetBase {
    public static Hema Instance;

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
    }
}
