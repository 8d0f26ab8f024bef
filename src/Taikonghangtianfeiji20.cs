/*
 * PlayAnimation enters needPlayAnimationName, starts each particle system in parList, hides
 * hideObject when isHide is set and enables lights. Update reverses these and plays
 * idleAnimationName after that state completes a pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji20 : TargetBase {
	public static Taikonghangtianfeiji20 Instance;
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
		// Starts the state whose normalizedTime Update compares against 1.
		animator.Play(needPlayAnimationName);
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
