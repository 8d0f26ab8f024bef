/*
 * PlayAnimation starts parList's particles, deactivates hideObject if isHide is set and turns
 * lights on. Update switches to idleAnimationName, reactivates hideObject and disables lights once
 * needPlayAnimationName has completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji21 : TargetBase {
	public static Taikonghangtianfeiji21 Instance;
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
		// This class does not itself play needPlayAnimationName, so this only fires once the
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
