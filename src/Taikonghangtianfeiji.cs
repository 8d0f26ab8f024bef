/*
 * On PlayAnimation, plays every particle system in parList, hides hideObject when isHide is set
 * and turns lights on. Update undoes both and switches to idleAnimationName once the
 * needPlayAnimationName state reaches normalizedTime 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji : TargetBase {
	public static Taikonghangtianfeiji Instance;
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
			// Runs whether or not isHide is set, so hideObject must be assigned.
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
