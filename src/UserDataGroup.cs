/*
 * Shows the user-data page in a UniWebView with a top inset of 135, loading ServerData.UserDataURL
 * when the right-forward transition plays. The back button hides the web view. It then either
 * returns to the user center or, when the user came from the task view, requests the task user
 * state. The OnTaskUserData reply then opens the task view; OnOpen subscribes to that event and
 * OnClose removes it.
 */
using UnityEngine;

public class UserDataGroup : UIViewBase
{
    private UIButton btnBack;
    public UniWebView webView;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    private void Instance_OnGetPlayerInfo()
    {

        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    private void Instance_OnGetAllTaskType()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.TaskGroup, 1, 1);
    }

    private void OnBack()
    {
        webView.Hide();
        // UserCenterGroup sets BeforeViewType before it opens this view. For any value other than
        // the two checked here, the page is only hidden and the view stays the same.
        if (UIInfo.BeforeViewType == UIViewType.UserCenterGroup)
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
        }
        else if (UIInfo.BeforeViewType == UIViewType.TaskGroup)
        {
            StartCoroutine(HTTPStart.Instance.Post_TaskUserState());
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnTaskUserData += Instance_OnTaskUserData;
    }

    private void Instance_OnTaskUserData()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.TaskGroup, 1, 1);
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
        LoginServerBack.Instance.OnGetAllTaskType -= Instance_OnGetAllTaskType;
        LoginServerBack.Instance.OnTaskUserData -= Instance_OnTaskUserData;
    }

    private void OnOpenURL()
    {
        if (webView != null)
        {
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }
        webView.url = ServerData.UserDataURL;
        webView.Load();
        webView.Show();
    }

}
