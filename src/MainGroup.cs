/*
 * Main menu. Start finds eight buttons and wires each to a handler. Most entries first check
 * ServerData.isLoginComplete and send a user who is not logged in to the login view. Scene entries
 * store their target in UIInfo.SceneName and load the "Loading" scene; the sample viewer instead
 * loads "ShowModel" directly. The user-centre entry posts a user-info request, and the
 * OnGetPlayerInfo handler then opens the user centre; OnRefresh keeps that handler at a single
 * subscription and OnClose removes it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGroup : UIViewBase
{

    #region Field

    UIButton btnUserCenter;
    UIButton btnHelp;
    UIButton btnScan;
    UIButton btnStart;
	UIButton btnStart_Zhiqu;
	UIButton btnAnimation;
    UIButton btnLookSamples;
    UIButton btnHowtoPlay;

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
        btnUserCenter = transform.Find("BtnUserCenter").GetComponent<UIButton>();
        btnHelp = transform.Find("BtnHelp").GetComponent<UIButton>();
        btnScan = transform.Find("BtnScan").GetComponent<UIButton>();
        btnStart = transform.Find("BtnStart").GetComponent<UIButton>();
		// The second start button is looked up by the name "BtnStart (1)", so renaming that object
		// breaks this lookup.
		btnStart_Zhiqu = transform.Find ("BtnStart (1)").GetComponent<UIButton> ();
		btnAnimation = transform.Find ("BtnAnimation").GetComponent<UIButton> ();
        btnLookSamples = transform.Find("BtnLookSample").GetComponent<UIButton>();
        btnHowtoPlay = transform.Find("BtnHowToPaly").GetComponent<UIButton>();
        btnUserCenter.onClick.Add(new EventDelegate(OnUserCenter));
        btnHelp.onClick.Add(new EventDelegate(OnHelp));
        btnScan.onClick.Add(new EventDelegate(OnScan));
        btnStart.onClick.Add(new EventDelegate(OnStartAR));
		btnStart_Zhiqu.onClick.Add (new EventDelegate (OnStartAR_Zhiqu));
		btnAnimation.onClick.Add (new EventDelegate (OnAnimation));
        btnLookSamples.onClick.Add(new EventDelegate(OnLook));
        btnHowtoPlay.onClick.Add(new EventDelegate(OnHowtoPlay));

    }


	void Instance_OnGetPlayerInfo ()
	{
		UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 1, 1);
	}
    #endregion

    #region Override Fuction

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    public override void OnOpen()
    {
        // Activates before base.OnOpen, the reverse of OnClose, which calls base first and then
        // deactivates.
        gameObject.SetActive(true);
        base.OnOpen();
		OnRefresh ();
    }

    public override void OnPlayForwardLeft()
    {
        base.OnPlayForwardLeft();
    }

    public override void OnPlayReverseLeft()
    {
        base.OnPlayReverseLeft();
    }

    public override void OnHideSelf()
    {
        base.OnHideSelf();
        // Removes any TweenPosition left on the object while it hides, and only when one is
        // present.
        if (gameObject.GetComponent<TweenPosition>())
        {
            Destroy(gameObject.GetComponent<TweenPosition>());
        } 
    }

    public override void OnOpenSelf()
    {
        base.OnOpenSelf();
    }

	public override void OnRefresh ()
	{
		base.OnRefresh ();
		// Removing before adding keeps one subscription across repeated OnOpen and OnRefresh
		// calls, so each user-info reply opens the user centre once.
		LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
		LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
	}

    #endregion

    #region Custom Function

    private void OnUserCenter()
    {
        if (ServerData.isLoginComplete)
        {
            // The view does not switch here; it switches in Instance_OnGetPlayerInfo when the
            // reply arrives.
            StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
        }
        else
        {
			UIViewManger.Instance.SetView (viewType, UIViewType.LoginGroup, 1, 1);
        }
    }

    private void OnHelp()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.HelpGroup, 1, 1);
    }

    private void OnScan()
    {
        if (ServerData.isLoginComplete)
        {
            // The scan entry also sets UIViewManger.ScanViewType to ScanGroup, besides the scene
            // name.
            UIViewManger.ScanViewType = UIViewType.ScanGroup;
            UIInfo.SceneName = "Scan";
            SceneManager.LoadScene("Loading");
        }
        else
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 1, 1);
        }
    }

    private void OnStartAR()
    {
        if (ServerData.isLoginComplete)
        {
            UIInfo.SceneName = "LastAR";
            SceneManager.LoadScene("Loading");
        }
        else
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 1, 1);
        }
    }

	private void OnStartAR_Zhiqu()
	{
		if (ServerData.isLoginComplete)
		{
			UIInfo.SceneName = "Fun";
			SceneManager.LoadScene("Loading");
		}
		else
		{
			UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 1, 1);
		}
	}

	private void OnAnimation()
	{
		// Animation is the only scene entry without a login check.
		UIInfo.SceneName = "Animation";
		SceneManager.LoadScene("Loading");
	}

    private void OnLook()
    {
        if (ServerData.isLoginComplete)
        {
            // Loads ShowModel directly, without setting UIInfo.SceneName or going through Loading.
            SceneManager.LoadScene("ShowModel");
        }
        else
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 1, 1);
        }
    }

    private void OnHowtoPlay()
    {
        // Help and how-to-play are open to users who are not logged in.
        UIViewManger.Instance.SetView(viewType, UIViewType.HowPlayGroup, 1, 1);
    }

    #endregion
}
