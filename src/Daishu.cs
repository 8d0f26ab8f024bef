/*
 * Plays a clip together with a set of particle systems when triggered, optionally hides one
 * object, and returns to idle with lights off once the clip has played through.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Daishu : TargetBase
{
    // Use this for initialization
    public static Daishu Instance;

    public  List<ParticleSystem> parList;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
	public override void Start ()
    {
        base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        base.Update();
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (lights)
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
            // Nothing here reactivates hideObject, so it stays hidden after the clip ends; it must
            // be assigned whenever isHide is set.
            hideObject.SetActive(false);
        }
        if (lights)
        {
            lights.SetActive(true);
        }
    }
}
