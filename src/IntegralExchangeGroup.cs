/*
 * Shows a web page for this view. When the forward-right transition runs, it posts the exchange
 * request and loads UIInfo.IntegralExchangeURL into the assigned UniWebView. Back hides the web
 * view and asks the server for user info; the OnGetPlayerInfo event then switches to the user
 * centre. The handler is attached on open through OnRefresh and detached on close through
 * OnDestory.
 */
using UnityEngine;

public class IntegralExchangeGroup : UIViewBase
{

    #region Field

    public UniWebView webView;
    UIButton btnBack;

    #endregion

    #region MonoBehavior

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
        webView.Hide();
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
    }

    #endregion

    #region Override Fuction

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);

		OnRefresh();
    }

	public override void OnRefresh()
	{
		base.OnRefresh();
		// Removing before adding keeps exactly one subscription, even if OnRefresh runs more than
		// once while the view is open.
		LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
		LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
	}

	void Instance_OnGetPlayerInfo ()
	{
		// Runs when the user-info reply requested by OnBack arrives, not on the click itself.
		UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0,0);
	}

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
        // StartCoroutine returns at the request's first yield, so the page below starts loading
        // before the exchange request finishes.
        StartCoroutine(HTTPStart.Instance.Post_IntegralExchange());
        OnOpenURL(); 
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        OnDestory();
    }

    protected override void OnDestory()
    {
        base.OnDestory();
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    #endregion

    #region Fuction

    private void OnOpenURL()
    {
        if (webView != null)
        {
            // Top inset of 135 and none on the other edges, which leaves the top strip of the
            // screen uncovered by the web view.
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }
        webView.url = UIInfo.IntegralExchangeURL;
        webView.Load();
        webView.Show();
    }

    #endregion
}
