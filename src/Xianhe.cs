/*
 * PlayAnimation enters needPlayAnimationName, plays parList's particles, hides hideObject if
 * isHide is set and turns lights on. Update returns to idleAnimationName and turns lights off when
 * that state completes, without touching hideObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Xianhe : TargetBase {
	public static Xianhe Instance;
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
            if (lights)
            {
                lights.SetActive(false);
            }
        }
	}
	public override void PlayAnimation ()
	{
		base.PlayAnimation ();
		animator.Play(needPlayAnimationName);
		for (int i = 0; i < parList.Count; i++)
		{
			parList[i].Play();
		}
		// Nothing in this class reactivates hideObject afterwards.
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
