/*
 * PlayAnimation plays each ParticleSystem in parList, hides hideObject under isHide and enables
 * lights. Update switches to idleAnimationName, reshows hideObject and turns lights off when
 * needPlayAnimationName has completed a pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji11 : TargetBase {
	/// <summary>
	/// Reassigned by each Awake, so only the most recently awakened instance is reachable here.
	/// </summary>
	public static Taikonghangtianfeiji11 Instance;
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
