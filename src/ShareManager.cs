/*
 * Wraps the ShareSDK component on the same GameObject to open share menus and post content to
 * single platforms, and logs the SDK's result callbacks. Start fetches the SDK component and
 * attaches the five result handlers, so no share method should be called before Start has run.
 * Share and ShareFriends open the SDK's share menu with the current request ID, while the
 * per-platform methods increment the ID and share directly. A successful share reports back to the
 * server through HTTPStart only when the flag stored from the last share response allows it.
 * Update quits the app when Escape, the Android back key, is pressed.
 */
using System.Collections;
using UnityEngine;


public class ShareManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake so other scripts can reach the manager; a second instance would replace it.
	/// </summary>
	public static ShareManager Instance;
	public GUISkin demoSkin;

    public cn.sharesdk.unity3d.ShareSDK ssdk;

    public enum DemoType
    {
        RECBar,
        RECClassic
    }

	private bool started = false;

	//for all demos
	private int fontSize;
	private Rect panel;
	private Rect btnStart;
	private Rect btnStop;
	private Rect btnProfile;

	public DemoType type;
    /// <summary>
    /// Request ID passed to the SDK. The per-platform share methods increment it before each call,
    /// while Share and ShareFriends reuse the current value.
    /// </summary>
    int reqID = 0;

    void Awake()
    {
        Instance = this;
    }

    void Start() {
        // GetComponent returns null when no ShareSDK sits on this GameObject, and the handler
        // assignments below would then throw.
        ssdk = this.gameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>();

        ssdk.authHandler = new cn.sharesdk.unity3d.ShareSDK.EventResultListener(AuthResultHandler);
        ssdk.shareHandler = new cn.sharesdk.unity3d.ShareSDK.EventResultListener(ShareResultHandler);
        ssdk.showUserHandler = new cn.sharesdk.unity3d.ShareSDK.EventResultListener(GetUserInfoResultHandler);
        ssdk.getFriendsHandler = new cn.sharesdk.unity3d.ShareSDK.EventResultListener(GetFriendsResultHandler);
        ssdk.followFriendHandler = new cn.sharesdk.unity3d.ShareSDK.EventResultListener(FollowFriendResultHandler);
        // for all demos
        float ratio = Screen.width / 1920.0f;
        // Sizes scale with screen width against a 1920-pixel reference. On a 1080-wide screen the
        // ratio is 0.5625, so the font size is (int)(40 × 0.5625) = 22 and the panel starts 16.875
        // pixels from the corner.
        fontSize = (int) (40 * ratio);
        panel = new Rect(30*ratio, 30*ratio, 310*ratio, 360*ratio);
        btnStart = new Rect(60*ratio, 120*ratio, 250*ratio, 60*ratio);
        btnStop = new Rect(60*ratio, 210*ratio, 250*ratio, 60*ratio);
        btnProfile = new Rect(60*ratio, 300*ratio, 250*ratio, 60*ratio);
    }

	void Update() 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}


    public void Share(string mTitle,string mContent,string mShareURL)
    {
        Hashtable content = new Hashtable();
        // The same URL is used as both the image and the link. Type "1" and the classic theme are
        // passed through to the SDK's share menu.
        content["content"] = mContent;
        content["image"] = mShareURL;
        content["title"] = mTitle;
        content["url"] = mShareURL;
        //网页地址
        content["type"] = "1";
        content["shareTheme"] = "classic";
        ///分享描述设置
        content["site"] = "芝士熊猫";

        // The null platform list and the 100, 100 position are handed to the SDK unchanged.
        ssdk.ShowShareMenu(reqID, null, content, 100, 100);
    }

    public void ShareFriends(string mShareURL)
    {
        Hashtable content = new Hashtable();
        // Here the URL itself is the body text and the title comes from localized message016; no
        // image or type is set.
        content["content"] = mShareURL;
        content["title"] = Localization.Get("message016");
        content["url"] = mShareURL;
        //网页地址
        content["shareTheme"] = "classic";
        ///分享描述设置
        content["site"] = "芝士熊猫";

        ssdk.ShowShareMenu(reqID, null, content, 100, 100);
    }


    public void ShareQQ(string mShareURL)
    {
        reqID++;
        Hashtable content = new Hashtable();
        content["url"] = mShareURL;

        // The QQ, WeChat timeline, Sina and email methods send only the URL and leave the other
        // fields to the SDK.
        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.QQ, content);
    }

    public void ShareQZone(string mShareURL)
    {
        reqID++;
        Hashtable content = new Hashtable();
        // QZone gets a fuller payload than the other platforms, with fixed title, text, image and
        // music fields around the caller's URL, which also serves as siteUrl.
        content["content"] = "芝士熊猫";
        content["image"] = "https://f1.webshare.mob.com/code/demo/img/1.jpg";
        content["title"] = "芝士熊猫";
        content["description"] = "芝士熊猫";
        content["url"] = mShareURL;
        content["type"] = "1";
        content["siteUrl"] = mShareURL;
        content["site"] = "芝士熊猫";
        content["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";

        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.QZone, content);
    }


    //分享图片，暂时图片连接
    public void ShareWeChatSession(string mShareURL)
    {
        reqID++;

        Hashtable content = new Hashtable();
        //分享链接
        content["url"] = mShareURL;
        // The WeChat session share sets type "8" with the URL; the timeline method below sends the
        // URL without a type.
        content["type"] = "8";
        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.WeChatSession, content);
    }


    public void ShareWeChatTimeline(string mShareURL)
    {
        reqID++;

        Hashtable content = new Hashtable();
        content["url"] = mShareURL;
        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.WeChatTimeline, content);
    }


    public void ShareSina(string mShareURL)
    {
        reqID++;
        Hashtable content = new Hashtable();
        content["url"] = mShareURL;
        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.SinaWeibo, content);
    }

    public void ShareEmail(string mShareURL)
    {
        reqID++;
        Hashtable content = new Hashtable();
        content["url"] = mShareURL;
        ssdk.ShareContent(reqID, cn.sharesdk.unity3d.PlatformType.Email, content);
    }

    private void onStarted () {
		started = true;
	}
	
	/// <summary>
	/// The text, custom attributes and return handler are all set before ShowShare, so they apply
	/// to the recording being shared.
	/// </summary>
	private void onStopped () {
		started = false;
		cn.sharerec.ShareREC.SetText("Angry Rebot");
		// Add user defined attr to record.
		cn.sharerec.ShareREC.AddCustomAttr("score", "5000");
		cn.sharerec.ShareREC.AddCustomAttr("name", "ShareREC Developer");
		cn.sharerec.ShareREC.AddCustomAttr("brand", "hehe!");
		cn.sharerec.ShareREC.AddCustomAttr("level", "10");

		// (Optional) Set a delegate to detect return event from share or another application.
		cn.sharerec.ShareREC.OnReturnFromShareHandler = this.OnReturned;
		// Show share view to select the recorded video or image file and share to other app.
		cn.sharerec.ShareREC.ShowShare();
	}

	// This will be inovked when sharing is returned from another application.
	// Like Instagram. app.
	private void OnReturned () {
		Debug.Log("============== I am BACK!!!!");
	}
    /// <summary>
    /// The four logging handlers share one shape: print on success, print the error code and
    /// message from the result table on failure, or print on cancel. Any other state prints
    /// nothing.
    /// </summary>
    void AuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("authorize success !");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] +"; error msg = " + result["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void GetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print ("get user info result :");
            // MiniJSON.jsonEncode prints the whole result table as JSON before two fields are
            // picked out of it.
            print (MiniJSON.jsonEncode (result));
            print("Success! profile_image_url = " + result["profile_image_url"] + "; friends_count = " + result["friends_count"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }


    void ShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            // Only a share whose server response set jifentype to 1 triggers Post_ShareSuccess. It
            // runs as a coroutine on this component, so it stops if the component's GameObject is
            // destroyed or deactivated.
            if (ServerData.IsAddIntegral == 1)
            {
                StartCoroutine(HTTPStart.Instance.Post_ShareSuccess());
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void GetFriendsResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void FollowFriendResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
}
