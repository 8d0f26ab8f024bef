/*
 * Settings screen. Start finds five buttons and two labels by child path, wires their clicks and
 * fills the labels through OnRefresh. Both the version label and the version button branch on
 * ServerData.IsLocalAppVersion. Clearing the cache and logging out each ask for confirmation
 * first. Logging out posts the stored username. The OnServerOutSuccess handler, subscribed only
 * while the screen is open, waits five seconds, shows a toast and switches to LoginGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SystemSetGroup : UIViewBase
{
    private UIButton btnBack;
    private UIButton btnFeedback;
    private UIButton btnCurVersion;
    private UIButton btnCache;
    private UIButton btnQuitLogin;
    private UILabel lblVersion;
    private UILabel lblCache;
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        // The feedback and version buttons are the children named 1 and 2, and the version label
        // sits under 2.
        btnFeedback = transform.Find("1").GetComponent<UIButton>();
        btnCurVersion = transform.Find("2").GetComponent<UIButton>();
        btnCache = transform.Find("Cache").GetComponent<UIButton>();
        btnQuitLogin = transform.Find("BtnQuitLogin").GetComponent<UIButton>();
        lblVersion = transform.Find("2/LblNumber").GetComponent<UILabel>();
        lblCache = transform.Find("Cache/LblNumber").GetComponent<UILabel>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnCurVersion.onClick.Add(new EventDelegate(OnVersion));
        btnFeedback.onClick.Add(new EventDelegate(OnFeedback));
        btnCache.onClick.Add(new EventDelegate(OnCache));
        btnQuitLogin.onClick.Add(new EventDelegate(OnQuitLogin));

        // The labels are assigned only above, so OnRefresh must not run before Start.
        OnRefresh();


    }

    private void Instance_OnGetPlayerInfo()
    {
    }

    private void Instance_OnServerOutSuccess()
    {
       StartCoroutine(OpenLogin());
    }
    private IEnumerator OpenLogin()
    {
        // The wait runs on this component, so it is dropped if the screen is deactivated before
        // the five seconds end.
        yield return new WaitForSeconds(5);
        UILoadingError.ShowError(Localization.Get("error027"), EnumErrorShow.Toast);
        UILoadingError.CloseLoading();
        // The close side of the switch uses this screen's viewType, so the settings screen slides
        // out as login opens.
        UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup);
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);

        LoginServerBack.Instance.OnServerOutSuccess -= Instance_OnServerOutSuccess;

    }

    private void OnBack()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);

        LoginServerBack.Instance.OnServerOutSuccess += Instance_OnServerOutSuccess;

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

    protected override void OnEnable()
    {
        base.OnEnable();
    }


    public override void OnRefresh()
    {

        base.OnRefresh();
        if (ServerData.IsLocalAppVersion)
        {
            lblVersion.text = Localization.Get("message012");
        }
        else
        {
            lblVersion.text = Localization.Get("message013");
        }

        // Integer division truncates to whole megabytes. For example, 5,767,168 bytes gives 5632
        // and then 5, shown as "5M". Anything under 1 MB shows "0M".
        lblCache.text = String.Format("{0}M", Caching.spaceOccupied / 1024 / 1024);
    }

    private void OnFeedback()
    {
        // Passing 1 and 1 makes SetView slide this screen out with OnPlayForwardLeft and bring the
        // feedback screen in with OnPlayForwardRight.
        UIViewManger.Instance.SetView(viewType, UIViewType.FeedbackGroup, 1, 1);
    }

    private void OnVersion()
    {
        if (ServerData.IsLocalAppVersion)
        {
            UILoadingError.ShowError(Localization.Get("message012"));
        }
        else
        {
            UILoadingError.ShowTip(Localization.Get("error012"),
            Localization.Get("error013"), () =>
            {
                OnOpenAppURL();
            });
        }

    }

    private void OnCache()
    {
        UILoadingError.ShowTip(string.Empty,Localization.Get("message018"),() => {
            OnCleanCache();
        },2);
    }
    private void OnCleanCache()
    {
        // After the cache is cleared, OnRefresh recomputes the cache label from the new
        // spaceOccupied.
        Caching.CleanCache();
        OnRefresh();
    }

    private void OnQuitLogin()
    {
        UILoadingError.ShowTip(string.Empty,Localization.Get("error026"),() =>
        {
            OnQuit();
        },2);

    }

    private void OnQuit()
    {
        // Only the request is started here. The screen change waits for OnServerOutSuccess.
        StartCoroutine(HTTPStart.Instance.Post_LoginOut(PlayerPrefs.GetString("username")));
    }

    private void OnOpenAppURL()
    {
        Application.OpenURL(ServerData.APPUpdatePath);
    }


}
