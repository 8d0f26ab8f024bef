/*
 * PlayAnimation starts parList's particle systems, hides hideObject when isHide is set and lights
 * up. Update goes back to idleAnimationName, restores hideObject and disables lights after
 * needPlayAnimationName completes a pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji23 : TargetBase {
	public static Taikonghangtianfeiji23 Instance;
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
		// The integer part of normalizedTime counts finished passes, so 1.0 is the first moment
		// the state has played through once.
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
