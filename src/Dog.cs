/*
 * PlayAnimation starts the named animator clip and every particle system in parList. Update
 * switches back to the idle clip once the state info shows that clip has played through, and
 * leaves the particles running.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dog : TargetBase {
    public static Dog Instance;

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

    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);
        for (int i = 0; i < parList.Count; i++)
        {
            parList[i].Play();
        }
    }
}
