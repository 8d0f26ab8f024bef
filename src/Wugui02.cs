/*
 * With isTimer set, PlayAnimation starts needPlayAnimationName and arms the countdown, and lights
 * go on. Update subtracts frame time from time and, at zero, goes back to idleAnimationName and
 * switches lights off.
 */
using UnityEngine;

public class Wugui02 : TargetBase
{
	public static Wugui02 Instance;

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
		if (isPlay)
		{
			time -= Time.deltaTime;
			// Uses <= so a frame that overshoots, say time 0.01 minus deltaTime 0.016, still ends
			// the cycle.
			if (time <= 0)
			{
				isPlay = false;
				animator.Play(idleAnimationName);
				if (lights)
				{
					lights.SetActive(false);
				}
				time = timer;
			}
		}
	}
	public override void PlayAnimation ()
	{
		base.PlayAnimation ();
		if (isTimer)
		{
			animator.Play(needPlayAnimationName);
			isPlay = true;
		}
		if (lights)
		{
			lights.SetActive(true);
		}
	}

}
