/*
 * PlayAnimation starts parList's particles, deactivates hideObject if isHide is set and enables
 * lights. Update reverts to idleAnimationName, reshows hideObject and turns lights off when the
 * play state completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji03 : TargetBase {
	public static Taikonghangtianfeiji03 Instance;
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
		// normalizedTime counts whole passes of the state, so 1.4 means one pass plus 40 percent;
		// IsName keeps other states from triggering the reset.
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
