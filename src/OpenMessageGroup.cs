/*
 * Shows a full-screen web page for the claim screen and returns to the main view either on the
 * back button or after a five-second countdown. OnOpen resets the countdown, sets isLoadWeb and
 * loads the localized URL; Update then ticks once per second while isLoadWeb is true.
 */
using UnityEngine;

/// <summary>
/// 领取界面
/// </summary>
public class OpenMessageGroup : UIViewBase
{
    public UniWebView webView;
    private UIButton btnBack;
    private UILabel lblClose;

    /// <summary>
    /// isLoadWeb gates the countdown; timer holds what is left of the current second, and showTime
    /// the whole seconds shown in the close label.
    /// </summary>
    private bool isLoadWeb;
    private float timer = 1;
    private int showTime = 5;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        lblClose = transform.Find("BtnBack").GetComponent<UILabel>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
    }
    //倒计时关闭
    private void Update()
    {
        if (isLoadWeb)
        {
            timer -= Time.deltaTime;
            // Each elapsed second lowers the label by one, starting from 5: it reads 4, 3, 2, 1,
            // 0, and at 0 the page is hidden and the main view opened.
            if (timer <= 0)
            {
                showTime--;
                lblClose.text = Localization.Get("message021") + showTime;
                if (showTime == 0)
                {
                    webView.Hide();
                    UIViewManger.Instance.SetView(viewType, UIViewType.MainGroup, 0, 0);
                    // Clearing the flag stops further ticks until the next OnOpen.
                    isLoadWeb = false;
                }
                timer = 1;
            }
        }
    }

    void Instance_OnGetPlayerInfo()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.MainGroup, 0, 0);
    }

    private void OnBack()
    {
        webView.Hide();
        UIViewManger.Instance.SetView(viewType, UIViewType.MainGroup, 0, 0);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        isLoadWeb = true;
        timer = 1;
        showTime = 5;
        OnOpenURL();
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    private void OnOpenURL()
    {
        if (webView != null)
        {
            // Zero insets let the web view cover the whole screen.
            webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
        }

        webView.url = Localization.Get("wwwopenmessage");
        webView.Load();
        webView.Show();
    }
}
