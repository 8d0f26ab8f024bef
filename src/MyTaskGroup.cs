/*
 * Shows the task panel (player name, points, VIP label and one button per task) and sends its
 * buttons to other views or to server requests. Start finds the child widgets by path, wires the
 * click handlers, then calls OnRefresh. OnOpen refreshes again only once those widgets exist.
 * OnRefresh subscribes to the sign-in and profile-task callbacks of LoginServerBack, and
 * OnDestory, run from OnClose, removes them. Task state comes from ServerData string flags: "0"
 * leaves a button enabled, "1" greys it out and disables it.
 */
using UnityEngine;

/// <summary>
/// 我的任务，签到等
/// </summary>
public class MyTaskGroup : UIViewBase
{
    private UIButton btnBack;
    private UIButton btnTaskRule;

    //完善资料
    private UIButton btnCompleteData;
    //签到
    private UIButton btnSgin;
    //分享
    private UIButton btnShare;
    //上传
    private UIButton btnUpLoad;

    private UILabel lblName;
    private UILabel lblVIPType;
    private UILabel lblIintegral;
    private UILabel lblSginDay;


    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnTaskRule = transform.Find("BtnRule").GetComponent<UIButton>();

        // Task rows are children named "1" to "5". Rows 1, 2, 4 and 5 each hold a BtnComplete
        // button, while row 3 only supplies the label for the sign-in day count.
        btnCompleteData = transform.Find("1/BtnComplete").GetComponent<UIButton>();
        btnSgin = transform.Find("2/BtnComplete").GetComponent<UIButton>();
        btnShare = transform.Find("4/BtnComplete").GetComponent<UIButton>();
        btnUpLoad = transform.Find("5/BtnComplete").GetComponent<UIButton>();

        lblName = transform.Find("LblName").GetComponent<UILabel>();
        lblVIPType = transform.Find("LblVIPType").GetComponent<UILabel>();
        lblIintegral = transform.Find("LblIintegral").GetComponent<UILabel>();
        lblSginDay = transform.Find("3/BtnComplete/Label").GetComponent<UILabel>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnTaskRule.onClick.Add(new EventDelegate(OnTaskRule));
        btnSgin.onClick.Add(new EventDelegate(OnSgin));
        btnCompleteData.onClick.Add(new EventDelegate(OnCompleteData));
        btnShare.onClick.Add(new EventDelegate(OnCompleteShare));
        btnUpLoad.onClick.Add(new EventDelegate(OnCompleteUpLoad));

        // First fill of the labels; it has to come after the lookups above, because OnRefresh
        // writes to these widgets.
        OnRefresh();
    }

    /// <summary>
    /// Callback for the profile-completion task, using the same flag rule as task 1 in OnRefresh;
    /// any value other than "0" or "1" leaves the button as it was.
    /// </summary>
    void Instance_OnTaskUserData()
    {
        if (ServerData.TaskInfo.UserData == "0")
            btnCompleteData.isEnabled = true;
        else if (ServerData.TaskInfo.UserData == "1")
        {
            btnCompleteData.defaultColor = Color.gray;
            btnCompleteData.isEnabled = false;
        }
    }

    void Instance_OnGetPlayerInfo()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    /// <summary>
    /// Runs after a sign-in answer. It shows the new points from ServerData, disables the sign-in
    /// button and rewrites the day counter: SginDay 3 gives "3/7" followed by the localized suffix.
    /// Unlike OnRefresh, this text has no bold tags.
    /// </summary>
    void Instance_OnSginBack()
    {
        //更新积分
        lblIintegral.text = "[b]" + ServerData.PlayerInfo.Integral + "[/b]";
        btnSgin.defaultColor = Color.gray;
        btnSgin.isEnabled = false;
        lblSginDay.text = ServerData.TaskInfo.SginDay + "/" + "7" + Localization.Get("message001");
    }

    public override void OnClose()
    {
        base.OnClose();
        // Hides the object first, then unsubscribes the server callbacks through OnDestory.
        gameObject.SetActive(false);
        OnDestory();
    }

    protected override void OnDestory()
    {
        base.OnDestory();
        LoginServerBack.Instance.OnSginBack -= Instance_OnSginBack;
        LoginServerBack.Instance.OnTaskUserData -= Instance_OnTaskUserData;
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        //防止第一次通知OnRefresh()崩溃
        if (lblName != null)
        {
            // When Start has not run yet, it calls OnRefresh itself once the widgets are found.
            OnRefresh();
        }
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

    public override void OnRefresh()
    {
        base.OnRefresh();

        // The matching removals are in OnDestory.
        LoginServerBack.Instance.OnSginBack += Instance_OnSginBack;
        LoginServerBack.Instance.OnTaskUserData += Instance_OnTaskUserData;

        // The name comes from the locally stored login username, not from ServerData.
        lblName.text = "[b]" + PlayerPrefs.GetString("username") + "[/b]";
        lblIintegral.text = "[b]" + ServerData.PlayerInfo.Integral + "[/b]";
        // VipLevel 0 to 3 picks a localized label; any other level leaves the previous text in
        // place.
        switch (ServerData.PlayerInfo.VipLevel)
        {
            case 0:
                lblVIPType.text = Localization.Get("message002");
                break;
            case 1:
                lblVIPType.text = Localization.Get("message003");
                break;
            case 2:
                lblVIPType.text = Localization.Get("message004");
                break;
            case 3:
                lblVIPType.text = Localization.Get("message005");
                break;
        }
        //任务1
        if (ServerData.TaskInfo.UserData == "0")
            btnCompleteData.isEnabled = true;
        else if (ServerData.TaskInfo.UserData == "1")
        {
            btnCompleteData.defaultColor = Color.gray;
            btnCompleteData.isEnabled = false;
        }
        //任务2
        if (ServerData.TaskInfo.SginIn == "0")
            btnSgin.isEnabled = true;
        else if (ServerData.TaskInfo.SginIn == "1")
        {
            // Same rule as task 1: "0" enables the button, "1" greys and disables it, and other
            // values change nothing.
            btnSgin.defaultColor = Color.gray;
            btnSgin.isEnabled = false;
        }
        // Shows progress in a seven-day cycle: SginDay 2 gives "[b]2/7[/b]" plus the localized
        // suffix, with the bold tags being NGUI markup.
        lblSginDay.text = "[b]" + ServerData.TaskInfo.SginDay + "/7" + "[/b]" + Localization.Get("message001");
    }

    private void OnBack()
    {
        // Uses the same transition arguments as the other back actions in these views.
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    private void OnTaskRule()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.TaskRuleGroup, 1, 1);
    }

    //完善资料
    private void OnCompleteData()
    {
        // Starts the profile request before switching views, then stores TaskGroup in
        // UIInfo.BeforeViewType, which PicGroup reads when returning from the Scan scene.
        StartCoroutine(HTTPStart.Instance.Post_UserData());
        UIViewManger.Instance.SetView(viewType, UIViewType.UserDataGroup, 1, 1);
        UIInfo.BeforeViewType = UIViewType.TaskGroup;
    }
    //签到
    private void OnSgin()
    {
        // Only sends the request; the button and labels change when Instance_OnSginBack runs.
        StartCoroutine(HTTPStart.Instance.Post_Sgin());
    }
    //分享
    private void OnCompleteShare()
    {
        // Needs at least one saved file. The Exists test comes first, so GetFiles is never reached
        // for a missing folder. With no folder or an empty one, an error tip is shown. Otherwise
        // the Scan scene is loaded through the Loading scene, with MyPhotoGroup as the view to
        // open.
        System.IO.DirectoryInfo mInfo = new System.IO.DirectoryInfo(UIViewManger.SavePath);
        if (System.IO.Directory.Exists(UIViewManger.SavePath) == false || mInfo.GetFiles().Length <= 0)
        {
            UILoadingError.ShowError(Localization.Get("message017"));
        }
        else
        {
            UIViewManger.ScanViewType = UIViewType.MyPhotoGroup;
            UIInfo.SceneName = "Scan";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
    }
    //上传
    private void OnCompleteUpLoad()
    {
        // Same check and scene switch as OnCompleteShare; both lead to the photo view.
        System.IO.DirectoryInfo mInfo = new System.IO.DirectoryInfo(UIViewManger.SavePath);
        if (System.IO.Directory.Exists(UIViewManger.SavePath) == false || mInfo.GetFiles().Length <= 0)
        {
            UILoadingError.ShowError(Localization.Get("message017"));
        }
        else
        {
            UIViewManger.ScanViewType = UIViewType.MyPhotoGroup;
            UIInfo.SceneName = "Scan";
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
    }
}
