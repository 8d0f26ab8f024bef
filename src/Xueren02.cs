/*
 * Runs a timed effect of lights and rotation components; PlayAnimation starts no animator state of
 * its own. It turns lights on, arms the countdown when isTimer is set and enables each roateList
 * entry when isRoate is set. When time, reduced by deltaTime each frame, reaches zero, Update
 * plays idle, resets time to timer, turns lights off and disables every roateList entry, whatever
 * isRoate is.
 */
using UnityEngine;

public class Xueren02 : TargetBase
{
    public static Xueren02 Instance;
    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        if(isPlay)
        {
            time -= Time.deltaTime;
            if(time<=0)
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
    /// 执行动画方法
    /// </summary>
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        if (isTimer) { isPlay = true; }
        if (lights != null)
        {
            lights.SetActive(true);
        }
        if(isRoate)
        {
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = true;
            }
        }
    }


}
