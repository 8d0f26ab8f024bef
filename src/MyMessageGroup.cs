/*
 * Message screen backed by a UniWebView. When the forward-right transition runs, it posts a
 * news-message request and loads ServerData.NewMessageURL with a top inset of 135. Back hides the
 * web view and switches straight to the user centre, with no server round trip.
 */
using UnityEngine;

public class MyMessageGroup : UIViewBase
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

    private void Instance_OnGetPlayerInfo()
    {

    }
    #endregion

    #region Override Fuction

    private void OnBack()
    {
        webView.Hide();
        // This goes back directly, without waiting for a user-info reply as the other web-view
        // screens do.
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
        // OnOpenURL runs as soon as the coroutine first yields, not after the request completes.
        StartCoroutine(HTTPStart.Instance.Post_NewsMessage());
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

    #region Function

    private void OnOpenURL()
    {
        if (webView != null)
        {
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }
        // The URL is read on every forward transition, so a value changed in ServerData since the
        // last open is picked up.
        webView.url = ServerData.NewMessageURL;
        webView.Load();
        webView.Show();
    }

    #endregion
}
