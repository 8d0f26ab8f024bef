/*
 * Registers a new account from a phone number and a password typed twice, then stores the
 * credentials on success. OnRegister checks that both passwords match, keeps the entered values in
 * fields and calls HTTPStart.Register. The result arrives through
 * LoginServerBack.OnRegisterSuccess, subscribed in OnOpen and removed in OnClose. The success
 * handler saves the kept values to PlayerPrefs, marks the login as complete and opens the message
 * view.
 */
using UnityEngine;

/// <summary>
/// 注册界面
/// </summary>
public class RegisterGroup : UIViewBase
{
    //注册
    private UIButton btnRegister;
    //用户协议
    private UIButton btnUserAgreement;
    //返回登陆
    private UIButton btnBackLogin;
    //账号
    private UIInput inputPhoneNum;
    //密码
    private UIInput inputPassword_Register;
    //重复密码
    private UIInput inputPassword_Register_Again;

    //注册成功后保存数据用
    private string username;
    //注册成功后保存数据用
    private string password;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        inputPhoneNum = transform.Find("InputPhoneNum").GetComponent<UIInput>();
        inputPassword_Register = transform.Find("InputPassword").GetComponent<UIInput>();
        inputPassword_Register_Again = transform.Find("InputPasswordAgain").GetComponent<UIInput>();
        btnRegister = transform.Find("BtnRegister").GetComponent<UIButton>();
        btnUserAgreement = transform.Find("BtnUserAgreement/Label").GetComponent<UIButton>();
        btnBackLogin = transform.Find("BtnLogin").GetComponent<UIButton>();

        btnRegister.onClick.Add(new EventDelegate(OnRegister));
        btnBackLogin.onClick.Add(new EventDelegate(OnBackLogin));
        btnUserAgreement.onClick.Add(new EventDelegate(OnUserAgreement));
    }


    void Instance_OnRegisterSuccess()
    {
        // Uses the values kept when the request was sent, not the current input text, which may
        // have been edited since.
        PlayerPrefs.SetString("username", username);
        PlayerPrefs.SetString("password", password);

        inputPhoneNum.value = string.Empty;
        inputPassword_Register.value = string.Empty;
        ServerData.isLoginComplete = true;
        ServerData.AccountType = 1;
        UIViewManger.Instance.ShowRewardTip();
        UIViewManger.Instance.SetView(viewType, UIViewType.MessageGroup, 1, 1);
        //返回的界面
        UIInfo.BeforeViewType = UIViewType.MainGroup;
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnRegisterSuccess -= Instance_OnRegisterSuccess;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnRegisterSuccess += Instance_OnRegisterSuccess;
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

    //注册
    private void OnRegister()
    {
        //判断密码
        if (inputPassword_Register.value != inputPassword_Register_Again.value)
        {
            // Only the two password fields are compared, so an empty pair matches and still goes
            // to the server.
            UILoadingError.ShowError(Localization.Get("error002"));
        }
        else
        {
            username = inputPhoneNum.value;
            password = inputPassword_Register.value;
            // Nothing else changes here; navigation waits for Instance_OnRegisterSuccess.
            HTTPStart.Instance.Register(inputPhoneNum.value, inputPassword_Register.value);
        }
    }

    //返回登陆
    private void OnBackLogin()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup, 0, 0);
    }

    //用户协议
    private void OnUserAgreement()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserAgreementGroup, 1, 1);
    }
}
