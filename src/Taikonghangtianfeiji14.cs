/*
 * PlayAnimation starts parList's particles, hides hideObject under isHide, lights up and, when
 * isRoate is set, enables every component in roateList. Update, once needPlayAnimationName reaches
 * normalizedTime 1, plays idleAnimationName, reshows hideObject, turns lights off and disables
 * those components again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji14 : TargetBase {
	public static Taikonghangtianfeiji14 Instance;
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
            // Gated by the same isRoate flag as in PlayAnimation, so the components are only
            // switched off if they were switched on there.
            if (isRoate)
			{
				for (int i = 0; i < roateList.Count; i++)
				{
					roateList[i].enabled = false;
				}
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

		// Enables the components in roateList for the length of the play state; Update disables
		// them when it ends.
		if (isRoate)
		{
			for (int i = 0; i < roateList.Count; i++)
			{
				roateList[i].enabled = true;
			}
		}
	}
	
}
