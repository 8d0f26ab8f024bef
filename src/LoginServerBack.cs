/*
 * Turns parsed server responses into user feedback, shared state and events. The base class parses
 * each HTTP response into a NetPacket and then calls OnHTTPMessageCallBack and OnHotImageList, in
 * that order. This class reads the packet's error code, then its status code, then its info text,
 * each in its own switch. For each match it shows localized snackbars or toasts, writes results
 * into ServerData and raises the matching event for screens that subscribed. OnHotImageList
 * rebuilds the image dictionary, and OnWebMessage reacts to the separate web channel. Several
 * status cases change PlayerInfo or TaskInfo in place, so earlier responses must already have
 * created those objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class LoginServerBack : ServerAction
{
    /// <summary>
    /// Set in Awake. It hides ServerAction.Instance, which base.Awake also points at this object,
    /// so callers typed to this class reach it without a cast.
    /// </summary>
    public static LoginServerBack Instance = null;

    private string messageReceived;

    /// <summary>
    /// Where a case below stores packet data in ServerData, it does so before raising its event, so
    /// handlers can read the new values. An event with no subscribers is null and is skipped.
    /// </summary>
    public event Action OnLoginSuccess;
    public event Action OnNotRegister;
    public event Action OnLoginSuccessQiye;
    public event Action OnRegisterSuccess;
    public event Action OnServerOutSuccess;
    public event Action OnGetPlayerInfo;
    public event Action OnGetAllTaskType;
    public event Action OnSginBack;
    public event Action OnUpLoadBack;
    public event Action OnShareBack;
    public event Action OnARBack;
    public event Action OnFeedBack;
    public event Action OnAutoLogin;
    public event Action OnDownLoad;
    public event Action OnSubGoldBack;
    public event Action OnBalanceno;

    public event Action OnAppUpdate;

    public event Action OnImageUpdate;

    public event Action OnTaskUserData;
    /// <summary>
    /// Plain delegate fields rather than events, raised by OnWebMessage. Outside code can assign
    /// them directly, which replaces any earlier handler.
    /// </summary>
    public System.Action EventWebMessage;
    public System.Action EventWebLoginMessage;
    protected override void Awake()
    {
        base.Awake();
        // Runs after base.Awake, so both ServerAction.Instance and this class's Instance refer to
        // this component.
        Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void On_HTTP_ServerError(string message)
    {
        base.On_HTTP_ServerError(message);
        // Only messages containing 404 or 500 show an error, and both show the same error020 text.
        // For example, "404 Not Found" shows it, while a message containing neither number shows
        // nothing here.
        if (message.Contains("404"))
        {
            UILoadingError.ShowError(Localization.Get("error020"));
        }
        else if (message.Contains("500"))
        {
            UILoadingError.ShowError(Localization.Get("error020"));
        }
    }

    protected override void OnMessageReceived(string message)
    {
        base.OnMessageReceived(message);

        // Relies on base.OnMessageReceived having just parsed the text into netPacket.
        Debug.Log("LoginServerBack = " + netPacket.info);

    }

    protected override void OnHTTPMessageCallBack(NetPacket mNetPacket, string message = null)
    {
        base.OnHTTPMessageCallBack(mNetPacket, message);

        // The loading overlay is closed for every response before any feedback is shown, so each
        // case below only adds a message or raises an event.
        UILoadingError.CloseLoading();
        //error错误
        switch (mNetPacket.error)
        {

            // The error switch, the status switch and the info switch are independent, so one
            // packet can trigger a message from each. Codes that match no case pass through all
            // three silently.
            case OpCode.Error_Login:
                UILoadingError.ShowError(Localization.Get("error005"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_LoginQiye:
                UILoadingError.ShowError(Localization.Get("error005"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_Register:
                UILoadingError.ShowError(Localization.Get("error031"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_Out:
                UILoadingError.ShowError(Localization.Get("error022"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_UpLoadImage:
                UILoadingError.ShowError(Localization.Get("error017"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_UpLoadVideo:
                UILoadingError.ShowError(Localization.Get("error017"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_ShareImage:
                UILoadingError.ShowError(Localization.Get("error017"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_ShareVideo:
                UILoadingError.ShowError(Localization.Get("error017"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_Sgin:
                UILoadingError.ShowError(Localization.Get("error014"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_AppUpdate:
                // On this error code the update event fires only when the raw response text is
                // exactly 12 characters long. A response of any other length is ignored here.
                if (message.Length == 12)
                {
                    if (OnAppUpdate != null)
                        OnAppUpdate();
                }
                break;

            case OpCode.Error_FeedBack:
                UILoadingError.ShowError(Localization.Get("error023"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_UserInfo:
                UILoadingError.ShowError(Localization.Get("error020"));
                break;

            case OpCode.Error_DownloadModel:
                UILoadingError.ShowError(Localization.Get("error016"), EnumErrorShow.Snackbar);
                break;
            case 39:
                UILoadingError.ShowError(Localization.Get("error024"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Error_Password:
                UILoadingError.ShowError(Localization.Get("error010"), EnumErrorShow.Snackbar);
                break;
            // Raw code 42 shows no message. It only raises OnBalanceno and leaves the reaction to
            // subscribers.
            case 42:
                if (OnBalanceno != null)
                    OnBalanceno();
                break;
        }


        //status对应的返回值处理    
        switch (mNetPacket.status)
        {

            case OpCode.Succes_HaveRegister:
                UILoadingError.ShowError(Localization.Get("error004"), EnumErrorShow.Snackbar);
                break;
            case OpCode.Success_Login:
                UILoadingError.ShowError(Localization.Get("error007"), EnumErrorShow.Toast);
                if (OnLoginSuccess != null)
                    OnLoginSuccess();
                break;
            case OpCode.Success_LoginQiye:
                UILoadingError.ShowError(Localization.Get("error007"), EnumErrorShow.Toast);
                if (OnLoginSuccessQiye != null)
                    OnLoginSuccessQiye();
                break;
            case OpCode.Success_Register:
                UILoadingError.ShowError(Localization.Get("error006"), EnumErrorShow.Toast);
                // Replaces any previous PlayerInfo with one that holds only the gold from the
                // packet. Integral, level and user name are not set here; a Success_PlayerInfo
                // response rebuilds the whole object.
                ServerData.PlayerInfo = new PlayerInfo()
                {
                    Gold = mNetPacket.gold
                };
                if (OnRegisterSuccess != null)
                    OnRegisterSuccess();
                break;
            case OpCode.Succes_Out:

                // The loading overlay is shown only when a handler is attached, just before it
                // runs. With no subscriber this status has no visible effect.
                if (OnServerOutSuccess != null)
                {
                    UILoadingError.ShowLoading();
                    OnServerOutSuccess();
                }
                break;
            case OpCode.Success_UpLoadImage:
                UILoadingError.ShowError(Localization.Get("error008"), EnumErrorShow.Toast);
                // Writes into the existing PlayerInfo, so a Success_PlayerInfo or Success_Register
                // response must have created it first.
                ServerData.PlayerInfo.Integral = mNetPacket.jifen;
                if (OnUpLoadBack != null)
                    OnUpLoadBack();
                break;
            // Unlike the image upload case, no integral value is copied from the packet.
            case OpCode.Succes_UpLoadVideo:
                UILoadingError.ShowError(Localization.Get("error008"), EnumErrorShow.Toast);
                if (OnUpLoadBack != null)
                    OnUpLoadBack();
                break;
            case OpCode.Success_ShareImage:
                UILoadingError.ShowError(Localization.Get("error008"), EnumErrorShow.Toast);
                // The share path and the jifentype flag are stored for the share flow.
                // ShareManager.ShareResultHandler later posts a share-success request only when
                // IsAddIntegral is 1.
                ServerData.SharePath = mNetPacket.shareimagepath;
                ServerData.IsAddIntegral = mNetPacket.jifentype;
                if (OnShareBack != null)
                    OnShareBack();
                break;
            case OpCode.Success_ShareVideo:
                UILoadingError.ShowError(Localization.Get("error008"), EnumErrorShow.Toast);
                ServerData.SharePath = mNetPacket.sharevideopath;
                ServerData.IsAddIntegral = mNetPacket.jifentype;
                if (OnShareBack != null)
                    OnShareBack();
                break;
            case OpCode.Success_Sgin:
                //签到
                UILoadingError.ShowError(Localization.Get("error021"), EnumErrorShow.Toast);
                ServerData.PlayerInfo.Integral = mNetPacket.jifen;
                // Updates the TaskInfo created by a Success_Task response. The sign-in day count
                // comes from signinnum.
                ServerData.TaskInfo.SginDay = mNetPacket.signinnum;
                if (OnSginBack != null)
                    OnSginBack();
                break;
            case OpCode.Success_AppUpdate:
                //app      
                ServerData.APPUpdatePath = mNetPacket.apppath;
                ServerData.ServerAppVersion = mNetPacket.appversion;

                if (OnAppUpdate != null)
                    OnAppUpdate();

                break;
            case OpCode.Success_FeedBack:
                //意见反馈
                UILoadingError.ShowError(Localization.Get("error011"));
                if (OnFeedBack != null)
                    OnFeedBack();
                break;
            case OpCode.Success_UserInfo:
                //完善资料
                ServerData.TaskInfo.UserData = mNetPacket.perfectmember;
                if (OnTaskUserData != null)
                    OnTaskUserData();
                break;
            // Raw status 25 stores the scan count from the packet and raises OnARBack.
            case 25:
                ServerData.ScaneNum = mNetPacket.scan;
                if (OnARBack != null)
                    OnARBack();
                break;
            // Raw status 27 stores the model URL and its pay flag, then raises OnDownLoad.
            case 27:
                ServerData.ModelUrl = mNetPacket.modelpath;
                ServerData.ModelPay = mNetPacket.modelpay;

                if (OnDownLoad != null)
                    OnDownLoad();
                break;
            // Rebuilds PlayerInfo from scratch. The packet carries no user name, so it is read
            // from the locally saved "username" preference and is empty if that was never saved.
            case OpCode.Success_PlayerInfo:
                //信息
                ServerData.PlayerInfo = new PlayerInfo()
                {
                    Integral = mNetPacket.jifen,
                    Gold = mNetPacket.gold,
                    VipLevel = mNetPacket.level,
                    UserName = PlayerPrefs.GetString("username"),
                };

                // With no OnGetPlayerInfo subscriber the new data is still stored, but error020 is
                // shown and the currently open view is asked to refresh itself.
                if (OnGetPlayerInfo != null)
                    OnGetPlayerInfo();
                else
                {
                    UILoadingError.ShowError(Localization.Get("error020"));
                    UIViewManger.Instance.GetCurrentOpenView().OnRefresh();
                }

                break;
            case OpCode.Success_Update:
                //图片更新
                ServerData.HotUpdate = mNetPacket.imagepath;

                if (OnImageUpdate != null)
                    OnImageUpdate();

                break;
            // Creates the TaskInfo that the sign-in and profile-completion cases later modify in
            // place.
            case OpCode.Success_Task:
                //第一次获取该用户的签到记录         
                ServerData.TaskInfo = new TaskInfo()
                {
                    UserData = mNetPacket.perfectmember,
                    SginIn = mNetPacket.signin,
                    SginDay = mNetPacket.signinnum,
                };
                if (OnGetAllTaskType != null)
                    OnGetAllTaskType();
                break;
            case OpCode.Success_NotRegister:
                UILoadingError.ShowError(Localization.Get("error025"), EnumErrorShow.Snackbar);
                break;
            // Raw status 38 refreshes only the model pay flag, then raises OnSubGoldBack.
            case 38:
                ServerData.ModelPay = mNetPacket.modelpay;
                if (OnSubGoldBack != null)
                    OnSubGoldBack();
                break;
            // Updates the integral silently, with no message and no event.
            case OpCode.Success_AddIntegral:
                ServerData.PlayerInfo.Integral = mNetPacket.jifen;
                break;

        }

        // Matched on the exact info text, independent of status. This shows error004 as a default
        // popup, apart from the snackbar the Succes_HaveRegister status shows, so a packet with
        // both shows two messages.
        switch (mNetPacket.info)
        {
            case "手机号已注册":
                UILoadingError.ShowError(Localization.Get("error004"));
                break;
        }
    }



    protected override void OnHotImageList(NetPacket mNetPacket)
    {
        base.OnHotImageList(mNetPacket);

        // A packet without a hot image list leaves the previous dictionary untouched. Otherwise
        // the dictionary is replaced wholesale, not merged.
        if (mNetPacket.hotimagelist == null)
            return;

        ServerData.imagesData = new Dictionary<string, Image>();

        for (int i = 0; i < mNetPacket.hotimagelist.Count; i++)
        {
            // Each list entry is serialized back to JSON text and mapped again into an Image.
            JsonToImageData(mNetPacket.hotimagelist[i].ToJson());
        }

        Debug.Log(ServerData.imagesData.Count);
    }

    /// <summary>
    /// Concatenates the ID and path of every image received, so it grows with each list.
    /// </summary>
    string MessageReceived;
    private void JsonToImageData(string mJson)
    {
        Image mData = JsonMapper.ToObject<Image>(mJson, false);

        MessageReceived += mData.imageID;
        MessageReceived += mData.imagePath;

        // Dictionary.Add throws on a duplicate or null imageID. That ends the loop in
        // OnHotImageList, with the earlier entries already added.
        ServerData.imagesData.Add(mData.imageID, mData);
    }

    protected override void OnWebMessage(WebInfo mWebInfo)
    {
        base.OnWebMessage(mWebInfo);
        // The two checks are independent: a message with res "1" and red 2 raises both delegates.
        if (mWebInfo.res == "1")
        {
            if (EventWebMessage != null)
                EventWebMessage();
        }
        if (mWebInfo.red == 2)
        {
            UILoadingError.ShowError(Localization.Get("error007"), EnumErrorShow.Toast);
            if (EventWebLoginMessage != null)
                EventWebLoginMessage();
        }
    }
}
