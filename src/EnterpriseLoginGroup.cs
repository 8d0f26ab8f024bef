/*
 * Enterprise login form. It fills account and password from PlayerPrefs, posts the login through
 * HTTPStart, and moves to MessageGroup when LoginServerBack raises OnLoginSuccessQiye. The success
 * handler is subscribed in OnRefresh, which OnOpen calls, and removed in OnDestory, which OnClose
 * calls, so the handler is attached only while the view is open. It sets ServerData.AccountType to
 * 2 on start and on success, and to 1 when the user switches back to personal login.
 */
using UnityEngine;

public class EnterpriseLoginGroup : UIViewBase
{
    private UIButton btnLogin;
    private UIButton btnForgetPassword;
    private UIButton btnOneKeyRegister;
    private UIButton btnBackPersonal;
    private UIInput inputAccount;
    private UIInput inputPassword;
    private string account;
    private string password;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        btnLogin = transform.Find("BtnLogin").GetComponent<UIButton>();
        inputAccount = transform.Find("InputAccount").GetComponent<UIInput>();
        inputPassword = transform.Find("InputPassword").GetComponent<UIInput>();
        btnForgetPassword = transform.Find("BtnForgetPassword").GetComponent<UIButton>();
        btnOneKeyRegister = transform.Find("BtnOneKeyRegister").GetComponent<UIButton>();
        btnBackPersonal = transform.Find("BtnBackPersonal").GetComponent<UIButton>();

        btnLogin.onClick.Add(new EventDelegate(OnLogin));
        btnBackPersonal.onClick.Add(new EventDelegate(OnBackPersonal));
        btnForgetPassword.onClick.Add(new EventDelegate(OnForgetPassword));
        btnOneKeyRegister.onClick.Add(new EventDelegate(OnOneKeyRegister));

        // The saved credentials refill the inputs, so a returning user does not have to type them
        // again.
        inputAccount.value = PlayerPrefs.GetString("username");
        inputPassword.value = PlayerPrefs.GetString("password");
        ServerData.AccountType = 2;
    }

    /// <summary>
    /// Runs on the login server's success event: marks the session as logged in, keeps the account
    /// type as enterprise and switches to the message view.
    /// </summary>
    void OnLoginSuccess()
    {
        Debug.Log("1aaaaaaaaaaaaaaaaaaaa");
        ServerData.isLoginComplete = true;
        ServerData.AccountType = 2;
        UIViewManger.Instance.SetView(viewType, UIViewType.MessageGroup, 1, 1);
        UIInfo.BeforeViewType = UIViewType.MainGroup;
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        // Unsubscribes the success handler, which balances the subscription made in OnRefresh when
        // the view opened.
        OnDestory();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);

        OnRefresh();

        // Tries automatic login only when a username was saved by an earlier OnLogin; the success
        // handler is already attached by the OnRefresh call above.
        if (PlayerPrefs.GetString("username") != string.Empty)
        {
            StartCoroutine(HTTPStart.Instance.Post_AutoLogin());
        }
    }

    protected override void OnDestory()
    {
        base.OnDestory();
        LoginServerBack.Instance.OnLoginSuccessQiye -= OnLoginSuccess;
    }

    /// <summary>
    /// Called on every OnOpen, so each open needs a matching OnClose to keep the handler from being
    /// attached twice.
    /// </summary>
    public override void OnRefresh()
    {
        base.OnRefresh();
        LoginServerBack.Instance.OnLoginSuccessQiye += OnLoginSuccess;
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



    void OnLogin()
    {
        // Both fields must be filled; if either is empty, an error is shown and nothing is sent.
        if (inputAccount.value == string.Empty || inputPassword.value == string.Empty)
        {
            UILoadingError.ShowError(Localization.Get("error003"));
        }
        else
        {
            account = inputAccount.value;
            // The credentials are saved before the request goes out, so they are kept even if the
            // login then fails.
            PlayerPrefs.SetString("username", account);
            password = inputPassword.value;
            PlayerPrefs.SetString("password", password);
            StartCoroutine(HTTPStart.Instance.Post_Login_Enterprise(account, password));
        }
    }

    void OnForgetPassword()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RetrievePasswordGroup, 1, 1);
    }

    void OnBackPersonal()
    {
        // Switches the account type back to personal before showing the personal login view.
        ServerData.AccountType = 1;
        UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 1, 1);
    }

    void OnOneKeyRegister()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RegisterGroup, 1, 1);
    }
}
