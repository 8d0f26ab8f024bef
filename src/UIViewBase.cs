/*
 * Base for the screens. It records viewType as CurrentView, removes a leftover position tween on
 * open and supplies four slide animations. Each animation adds a fresh TweenPosition that moves
 * 405 units horizontally over UIViewManger.Instance.dur. When it finishes, it either closes the
 * screen through OnHideSelf or just removes the tween through OnOpenSelf. The two opening slides
 * call OnOpen before moving. The two closing slides do nothing on an inactive object. Subclasses
 * override OnOpen and OnClose to toggle activity and event subscriptions, and call these base
 * versions.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIViewBase : MonoBehaviour
{
    public UIViewType viewType;
    private UIViewType currentView;

    public UIViewType CurrentView
    {
        get
        {
            return currentView;
        }

        set
        {
            currentView = value;
        }
    }

    protected List<UIViewBase> beforeOpenView = new List<UIViewBase>();

    protected virtual void Awake()
    {
        // CurrentView starts as viewType here and is set again on each OnOpen.
        CurrentView = viewType;
    }
    protected virtual void Start()
    {

    }

    public virtual void OnClose()
    {

    }

    public virtual void OnOpen()
    {
        CurrentView = viewType;
        beforeOpenView.Add(this);
        // Only the first TweenPosition found is removed, and Destroy takes effect at the end of
        // the frame.
        if (gameObject.GetComponent<TweenPosition>())
        {
            Destroy(gameObject.GetComponent<TweenPosition>());
        }

    }
    public virtual void OnPlayForwardLeft()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // This slides out from the centre to x = -405, using a new component each time.
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.duration = UIViewManger.Instance.dur;
        tween.from = new Vector3(0, 0, 0);
        tween.to = new Vector3(-405, 0, 0);
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.PlayForward();

        // When the tween finishes, OnHideSelf removes it and calls OnClose.
        EventDelegate.Add(tween.onFinished, OnHideSelf);
    }

    public virtual void OnPlayForwardRight()
    {
        // OnOpen comes first because the subclasses activate the object there, and a tween does
        // not advance on an inactive object.
        OnOpen();
        Debug.Log(gameObject.GetComponent<TweenPosition>());
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.duration = UIViewManger.Instance.dur;
        // The screen enters from x = 405 and stops at the centre.
        tween.from = new Vector3(405, 0, 0);
        tween.to = new Vector3(0, 0, 0);
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.PlayForward();

        EventDelegate.Add(tween.onFinished, OnOpenSelf);

    }

    public virtual void OnPlayReverseLeft()
    {
        Debug.Log(gameObject.GetComponent<TweenPosition>());

        OnOpen();
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.duration = UIViewManger.Instance.dur;
        // The screen enters from x = -405 and stops at the centre.
        tween.from = new Vector3(-405, 0, 0);
        tween.to = new Vector3(0, 0, 0);
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.PlayForward();

        EventDelegate.Add(tween.onFinished, OnOpenSelf);

    }

    public virtual void OnPlayReverseRight()
    {
        // A hidden screen gets no tween, so OnClose is not reached through OnHideSelf again.
        if (!gameObject.activeSelf)
        {
            return;
        }
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.duration = UIViewManger.Instance.dur;
        tween.from = new Vector3(0, 0, 0);
        tween.to = new Vector3(405, 0, 0);
        tween.onFinished.Clear();
        tween.enabled = true;
        tween.PlayForward();

        EventDelegate.Add(tween.onFinished, OnHideSelf);


    }

    public virtual void OnHideSelf()
    {
        // This removes the finished tween and then closes the screen; in the subclasses, OnClose
        // also deactivates it.
        Destroy(gameObject.GetComponent<TweenPosition>());
        OnClose();
        if (gameObject.GetComponent<TweenPosition>())
        {
            Destroy(gameObject.GetComponent<TweenPosition>());
        }
    }

    public virtual void OnOpenSelf()
    {
        // The screen stays open at the centre; only the finished tween is removed.
        Destroy(gameObject.GetComponent<TweenPosition>());
        if (gameObject.GetComponent<TweenPosition>())
        {
            Destroy(gameObject.GetComponent<TweenPosition>());
        }
    }

    protected virtual void OnEnable()
    {

    }

    public virtual void OnRefresh()
    {
      
    }

    protected virtual void OnDestory()
    {

    }

}
