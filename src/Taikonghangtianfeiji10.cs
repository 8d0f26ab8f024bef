/*
 * PlayAnimation switches the animator to needPlayAnimationName, starts parList's particles, hides
 * hideObject if isHide is set and turns lights on. Update reverses these and plays
 * idleAnimationName once that state reaches normalizedTime 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji10 : TargetBase {
	public static Taikonghangtianfeiji10 Instance;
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
		// Enters the state that Update watches for completion.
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
