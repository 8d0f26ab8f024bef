/*
 * PlayAnimation plays parList's particles, hides hideObject if isHide is set and enables lights.
 * Update reverts everything and switches to idleAnimationName once needPlayAnimationName has
 * completed a full pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji08 : TargetBase {
	public static Taikonghangtianfeiji08 Instance;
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
		// A normalizedTime of 1.0 marks the end of the first pass; 2.3 would mean two passes and
		// 30 percent.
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
