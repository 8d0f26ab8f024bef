/*
 * PlayAnimation starts parList's particle systems, hides hideObject under isHide and switches
 * lights on. Update, after needPlayAnimationName completes a pass, plays idleAnimationName, shows
 * hideObject again and switches lights off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji06 : TargetBase {
	public static Taikonghangtianfeiji06 Instance;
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
		// This class never plays needPlayAnimationName itself, so the check only fires once the
		// animator enters that state some other way.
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
