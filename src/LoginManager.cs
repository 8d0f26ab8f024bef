/*
 * Runs the login scene's panels: a show panel, login, register, user agreement, and a main menu.
 * Start finds each button and input by its path under this object and wires its click. The
 * handlers switch panels by turning one group off and another on, in the path show → login ↔
 * register ↔ agreement. Of the main menu buttons, only the scan button loads another scene; the
 * other handlers have no body. OnLogin only copies the typed values into fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour {

	private UIButton btnImmediateExperience;
	private UIButton btnLogin;
	private UIButton btnForgetPassword;
	private UIButton btnOneKeyRegister;
	private UIButton btnRegister;
	private UIButton btnUserAgreement;
	private UIButton btnBackLogin;
	private UIButton btnBackRegister;
	private UIButton btnUserCenter;
	private UIButton btnHelp;
    private UIButton btnScan;
	private UIButton btnStart;
	private UIButton btnAnimation;
	private UIButton btnLookSample;
	private UIButton btnHowToPlay;

	/// <summary>
	/// The account and password inputs feed OnLogin.
	/// </summary>
	private UIInput inputAccount;
	private UIInput inputPassword;
	/// <summary>
	/// These two register inputs are found, but no handler reads them.
	/// </summary>
	private UIInput inputPhoneNum;
	private UIInput inputPassword_Register;
	
	private GameObject showGroup;
	private GameObject loginGroup;
	private GameObject registerGroup;
	private GameObject userAgreementGroup;
	private GameObject mainGroup;
	
	/// <summary>
	/// Hold the last non-empty values typed at login; no code shown reads them.
	/// </summary>
	private string account;
	private string password;
	
	// Use this for initialization
	void Start()
	{
		btnImmediateExperience = transform.Find("ShowGroup/Panel/BtnImmediateExperience").GetComponent<UIButton>();
		showGroup = transform.Find("ShowGroup").gameObject;
		
		btnLogin = transform.Find("LoginGroup/BtnLogin").GetComponent<UIButton>();
		inputAccount = transform.Find("LoginGroup/InputAccount").GetComponent<UIInput>();
		inputPassword = transform.Find("LoginGroup/InputPassword").GetComponent<UIInput>();
		btnForgetPassword = transform.Find("LoginGroup/BtnForgetPassword").GetComponent<UIButton>();
		btnOneKeyRegister = transform.Find("LoginGroup/BtnOneKeyRegister").GetComponent<UIButton>();
		loginGroup = transform.Find("LoginGroup").gameObject;
		
		inputPhoneNum = transform.Find("RegisterGroup/InputPhoneNum").GetComponent<UIInput>();
		inputPassword_Register = transform.Find("RegisterGroup/InputPassword").GetComponent<UIInput>();
		btnRegister = transform.Find("RegisterGroup/BtnRegister").GetComponent<UIButton>();
		// This button is found on the Label child of BtnUserAgreement rather than on the button
		// object itself.
		btnUserAgreement = transform.Find("RegisterGroup/BtnUserAgreement/Label").GetComponent<UIButton>();
		btnBackLogin = transform.Find("RegisterGroup/BtnLogin").GetComponent<UIButton>();
		registerGroup = transform.Find("RegisterGroup").gameObject;
		
		btnBackRegister = transform.Find("UserAgreementGroup/BtnBackRegister").GetComponent<UIButton>();
		userAgreementGroup = transform.Find("UserAgreementGroup").gameObject;
		
		btnUserCenter = transform.Find("MainGroup/BtnUserCenter").GetComponent<UIButton>();
		btnHelp = transform.Find("MainGroup/BtnHelp").GetComponent<UIButton>();
        btnScan = transform.Find("MainGroup/BtnScan").GetComponent<UIButton>();
		btnStart = transform.Find("MainGroup/BtnStart").GetComponent<UIButton>();
		btnAnimation = transform.Find("MainGroup/BtnAnimation").GetComponent<UIButton>();
		btnLookSample = transform.Find("MainGroup/BtnLookSample").GetComponent<UIButton>();
		// The object looked up here is "BtnHowToPaly", spelled as it stands in the hierarchy, so
		// the path must match that name exactly.
		btnHowToPlay = transform.Find("MainGroup/BtnHowToPaly").GetComponent<UIButton>();
		mainGroup = transform.Find("MainGroup").gameObject;

		btnImmediateExperience.onClick.Add(new EventDelegate(OnImmediateExperience));
		btnLogin.onClick.Add(new EventDelegate(OnLogin));
		btnForgetPassword.onClick.Add(new EventDelegate(OnForgetPassword));
		btnOneKeyRegister.onClick.Add(new EventDelegate(OnOneKeyRegister));
		btnRegister.onClick.Add(new EventDelegate(OnRegister));
		btnBackLogin.onClick.Add(new EventDelegate(OnBackLogin));
		btnUserAgreement.onClick.Add(new EventDelegate(OnUserAgreement));
		btnBackRegister.onClick.Add(new EventDelegate(OnBackRegister));
		btnUserCenter.onClick.Add(new EventDelegate(OnUserCenter));
		btnHelp.onClick.Add(new EventDelegate(OnHelp));
        btnScan.onClick.Add(new EventDelegate(OnScan));
		btnStart.onClick.Add(new EventDelegate(OnStartAR));
		btnAnimation.onClick.Add(new EventDelegate(OnAnimation));
		btnLookSample.onClick.Add(new EventDelegate(OnLookSample));
		btnHowToPlay.onClick.Add(new EventDelegate(OnHowToPlay));
	}
	
	/// <summary>
	/// Leaves the show panel for the login panel; nothing shown reopens the show panel.
	/// </summary>
	private void OnImmediateExperience()
	{
		showGroup.SetActive(false);
		loginGroup.SetActive(true);
	}
	
	/// <summary>
	/// An empty input leaves the stored value unchanged. For example, a blank password after an
	/// earlier entry of "abc" keeps "abc".
	/// </summary>
	private void OnLogin()
	{
		if (inputAccount.value != string.Empty)
		{
			account = inputAccount.value;
		}
		if (inputPassword.value != string.Empty)
		{
			password = inputPassword.value;
		}
	}
	
	private void OnForgetPassword()
	{
		
	}
	
	/// <summary>
	/// Switches from the login panel to the register panel; OnBackLogin reverses this.
	/// </summary>
	private void OnOneKeyRegister()
	{
		loginGroup.SetActive(false);
		registerGroup.SetActive(true);
	}
	
	private void OnRegister()
	{
		
	}
	
	private void OnBackLogin()
	{
		registerGroup.SetActive(false);
		loginGroup.SetActive(true);
	}
	
	/// <summary>
	/// Swaps the register panel for the agreement panel; OnBackRegister swaps them back.
	/// </summary>
	private void OnUserAgreement()
	{
		registerGroup.SetActive(false);
		userAgreementGroup.SetActive(true);
	}
	
	private void OnBackRegister()
	{
		userAgreementGroup.SetActive(false);
		registerGroup.SetActive(true);
	}
	
	private void OnUserCenter()
	{
		
	}
	
	private void OnHelp()
	{
		
	}
	
	private void OnScan()
	{
        // Loads the "Scan" scene by name, replacing this scene.
        Application.LoadLevel("Scan");
	}
	
	private void OnStartAR()
	{
	}
	
	private void OnAnimation()
	{
		
	}
	
	private void OnLookSample()
	{
		
	}
	
	private void OnHowToPlay()
	{
		
	}
}
