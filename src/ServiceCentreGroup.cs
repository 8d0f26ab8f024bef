/*
 * Shows the about page with a back button and an instructions button. Back asks the server for
 * player info, and the view switches to the user center only when OnGetPlayerInfo fires; that
 * callback is subscribed in OnOpen and removed in OnClose. Instructions opens the how-to-play view
 * and records this view in UIInfo.BeforeViewType.
 */
using UnityEngine;

/// <summary>
/// 关于我们
/// </summary>
public class ServiceCentreGroup : UIViewBase
{
    private UIButton btnBack;
    private UIButton btnInstructions;
    private UIButton btnWeFriend;
    private UIButton btnQQ;
    private UIButton btnQQSpace;
    private UIButton btnSinaWeibo;
    private UIButton btnMail;


    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnInstructions = transform.Find("Instructions").GetComponent<UIButton>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnInstructions.onClick.Add(new EventDelegate(OnInstructions));
    }

    void Instance_OnGetPlayerInfo()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    private void OnBack()
    {
        // No view change happens here; if the request never triggers OnGetPlayerInfo, the view
        // stays open.
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
    }

    public override void OnPlayForwardLeft()
    {
        base.OnPlayForwardLeft();
    }

    public override void OnPlayReverseLeft()
    {
        base.OnPlayReverseLeft();
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    //玩法
    private void OnInstructions()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.HowPlayGroup, 1, 1);
        // Recorded after the switch so a later return can find its way back to this view.
        UIInfo.BeforeViewType = UIViewType.ServiceCentreGroup;
    }
}
