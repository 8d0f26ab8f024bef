/*
 * PlayAnimation starts the named clip and turns the lights object on. After base.Update, Update
 * sends the animator back to idle and turns the lights off when the named state's normalized time
 * reaches 1.0, which marks one full pass.
 */
using UnityEngine;

public class Duck : TargetBase {
    public static Duck Instance;

    public override void Awake ()
    {
        base.Awake ();

        Instance = this;
    }

    // Use this for initialization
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

            if (lights != null)
            {
                lights.SetActive(false);
            }
        }
    }

    public override void PlayAnimation ()
    {
        base.PlayAnimation ();
        animator.Play(needPlayAnimationName);

        if (lights != null)
        {
            lights.SetActive(true);
        }
    }
}
