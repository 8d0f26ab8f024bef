/*
 * Shows the password-retrieval page in a web view and returns to the login view on back. The page
 * request and load start in OnPlayForwardRight, not in OnOpen. OnHideSelf closes the view through
 * OnClose.
 */
using UnityEngine;

/// <summary>
/// 找回密码界面
/// </summary>
public class RetrievePasswordGroup : UIViewBase
{
    public UniWebView webView;
    /// <summary>
    /// 返回
    /// </summary>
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

    private void OnBack()
    {
        // OnClose does not touch the web view, so back hides it first.
        webView.Hide();
        UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 0, 0);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
        StartCoroutine(HTTPStart.Instance.Get_RetrievePassword());
        OnOpenURL();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    public override void OnHideSelf()
    {
        base.OnHideSelf();
        OnClose();
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }

    private void OnOpenURL()
    {
        if (webView != null)
        {
            // A top inset of 135 leaves room above the page, as in the recharge view.
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }

        webView.url = UIInfo.RetrievePasswordURL;
        webView.Load();
        webView.Show();
    }
}
