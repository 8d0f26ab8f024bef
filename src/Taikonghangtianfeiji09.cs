/*
 * On PlayAnimation, starts every particle system in parList, deactivates hideObject when isHide is
 * set and lights up. Update restores hideObject, disables lights and plays idleAnimationName after
 * the play state finishes a pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji09 : TargetBase {
	public static Taikonghangtianfeiji09 Instance;
	public List<ParticleSystem> parList;

	public override void Awake() {
		base.Awake ();
		Instance = this;
	}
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
			hideObject.SetActive(true);
            if (lights)
            {
                lights.SetActive(false);
            }
        }
	}
	public override void PlayAnimation ()
	{
		base.PlayAnimation ();
		// With an empty parList the loop body never runs and no particles start.
		for (int i = 0; i < parList.Count; i++)
		{
			parList[i].Play();
		}
		if (isHide)
		{
			hideObject.SetActive(false);
		}
        if (lights)
        {
            lights.SetActive(true);
        }
	}
	
}
