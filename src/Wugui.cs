/*
 * PlayAnimation enters needPlayAnimationName, starts parList's particles and enables lights.
 * Update switches to idleAnimationName and turns lights off once that state reaches normalizedTime
 * 1; no object is hidden or shown here.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wugui : TargetBase {
	public static Wugui Instance;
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
		// IsName restricts the reset to the play state, so idle playback never triggers it.
		if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
		{
			animator.Play(idleAnimationName);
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
        if (lights)
        {
            lights.SetActive(true);
        }
	}
	
}
