/*
 * Runs the user-center panel: it shows the player's name, VIP level, integral and gold from
 * ServerData.PlayerInfo, and it sends each button to another view or scene. Start finds every
 * label and button under fixed child paths, hooks their clicks, and then fills the labels. OnOpen
 * subscribes to the LoginServerBack events OnAppUpdate and OnGetAllTaskType, and OnClose removes
 * them, so those replies switch views only while the panel is open. Most buttons call
 * UIViewManger.SetView with this view's type. The task and settings views are opened only from the
 * two event handlers, never straight from a click.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserCenterGroup : UIViewBase
{
    private UILabel lblVipName;
    private UILabel lblVipLevel;
    private UILabel lblCheeseGold;
    private UILabel lblIntegral;

    private UIButton btnIntegralExchange;		//积分兑换
    private UIButton btnRecharge;				//充值
    private UIButton btnUserData;				//个人资料
    private UIButton btnMyAlbum;				//我的相册
    private UIButton btnMySpace;				//我的空间
    private UIButton btnMyTask;					//我的任务
    private UIButton btnMyMessage;              //我的消息
    private UIButton btnService;				//客服中心
    private UIButton btnAboutUs;				//关于我们
    private UIButton btnInviteFriends;			//邀请好友
    private UIButton btnSystemSet;				//系统设置
    private UIButton btnBack;                   //后退

    /// <summary>
    /// Dot-split parts of the stored local version and of the server version. Only the first three
    /// parts are compared, each as an integer.
    /// </summary>
    private string[] localApp;
    private string[] serverApp;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Labels and the integral-exchange, recharge and back buttons sit directly under this
        // object, and the rest sit under Grid. If a child is missing, Find returns null and the
        // chained GetComponent call throws.
        lblVipName = transform.Find("LblVIPName").GetComponent<UILabel>();
        lblVipLevel = transform.Find("LblVIPLevel").GetComponent<UILabel>();
        lblIntegral = transform.Find("LblIntegral").GetComponent<UILabel>();
        lblCheeseGold = transform.Find("LblCheeseGold").GetComponent<UILabel>();

        btnUserData = transform.Find("Grid/BtnUserData").GetComponent<UIButton>();
        btnMyAlbum = transform.Find("Grid/BtnMyAlbum").GetComponent<UIButton>();
        btnMySpace = transform.Find("Grid/BtnMySpace").GetComponent<UIButton>();
        btnMyTask = transform.Find("Grid/BtnMyTask").GetComponent<UIButton>();
        btnMyMessage = transform.Find("Grid/BtnMyMessage").GetComponent<UIButton>();
        btnService = transform.Find("Grid/BtnService").GetComponent<UIButton>();
        btnAboutUs = transform.Find("Grid/BtnAboutUs").GetComponent<UIButton>();
        btnInviteFriends = transform.Find("Grid/BtnInviteFriends").GetComponent<UIButton>();
        btnSystemSet = transform.Find("Grid/BtnSystemSet").GetComponent<UIButton>();
        btnIntegralExchange = transform.Find("BtnIntegralExchange").GetComponent<UIButton>();
        btnRecharge = transform.Find("BtnRecharge").GetComponent<UIButton>();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();

        //添加监听
        btnUserData.onClick.Add(new EventDelegate(OnUserData));
        btnMyAlbum.onClick.Add(new EventDelegate(OnMyAlbum));
        btnMySpace.onClick.Add(new EventDelegate(OnMySpace));
        btnMyTask.onClick.Add(new EventDelegate(OnMyTask));
        btnMyMessage.onClick.Add(new EventDelegate(OnMyMessage));
        btnService.onClick.Add(new EventDelegate(OnService));
        btnAboutUs.onClick.Add(new EventDelegate(OnAboutUs));
        btnInviteFriends.onClick.Add(new EventDelegate(OnInviteFriends));
        btnSystemSet.onClick.Add(new EventDelegate(OnSystemSet));
        btnIntegralExchange.onClick.Add(new EventDelegate(OnIntegralExchange));
        btnRecharge.onClick.Add(new EventDelegate(OnRecharge));
        btnBack.onClick.Add(new EventDelegate(OnBack));

        // OnOpen skips its refresh while lblIntegral is still unassigned, so this first fill
        // covers a panel that opened before Start ran.
        OnRefresh();
    }

    /// <summary>
    /// Reply to Post_APPUpdate, which OnSystemSet sends. The settings view opens in both branches;
    /// an empty server version means the app is up to date.
    /// </summary>
    private void Instance_OnAppUpdate()
    {
        if (ServerData.ServerAppVersion == string.Empty)
        {
            ServerData.IsLocalAppVersion = true;
            UIViewManger.Instance.SetView(viewType, UIViewType.SystemSetGroup, 1, 1); //没有数据则为最新版本，设置默认值
        }
        else
        {
            //对比版本信息
            localApp = PlayerPrefs.GetString("appversion").Split('.');
            // Worked example: a local "1.2.3" against a server "1.3.0" has equal majors (1 == 1),
            // so the minors decide; 2 < 3, so IsLocalAppVersion becomes false and an update
            // exists.
            serverApp = ServerData.ServerAppVersion.Split('.');

            // Compares the major part, then the minor, then the patch, and stops at the first part
            // that differs. Only a difference in the major part ends the comparison here.
            if (int.Parse(localApp[0]) < int.Parse(serverApp[0]))
            {
                //有更新版本
                ServerData.IsLocalAppVersion = false;
            }
            else if (int.Parse(localApp[0]) > int.Parse(serverApp[0]))
            {
                //最新版本
                ServerData.IsLocalAppVersion = true;
            }
            else if (int.Parse(localApp[0]) == int.Parse(serverApp[0]))
            {
                if (int.Parse(localApp[1]) < int.Parse(serverApp[1]))
                {
                    //有更新版本
                    ServerData.IsLocalAppVersion = false;
                }
                else if (int.Parse(localApp[1]) > int.Parse(serverApp[1]))
                {
                    //最新版本
                    ServerData.IsLocalAppVersion = true;
                }
                else if (int.Parse(localApp[1]) == int.Parse(serverApp[1]))
                {
                    // The patch part is reached only when the major and minor parts match. For
                    // example, local 2.0.5 against server 2.0.4 gives 5 > 4, so the local app is
                    // up to date, and equal patches count as up to date too.
                    if (int.Parse(localApp[2]) < int.Parse(serverApp[2]))
                    {
                        //有更新版本
                        ServerData.IsLocalAppVersion = false;
                    }
                    else if (int.Parse(localApp[2]) > int.Parse(serverApp[2]))
                    {
                        //最新版本
                        ServerData.IsLocalAppVersion = true;
                    }
                    else if (int.Parse(localApp[2]) == int.Parse(serverApp[2]))
                    {
                        //最新版本
                        ServerData.IsLocalAppVersion = true;
                    }
                }
            }
            // The settings view opens after IsLocalAppVersion has been set, whichever result the
            // comparison gave.
            UIViewManger.Instance.SetView(viewType, UIViewType.SystemSetGroup, 1, 1);
        }
    }

    /// <summary>
    /// Opens the task view when LoginServerBack raises OnGetAllTaskType while this panel is
    /// subscribed.
    /// </summary>
    private void Instance_OnGetAllTaskType()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.TaskGroup, 1, 1);
    }

    /// <summary>
    /// Pairs with the subscriptions in OnOpen, so each open adds the handlers once and a closed
    /// panel ignores later replies.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnAppUpdate -= Instance_OnAppUpdate;
        LoginServerBack.Instance.OnGetAllTaskType -= Instance_OnGetAllTaskType;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnAppUpdate += Instance_OnAppUpdate;
        LoginServerBack.Instance.OnGetAllTaskType += Instance_OnGetAllTaskType;
        if (lblIntegral != null)
        {
            OnRefresh();
        }
    }

    /// <summary>
    /// Every value is wrapped in [b]...[/b] so the label renders it bold. VIP levels 0 to 3 map to
    /// the keys message002 to message005; any other level leaves the VIP label's text as it was.
    /// </summary>
    public override void OnRefresh()
    {
        base.OnRefresh();
        lblIntegral.text = string.Format("{0}{1}{2}", "[b]", ServerData.PlayerInfo.Integral.ToString(), "[/b]");
        switch (ServerData.PlayerInfo.VipLevel)
        {
            case 0:
                lblVipLevel.text = Localization.Get("message002");
                break;
            case 1:
                lblVipLevel.text = Localization.Get("message003");
                break;
            case 2:
                lblVipLevel.text = Localization.Get("message004");
                break;
            case 3:
                lblVipLevel.text = Localization.Get("message005");
                break;
            default:
                break;
        }
        lblCheeseGold.text = string.Format("{0}{1}{2}", "[b]", ServerData.PlayerInfo.Gold.ToString(), "[/b]");
        lblVipName.text = string.Format("{0}{1}{2}", "[b]", ServerData.PlayerInfo.UserName, "[/b]");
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

    public override void OnHideSelf()
    {
        base.OnHideSelf();
    }

    public override void OnOpenSelf()
    {
        base.OnOpenSelf();
    }

    private void OnBack()
    {
        // Backward move to the main view. It passes 0, 0 where the forward moves in this class
        // pass 1, 1.
        UIViewManger.Instance.SetView(viewType, UIViewType.MainGroup, 0, 0);
    }

    //个人资料
    private void OnUserData()
    {
        StartCoroutine(HTTPStart.Instance.Post_UserData());
        UIViewManger.Instance.SetView(viewType, UIViewType.UserDataGroup, 1, 1);
        // UserDataGroup reads this value on back, so it returns here instead of sending the
        // task-state request.
        UIInfo.BeforeViewType = UIViewType.UserCenterGroup;
    }

    //我的相册
    private void OnMyAlbum()
    {
        DirectoryInfo info = new DirectoryInfo(UIViewManger.SavePath);
        // Directory.Exists runs first, so GetFiles is called only on an existing folder. The scan
        // scene opens only when that folder holds at least one file; otherwise the message017
        // error is shown.
        if (Directory.Exists(UIViewManger.SavePath) && info.GetFiles().Length > 0)
        {
            // These values are set before the scene change so they are already in place when the
            // Loading scene starts.
            UIViewManger.ScanViewType = UIViewType.MyPhotoGroup;
            UIInfo.SceneName = "Scan";
            SceneManager.LoadScene("Loading");
        }
        else
        {
            UILoadingError.ShowError(Localization.Get("message017"));
        }
    }

    //我的空间
    private void OnMySpace()
    {
        StartCoroutine(HTTPStart.Instance.Post_Space());
        UIViewManger.Instance.SetView(viewType, UIViewType.MySpaceGroup, 1, 1);
    }

    //我的任务
    private void OnMyTask()
    {
        // Only starts the request; no view changes from this click.
        StartCoroutine(HTTPStart.Instance.Post_GetTask());
    }

    //我的消息
    private void OnMyMessage()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.MessageGroup, 1, 1);
    }

    //客服中心
    private void OnService()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.ServiceCentreGroup, 1, 1);
    }

    //关于我们
    private void OnAboutUs()
    {

    }

    //邀请好友
    private void OnInviteFriends()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.InviteFriendsGroup, 1, 1);
    }

    //系统设置
    private void OnSystemSet()
    {
        // On first use, stores the localized appversion string as the local version so
        // Instance_OnAppUpdate has something to split. The update request starts only after this
        // step.
        if (PlayerPrefs.GetString("appversion") == string.Empty)
        {
            PlayerPrefs.SetString("appversion", Localization.Get("appversion"));
        }
        StartCoroutine(HTTPStart.Instance.Post_APPUpdate());
    }

    //积分兑换
    private void OnIntegralExchange()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.IntegralExchangeGroup, 1, 1);
    }

    //积分充值
    private void OnRecharge()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RechargeGroup, 1, 1);
    }
}
