/*
 * Moves a child named Fly up, plays a clip, then moves it back down. PlayAnimation attaches a
 * TweenPosition from zero to 0.23 on y, whose finish handler UpOver starts the named clip. When
 * Update sees that clip has run through, it plays idle and attaches a reverse tween, whose handler
 * DownOver removes it.
 */
using UnityEngine;

public class Fly : TargetBase {
    public static Fly Instance;

    TweenPosition tweenPos;
    Transform tweenTrans;

    public override void Awake ()
    {
        base.Awake ();

        Instance = this;
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start ();
        // transform.Find returns null when no child named Fly exists, and the AddComponent calls
        // on tweenTrans would then fail.
        tweenTrans = transform.Find("Fly");
    }
	
    // Update is called once per frame
    public override void Update ()
    {
        base.Update ();

        if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName(needPlayAnimationName))
        {
            animator.Play(idleAnimationName);

            tweenPos = tweenTrans.gameObject.AddComponent<TweenPosition>();
            tweenPos.from = new Vector3(0, 0.2300f, 0);
            tweenPos.to = Vector3.zero;
            tweenPos.PlayForward();
            EventDelegate.Add(tweenPos.onFinished, DownOver);
        }
    }

    public override void PlayAnimation()
    {
        base.PlayAnimation();

        Debug.Log("aaaaaaaaa");

        tweenPos = tweenTrans.gameObject.AddComponent<TweenPosition>();
        tweenPos.from = Vector3.zero;
        tweenPos.to = new Vector3(0, 0.2300f, 0);
        tweenPos.PlayForward();
        EventDelegate.Add(tweenPos.onFinished, UpOver);
    }

    private void UpOver()
    {
        animator.Play(needPlayAnimationName);
        Destroy(tweenTrans.GetComponent<TweenPosition>());
    }

    private void DownOver()
    {
        Destroy(tweenTrans.GetComponent<TweenPosition>());
    }
}
