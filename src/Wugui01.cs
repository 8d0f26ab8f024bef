/*
 * PlayAnimation, when isTimer is set, starts needPlayAnimationName and sets isPlay. Update then
 * counts time down by Time.deltaTime, and at zero or below returns to idleAnimationName, turns
 * lights off and refills time from timer.
 */
using UnityEngine;

public class Wugui01 : TargetBase
{
	public static Wugui01 Instance;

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
