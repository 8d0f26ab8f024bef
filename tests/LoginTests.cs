using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Log-in, enterprise log-in, registration and auto-login on the Login scene, against the backend stand-in.</summary>
public class LoginTests : AppTest
{
    /// <summary>
    /// LogIn does not register this phone, so each test that needs a known user registers it first.
    /// </summary>
    const string Phone = "13800000001";

    /// <summary>
    /// PlayerPrefs are kept as JSON in the data folder, and the tests read or seed that file
    /// directly.
    /// </summary>
    string Prefs() { return File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")); }

    void OpenLogin() { Do("click Panel/BtnImmediateExperience", "wait 0.4"); }

    void LogIn(string account, string password)
    {
        Do("type LoginGroup/InputAccount " + account, "type LoginGroup/InputPassword " + password, "click LoginGroup/BtnLogin", "wait 0.4");
    }

    [Fact]
    public void LoginWithPhoneAndPasswordOpensTheWelcomePage()
    {
        Server.Register(1, Phone, "pw1", "another-phone");
        OpenLogin();
        LogIn(Phone, "pw1");

        string screen = Show();
        // error007 with the tick sprite is the success notice; the welcome page OpenMessageGroup
        // replaces the log-in form.
        Assert.Contains("LblError \"" + Text("error007") + "\"", screen);
        Assert.Contains("[sprite duigou_tip]", screen);
        Assert.True(IsOpen("OpenMessageGroup") && !IsOpen("LoginGroup"));
        Assert.True(ServerData.isLoginComplete);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Server.FindUser(1, Phone).Imei);
        // Username and password are saved as plain fields, the same shape the auto-login tests
        // seed.
        Assert.Contains("\"username\":\"" + Phone + "\",\"password\":\"pw1\"", Prefs());
        Assert.False(GameObject.Find("UI Root/ErrorGroup/Loading(Clone)"), "the reply closes the loading overlay");
    }

    [Fact]
    public void LoginChecksTheFieldsBeforeAskingTheServer()
    {
        OpenLogin();
        // With both fields empty the app answers error003 at once.
        Do("click LoginGroup/BtnLogin");
        Assert.Contains("UIError(Clone)/Sprite/LblError \"" + Text("error003") + "\"", Show());

        // Eleven-digit numbers starting with 2 or 14 are refused as error029 without a loading
        // overlay, so no request was sent.
        LogIn("23800000001", "pw");
        Assert.Contains("LblError \"" + Text("error029") + "\"", Show());
        LogIn("14800000001", "pw");
        Assert.Contains("LblError \"" + Text("error029") + "\"", Show());
        Assert.Null(GameObject.Find("UI Root/ErrorGroup/Loading(Clone)"));
        Assert.True(IsOpen("LoginGroup"));
    }

    [Fact]
    public void WrongPasswordAndUnknownUserAreRefused()
    {
        Server.Register(1, Phone, "pw1", "another-phone");
        OpenLogin();
        LogIn(Phone, "wrong");
        Assert.Contains("LblError \"" + Text("error010") + "\"", Show());
        Assert.Contains("[sprite error_tip]", Show());

        LogIn("13900000002", "pw1");
        Assert.Contains("LblError \"" + Text("error025") + "\"", Show());
        Assert.True(IsOpen("LoginGroup"));
        Assert.False(ServerData.isLoginComplete);
        // A failed log-in leaves the server's device binding as it was.
        Assert.Equal("another-phone", Server.FindUser(1, Phone).Imei);
    }

    [Fact]
    public void EnterpriseLoginOpensTheMessagesThenTheMenu()
    {
        const string Corp = "13700000000";   // the enterprise account the backend holds, as the README names it
        OpenLogin();
        Do("click LoginGroup/BtnBackPersonal", "wait 0.4",
           "type EnterpriseLoginGroup/InputAccount " + Corp, "type EnterpriseLoginGroup/InputPassword nope", "click EnterpriseLoginGroup/BtnLogin", "wait 0.4");
        // A wrong enterprise password gives error005, not the personal error010.
        Assert.Contains("LblError \"" + Text("error005") + "\"", Show());

        Do("type EnterpriseLoginGroup/InputPassword company1", "click EnterpriseLoginGroup/BtnLogin", "wait 0.4");
        Assert.Contains("LblError \"" + Text("error007") + "\"", Show());
        // Success sets account type 2 and loads the messages page made of the www text, the
        // account and /type/2.html.
        Assert.Equal(2, ServerData.AccountType);
        Assert.Contains("web view " + Text("www") + Corp + "/type/2.html (loaded)", Show());
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Server.FindUser(2, Corp).Imei);

        Do("click MyMessageGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("MainGroup") && !IsOpen("UserCenterGroup"), "back from the messages goes to the menu once");
    }

    [Fact]
    public void RegistrationCreatesTheAccountAndOffersTheReward()
    {
        OpenLogin();
        Do("click LoginGroup/BtnOneKeyRegister", "wait 0.4",
           "type InputPhoneNum " + Phone, "type RegisterGroup/InputPassword abc123", "type InputPasswordAgain abc124", "click BtnRegister");
        // Passwords that differ by one character give error002, and no account is made.
        Assert.Contains("LblError \"" + Text("error002") + "\"", Show());
        Assert.Null(Server.FindUser(1, Phone));

        Do("type InputPasswordAgain abc123", "click BtnRegister", "wait 0.1");
        Assert.Contains("LblError \"" + Text("error006") + "\"", Show());
        // Registration also binds this device, saves the credentials and copies the server's gold
        // into ServerData.
        Assert.Equal("abc123", Server.FindUser(1, Phone).Password);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Server.FindUser(1, Phone).Imei);
        Assert.Contains("\"username\":\"" + Phone + "\",\"password\":\"abc123\"", Prefs());
        Assert.Equal(Server.FindUser(1, Phone).Gold, ServerData.PlayerInfo.Gold);
        Assert.DoesNotContain("RewardTip", Show());

        // The reward tip appears only after about 2 s.
        Do("wait 2");
        Assert.Contains("RewardTip(Clone)/BtnLook [button]", Show());
        // The gold added here reaches ServerData only if clicking BtnLook reloads it from the
        // server, which the equality below checks.
        Server.GiveGold(Phone, 1);
        Do("click BtnLook", "wait 0.4");
        Assert.DoesNotContain("RewardTip", Show());
        Assert.Equal(Server.FindUser(1, Phone).Gold, ServerData.PlayerInfo.Gold);
    }

    [Fact]
    public void RegisteringFromTheEnterpriseScreenOpensThePersonalMessagesPage()
    {
        OpenLogin();
        Do("click LoginGroup/BtnBackPersonal", "wait 0.4", "click EnterpriseLoginGroup/BtnOneKeyRegister", "wait 0.4",
           "type InputPhoneNum " + Phone, "type RegisterGroup/InputPassword abc123", "type InputPasswordAgain abc123", "click BtnRegister", "wait 0.4");
        // Even started from the enterprise screen, registration makes a type 1 account and opens
        // its page.
        Assert.Contains("web view " + Text("www") + Phone + "/type/1.html (loaded)", Show());
    }

    [Fact]
    public void BackFromTheEnterpriseScreensAPersonalLoginReachesTheMemberCard()
    {
        Server.Register(1, Phone, "pw1", "another-phone");
        OpenLogin();
        // A round trip through the enterprise and password recovery screens comes first; a
        // personal log-in afterwards must still reach the member card, which shows the phone in
        // bold markup.
        Do("click LoginGroup/BtnBackPersonal", "wait 0.4", "click EnterpriseLoginGroup/BtnForgetPassword", "wait 0.4", "click RetrievePasswordGroup/BtnBack", "wait 0.4");
        LogIn(Phone, "pw1");
        Do("click OpenMessageGroup/BtnBack", "wait 0.4", "click BtnUserCenter", "wait 0.4");
        Assert.Contains("LblVIPName \"[b]" + Phone + "[/b]\"", Show());
    }

    [Fact]
    public void RegisteringATakenNumberSaysSo()
    {
        Server.Register(1, Phone, "first", "another-phone");
        OpenLogin();
        Do("click LoginGroup/BtnOneKeyRegister", "wait 0.4",
           "type InputPhoneNum " + Phone, "type RegisterGroup/InputPassword abc123", "type InputPasswordAgain abc123", "click BtnRegister", "wait 0.1");

        // A taken number gives error004, keeps the form open and leaves the first password in
        // place.
        Assert.Contains("LblError \"" + Text("error004") + "\"", Show());
        Assert.True(IsOpen("RegisterGroup"));
        Assert.Equal("first", Server.FindUser(1, Phone).Password);
    }

    [Fact]
    public void AStoredUserOnThisDeviceIsLoggedInAutomatically()
    {
        // The account is bound to this device, and the prefs file is seeded before the app first
        // reads it.
        Server.Register(1, Phone, "pw1", SystemInfo.deviceUniqueIdentifier);
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"), "{\"username\":\"" + Phone + "\",\"password\":\"pw1\"}");
        OpenLogin();

        // Opening the log-in screen is enough; the stored credentials log in without typing.
        Assert.Contains("LblError \"" + Text("error007") + "\"", Show());
        Assert.True(IsOpen("OpenMessageGroup"));
        Assert.True(ServerData.isLoginComplete);
    }

    [Fact]
    public void AStoredUserWhoseDeviceIsNotBoundStaysOnTheLoginScreen()
    {
        Server.Register(1, Phone, "pw1", "another-phone");
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"), "{\"username\":\"" + Phone + "\",\"password\":\"pw1\"}");
        OpenLogin();

        // Bound to another device, auto-login does not complete, but the stored password is filled
        // in.
        Assert.True(IsOpen("LoginGroup"));
        Assert.False(ServerData.isLoginComplete);
        Assert.Contains("LoginGroup/InputPassword [input] \"pw1\"", Show());
    }

    [Fact]
    public void ARestartWithTheSameDataFolderLogsInByItself()
    {
        // StartHost keeps the backend's state in DataPath + ".server.json", which Dispose removes.
        StartHost();
        OpenLogin();
        Do("click LoginGroup/BtnOneKeyRegister", "wait 0.4",
           "type InputPhoneNum " + Phone, "type RegisterGroup/InputPassword abc123", "type InputPasswordAgain abc123", "click BtnRegister", "wait 0.1");
        Server.Reset();   // the host's process ends, and the backend's memory with it

        // The new app keeps DataPath, so the saved prefs and the server file let it log in by
        // itself.
        StartHost();
        OpenLogin();
        Assert.Contains("LblError \"" + Text("error007") + "\"", Show());
        Assert.True(IsOpen("OpenMessageGroup"));
    }
}
