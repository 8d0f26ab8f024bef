/*
 * Shows NGUI popup panels from static calls: timed error notices with or without an icon,
 * OK/Cancel tips, upload and download progress bars, and a loading panel. Each panel is loaded
 * from Resources on first use, parented under uiParent, kept in a static field and only
 * reactivated afterwards. uiParent is set in Start, so the component must have started before any
 * Show call. Error notices chain two TweenAlpha components through their onFinished callbacks, and
 * both action tip variants share one Action slot that OK runs.
 */
using UnityEngine;
using System;

public class UILoadingError : MonoBehaviour
{
    //加载提示
    static Transform uiParent;
    //错误提示
    static GameObject error;
    /// <summary>
    /// Holds the newest fade of whichever error panel was shown last; both ShowError overloads and
    /// their callbacks overwrite it.
    /// </summary>
    static TweenAlpha errorTween;

    //问题提示
    static GameObject tip;
    static GameObject tipIcon;
    static TweenPosition errorTweenPos;
    // 选择提示自己的渐显和位移，不与错误提示共用
    static TweenAlpha tipTween;
    static TweenPosition tipTweenPos;

    static GameObject ErrorIcon;
    //提示
    static UIButton btnOk;
    static UIButton btnCancel;
    /// <summary>
    /// One callback slot shared by both action tip panels; a later ShowTip with an action replaces
    /// it, and a null action leaves it as it was.
    /// </summary>
    static Action Action;
    //UpLoading
    static GameObject UpLoadingTip;
    //DownLoading
    static GameObject DownLoading;
    static UISlider DownLoadingSlider;
    //Loading
    static GameObject Loading;

    void Start()
    {
        // Until this runs uiParent is null, and SetParent(null) would put a new panel at the scene
        // root.
        uiParent = transform;
    }

    void Update()
    {
    }


    /// <summary>
    /// 错误提示
    /// </summary>
    /// <param name="mError">提示文字</param>
    public static void ShowError(string mError)
    {
        if (error == null)
        {
            // The first call builds the panel from the prefab and resets its local transform;
            // later calls only reactivate the same object.
            GameObject go = Resources.Load<GameObject>("UI/UIError");
            error = GameObject.Instantiate(go);
            error.transform.SetParent(uiParent);
            error.transform.localPosition = Vector3.zero;
            error.transform.localEulerAngles = Vector3.zero;
            error.transform.localScale = Vector3.one;
        }
        else
        {
            error.SetActive(true);
        }

        // The prefab must have a Sprite/LblError child with a UILabel; Find returns null otherwise
        // and GetComponent then throws.
        UILabel ErrorLabel = error.transform.Find("Sprite/LblError").GetComponent<UILabel>();
        ErrorLabel.text = mError;

        // The fade of a notice still showing is dropped, so only the new notice's tween runs.
        Destroy(error.GetComponent<TweenAlpha>());
        errorTween = error.AddComponent<TweenAlpha>();
        errorTween.duration = 0.3f;
        errorTween.from = 0;
        errorTween.to = 1;
        errorTween.onFinished.Clear();
        errorTween.enabled = true;
        errorTween.PlayForward();
        // When the 0.3 s fade-in from 0 to 1 ends, OnErrorForwardOver takes over and starts the
        // fade-out.
        EventDelegate.Add(errorTween.onFinished, OnErrorForwardOver);

        errorTweenPos = error.GetComponent<TweenPosition>();
        // The prefab must carry a TweenPosition; enabling it plays the panel's slide alongside the
        // fade.
        errorTweenPos.enabled = true;
    }

    /// <summary>
    /// 错误提示
    /// </summary>
    /// <param name="mError">提示文字</param>
    /// <param name="mIconType">图标类型(0:对号，1:错号，2:提示)</param>
    public static void ShowError(string mError, int mIconType)
    {
        // Uses its own panel, separate from the plain error notice, but shares errorTween and
        // errorTweenPos with it.
        if (ErrorIcon == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UIErrorIcon");
            ErrorIcon = GameObject.Instantiate(go);
            ErrorIcon.transform.SetParent(uiParent);
            ErrorIcon.transform.localPosition = Vector3.zero;
            ErrorIcon.transform.localEulerAngles = Vector3.zero;
            ErrorIcon.transform.localScale = Vector3.one;
        }
        else
        {
            ErrorIcon.SetActive(true);
        }

        UILabel ErrorLabel = ErrorIcon.transform.Find("Sprite/LblError").GetComponent<UILabel>();
        ErrorLabel.text = mError;
        UISprite IconSprite = ErrorIcon.transform.Find("Icon").GetComponent<UISprite>();
        // Any other icon value keeps the sprite left from the previous call.
        if (mIconType == 0)
        {
            IconSprite.spriteName = "duigou_tip";
        }
        else if (mIconType == 1)
        {
            IconSprite.spriteName = "error_tip";
        }
        else if (mIconType == 2)
        {
            IconSprite.spriteName = "tanhao _Tip";
        }
        Destroy(ErrorIcon.GetComponent<TweenAlpha>());
        errorTween = ErrorIcon.AddComponent<TweenAlpha>();
        errorTween.duration = 0.3f;
        errorTween.from = 0;
        errorTween.to = 1;
        errorTween.onFinished.Clear();
        errorTween.enabled = true;
        errorTween.PlayForward();
        // OnErrorIconForwardOver is the icon panel's own fade-out step, bound to ErrorIcon instead
        // of error.
        EventDelegate.Add(errorTween.onFinished, OnErrorIconForwardOver);

        errorTweenPos = ErrorIcon.GetComponent<TweenPosition>();
        errorTweenPos.enabled = true;
    }
    static void OnErrorIconForwardOver()
    {
        // Removes the fade-in tween that finished before adding the fade-out so the two do not
        // fight over alpha.
        Destroy(UITweener.current);

        // The fade-out waits 2 s, then runs 0.3 s, so a notice stays about 2.6 s from show to
        // fully clear.
        errorTween = ErrorIcon.AddComponent<TweenAlpha>();
        errorTween.duration = 0.3f;
        errorTween.delay = 2;
        errorTween.from = 1;
        errorTween.to = 0;
        errorTween.onFinished.Clear();
        errorTween.enabled = true;
        errorTween.PlayForward();
        EventDelegate.Add(errorTween.onFinished, OnReverseOver);
    }

    /// <summary>
    /// Same fade-out step as the icon version but added to the plain error panel.
    /// </summary>
    static void OnErrorForwardOver()
    {
        Destroy(UITweener.current);

        errorTween = error.AddComponent<TweenAlpha>();
        errorTween.duration = 0.3f;
        errorTween.delay = 2;
        errorTween.from = 1;
        errorTween.to = 0;
        errorTween.onFinished.Clear();
        errorTween.enabled = true;
        errorTween.PlayForward();
        EventDelegate.Add(errorTween.onFinished, OnReverseOver);
    }

    static void OnReverseOver()
    {
        // Destroy takes effect at the end of the frame, so UITweener.current is still readable on
        // the next line.
        Destroy(UITweener.current);

        // Puts the panel's slide back at its start so the next show plays it again; the panel
        // itself stays active at zero alpha.
        UITweener.current.GetComponent<TweenPosition>().ResetToBeginning();
    }



    /// <summary>
    /// 选择提示
    /// </summary>
    /// <param name="mTipTitle">提示标题</param>
    /// <param name="mTipContent">提示内容</param>
    public static void ShowTip(string mTipTitle, string mTipContent, Action mAction)
    {
        // Shares the UITip panel with the two-argument ShowTip; this variant adds a fade-in and
        // binds OK and Cancel through UIButton.onClick.
        if (tip == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UITip");
            tip = GameObject.Instantiate(go);
            tip.name = "UITip";
            tip.transform.SetParent(uiParent);
            tip.transform.localPosition = Vector3.zero;
            tip.transform.localRotation = Quaternion.identity;
            tip.transform.localScale = Vector3.one;
        }
        else
        {
            // Looks the panel up again by the name set when it was created, so it must stay a
            // direct child of uiParent named UITip.
            tip = uiParent.Find("UITip").gameObject;
            tip.SetActive(true);
        }
        if (mAction != null)
        {
            Action = mAction;
        }
        // Each show adds a fresh TweenAlpha; tipTween keeps the newest, which OK or Cancel destroy
        // through OnTipReverseOver.
        tipTween = tip.AddComponent<TweenAlpha>();
        tipTween.duration = 0.3f;
        tipTween.from = 0;
        tipTween.to = 1;
        tipTween.onFinished.Clear();
        tipTween.enabled = true;
        tipTween.PlayForward();

        tipTweenPos = tip.GetComponent<TweenPosition>();
        tipTweenPos.enabled = true;

        UILabel Title = tip.transform.Find("LblTitle").GetComponent<UILabel>();
        UILabel ErrorLabel = tip.transform.Find("LblError").GetComponent<UILabel>();
        ErrorLabel.text = mTipContent;
        Title.text = mTipTitle;
        btnOk = tip.transform.Find("BtnOk").GetComponent<UIButton>();
        btnCancel = tip.transform.Find("BtnCancel").GetComponent<UIButton>();
        EventDelegate.Add(btnOk.onClick, OnOK);
        EventDelegate.Add(btnCancel.onClick, OnCancel);
    }
    /// <summary>
    /// Removes the tip's newest fade-in and puts the slide of the tip panel shown last back at its
    /// start.
    /// </summary>
    static void OnTipReverseOver()
    {
        Destroy(tipTween);

        tipTweenPos.ResetToBeginning();
    }
    /// <summary>
    /// 选择提示
    /// </summary>
    /// <param name="mTipTitle">提示标题</param>
    /// <param name="mTipContent">提示内容</param>
    /// <param name="mIconType">图标类型(0:对号，1:错号，2:提示)</param>
    public static void ShowTip(string mTipTitle, string mTipContent, Action mAction, int mIconType)
    {
        // A separate UITipIcon panel that, unlike UITip, is reactivated from the stored field
        // without a lookup.
        if (tipIcon == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UITipIcon");
            tipIcon = GameObject.Instantiate(go);
            tipIcon.name = "UITipIcon";
            tipIcon.transform.SetParent(uiParent);
            tipIcon.transform.localPosition = Vector3.zero;
            tipIcon.transform.localEulerAngles = Vector3.zero;
            tipIcon.transform.localScale = Vector3.one;
        }
        else
        {
            tipIcon.SetActive(true);
        }
        if (mAction != null)
        {
            Action = mAction;
        }
        tipTween = tipIcon.AddComponent<TweenAlpha>();
        tipTween.duration = 0.3f;
        tipTween.from = 0;
        tipTween.to = 1;
        tipTween.onFinished.Clear();
        tipTween.enabled = true;
        tipTween.PlayForward();

        tipTweenPos = tipIcon.GetComponent<TweenPosition>();
        tipTweenPos.enabled = true;

        UILabel Title = tipIcon.transform.Find("LblTitle").GetComponent<UILabel>();
        UILabel ErrorLabel = tipIcon.transform.Find("LblError").GetComponent<UILabel>();
        ErrorLabel.text = mTipContent;
        Title.text = mTipTitle;
        btnOk = tipIcon.transform.Find("BtnOk").GetComponent<UIButton>();
        btnCancel = tipIcon.transform.Find("BtnCancel").GetComponent<UIButton>();

        UISprite tipSprite = tipIcon.transform.Find("TipIcon").GetComponent<UISprite>();
        // Same icon mapping as the icon error notice; other values leave the previous sprite.
        if (mIconType == 0)
        {
            tipSprite.spriteName = "duigou_tip";
        }
        else if (mIconType == 1)
        {
            tipSprite.spriteName = "error_tip";
        }
        else if (mIconType == 2)
        {
            tipSprite.spriteName = "tanhao _Tip";
        }

        EventDelegate.Add(btnOk.onClick, OnOK);
        EventDelegate.Add(btnCancel.onClick, OnCancel);
    }

    static void OnOK()
    {
        
        // The action runs before the panels hide, and is cleared so the next OK without a new
        // action does not run it again.
        if (Action != null)
        {
            Action();
        }
        Action = null;
        // Both tip panels are hidden, whichever one was shown.
        OnTipReverseOver();
        if (tip != null)
        {
            tip.SetActive(false);
        }
        if (tipIcon != null)
        {
            tipIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Cancel drops the stored action without running it, then hides the panels like OK.
    /// </summary>
    static void OnCancel()
    {
        OnTipReverseOver();
        if (tip != null)
        {
            tip.SetActive(false);
        }
        if (tipIcon != null)
        {
            tipIcon.SetActive(false);
        }
        Action = null;
    }

    /// <summary>
    /// Has no fade-in and no slide; it unbinds OnOK and OnCancel from the buttons, so they only
    /// hide the panel and skip any stored Action until an action ShowTip binds them again.
    /// </summary>
    public static void ShowTip(string mTipTitle, string mTipContent)
    {
        if (tip == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UITip");
            tip = GameObject.Instantiate(go);
            tip.name = "UITip";
            tip.transform.SetParent(uiParent);
            tip.transform.localPosition = Vector3.zero;
            tip.transform.localScale = Vector3.one;
        }
        else
        {
            tip = uiParent.Find("UITip").gameObject;
            tip.SetActive(true);
        }

        UILabel Title = tip.transform.Find("LblTitle").GetComponent<UILabel>();
        UILabel ErrorLabel = tip.transform.Find("LblError").GetComponent<UILabel>();
        ErrorLabel.text = mTipContent;
        Title.text = mTipTitle;
        // The action variant's handlers on UIButton.onClick are removed, so only these run.
        EventDelegate.Remove(tip.transform.Find("BtnOk").GetComponent<UIButton>().onClick, OnOK);
        EventDelegate.Remove(tip.transform.Find("BtnCancel").GetComponent<UIButton>().onClick, OnCancel);
        // UIEventListener.Get adds the listener when missing; assigning onClick replaces whatever
        // that listener had.
        UIEventListener.Get(tip.transform.Find("BtnOk").gameObject).onClick = OnOK_NotAction;
        UIEventListener.Get(tip.transform.Find("BtnCancel").gameObject).onClick = OnCancel_NotAction;

    }

    /// <summary>
    /// Only hides the panel; its tweens and the stored Action are left as they are.
    /// </summary>
    static void OnOK_NotAction(GameObject go)
    {
        tip.SetActive(false);
    }
    static void OnCancel_NotAction(GameObject go)
    {
        tip.SetActive(false);
    }


    /// <summary>
    /// 更新中提示
    /// </summary>
    /// <param name="mSmallValue">小值</param>
    /// <param name="mBigValue">大值</param>
    public static void ShowUpLaodingTip(int mSmallValue, int mBigValue, int mType, float mSliderProgress = 0)
    {
        // mType 1 sets the slider to small over big, e.g. 3 and 12 give 0.25 and the label 3/12;
        // mType 2 uses mSliderProgress; any other type keeps the last value.
        if (UpLoadingTip == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UIUpLoading");
            UpLoadingTip = GameObject.Instantiate(go);
            UpLoadingTip.transform.SetParent(uiParent);
            UpLoadingTip.transform.localPosition = Vector3.zero;
            UpLoadingTip.transform.localScale = Vector3.one;
        }
        else
        {
            UpLoadingTip.SetActive(true);
        }
        UpLoadingTip.transform.Find("LblIndex").GetComponent<UILabel>().text = string.Format("{0}/{1}", mSmallValue, mBigValue);
        if (mType == 1)
        {
            // Float division: a zero mBigValue yields infinity or NaN instead of an exception.
            UpLoadingTip.transform.Find("Slider").GetComponent<UISlider>().value = (float)mSmallValue / (float)mBigValue;
        }
        else if (mType == 2)
        {
            UpLoadingTip.transform.Find("Slider").GetComponent<UISlider>().value = mSliderProgress;
        }

        // The panel hides only when the slider reads exactly 1, e.g. 12 of 12.
        if (UpLoadingTip.transform.Find("Slider").GetComponent<UISlider>().value == 1)
        {
            UpLoadingTip.SetActive(false);
        }
    }

    public static void ShowDownLoading()
    {
        if (DownLoading == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/UIDownLoading");
            DownLoading = GameObject.Instantiate(go);
            DownLoading.transform.SetParent(uiParent);
            DownLoading.transform.localPosition = Vector3.zero;
            DownLoading.transform.localScale = Vector3.one;
        }
        else
        {
            DownLoading.SetActive(true);
        }
        // Re-fetched and reset on every show, so a reused panel starts empty.
        DownLoadingSlider = DownLoading.transform.Find("Slider").GetComponent<UISlider>();
        DownLoadingSlider.value = 0;
    }
    /// <summary>
    /// ShowDownLoading must run first to set the slider. Each call adds 1/mCount, so mCount 4 steps
    /// 0.25 and four calls fill it.
    /// </summary>
    public static void UpdateDownLoadingSlider(float mCount)
    {
        DownLoadingSlider.value += 1 / mCount;
    }


    /// <summary>
    /// 加载提示
    /// </summary>
    public static void ShowLoading()
    {
        if (Loading != null)
        {
            Loading.SetActive(true);
            return;
        }
        GameObject go = Resources.Load<GameObject>("UI/Loading");
        Loading = GameObject.Instantiate(go);
        Loading.transform.SetParent(uiParent);
        Loading.transform.localPosition = Vector3.zero;
        Loading.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 关闭加载提示
    /// </summary>
    public static void CloseLoading()
    {
        // Does nothing if the loading panel was never created; the panel is hidden, not destroyed.
        if (Loading != null)
        {
            Loading.SetActive(false);
        }
    }
}
