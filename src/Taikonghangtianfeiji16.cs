/*
 * PlayAnimation plays every ParticleSystem in parList, hides hideObject if isHide is set and
 * enables lights. Update returns to idleAnimationName, reactivates hideObject and switches lights
 * off when the play state completes its first pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji16 : TargetBase {
	public static Taikonghangtianfeiji16 Instance;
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
			// Reactivated regardless of isHide, so hideObject has to be assigned.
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
