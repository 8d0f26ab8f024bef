/*
 * When isTimer is set, PlayAnimation starts needPlayAnimationName, sets isPlay and enables lights.
 * Update counts time down per frame, and at zero stops audio, returns to idleAnimationName,
 * disables lights and refills time from timer.
 */
using UnityEngine;

public class Tuzi01 : TargetBase
{
    public static Tuzi01 Instance;

    public override void Awake()
    {

        base.Awake();
        Instance = this;
    }
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (isPlay)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                isPlay = false;
                // Stops the inherited audio source at the same moment the animation returns to
                // idle.
                audio.Stop();
                animator.Play(idleAnimationName);
                if (lights)
                {
                    lights.SetActive(false);
                }
                time = timer;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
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
