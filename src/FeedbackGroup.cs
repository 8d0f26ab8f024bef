/*
 * Feedback form: sends the typed text, together with the saved username, through
 * HTTPStart.PostFeedBack. It clears the input when LoginServerBack raises OnFeedBack. That handler
 * is attached in OnRefresh, which OnOpen calls, and detached in OnDestory, which OnClose calls.
 */
using UnityEngine;

public class FeedbackGroup : UIViewBase
{
    UIButton btnBack;

    UIButton btnSend;

    UIInput inputFeedback;

    protected override void Awake()
    {
        base.Awake();

    }

    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnSend = transform.Find("BtnSend").GetComponent<UIButton>();
        inputFeedback = transform.Find("InputFeedback").GetComponent<UIInput>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnSend.onClick.Add(new EventDelegate(OnSend));
    }

    /// <summary>
    /// Runs on the server's feedback event; clearing the text shows the user that the message went
    /// through.
    /// </summary>
    void OnFeedBack()
    {
        inputFeedback.value = string.Empty;
    }


    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);

        OnDestory();

    }

    void OnBack()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.SystemSetGroup, 0, 0);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        OnRefresh();
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        LoginServerBack.Instance.OnFeedBack += OnFeedBack;
    }

    protected override void OnDestory()
    {
        base.OnDestory();
        LoginServerBack.Instance.OnFeedBack -= OnFeedBack;
    }

    void OnSend()
    {
        // An empty message shows an error instead of posting.
        if (inputFeedback.value == string.Empty)
        {
            UILoadingError.ShowError(Localization.Get("error028"), 2);
        }
        else
        {
            // Uses the username that the login views stored in PlayerPrefs.
            StartCoroutine(HTTPStart.Instance.PostFeedBack(PlayerPrefs.GetString("username"),inputFeedback.value));
        }
    }
}
