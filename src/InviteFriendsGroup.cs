/*
 * Invite screen with a back button and six share buttons, found as children named "1" to "6".
 * Every share button calls ShareManager.ShareFriends with the same localized "wwwappdownload"
 * text, so the buttons differ only in the name of the handler they are wired to. Back requests
 * user info instead of switching views. The OnGetPlayerInfo handler, attached in OnOpen and
 * removed in OnClose, then opens the user centre.
 */
using UnityEngine;

public class InviteFriendsGroup : UIViewBase
{

    #region Field

    UIButton btnBack;
    UIButton btnWeChatFriends;
    UIButton btnWeChatQuan;
    UIButton btnQQ;
    UIButton btnQQSpace;
    UIButton btnSina;
    UIButton btnEmail;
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
        // Children "1" through "6" map in order to the fields below; the lookups depend only on
        // these names.
        btnWeChatFriends = transform.Find("1").GetComponent<UIButton>();
        btnWeChatQuan = transform.Find("2").GetComponent<UIButton>();
        btnQQ = transform.Find("3").GetComponent<UIButton>();
        btnQQSpace = transform.Find("4").GetComponent<UIButton>();
        btnSina = transform.Find("5").GetComponent<UIButton>();
        btnEmail = transform.Find("6").GetComponent<UIButton>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnWeChatFriends.onClick.Add(new EventDelegate(OnWeChat));
        // Button "2" is wired to OnWeChatFriends, and button "1" is wired to OnWeChat.
        btnWeChatQuan.onClick.Add(new EventDelegate(OnWeChatFriends));
        btnQQ.onClick.Add(new EventDelegate(OnQQ));
        btnQQSpace.onClick.Add(new EventDelegate(OnQQSpace));
        btnSina.onClick.Add(new EventDelegate(OnSina));
        btnEmail.onClick.Add(new EventDelegate(OnEmail));
    }

	void Instance_OnGetPlayerInfo ()
	{
		// Reached only while subscribed, that is between OnOpen and OnClose, after a reply to the
		// request sent by OnBack.
		UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0,0);
	}
    #endregion

    #region Override Fuction

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
		LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    private void OnBack()
    {
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
		// A plain += with no prior removal: each OnOpen has to be balanced by an OnClose, or the
		// handler is attached twice and the view switch fires twice per reply.
		LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    private void OnWeChat()
    {
        // All six handlers have the same body; giving one platform a different text or target
        // means editing only that handler.
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    private void OnWeChatFriends()
    {
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    private void OnQQ()
    {
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    private void OnQQSpace()
    {
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    private void OnSina()
    {
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    private void OnEmail()
    {
        ShareManager.Instance.ShareFriends(Localization.Get("wwwappdownload"));
    }

    #endregion
}
