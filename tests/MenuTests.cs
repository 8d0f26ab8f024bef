/*
 * Drives the Login scene through scripted commands passed to Do ("click", "type", "wait", "key").
 * Each test checks the text dump from Show against localized strings from Text and against the
 * account records kept in Server. Most tests first reach the menu with LogInToMenu, then walk a
 * chain of screens and assert both which group is open and where each back button leads. The
 * "wait" steps between clicks give screen changes and server replies time to land, so their order
 * and length within one Do call are part of each test. Do also returns output text, which the
 * settings tests search for "browser opens".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The rest of the Login scene: welcome, menu, member centre, tasks, settings and the web pages.</summary>
public class MenuTests : AppTest
{
    /// <summary>
    /// The account number the tests register, log in with and look up through Server.FindUser(1,
    /// Phone).
    /// </summary>
    const string Phone = "13800000001";

    [Fact]
    public void WelcomeScreenDownloadsTheNewPagesWhenAccepted()
    {
        // The first wait lets the download prompt appear with message015 as its text, and OK on it
        // starts fetching the new pages.
        Do("wait 0.2");
        Assert.Contains("UITip/LblError \"" + Text("message015") + "\"", Show());
        Do("click UITip/BtnOk", "wait 0.2");

        // Only pages with Batch greater than 1 count as new: with pages in batches 1, 2 and 2,
        // just the two batch-2 pages must land as Id + ".png" files.
        string[] newPages = StandInServer.BackendServer.Pages.Where(p => p.Batch > 1).Select(p => p.Id + ".png").ToArray();
        // Both lists are sorted by name because Directory.GetFiles gives no set order, and the
        // equality also proves no extra file was written.
        Assert.Equal(newPages.OrderBy(n => n), Directory.GetFiles(Path.Combine(DataPath, "images")).Select(Path.GetFileName).OrderBy(n => n));
        // A slider at 1.00 shows the download screen reached its end.
        Assert.Contains("UIDownLoading(Clone)/Slider [slider 1.00]", Show());
        // LoadImage succeeds only on decodable image bytes, so this checks the first file's
        // content and not just its name. It needs at least one page with Batch above 1, or
        // newPages[0] throws.
        Assert.True(new Texture2D(1, 1).LoadImage(File.ReadAllBytes(Path.Combine(DataPath, "images", newPages[0]))));
    }

    [Fact]
    public void DecliningThePagesDownloadsNothing()
    {
        // Cancel on the same prompt must leave not even an empty images folder.
        Do("wait 0.2", "click UITip/BtnCancel", "wait 0.2");
        Assert.DoesNotContain("UITip", Show());
        Assert.False(Directory.Exists(Path.Combine(DataPath, "images")));
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesThroughTheLoadingScreen()
    {
        LogInToMenu();
        // Each tuple names the menu button, the scene it should open and the back button inside
        // that scene, whose path differs per scene.
        foreach ((string button, string scene, string back) in new[] { ("BtnStart", "LastAR", "ButtonGroup/BtnBack"), ("BtnStart (1)", "Fun", "ButtonGroup/BtnBack"),
                                                                       ("BtnScan", "Scan", "SanManager/BtnBack"), ("BtnAnimation", "Animation", "AnimationGroup/BtnBack") })
        {
            Do("click MainGroup/" + button);
            // Checked right after the click with no wait, so the switch must pass through the
            // Loading scene first.
            Assert.Equal("Loading", Engine.ActiveSceneName);
            Assert.Contains("LoadingManager/Loading [slider", Show());
            // The 0.3 s wait lets loading hand over to the target scene, and the 0.5 s after back
            // lets Login return before the next button.
            Do("wait 0.3");
            Assert.Equal(scene, Engine.ActiveSceneName);
            Do("click " + back, "wait 0.5");
        }
        // After the four round trips the static ScanViewType must read ScanGroup.
        Assert.Equal(UIViewType.ScanGroup, UIViewManger.ScanViewType);
        // Unlike the four buttons above, BtnLookSample reaches ShowModel with no wait, so it skips
        // the loading screen.
        Do("click MainGroup/BtnLookSample");
        Assert.Equal("ShowModel", Engine.ActiveSceneName);
    }

    [Fact]
    public void HelpPagesEndAtBothSides()
    {
        LogInToMenu();
        Do("click BtnHelp", "wait 0.4");
        Assert.Contains("HelpGroup/ButtonGroup/BtnLeft [button, disabled]", Show());
        // Two right clicks from the first page land on Page3, the last one, read from the grid's
        // UICenterOnChild, and flip which arrow is disabled.
        Do("click HelpGroup/ButtonGroup/BtnRight", "wait 0.1", "click HelpGroup/ButtonGroup/BtnRight", "wait 0.1");
        Assert.Equal("Page3", GameObject.Find("UI Root/HelpGroup/HelpScroll/Grid").GetComponent<UICenterOnChild>().centeredObject.name);
        Assert.Contains("HelpGroup/ButtonGroup/BtnRight [button, disabled]", Show());
        Assert.Contains("HelpGroup/ButtonGroup/BtnLeft [button]", Show());
        Do("click HelpGroup/ButtonGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("MainGroup"));
    }

    [Fact]
    public void HowToPlayGoesBackWhereItWasOpened()
    {
        LogInToMenu();
        Do("click BtnHowToPaly", "wait 0.4", "click HowPlayGroup/ButtonGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("MainGroup"));

        // Opened from the service centre's Instructions entry instead, How to Play goes back to
        // the service centre, and that page goes back to the member centre, so each screen returns
        // to its own opener.
        Do("click BtnUserCenter", "wait 0.4", "click BtnService", "wait 0.4", "click Instructions", "wait 0.4");
        Assert.True(IsOpen("HowPlayGroup"));
        Do("click HowPlayGroup/ButtonGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("ServiceCentreGroup") && !IsOpen("MainGroup"));
        Do("click ServiceCentreGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("UserCenterGroup") && !IsOpen("ServiceCentreGroup"));
    }

    [Fact]
    public void OpeningPageCountsDownToTheMenu()
    {
        // The account is registered directly on the server, so the login below goes through the
        // real login form rather than LogInToMenu.
        Server.Register(1, Phone, "pw1", "another-phone");
        Do("click Panel/BtnImmediateExperience", "wait 0.4", "type LoginGroup/InputAccount " + Phone, "type LoginGroup/InputPassword pw1",
           "click LoginGroup/BtnLogin", "wait 1.1");
        // The back button's label is message021 followed by the seconds left, 4 at this point,
        // while the opening web page is loaded.
        Assert.Contains("OpenMessageGroup/BtnBack [button] \"" + Text("message021") + "4\"", Show());
        Assert.Contains("web view " + Text("wwwopenmessage") + " (loaded)", Show());
        // Another 4.5 s runs the countdown out: the menu replaces the opening page and the web
        // view is closed.
        Do("wait 4.5");
        Assert.True(IsOpen("MainGroup") && !IsOpen("OpenMessageGroup"));
        Assert.DoesNotContain("web view", Show());
    }

    [Fact]
    public void MemberCardShowsTheServersAccount()
    {
        Server.Register(1, Phone, "pw1", "another-phone");
        // Gold, points and level are set on the server record before login, so the member card
        // must show the server's values.
        Server.GiveGold(Phone, 7);
        Server.FindUser(1, Phone).Points = 120;
        Server.FindUser(1, Phone).Level = 1;
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4");

        string screen = Show();
        Assert.Contains("LblVIPName \"[b]" + Phone + "[/b]\"", screen);
        // Compared with the stored Gold rather than 7, so the check holds whatever balance the
        // account had before the gift.
        Assert.Contains("LblCheeseGold \"[b]" + Server.FindUser(1, Phone).Gold + "[/b]\"", screen);
        Assert.Contains("LblIntegral \"[b]120[/b]\"", screen);
        Assert.Contains("LblVIPLevel \"" + Text("message003") + "\"", screen);
    }

    [Fact]
    public void DailySignInAddsPointsOnce()
    {
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4", "click BtnMyTask", "wait 0.4");
        // Task 3 counts sign-in days and reads 0/7 before any sign-in; clicking task 2 signs in
        // for the day.
        Assert.Contains("MyTaskGroup/3/BtnComplete/Label \"[b]0/7[/b]" + Text("message001") + "\"", Show());

        Do("click 2/BtnComplete", "wait 0.2");
        string screen = Show();
        // After one sign-in come the error021 confirmation, task 2 disabled, the counter at 1/7,
        // points equal to one SignInPoints award and SignInDays at 1 on the server.
        Assert.Contains("LblError \"" + Text("error021") + "\"", screen);
        Assert.Contains("MyTaskGroup/2/BtnComplete [button, disabled]", screen);
        Assert.Contains("MyTaskGroup/3/BtnComplete/Label \"1/7" + Text("message001") + "\"", screen);
        Assert.Contains("MyTaskGroup/LblIintegral \"[b]" + StandInServer.BackendServer.SignInPoints + "[/b]\"", screen);
        Assert.Equal(1, Server.FindUser(1, Phone).SignInDays);

        // Going to the rules page and back must not re-enable the sign-in button.
        Do("click MyTaskGroup/BtnRule", "wait 0.4", "click TaskRuleGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("MyTaskGroup"));
        Assert.Contains("MyTaskGroup/2/BtnComplete [button, disabled]", Show());
    }

    [Fact]
    public void SigningInAgainTheSameDayIsRefused()
    {
        LogInToMenu();
        // Opening task 1, the profile page, and coming back shows task 2 enabled again, so the
        // next click reaches the server.
        Do("click BtnUserCenter", "wait 0.4", "click BtnMyTask", "wait 0.4", "click 2/BtnComplete", "wait 0.2",
           "click 1/BtnComplete", "wait 0.4", "click UserDataGroup/BtnBack", "wait 0.4");
        Assert.Contains("MyTaskGroup/2/BtnComplete [button]", Show());

        // The server refuses a second sign-in the same day with error014: SignInDays stays 1 and
        // points stay at a single SignInPoints award.
        Do("click 2/BtnComplete", "wait 0.2");
        Assert.Contains("LblError \"" + Text("error014") + "\"", Show());
        Assert.Equal(1, Server.FindUser(1, Phone).SignInDays);
        Assert.Equal(StandInServer.BackendServer.SignInPoints, Server.FindUser(1, Phone).Points);
    }

    [Fact]
    public void ProfilePageGoesBackToWhereItWasOpened()
    {
        // The password holds a space, a slash and a hash, so the profile address must carry them
        // percent-encoded as %20, %2F and %23.
        LogInToMenu(Phone, "pw 1/#");
        Do("click BtnUserCenter", "wait 0.4", "click BtnUserData", "wait 0.4");
        Assert.Contains("web view " + Text("wwwUserData") + "type/1/username/" + Phone + "/password/pw%201%2F%23/www222.html (loaded)", Show());
        Do("click UserDataGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("UserCenterGroup") && !IsOpen("UserDataGroup"));
        Assert.DoesNotContain("web view", Show());

        Do("click BtnMyTask", "wait 0.4", "click 1/BtnComplete", "wait 0.4");
        Assert.True(IsOpen("UserDataGroup"));
        // Marking the account complete on the server while the profile page is open must leave
        // task 1 disabled once the task list is shown again.
        Server.FindUser(1, Phone).PerfectMember = "1";
        Do("click UserDataGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("MyTaskGroup") && !IsOpen("UserDataGroup"));
        Assert.Contains("MyTaskGroup/1/BtnComplete [button, disabled]", Show());
    }

    [Fact]
    public void WebPagesOfTheMemberCentreShowTheirAddressAndGoBack()
    {
        LogInToMenu(Phone, "pw 1/#");
        Do("click BtnUserCenter", "wait 0.4");
        // Each tuple gives the member-centre button, the group it opens and the expected web
        // address: a localized base followed by type/1 and the phone in each page's own order.
        // Only the points-exchange address carries the encoded password.
        foreach ((string button, string screen, string url) in new[]
        {
            ("BtnMySpace", "MySpaceGroup", Text("wwwspace") + "type/1/username/" + Phone + ".html"),
            ("BtnMyMessage", "MyMessageGroup", Text("www") + Phone + "/type/1.html"),
            ("BtnIntegralExchange", "IntegralExchangeGroup", Text("wwwIntegralExchange") + "type/1/username/" + Phone + "/password/pw%201%2F%23.html"),
            ("BtnRecharge", "RechargeGroup", Text("wwwrecharge") + "type/1/username/" + Phone + ".html"),
        })
        {
            Do("click " + button, "wait 0.4");
            Assert.Contains("web view " + url + " (loaded)", Show());
            Do("click " + screen + "/BtnBack", "wait 0.4");
            // The message names the failing screen, since four screens share one assertion.
            Assert.True(IsOpen("UserCenterGroup") && !IsOpen(screen), screen + " goes back to the member centre");
        }
    }

    [Fact]
    public void TheMemberCentreAndItsPagesOpenEachTimeAfterTheMenuAndThePointsPage()
    {
        LogInToMenu();
        // After leaving the member centre through the points page and the menu, reopening it must
        // still work, and a later page must still come back to it.
        Do("click BtnUserCenter", "wait 0.4", "click BtnIntegralExchange", "wait 0.4", "click IntegralExchangeGroup/BtnBack", "wait 0.4",
           "click UserCenterGroup/BtnBack", "wait 0.4", "click BtnUserCenter", "wait 0.4");
        Assert.True(IsOpen("UserCenterGroup"), "the member centre opens again from the menu");
        Do("click BtnMyTask", "wait 0.4", "click MyTaskGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("UserCenterGroup") && !IsOpen("MyTaskGroup"));
    }

    [Fact]
    public void RetrievePasswordAndAgreementPagesOpenFromTheLoginScreens()
    {
        Do("click Panel/BtnImmediateExperience", "wait 0.4", "click BtnForgetPassword", "wait 0.4");
        // The retrieve-password page is the localized address followed by "/1.html".
        Assert.Contains("web view " + Text("wwwRetrievePassword") + "/1.html (loaded)", Show());
        // The agreement link is clicked through its Label child, and its back button returns to
        // the register screen it was opened from.
        Do("click RetrievePasswordGroup/BtnBack", "wait 0.4", "click BtnOneKeyRegister", "wait 0.4", "click BtnUserAgreement/Label", "wait 0.4");
        Assert.Contains("UserAgreementGroup/Content", Show());
        Do("click UserAgreementGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("RegisterGroup"));
    }

    [Fact]
    public void InvitingAFriendSharesTheDownloadLink()
    {
        LogInToMenu();
        // The third invite option shares the message016 text and the app download address, joined
        // by " | " in the output.
        Do("click BtnUserCenter", "wait 0.4", "click BtnInviteFriends", "wait 0.4", "click InviteFriendsGroup/3", "wait 0.2");
        Assert.Contains("shared to WeChatSession: " + Text("message016") + " | " + Text("wwwappdownload"), Show());
        Do("click InviteFriendsGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("UserCenterGroup"));
    }

    [Fact]
    public void ANewerServerVersionIsOfferedInTheSettings()
    {
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4", "click BtnSystemSet", "wait 0.4");
        // With the server's app version newer than the installed one, item 2 shows message013.
        Assert.Contains("SystemSetGroup/2/LblNumber \"" + Text("message013") + "\"", Show());
        // OK on the update prompt opens the browser at APPUpdatePath, which carries the server's
        // version as a version= parameter.
        string output = Do("click SystemSetGroup/2", "click UITip/BtnOk");
        Assert.Contains("browser opens " + ServerData.APPUpdatePath, output);
        Assert.Contains("version=" + StandInServer.BackendServer.ServerAppVersion, ServerData.APPUpdatePath);

        // A prompt without an action, and a plain prompt, do not run the update's action again.
        UILoadingError.ShowTip(Text("message014"), Text("message015"), null);
        Assert.DoesNotContain("browser opens", Do("click UITip/BtnOk"));
        Do("click SystemSetGroup/2");
        UILoadingError.ShowTip(Text("message014"), Text("message015"));
        Assert.DoesNotContain("browser opens", Do("click UITip/BtnOk"));
    }

    [Fact]
    public void AnUpToDateAppSaysSo()
    {
        // Saving the server's version as "appversion" in the player prefs file makes the app treat
        // itself as current.
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"), "{\"appversion\":\"" + StandInServer.BackendServer.ServerAppVersion + "\"}");
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4", "click BtnSystemSet", "wait 0.4");
        Assert.Contains("SystemSetGroup/2/LblNumber \"" + Text("message012") + "\"", Show());
        string output = Do("click SystemSetGroup/2");
        // Item 2 then shows message012 as a notice and opens no browser.
        Assert.Contains("LblError \"" + Text("message012") + "\"", Show());
        Assert.DoesNotContain("browser opens", output);

        // The cache prompt, opened as the notice fades in and answered while it shows, leaves the notice to fade.
        Do("wait 3", "click SystemSetGroup/2", "click SystemSetGroup/Cache", "wait 0.5", "click UITipIcon/BtnCancel", "wait 3");
        Assert.DoesNotContain("LblError \"" + Text("message012") + "\"", Show());
    }

    [Fact]
    public void ClearingTheCacheEmptiesIt()
    {
        string cache = Path.Combine(DataPath, "UnityCache");
        Directory.CreateDirectory(cache);
        // A file of 3 × 1024 × 1024 zero bytes is shown as "3M", so sizes are given in units of
        // 1024 × 1024 bytes.
        File.WriteAllBytes(Path.Combine(cache, "bundle"), new byte[3 * 1024 * 1024]);
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4", "click BtnSystemSet", "wait 0.4");
        Assert.Contains("Cache/LblNumber \"3M\"", Show());
        // OK on the cache prompt deletes the file at once, with no wait between the clicks.
        Do("click SystemSetGroup/Cache", "click UITipIcon/BtnOk");
        Assert.False(File.Exists(Path.Combine(cache, "bundle")));
    }

    [Fact]
    public void LoggingOutUnbindsTheDeviceAndReturnsToLogin()
    {
        LogInToMenu();
        Do("click BtnUserCenter", "wait 0.4", "click BtnSystemSet", "wait 0.4", "click BtnQuitLogin");
        Assert.Contains("UITipIcon/LblError \"" + Text("error026") + "\"", Show());
        Do("click UITipIcon/BtnOk", "wait 0.2");
        // OK on the error026 prompt clears the Imei stored on the server and shows a loading
        // indicator.
        Assert.Null(Server.FindUser(1, Phone).Imei);
        Assert.Contains("Loading(Clone)/Label", Show());

        // After 5.3 s the app is back at the login screen with error027, the settings screen
        // closed and the indicator gone.
        Do("wait 5.3");
        Assert.Contains("LblError \"" + Text("error027") + "\"", Show());
        Assert.True(IsOpen("LoginGroup") && !IsOpen("SystemSetGroup"));
        Assert.DoesNotContain("Loading(Clone)", Show());
    }

    [Fact]
    public void FeedbackIsSentUnlessEmpty()
    {
        LogInToMenu();
        // Send with an empty box is refused with error028 and the server receives nothing.
        Do("click BtnUserCenter", "wait 0.4", "click BtnSystemSet", "wait 0.4", "click SystemSetGroup/1", "wait 0.4", "click BtnSend");
        Assert.Contains("LblError \"" + Text("error028") + "\"", Show());
        Assert.Empty(Server.Feedbacks);

        // Non-empty text reaches the server unchanged, error011 confirms it and the input box is
        // cleared.
        Do("type InputFeedback 颜色很好看", "click BtnSend", "wait 0.2");
        Assert.Contains("LblError \"" + Text("error011") + "\"", Show());
        Assert.Equal("颜色很好看", Assert.Single(Server.Feedbacks).Text);
        Assert.Contains("InputFeedback [input] \"\"", Show());
        Do("click FeedbackGroup/BtnBack", "wait 0.4");
        Assert.True(IsOpen("SystemSetGroup"));
    }

    [Fact]
    public void TheBackKeyQuits()
    {
        // Escape quits straight from the first screen, with no login.
        Do("key escape");
        Assert.True(App.Quit);
    }
}
