/*
 * Sends the app's HTTP requests with Unity's WWW class and passes the replies to listeners through
 * events. Callers run most methods as coroutines on this component, which they reach through the
 * static Instance. Only Post_IMEI and Register start their own coroutine. Each method fills a
 * WWWForm (sent as a POST) or builds a URL (sent as a GET) from PlayerPrefs, ServerData and
 * endpoint strings looked up with Localization.Get. It waits for the reply, then raises
 * EventOnServerError with the error text or EventOnMessageReceived with the body. Some of the GET
 * builders also store their URL in static fields on ServerData or UIInfo.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

public class HTTPStart : MonoBehaviour
{

    /// <summary>
    /// Raised with the raw response body on success. Most requests share this one event, so a
    /// handler receives replies to every request that raises it and must tell them apart from the
    /// body.
    /// </summary>
    public event Action<string> EventOnMessageReceived;
    /// <summary>
    /// Raised only by Get_Scan and Post_ScanLogin, which keeps web-page replies out of the shared
    /// EventOnMessageReceived stream.
    /// </summary>
    public event Action<string> EventOnMessage_Web;
    public event Action<string> EventOnServerError;

    /// <summary>
    /// Assigned in Awake and overwritten by each HTTPStart that awakes, so with several instances
    /// in a scene the last one awoken serves every caller, and it is null before any has awoken.
    /// </summary>
    public static HTTPStart Instance;

    /// <summary>
    /// Shared by Post_APPUpdate, Post_HotUpdate and Post_DownLoadModelPath. It is set only on iOS,
    /// Android or the Windows editor; on any other platform it keeps whatever an earlier call
    /// stored.
    /// </summary>
    string platformInfo = string.Empty;
    void Awake()
    {
        Instance = this;
    }

    ///发送imei
    public void Post_IMEI()
    {
        Debug.Log(Localization.Get("log001"));
        // Starts the IMEI coroutine on this component, so the caller does not need to run it.
        StartCoroutine(IMEI());
    }
    /// <summary>
    /// Posts only the device identifier to the same wwwLogin endpoint as Post_Login, with no
    /// username or password. The outcome is logged and no event is raised.
    /// </summary>
    IEnumerator IMEI()
    {  //获取imei的post请求
        WWWForm form = new WWWForm();
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);

        WWW www = new WWW(Localization.Get("wwwLogin"), form);
        // Suspends the coroutine until the request finishes. Afterwards error is null on success
        // and holds a message on failure.
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// 玩家登陆的客户端发送请求
    /// </summary>
    /// <param name="mUserID">M user I.</param>
    /// <param name="mPassword">M password.</param>
    public IEnumerator Post_Login(string mUserID, string mPassword)
    {
        UILoadingError.ShowLoading();

        WWWForm form = new WWWForm();

        Debug.Log("发送登陆post");
        // The credentials are read from the PlayerPrefs keys username and password, so they must
        // be saved there before this coroutine runs.
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("password",PlayerPrefs.GetString("password"));
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);
        // logintype 1 marks this login. Post_Login_Enterprise posts the same four fields with
        // logintype 2 to the wwwLoginQiye endpoint.
        form.AddField("logintype", 1);
        WWW www = new WWW(Localization.Get("wwwLogin"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            // The null check is needed because an event with no subscribers is null, and invoking
            // it would throw.
            if(EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }


        }
    }
    /// <summary>
    /// 登陆的post请求
    /// </summary>
    /// <param name="mUserID">M user I.</param>
    /// <param name="mPassword">M password.</param>
    public IEnumerator Post_Login_Enterprise(string mUserID, string mPassword)
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();

        Debug.Log("发送登陆post");
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("password",PlayerPrefs.GetString("password"));
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);
        form.AddField("logintype", 2);
        WWW www = new WWW(Localization.Get("wwwLoginQiye"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }


        }
    }
    /// <summary>
    /// Wraps Post_Register in StartCoroutine. Unlike the login methods, the phone number and
    /// password come from the arguments rather than PlayerPrefs.
    /// </summary>
    public void Register(string mPhoneNum, string mPassword)
    {
        StartCoroutine(Post_Register(mPhoneNum, mPassword));
    }
    /// <summary>
    /// 发送注册post
    /// </summary>
    /// <returns>The register.</returns>
    /// <param name="mPhoneNum">M phone number.</param>
    /// <param name="mPassword">M password.</param>
    IEnumerator Post_Register(string mPhoneNum, string mPassword)
    {
        UILoadingError.ShowLoading();

        WWWForm form = new WWWForm();

        form.AddField("phonenumber", mPhoneNum);
        form.AddField("password", mPassword);
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);
        WWW www = new WWW(Localization.Get("wwwRegister"),form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
        }
    }

    ///用户中心文字信息
    public IEnumerator Post_UserData()
    {
        // The Localization value must end with a slash, because the format appends type/ directly.
        // Username and password are percent-escaped so characters such as / or spaces stay inside
        // their path segment; for AccountType 2 and username "a b" the path continues
        // type/2/username/a%20b/password/…/www222.html. The URL is kept in ServerData.UserDataURL,
        // and on success the body is only logged.
        ServerData.UserDataURL = String.Format("{0}type/{1}/username/{2}/password/{3}/www222.html", Localization.Get("wwwUserData"), ServerData.AccountType, Uri.EscapeDataString(PlayerPrefs.GetString("username")), Uri.EscapeDataString(PlayerPrefs.GetString("password")));
        WWW www=new WWW(ServerData.UserDataURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// 发送新闻api
    /// </summary>
    public IEnumerator Post_NewsMessage()
    {
        // The username is appended directly after the base. For example, base B/ and username u
        // give B/u/type/{AccountType}.html. Only the stored URL remains afterwards; success just
        // logs the body.
        ServerData.NewMessageURL = String.Format("{0}{1}/type/{2}.html",Localization.Get("www"), PlayerPrefs.GetString("username"),ServerData.AccountType);

        WWW www=new WWW(ServerData.NewMessageURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// space api;
    /// </summary>
    public IEnumerator Post_Space()
    {
        // The URL is stored in ServerData.SpaceURL. The request raises no event on either outcome,
        // so its only lasting effect is the stored URL.
        ServerData.SpaceURL = String.Format("{0}type/{1}/username/{2}.html", Localization.Get("wwwspace"), ServerData.AccountType, PlayerPrefs.GetString("username"));

        WWW www=new WWW(ServerData.SpaceURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// 发送积分兑换h5页面
    /// </summary>
    /// <returns>The integral exchange.</returns>
    public IEnumerator Post_IntegralExchange()
    {
        // Same path shape as Post_UserData without the trailing www222 segment, with escaped
        // credentials. The result goes to UIInfo.IntegralExchangeURL and no event is raised.
        UIInfo.IntegralExchangeURL = String.Format("{0}type/{1}/username/{2}/password/{3}.html", Localization.Get("wwwIntegralExchange"), ServerData.AccountType, Uri.EscapeDataString(PlayerPrefs.GetString("username")), Uri.EscapeDataString(PlayerPrefs.GetString("password")));

        WWW www=new WWW(UIInfo.IntegralExchangeURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// post充值h5页面
    /// </summary>
    /// <returns>The recharge.</returns>
    public IEnumerator Post_Recharge()
    {
        // Stored in UIInfo.RechargeURL, with the username inserted as it is. No event is raised
        // for either outcome.
        UIInfo.RechargeURL = String.Format("{0}type/{1}/username/{2}.html", Localization.Get("wwwrecharge"), ServerData.AccountType, PlayerPrefs.GetString("username"));

        WWW www=new WWW(UIInfo.RechargeURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// 获取忘记密码页面
    /// </summary>
    /// <returns>The retrieve password.</returns>
    public IEnumerator Get_RetrievePassword()
    {
        // Here the format inserts the slash itself, giving {base}/{AccountType}.html, so a base
        // ending in a slash would produce a double slash.
        UIInfo.RetrievePasswordURL = String.Format("{0}/{1}.html", Localization.Get("wwwRetrievePassword"), ServerData.AccountType);

        WWW www=new WWW(UIInfo.RetrievePasswordURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
        }
    }
    /// <summary>
    /// 推出时发送的请求
    /// </summary>
    public IEnumerator Post_LoginOut(string mUserName)
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();

        // The username sent comes from PlayerPrefs, alongside ServerData.AccountType as usertype.
        form.AddField("username",PlayerPrefs.GetString("username"));

        form.AddField("usertype",ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwServerOut"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 手机端发送的反馈意见请求
    /// </summary>
    /// <returns>The feed back.</returns>
    /// <param name="mUserName">M user name.</param>
    /// <param name="mFeedConent">M feed conent.</param>
    public IEnumerator PostFeedBack(string mUserName, string mFeedConent)
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        // Only the feedback text is taken from the arguments. The username field is read from
        // PlayerPrefs.
        form.AddField("feedback", mFeedConent);
        form.AddField("usertype",ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwfeedback"), form);
        
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送用户头像和昵称的请求
    /// </summary>
    public IEnumerator Post_GetUserInfo()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        // Post_GetUserInfo, Post_GetTask, Post_Sgin, Post_ShareSuccess and Post_TaskUserState all
        // post just username and usertype. They differ only in the Localization key of the
        // endpoint.
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("usertype",ServerData.AccountType);
        WWW www=new WWW(Localization.Get("wwwuserInfo"),form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送版本更新的请求
    /// </summary>
    /// <returns>The APPU pdate.</returns>
    public IEnumerator Post_APPUpdate()
    {
        WWWForm form = new WWWForm();
        // The current version is read from the PlayerPrefs key appversion, so it must be stored
        // before this runs.
        form.AddField("version",PlayerPrefs.GetString("appversion"));
        // Maps the runtime platform to the systemtype value. The Windows editor counts as android,
        // so editor runs get the Android reply.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            platformInfo = "ios";
        }else if(Application.platform == RuntimePlatform.Android||Application.platform==RuntimePlatform.WindowsEditor){
            platformInfo="android";
        }
        // Sends whatever platformInfo holds after the checks above, including a value left over
        // from an earlier call.
        form.AddField ("systemtype", platformInfo);
        WWW www = new WWW(Localization.Get("wwwappUpdate"),form);
        
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }

    //自动登陆
    public IEnumerator Post_AutoLogin()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        // Auto-login identifies the device by deviceUniqueIdentifier plus the account type,
        // without any credentials.
        form.AddField("imei", SystemInfo.deviceUniqueIdentifier);
        form.AddField("usertype",ServerData.AccountType);
        Debug.Log("AUTOLOGIN = " + ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwautologin"),form);
        
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }

    //发送ar文本请求
    public IEnumerator Post_AR(string mImageID)
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        // mImageID is forwarded as imageid, together with the stored username and the account
        // type.
        form.AddField("imageid", mImageID);
        form.AddField("usertype", ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwar"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
            
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    //发送任务请求
    public IEnumerator Post_GetTask()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("usertype", ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwtask"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送签到请求
    /// </summary>
    /// <returns>The sgin.</returns>
    public IEnumerator Post_Sgin()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("usertype", ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwsgin"), form);
        
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送图片或者视频请求
    /// </summary>
    /// <returns>The up load.</returns>
    /// <param name="mIntruduce">M intruduce.</param>
    /// <param name="mName">M name.</param>
    /// <param name="mData">M data.</param>
    /// <param name="mType">M type.</param>
    public IEnumerator Post_UpLoad(string mIntruduce, string mName, byte[] mData, int mType)
    {
        UILoadingError.ShowLoading();
        Debug.LogError("mIntruduce" + mIntruduce + "   mName" + mName + "  mData" + mData + PlayerPrefs.GetString("username"));
        WWWForm form = new WWWForm();
        // Starts as null and is assigned only in the branch that matches mType.
        WWW wwwUpLoad = null;
        
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("intruduce", mIntruduce);
        form.AddField("usertype", ServerData.AccountType);
        // mType 1 sends the bytes as imagedata, with imagename, to wwwuploadimage. mType 2 sends
        // them as videodata, with videoname, to wwwuploadvideo. AddBinaryData makes the form
        // multipart.
        if (mType == 1)
        {
            form.AddField("imagename", mName);
            form.AddBinaryData("imagedata",mData);
            wwwUpLoad = new WWW(Localization.Get("wwwuploadimage"),form);
        }
        else if (mType == 2)
        {
            form.AddField("videoname",mName);
            form.AddBinaryData("videodata",mData);
            wwwUpLoad = new WWW(Localization.Get("wwwuploadvideo"),form);
        }
        
        yield return wwwUpLoad;
        if (wwwUpLoad.error != null)
        {
            Debug.LogError("error: " + wwwUpLoad.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(wwwUpLoad.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(wwwUpLoad.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(wwwUpLoad.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送分享请求
    /// </summary>
    /// <returns>The share.</returns>
    /// <param name="mIntruduce">M intruduce.</param>
    /// <param name="mName">M name.</param>
    /// <param name="mData">M data.</param>
    /// <param name="mType">M type.</param>
    public IEnumerator Post_Share(string mIntruduce,string mName,byte[] mData,int mType)
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        WWW wwwUpLoad = null;

        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("intruduce", mIntruduce);
        form.AddField("usertype", ServerData.AccountType);
        // Mirrors Post_UpLoad with share-prefixed field names and the wwwshareimage or
        // wwwsharevideo endpoint. On success it raises the event without logging the body, and
        // failures go to Debug.Log rather than LogError.
        if (mType == 1)
        {
            form.AddField("shareimagename", mName);
            form.AddBinaryData("shareimagedata",mData);
            wwwUpLoad = new WWW(Localization.Get("wwwshareimage"),form);
        }
        else if (mType == 2)
        {
            form.AddField("sharevideoname",mName);
            form.AddBinaryData("sharevideodata",mData);
            wwwUpLoad = new WWW(Localization.Get("wwwsharevideo"),form);
        }
        yield return wwwUpLoad;
        if (wwwUpLoad.error != null)
        {
            Debug.Log("error: " + wwwUpLoad.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(wwwUpLoad.error);
            }
            
        }
        else
        {
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(wwwUpLoad.text);
            }
        }
        
        
    }
    /// <summary>
    /// 扫描发送的请求.
    /// </summary>
    /// <returns>The scan.</returns>
    /// <param name="mUrl">M URL.</param>
    public IEnumerator Get_Scan(string mUrl)
    {
        // mUrl is requested as given, as a GET. The body goes to EventOnMessage_Web, and failures
        // are only logged.
        WWW www=new WWW(mUrl);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessage_Web != null)
            {
                EventOnMessage_Web(www.text);
            }
        }
    }
    /// <summary>
    /// 发送二维码登陆网页请求
    /// </summary>
    /// <returns>The scan login.</returns>
    public IEnumerator Post_ScanLogin()
    {
        
        // The format inserts the slash after the base and puts the type last rather than first.
        // Username and password are escaped as in Post_UserData.
        string url = String.Format("{0}/username/{1}/password/{2}/type/{3}.html",Localization.Get("wwwokloginpc"),Uri.EscapeDataString(PlayerPrefs.GetString("username")), Uri.EscapeDataString(PlayerPrefs.GetString("password")), ServerData.AccountType);
        Debug.Log (Localization.Get("wwwokloginpc"));
        WWW www=new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            
            if (EventOnMessage_Web != null)
            {
                EventOnMessage_Web(www.text);
            }
        }
    }
    /// <summary>
    /// 发送热更新请求
    /// </summary>
    /// <returns>The hot update.</returns>
    /// <param name="mImagesBatch">批次</param>
    public IEnumerator Post_HotUpdate(int mImagesBatch)
    {
        WWWForm form = new WWWForm();
        //原始图片资源
        form.AddField("appid", 1);
        // mImagesBatch is sent as batch beside the fixed appid. The platform mapping that follows
        // is the same one Post_APPUpdate uses.
        form.AddField("batch",mImagesBatch);

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            platformInfo = "ios";
        }else if(Application.platform == RuntimePlatform.Android||Application.platform==RuntimePlatform.WindowsEditor){
            platformInfo="android";
        }
        form.AddField ("systemtype", platformInfo);

        WWW www = new WWW(Localization.Get("wwwhotupdate"), form);
        
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 兑换金币，下载模型
    /// </summary>
    public IEnumerator Post_SubGold(string mImageId,int mModelPay)
    {
        UILoadingError.ShowLoading();
        Debug.LogError(mImageId);
        WWWForm form = new WWWForm();
        form.AddField("imageid", mImageId);
        // The caller's mModelPay is posted as the integer field modelpay next to imageid, the
        // stored username and the account type.
        form.AddField("modelpay", mModelPay);
        form.AddField("username", PlayerPrefs.GetString("username"));
        form.AddField("usertype",ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwsubgold"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送分享请求
    /// </summary>
    public IEnumerator Post_ShareSuccess()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();

        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("usertype",ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwsharesuccess"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送模型文件下载请求
    /// </summary>
    /// <returns>The download model path.</returns>
    /// <param name="mImageID">M image I.</param>
    public IEnumerator Post_DownLoadModelPath(string mImageID)
    {
        UILoadingError.ShowLoading();
        Debug.Log(mImageID);
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("imageid", mImageID);
        form.AddField("usertype", ServerData.AccountType);
        // Reuses the platform mapping, so systemtype depends on the same shared platformInfo field
        // as the other two platform-aware requests.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            platformInfo = "ios";
        }else if(Application.platform == RuntimePlatform.Android||Application.platform==RuntimePlatform.WindowsEditor){
            platformInfo="android";
        }
        form.AddField ("systemtype", platformInfo);
        WWW www = new WWW(Localization.Get("wwwdownload"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    /// <summary>
    /// 发送任务文字信息及签到请求
    /// </summary>
    /// <returns>The task user state.</returns>
    public IEnumerator Post_TaskUserState()
    {
        UILoadingError.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("username",PlayerPrefs.GetString("username"));
        form.AddField("usertype", ServerData.AccountType);
        WWW www = new WWW(Localization.Get("wwwtaskuserdata"), form);

        yield return www;
        if (www.error != null)
        {
            Debug.LogError("error: " + www.error);
            if (EventOnServerError != null)
            {
                EventOnServerError(www.error);
            }
        }
        else
        {
            Debug.LogError("请求成功");
            Debug.LogError(www.text);
            if (EventOnMessageReceived != null)
            {
                EventOnMessageReceived(www.text);
            }
            
            
        }
    }
    
}


/// <summary>
/// Property bag for the fields of a server reply. hotimagelist holds a LitJson JsonData value, so
/// that list can be walked without a typed class. OpCode is a short like the constants in the
/// OpCode class, and a packet whose OpCode was never set reads 0, which none of those constants
/// use.
/// </summary>
public class NetPacket
{
    private short opCode;
	public string systemtype{ get; set; }
	public JsonData hotimagelist{ get; set; }
	public string appversion{get;set;}
	public int balanceno{get;set;}
	public int modelpay{get;set;}
	public int jifentype{get;set;}
	public string perfectmember{get;set;}
	public string imagepath{get;set;}
	public string modelpath{get;set;}
	public int scan{ get; set; }
	public int signinnum{get;set;}
	public string signin{ get; set; }
	public string shareimagepath{ get; set; }
	public string sharevideopath{ get; set; }
	public string data{ get; set; }
	public string info{get;set;}
	public short status{ get;set; }
	public string token{ get;set;}
	public int error{get;set;}
	public int gold{ get; set; }
	public int jifen{get; set;}
	public int level{ get; set; }
	public string apppath{get;set;}
    public short OpCode
    {
        get
        {
            return opCode;
        }
        set
        {
            opCode = value;
        }
    }

    public string messageId { get; set; }
}
