/*
 * PlayAnimation enters needPlayAnimationName, starts parList's particles, hides hideObject when
 * isHide is set and enables lights. Update switches to idleAnimationName, reshows hideObject and
 * disables lights once that state reaches normalizedTime 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji17 : TargetBase {
	public static Taikonghangtianfeiji17 Instance;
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
		// Puts the animator in the state whose completion Update checks for.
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
