/*
 * Starts parList's particles, optionally hides hideObject and enables lights on PlayAnimation.
 * Update restores hideObject, turns lights off and plays idleAnimationName after
 * needPlayAnimationName has run one full pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji04 : TargetBase {
	public static Taikonghangtianfeiji04 Instance;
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
		// An empty parList starts no particles but leaves the rest of the method unaffected.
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
