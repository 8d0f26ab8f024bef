/*
 * Starts parList's particle systems, hides hideObject under isHide and turns lights on in
 * PlayAnimation. Update plays idleAnimationName, restores hideObject and turns lights off after
 * needPlayAnimationName completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji18 : TargetBase {
	public static Taikonghangtianfeiji18 Instance;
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
		// normalizedTime 1.0 marks the end of one pass; a value such as 1.2 also passes the test.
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
