/*
 * A timed target with rotating parts. PlayAnimation turns lights on, enables roateList when
 * isRoate is set, and arms the countdown when isTimer is set. Update counts time down by frame
 * time. At zero, it plays idle, reloads time from timer, clears isPlay, turns lights off and
 * disables every roateList component.
 */
using UnityEngine;

/// <summary>
/// 热气球类
/// </summary>
public class Reqiqiu01 : TargetBase
{
    public static Reqiqiu01 Instance;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    // Use this for initialization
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
                animator.Play(idleAnimationName);
                time = timer;
                isPlay = false;
                if (lights != null)
                {
                    lights.SetActive(false);
                }
                for (int i = 0; i < roateList.Count; i++)
                {
                    roateList[i].enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// No animator state is started here; the only animator call is the idle switch at the end of
    /// the countdown.
    /// </summary>
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        if (isTimer)
        {
            isPlay = true;
        }
        if (lights != null)
        {
            lights.SetActive(true);
        }
        if (isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }
}
