/*
 * Phone-number login screen. Start finds the inputs and buttons, wires them, fills account and
 * password from PlayerPrefs, and sets ServerData.AccountType to 1. OnOpen sets AccountType to 1
 * again, subscribes to the login events, and starts an automatic login if a username was saved.
 * OnLogin checks the inputs, saves them and posts the login; LoginServerBack then raises
 * OnLoginSuccess, which marks the session logged in and moves to the next view. OnClose removes
 * both handlers.
 */
using UnityEngine;

public class LoginGroup : UIViewBase
{

    #region Field

    UIButton btnLogin;
    UIButton btnForgetPassword;
    UIButton btnOneKeyRegister;
	UIButton btnBackPersonal;
    UIInput inputAccount;
    UIInput inputPassword;

    /// <summary>
    /// The last values sent by OnLogin; written only after the format check passes.
    /// </summary>
    string account;
    string password;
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
        btnLogin = transform.Find("BtnLogin").GetComponent<UIButton>();
        inputAccount = transform.Find("InputAccount").GetComponent<UIInput>();
        inputPassword = transform.Find("InputPassword").GetComponent<UIInput>();
        btnForgetPassword = transform.Find("BtnForgetPassword").GetComponent<UIButton>();
        btnOneKeyRegister = transform.Find("BtnOneKeyRegister").GetComponent<UIButton>();
		btnBackPersonal = transform.Find("BtnBackPersonal").GetComponent<UIButton>();
        btnLogin.onClick.Add(new EventDelegate(OnLogin));
        btnForgetPassword.onClick.Add(new EventDelegate(OnForgetPassword));
        btnOneKeyRegister.onClick.Add(new EventDelegate(OnOneKeyRegister));
		btnBackPersonal.onClick.Add (new EventDelegate (OnBackPersonal));

        // GetString returns an empty string when the key is absent, so on a first run the fields
        // are empty.
        inputAccount.value = PlayerPrefs.GetString("username");
		inputPassword.value = PlayerPrefs.GetString("password");
		ServerData.AccountType = 1;
    }

    private void Instance_OnNotNotRegister()
    {

    }

    private void OnLoginSuccess()
    {
        ServerData.isLoginComplete = true;
        // Only the first successful login after isStartOpenAPP is set goes to the message screen;
        // clearing the flag here sends later logins to the main view.
        if (UIViewManger.isStartOpenAPP)
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.OpenMessageGroup, 0, 0);
            UIViewManger.isStartOpenAPP = false;
        }
        else
        {
            UIViewManger.Instance.SetView(viewType, UIViewType.MainGroup, 0, 0);
        }
    }
    #endregion

    #region Override Fuction

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnLoginSuccess -= OnLoginSuccess;
        LoginServerBack.Instance.OnNotRegister -= Instance_OnNotNotRegister;
    }
    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        ServerData.AccountType = 1;
        // These += calls are undone only in OnClose, so each OnOpen needs a matching OnClose to
        // avoid doubled handlers.
        LoginServerBack.Instance.OnLoginSuccess += OnLoginSuccess;
        LoginServerBack.Instance.OnNotRegister += Instance_OnNotNotRegister;
        Debug.Log(PlayerPrefs.GetString("username"));
        // Any saved username starts auto-login, even one the format check in OnLogin would reject.
        if (PlayerPrefs.GetString("username") != string.Empty)
        {
            StartCoroutine(HTTPStart.Instance.Post_AutoLogin());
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

    private void OnLogin()
    {
        //判断账号密码是否为空
        if (inputAccount.value == string.Empty || inputPassword.value == string.Empty)
		{
			UILoadingError.ShowError(Localization.Get ("error003"));
			return;
		}
		else
		{
            // The second character of the account, or empty when the input is one character long;
            // the empty check above also makes value[0] safe below.
            string NumType = inputAccount.value.Length > 1 ? inputAccount.value.Substring(1, 1) : string.Empty;

            if (inputAccount.value[0] == '1')
            {
                // Accepts an account that starts with 1 and whose second digit is 3, 5, 7 or 8.
                // Example: "13800000000" passes and is posted, while "12..." or "2..." shows
                // error029. Only the first two characters are checked, not the length or the other
                // digits.
                if (NumType == "3" || NumType == "5"|| NumType == "7" || NumType == "8")
                {
                    account = inputAccount.value;
                    // Both values are stored before the request is sent, so they fill the fields
                    // next time and trigger auto-login in OnOpen even if this login fails.
                    PlayerPrefs.SetString("username", account);
                    password = inputPassword.value;
                    PlayerPrefs.SetString("password", password);
                    StartCoroutine(HTTPStart.Instance.Post_Login(account, password));
                }
                else
                {
                    UILoadingError.ShowError(Localization.Get("error029"));
                }  
                
            }
            else
            {
                UILoadingError.ShowError(Localization.Get("error029"));
            }
		}
    }

    private void OnForgetPassword()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RetrievePasswordGroup, 1, 1);
    }

    private void OnBackPersonal()
    {
		// AccountType is set to 2 before leaving; Start and OnOpen of this view set it back to 1.
		ServerData.AccountType = 2;
        UIViewManger.Instance.SetView(viewType, UIViewType.EnterpriseLoginGroup, 1, 1);
    }

    private void OnOneKeyRegister()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RegisterGroup, 1, 1);
	
    }

    #endregion


}
