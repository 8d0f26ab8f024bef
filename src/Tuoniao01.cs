/*
 * When isTimer is set, PlayAnimation starts needPlayAnimationName and arms the countdown. Update
 * lowers time by Time.deltaTime and, at zero or below, plays idleAnimationName, turns lights off
 * and refills time from timer.
 */
using UnityEngine;

public class Tuoniao01 : TargetBase
{
	public static Tuoniao01 Instance;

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
			if (time <= 0)
			{
				isPlay = false;
				animator.Play(idleAnimationName);
				if (lights)
				{
					lights.SetActive(false);
				}
				// PlayAnimation does not reset time, so with timer 2, a repeat call 0.5 s in
				// leaves 1.5 s remaining.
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
