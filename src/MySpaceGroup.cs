/*
 * Personal space screen in a UniWebView: the forward-right transition loads ServerData.SpaceURL
 * under a top inset of 135. Back hides the page and requests user info. The OnGetPlayerInfo
 * handler, added in OnOpen and removed in OnClose, then opens the user centre.
 */
using UnityEngine;

public class MySpaceGroup : UIViewBase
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

    #endregion

    #region Override Fuction

	private void Instance_OnGetPlayerInfo ()
	{
		UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0,0);
	}

    private void OnBack()
    {
        webView.Hide();
        // The switch to the user centre waits for the user-info reply; until it arrives the web
        // view is hidden and this view stays current.
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
		// A plain += with no prior removal, so each OnOpen needs a matching OnClose, or the
		// handler runs twice per reply.
		LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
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
		LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }
    #endregion

    private void OnOpenURL()
    {
        if (webView != null)
        {
            // Top inset of 135 and 0 on the other edges, the same as the other web-view screens.
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }
        webView.url = ServerData.SpaceURL;
        webView.Load();

        webView.Show();
    }
}
