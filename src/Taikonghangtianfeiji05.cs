/*
 * PlayAnimation plays each ParticleSystem in parList, hides hideObject when isHide is set and
 * enables lights. Update returns to idleAnimationName, reactivates hideObject and disables lights
 * once the play state's normalizedTime reaches 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Taikonghangtianfeiji05 : TargetBase {
	/// <summary>
	/// Every Awake overwrites this, so with several instances it holds the last one awakened.
	/// </summary>
	public static Taikonghangtianfeiji05 Instance;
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
