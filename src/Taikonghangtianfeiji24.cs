/*
 * PlayAnimation plays parList's particles, hides hideObject if isHide is set and enables lights.
 * Update returns to idleAnimationName, reactivates hideObject and turns lights off once
 * needPlayAnimationName reaches normalizedTime 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji24 : TargetBase {
	public static Taikonghangtianfeiji24 Instance;
	/// <summary>
	/// Each listed ParticleSystem is started on every PlayAnimation; an empty list starts none.
	/// </summary>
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
