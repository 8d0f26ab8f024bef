/*
 * PlayAnimation enters needPlayAnimationName, enables every component in roateList, plays
 * parList's particles, hides hideObject under isHide and turns lights on. Update reverses all of
 * these when the play state reaches normalizedTime 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Xiaoche : TargetBase {
	public static Xiaoche Instance;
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
			// Reshown only when isHide is set, matching the condition used when it was hidden.
			if (isHide)
			{
				hideObject.SetActive(true);
			}
            if (lights)
            {
                lights.SetActive(false);
            }
            // Unlike the hide step, this runs without a flag, so roateList must be assigned; it
            // mirrors the unconditional enabling in PlayAnimation.
            for (int i = 0; i < roateList.Count; i++)
			{
				roateList[i].enabled = false;
			}
		}
	}
	public override void PlayAnimation ()
	{
		base.PlayAnimation ();
		animator.Play(needPlayAnimationName);
		for (int i = 0; i < roateList.Count; i++)
		{
			roateList[i].enabled = true;
		}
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
