/*
 * Shows the recharge page in a web view below a 135-unit top inset. On back, it hides the page and
 * asks the server for fresh player info. The view switches to the user center only when
 * OnGetPlayerInfo fires; that callback is subscribed in OnOpen and removed in OnClose.
 */
using UnityEngine;

/// <summary>
/// 充值
/// </summary>
public class RechargeGroup : UIViewBase
{
    public UniWebView webView;
    private UIButton btnBack;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    void Instance_OnGetPlayerInfo()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    private void OnBack()
    {
        webView.Hide();
        // No view change happens here; it follows from Instance_OnGetPlayerInfo.
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
        // The request and the page load are started together; the page does not wait for the
        // request.
        StartCoroutine(HTTPStart.Instance.Post_Recharge());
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
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }

        webView.url = UIInfo.RechargeURL;
        webView.Load();
        webView.Show();
    }
}
