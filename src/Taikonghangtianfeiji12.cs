/*
 * PlayAnimation plays needPlayAnimationName, starts parList's particles, hides hideObject when
 * isHide is set and turns lights on. Update goes back to idleAnimationName, reshows hideObject
 * under the same flag and disables lights when the play state completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji12 : TargetBase {
	public static Taikonghangtianfeiji12 Instance;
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
			// Reactivates only when isHide is set, the same condition under which PlayAnimation
			// deactivated it.
			if (isHide)
			{
				hideObject.SetActive(true);
			}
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
