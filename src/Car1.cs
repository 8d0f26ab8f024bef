/*
 * Plays a clip with lights and optional rotators on trigger, then watches the base-refreshed
 * animator state so everything reverts to idle when that clip finishes.
 */
using UnityEngine;
using LitJson;

public class Car1 : TargetBase
{
    public static Car1 Instance;
    // Use this for initialization


    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }
	public override void Start ()
    {
        base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        base.Update();
        // normalizedTime reaches 1.0 after one full pass of the clip; the name check stops this
        // from firing again once idle is playing.
        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);
            if (lights!=null)
            {
                lights.SetActive(false);
            }
            for (int i = 0; i < roateList.Count; i++)
            {
                roateList[i].enabled = false;
            }
        }
    }
    public override void PlayAnimation()
    {
        base.PlayAnimation();
        animator.Play(needPlayAnimationName);

        Debug.Log(needPlayAnimationName);
        if (lights!=null)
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
