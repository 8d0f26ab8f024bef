/*
 * PlayAnimation switches to needPlayAnimationName, plays parList's particles, hides hideObject
 * under isHide and lights up. Update returns to idleAnimationName, reshows hideObject and turns
 * lights off once that state finishes a full pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji2 : TargetBase {
	public static Taikonghangtianfeiji2 Instance;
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
		// Enters the state that Update monitors for completion.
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
