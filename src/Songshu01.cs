/*
 * PlayAnimation, when isTimer is set, starts needPlayAnimationName and sets isPlay. Update then
 * subtracts Time.deltaTime from time, and at zero or below returns to idleAnimationName, turns
 * lights off and refills time from timer.
 */
using UnityEngine;

public class Songshu01 : TargetBase
{
	public static Songshu01 Instance;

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
