/*
 * Covers the Animation and ShowModel scenes reached from the menu. Through OtherScenes factories
 * it also builds, into an empty AR scene, the objects that scripts no scene holds would need:
 * login and main managers, network and socket clients, the server-data loader, pickers, the tip
 * container and engine helpers. Tests drive them with Do and Show, with GUI.Click and GUI.Type for
 * immediate-mode buttons, and with direct static calls. Until and Opens bridge game frames and
 * socket threads that answer in real time. Dispose takes the engine's error list before the
 * harness cleans up and fails the test if any app script threw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using Host;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebSocket4Net;
using Xunit;

/// <summary>The Animation and ShowModel scenes, and the scripts that no scene reaches, built as their scene would hold them.</summary>
public class OtherTests : AppTest
{
    const string Phone = "13800000001";

    /// <summary>The empty AR scene, a clean stage for the objects of the scripts no scene holds.</summary>
    void Empty()
    {
        // Reading App evaluates the harness's App property before the scene switch; the value
        // itself is discarded.
        _ = App;
        SceneManager.LoadScene("AR");
        // One short wait lets the scene load take effect before objects are added.
        Do("wait 0.03");
    }

    /// <summary>Runs frames until the condition holds: sockets answer in real time, not in game time.</summary>
    bool Until(Func<bool> done)
    {
        // At most 200 rounds of 0.03 s of game time plus 20 ms of real sleep, so at least 4 s of
        // real time before giving up. It returns the condition's final value for the caller to
        // assert.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Do("wait 0.03");
            Thread.Sleep(20);
        }
        return done();
    }

    /// <summary>Runs a frame, then waits until the socket it opened has connected or failed: true if it is open.</summary>
    bool Opens(Func<WebSocket> socket)
    {
        // The field is read through the delegate after the frame, because it is only set once that
        // frame has run the code that opens the socket.
        Do("wait 0.03");
        // SpinUntil has no time limit here and keeps the test thread busy until the state leaves
        // Connecting.
        SpinWait.SpinUntil(() => socket().State != WebSocketState.Connecting);
        return socket().State == WebSocketState.Open;
    }

    /// <summary>No script of the app threw while the test ran.</summary>
    public override void Dispose()
    {
        // The list is copied before base.Dispose so it holds the errors from the test itself, and
        // asserted after so teardown still runs when a script threw.
        List<Exception> errors = UnityEngine.StandIn.Engine.Errors.ToList();
        base.Dispose();
        Assert.Empty(errors);
    }

    [Fact]
    public void CartoonPlaysFromTheMenuAndReturnsAtItsEndOrOnBack()
    {
        LogInToMenu();
        Do("click BtnAnimation", "wait 0.5");
        string playing = Show();
        Assert.Contains("scene Animation", playing);
        Assert.Contains("VideoPlayer [video cartoon.mp4 playing", playing);
        Assert.Contains("UI Root/AnimationGroup/BtnBack [button] \"返回\"", playing);

        // The scene is still Animation one second before CartoonSeconds and Login at it. If
        // CartoonSeconds were 10, that is 9.5 s and 10.5 s counting the first 0.5 s wait.
        Do("wait " + (OtherScenes.CartoonSeconds - 1));
        Assert.Contains("scene Animation", Show());
        Do("wait 1");
        Assert.Contains("scene Login", Show());
        Assert.Contains("UI Root/MainGroup/BtnAnimation [button]", Show());

        // Back during playback returns to the menu just as the video's end does.
        Do("click BtnAnimation", "wait 0.5", "click AnimationGroup/BtnBack");
        Assert.Contains("scene Login", Show());
        Assert.Contains("UI Root/MainGroup/BtnLookSample [button]", Show());
    }

    [Fact]
    public void SampleModelsAreBrowsedPlayedAndTurnedByDrag()
    {
        LogInToMenu();
        Do("click BtnLookSample", "wait 0.1");
        string first = Show();
        Assert.Contains("Models/Car1 [model, animation idle]", first);
        Assert.Contains("ButtonGroup/BtnLeft [button, disabled]", first);
        Assert.Contains("ButtonGroup/BtnRight [button]", first);

        // The tap at (650, 80) acts as the right arrow, replacing Car1 with the next model and
        // enabling the left arrow.
        Do("tap 650 80");
        string second = Show();
        Assert.Contains("Models/Taikonghangtianfeiji2 [model, animation idle]", second);
        Assert.DoesNotContain("Models/Car1", second);
        Assert.Contains("ButtonGroup/BtnLeft [button]", second);

        // A tap at (360, 640) plays the shown model's clip, which hides its Hide child until it
        // returns to idle within 1.5 s.
        Do("tap 360 640");
        Assert.Contains("Models/Taikonghangtianfeiji2 [model, animation play]", Show());
        Assert.False(GameObject.Find("Models").transform.Find("Taikonghangtianfeiji2/Hide").gameObject.activeSelf);
        Do("wait 1.5");
        Assert.Contains("Models/Taikonghangtianfeiji2 [model, animation idle]", Show());

        Transform models = GameObject.Find("Models").transform;
        // The drag must change both child 1's and child 3's rotation, so it turns more than one
        // model.
        Quaternion before = models.GetChild(3).localRotation;
        Do("drag 300 -150");
        Assert.NotEqual(Quaternion.identity, models.GetChild(1).localRotation);
        Assert.NotEqual(before, models.GetChild(3).localRotation);

        // Two more right taps reach Chuan01, the last model, with the right arrow disabled. The
        // parent's x angle of 349 after paging shows the drag's tilt stays on Models itself.
        Do("tap 650 80", "tap 650 80", "wait 0.1");
        string last = Show();
        Assert.Contains("Models/Chuan01 [model, animation idle]", last);
        Assert.Contains("ButtonGroup/BtnRight [button, disabled]", last);
        Assert.Equal(349f, models.localEulerAngles.x, 2);

        // The tap at (70, 1220) acts as back and returns to the menu.
        Do("tap 70 1220");
        Assert.Contains("scene Login", Show());
        Assert.Contains("UI Root/MainGroup/BtnLookSample [button]", Show());
    }

    [Fact]
    public void LoginManagerSwitchesItsPanelsKeepsTheLoginAndOpensScan()
    {
        Empty();
        LoginManager manager = OtherScenes.LoginManagerObjects();
        Do("wait 0.03", "click LoginManager/ShowGroup/Panel/BtnImmediateExperience");
        Assert.DoesNotContain("ShowGroup", Show());
        // A second login with an empty account must keep the first account in the private field,
        // read here by reflection.
        Do("type LoginManager/LoginGroup/InputAccount " + Phone, "type LoginManager/LoginGroup/InputPassword pw123",
            "click LoginManager/LoginGroup/BtnLogin", "type LoginManager/LoginGroup/InputAccount", "click LoginManager/LoginGroup/BtnLogin");
        FieldInfo account = typeof(LoginManager).GetField("account", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(Phone, account.GetValue(manager));

        // Forget password leaves the login panel up.
        Do("click LoginManager/LoginGroup/BtnForgetPassword");
        Assert.Contains("LoginManager/LoginGroup/BtnLogin [button]", Show());
        // The agreement page opened from registration has its own back-to-register button.
        Do("click LoginManager/LoginGroup/BtnOneKeyRegister", "click LoginManager/RegisterGroup/BtnUserAgreement/Label");
        Assert.Contains("LoginManager/UserAgreementGroup/BtnBackRegister [button]", Show());
        Do("click LoginManager/UserAgreementGroup/BtnBackRegister");
        Assert.Contains("LoginManager/RegisterGroup/BtnRegister [button]", Show());
        // Register, then its login button, returns to the login panel and hides the register
        // panel.
        Do("click LoginManager/RegisterGroup/BtnRegister", "click LoginManager/RegisterGroup/BtnLogin");
        Assert.Contains("LoginManager/LoginGroup/BtnLogin [button]", Show());
        Assert.DoesNotContain("RegisterGroup", Show());

        // Nothing in LoginManager opens its menu panel; it is shown here as its scene would show it.
        manager.transform.Find("MainGroup").gameObject.SetActive(true);
        // The three other menu buttons leave the menu panel in place; only BtnScan changes scene.
        Do("click LoginManager/MainGroup/BtnAnimation", "click LoginManager/MainGroup/BtnStart", "click LoginManager/MainGroup/BtnHelp");
        Assert.Contains("LoginManager/MainGroup/BtnScan [button]", Show());
        Do("click LoginManager/MainGroup/BtnScan");
        Assert.Contains("scene Scan", Show());
    }

    [Fact]
    public void MainManagerPrintsPagesThroughHelpAndLoadsArAndShowModel()
    {
        Empty();
        OtherScenes.MainManagerObjects();
        // Print replaces the menu panel with its own panel.
        Do("wait 0.03", "click BtnPrint");
        Assert.Contains("MainManager/PrintGroup/ButtonGroup/BtnBack [button]", Show());
        Assert.DoesNotContain("MainManager/MainGroup", Show());
        Do("click PrintGroup/ButtonGroup/BtnBack", "click BtnHelp");
        Assert.Contains("MainManager/HelpGroup/ButtonGroup/BtnLeft [button, disabled]", Show());

        UICenterOnChild pages = GameObject.Find("HelpScollGroup/Grid").GetComponent<UICenterOnChild>();
        // Paging right twice reaches Page3 and disables the right arrow; one left goes back to
        // Page2.
        Do("click HelpGroup/ButtonGroup/BtnRight", "click HelpGroup/ButtonGroup/BtnRight");
        Assert.Equal("Page3", pages.centeredObject.name);
        Assert.Contains("HelpGroup/ButtonGroup/BtnRight [button, disabled]", Show());
        Assert.Contains("HelpGroup/ButtonGroup/BtnLeft [button]", Show());
        Do("click HelpGroup/ButtonGroup/BtnLeft");
        Assert.Equal("Page2", pages.centeredObject.name);
        Do("click HelpGroup/ButtonGroup/BtnBack");
        Assert.Contains("MainManager/MainGroup/ButtonGroup/BtnStart [button]", Show());

        Do("click BtnStart");
        // Start loads the AR scene with nothing else in the dump, so the manager's objects are
        // gone and are built again before BtnLook opens the sample viewer.
        Assert.Equal("scene AR\n", Show());
        OtherScenes.MainManagerObjects();
        Do("wait 0.03", "click BtnLook", "wait 0.1");
        Assert.Contains("Models/Car1 [model, animation idle]", Show());
    }

    [Fact]
    public void MainManagerHelpReopensAtItsFirstPage()
    {
        Empty();
        OtherScenes.MainManagerObjects();
        // Help paged to its last page, closed and reopened must start again at Page1 with the
        // right arrow enabled.
        Do("wait 0.03", "click BtnHelp", "click HelpGroup/ButtonGroup/BtnRight", "click HelpGroup/ButtonGroup/BtnRight");
        Do("click HelpGroup/ButtonGroup/BtnBack", "click BtnHelp");
        Assert.Equal("Page1", GameObject.Find("HelpScollGroup/Grid").GetComponent<UICenterOnChild>().centeredObject.name);
        Assert.Contains("HelpGroup/ButtonGroup/BtnRight [button]", Show());
    }

    [Fact]
    public void NetWorkStartOfflineShowsTheNoNetworkNotice()
    {
        _ = App;
        // Reachability is forced off for this test only and restored in finally, so later tests
        // see a network.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            NetWorkStart net = OtherScenes.NetWorkStartObject();
            Do("wait 0.1");
            Assert.Contains("LblError \"" + Localization.Get("error001") + "\"", Show());
            // Offline, the error001 notice shows and no socket is created.
            Assert.Null(net.websocket);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void NetWorkStartConnectsAndSendToWebSocketSendsEscapedJson()
    {
        _ = App;
        NetWorkStart net = OtherScenes.NetWorkStartObject();
        // Messages arrive on the socket's thread, so a BlockingCollection gathers them for TryTake
        // on the test thread.
        BlockingCollection<string> received = new BlockingCollection<string>();
        net.EventOnMessageReceived += received.Add;
        Assert.True(Opens(() => net.websocket));

        // The echoes come on the socket's thread; the minute only keeps a lost one from hanging the run.
        SendToWebSocket.Login(3, Phone, "p\"w\\1");
        Assert.True(received.TryTake(out string loginEcho, TimeSpan.FromMinutes(1)));
        SendToWebSocket.SendPicID(5, "100000010001\n");
        Assert.True(received.TryTake(out string picEcho, TimeSpan.FromMinutes(1)));

        // Opcode is sent as a string and messageId as 1000, and the quote and backslash in the
        // password come out escaped as \" and \\.
        string login = "{\"Opcode\":\"3\",\"messageId\":1000,\"data\":{\"ID\":\"" + Phone + "\",\"Password\":\"p\\\"w\\\\1\"}}";
        // The trailing newline of the picture id is escaped as \n.
        string pic = "{\"Opcode\":\"5\",\"messageId\":1000,\"data\":{\"PicID\":\"100000010001\\n\"}}";
        // The server records both messages under the same endpoint path, in send order.
        Assert.Equal(new[] { ("/WebSocketServer/logout", login), ("/WebSocketServer/logout", pic) }, Server.SocketMessages);
        // Each echo carries the exact text that was sent.
        Assert.Equal(login, JsonDocument.Parse(loginEcho).RootElement.GetProperty("echo").GetString());
        Assert.Equal(pic, JsonDocument.Parse(picEcho).RootElement.GetProperty("echo").GetString());
    }

    [Fact]
    public void WebSocketManagerGuiConnectsSendsTheTypedMessageAndCloses()
    {
        Empty();
        WebSocketManager client = OtherScenes.WebSocketManagerObject();
        // Before connecting, only the connect button is drawn, not the send button.
        Do("wait 0.03");
        Assert.Contains("[Client连接]", GUI.Drawn);
        Assert.DoesNotContain("[SendMessageToServer]", GUI.Drawn);

        GUI.Click("Client连接");
        Assert.True(Opens(() => client.websocket));
        // Fields are numbered in draw order: the constant TextField0, then the message area.
        GUI.Type("TextArea1", "你好");
        GUI.Click("SendMessageToServer");
        Do("wait 0.03");
        // Until waits in real time for the server to record the message.
        Assert.True(Until(() => Server.SocketMessages.Count == 1));
        // The typed text goes inside a message object with messageId 1000, on the loginwebsocket
        // path.
        Assert.Equal(("/WebSocketServer/loginwebsocket", "{\"messageId\":1000,\"data\":{\"message\":\"你好\"}}"), Server.SocketMessages[0]);

        GUI.Click("CloseSocket");
        // Two frames after CloseSocket the socket field is cleared and the send button is no
        // longer drawn.
        Do("wait 0.03", "wait 0.03");
        Assert.Null(client.websocket);
        Assert.DoesNotContain("[SendMessageToServer]", GUI.Drawn);
    }

    [Fact]
    public void LoadServerDataFillsPagesModelsAndVersionFromTheServer()
    {
        Empty();
        LoadServerData data = OtherScenes.LoadServerDataObject();
        // -1 marks a callback that never ran. The callback captures how many pages were stored
        // when the images finished loading.
        int pagesWhenLoaded = -1;
        data.ActionOnLoadOverImages = () => pagesWhenLoaded = ServerData.imagesData.Count;
        Do("wait 0.1");

        Assert.Equal(BackendServer.Pages.Count, pagesWhenLoaded);
        foreach (Page page in BackendServer.Pages)
        {
            // For each page, the image path and both the Android and iOS model addresses, looked
            // up by ModelName, match the server's addresses for that page id.
            Assert.Equal(BackendServer.ImageUrl(page.Id), ServerData.imagesData[page.Id].imagePath);
            Assert.Equal(BackendServer.ModelUrl(page.Id), ServerData.GetSingleAndoridModelUrl(page.ModelName));
            Assert.Equal(BackendServer.ModelUrl(page.Id), ServerData.GetSingleIOSModelUrl(page.ModelName));
        }
        // The data version is the highest Batch among the pages.
        Assert.Equal(BackendServer.Pages.Max(p => p.Batch), ServerData.Version);
    }

    [Fact]
    public void PickersFillTheirListOnceAndAPickSetsLabelAndValue()
    {
        Empty();
        // Before opening, the number picker's label shows its start value 5. Opening fills 5, 6, 7
        // and selects index 1, giving 6. The word picker splits its text on newlines and already
        // holds index 2, the third word.
        CustomPopupList numbers = OtherScenes.PopupList("5", 3, 1);
        CustomStrPop words = OtherScenes.StrPop("红\n黄\n蓝", 2);
        // The word picker is set to y = 300 so the two pickers and their lists sit apart.
        words.transform.localPosition = new Vector3(0, 300, 0);
        Do("wait 0.03");
        Assert.Contains("PopupList/Label \"5\"", Show());
        Assert.Equal("蓝", words.CurrentValue);

        Do("click PopupList");
        Transform grid = numbers.transform.Find("ScrollGroup/PopupScorll/Grid");
        Assert.Equal(new[] { "5", "6", "7" }, grid.GetComponent<UIGrid>().GetChildList().Select(t => t.Find("Label").GetComponent<UILabel>().text));
        Assert.Contains("PopupList/Label \"6\"", Show());
        Assert.Equal((1, "6"), (numbers.CurrentIndex, numbers.CurrentValue));
        Do("tap 360 520");   // the list opens under its button, 40 pixels an item
        Do("wait 0.03");
        Assert.Contains("PopupList/Label \"7\"", Show());
        Assert.DoesNotContain("PopupList/ScrollGroup", Show());
        Assert.Equal((2, "7"), (numbers.CurrentIndex, numbers.CurrentValue));
        // Opening the picker again must not add rows: the grid still has three, so it is filled
        // only once.
        Do("click PopupList");
        Assert.Equal(3, grid.childCount);

        Do("click StrPop");
        Assert.Contains("StrPop/Label \"蓝\"", Show());
        // The tap at y 900 picks the first word, setting index, value and label together.
        Do("tap 360 900");
        Do("wait 0.03");
        Assert.Contains("StrPop/Label \"红\"", Show());
        Assert.Equal((0, "红"), (words.CurrentIndex, words.CurrentValue));
    }

    [Fact]
    public void LoadingOrErrorShowsLoadingTopTipQueuedBoxesAndTaskTip()
    {
        Empty();
        OtherScenes.TipsContainer();
        // DestoryLoading removes the loading label before the top tip appears. The tip is up at 1
        // s and gone by 3 s.
        LoadingOrError.ShowLoading();
        Do("wait 0.03");
        Assert.Contains("TipsContainer/Loading/Label \"加载中…\"", Show());
        LoadingOrError.DestoryLoading();
        LoadingOrError.ShowTopTip("保存成功");
        Do("wait 1");
        Assert.DoesNotContain("TipsContainer/Loading", Show());
        Assert.Contains("TipsContainer/TopTip/ContentLabel \"保存成功\"", Show());
        Do("wait 2");
        Assert.DoesNotContain("TopTip", Show());

        // Message boxes queue: the second appears only after OK on the first.
        LoadingOrError.AddMessageBox("第一条");
        LoadingOrError.AddMessageBox("第二条");
        Do("wait 0.03");
        Assert.Contains("TipsContainer/MessageBox/ContentLabel \"第一条\"", Show());
        Do("click TipsContainer/MessageBox/OKButton");
        Assert.Contains("TipsContainer/MessageBox/ContentLabel \"第二条\"", Show());
        Do("click TipsContainer/MessageBox/OKButton");
        Assert.DoesNotContain("MessageBox", Show());
        // A localization key such as error011 is shown as its localized text, while plain text is
        // shown as given.
        LoadingOrError.AddMessageBox("error011");
        LoadingOrError.AddMessageBox("第三条");
        Do("wait 0.03");
        Assert.Contains("TipsContainer/MessageBox/ContentLabel \"" + Localization.Get("error011") + "\"", Show());
        Do("click TipsContainer/MessageBox/OKButton");
        Assert.Contains("TipsContainer/MessageBox/ContentLabel \"第三条\"", Show());
        Do("click TipsContainer/MessageBox/OKButton");
        Assert.DoesNotContain("MessageBox", Show());

        int runs = 0;
        // ShowMessageBox runs its callback once, on OK, and closes the box.
        LoadingOrError.ShowMessageBox("error007", () => runs++);
        Do("wait 0.03");
        Assert.Contains("TipsContainer/MessageBox/ContentLabel \"" + Localization.Get("error007") + "\"", Show());
        Do("click TipsContainer/MessageBox/OKButton");
        Assert.Equal(1, runs);
        Assert.DoesNotContain("MessageBox", Show());

        // The task tip's content is the title followed by msg060, with the sprite name and reward
        // text; OK runs its callback, bringing runs to 2.
        LoadingOrError.ShowTaskTip("签到", "gold", "+5", () => runs++);
        Do("wait 0.03");
        string task = Show();
        Assert.Contains("TipsContainer/TaskTip/ContentLabel \"签到" + Localization.Get("msg060") + "\"", task);
        Assert.Contains("TipsContainer/TaskTip/RewardTip [sprite gold]", task);
        Assert.Contains("TipsContainer/TaskTip/Reward \"+5\"", task);
        Do("click TipsContainer/TaskTip/OKButton");
        Assert.Equal(2, runs);
        Assert.DoesNotContain("TaskTip", Show());
    }

    [Fact]
    public void TaskCompleteTipWithoutCallbackRunsNoEarlierCallback()
    {
        Empty();
        OtherScenes.TipsContainer();
        int runs = 0;
        // The task-complete tip without a callback, shown after a box whose callback already ran,
        // must not run that callback again when it fades.
        LoadingOrError.ShowMessageBox("error007", () => runs++);
        Do("wait 0.03", "click TipsContainer/MessageBox/OKButton");
        LoadingOrError.ShowTaskCompleteTip("error011");
        Do("wait 3");
        Assert.DoesNotContain("TaskCompleteTip", Show());
        Assert.Equal(1, runs);
    }

    [Fact]
    public void LoadingOrErrorChoiceBoxesRunTheirCallbackOnlyOnOk()
    {
        Empty();
        OtherScenes.TipsContainer();
        int runs = 0;
        // Cancel closes without calling back; OK calls back once, and a box without a callback
        // does nothing on OK.
        LoadingOrError.ShowChoiceBoxTip("删除吗？", () => runs++);
        Do("wait 0.03");
        Assert.Contains("TipsContainer/ChoiceBox/ContentLabel \"删除吗？\"", Show());
        Do("click ChoiceBox/CancelButton");
        Assert.DoesNotContain("ChoiceBox", Show());
        LoadingOrError.ShowChoiceBoxTip("删除吗？", () => runs++);
        Do("wait 0.03", "click ChoiceBox/OKButton");
        Assert.Equal(1, runs);
        LoadingOrError.ShowChoiceBoxTip("知道了");
        Do("wait 0.03", "click ChoiceBox/OKButton");
        Assert.Equal(1, runs);
        Assert.DoesNotContain("ChoiceBox", Show());

        LoadingOrError.ShowChoiceBoxTip("删除吗？", () => runs++);
        // The password box replaces the pending choice box, and its OK raises runs by exactly one.
        LoadingOrError.ShowChicePasswordBoxTip(() => runs++);
        Do("wait 0.03", "type PasswordChoiceBox/PasswordInput 1234");
        Assert.DoesNotContain("TipsContainer/ChoiceBox", Show());
        Assert.Contains("TipsContainer/PasswordChoiceBox/PasswordInput [input] \"1234\"", Show());
        Do("click PasswordChoiceBox/OKButton");
        Assert.Equal(2, runs);
        Assert.DoesNotContain("PasswordChoiceBox", Show());

        // Unlike the choice box, this box runs its callback on Cancel; without a callback, Cancel
        // changes nothing.
        LoadingOrError.ShowRequestAgainst("error020", () => runs++);
        Do("wait 0.03");
        Assert.Contains("TipsContainer/RequestAgainst/ContentLabel \"" + Localization.Get("error020") + "\"", Show());
        Do("click RequestAgainst/CancelButton");
        Assert.DoesNotContain("RequestAgainst", Show());
        Assert.Equal(3, runs);
        LoadingOrError.ShowRequestAgainst("error020");
        Do("wait 0.03", "click RequestAgainst/CancelButton");
        Assert.Equal(3, runs);
    }

    [Fact]
    public void LoadingOrErrorTaskCompleteDynamicTipsAndClickEffectGoAway()
    {
        Empty();
        GameObject tips = OtherScenes.TipsContainer();
        int runs = 0;
        LoadingOrError.ShowTaskCompleteTip("error011", "gold", "+10", () => runs++);
        Do("wait 0.03");
        string complete = Show();
        Assert.Contains("TipsContainer/TaskCompleteTrans/TaskCompleteTip/TaskContent \"" + Localization.Get("error011") + "\"", complete);
        Assert.Contains("TaskCompleteTip/Reward \"+10\"", complete);
        Assert.Contains("TaskCompleteTip/Sprite [sprite task_complete]", complete);
        // The task-complete tip calls back at its end, between 2.5 s and 3 s, and then disappears.
        Do("wait 2.5");
        Assert.Equal(0, runs);
        Do("wait 0.5");
        Assert.Equal(1, runs);
        Assert.DoesNotContain("TaskCompleteTip", Show());

        // Three dynamic tips queue: the first sits in Transform2, the second in Transform1, and
        // the third is not yet shown. After 3 s none remain.
        LoadingOrError.DynamicTopTipUI("金币+1");
        LoadingOrError.DynamicTopTipUI("积分+2");
        LoadingOrError.DynamicTopTipUI("第三条");
        Do("wait 0.03");
        string dynamic = Show();
        Assert.Contains("TipsContainer/DynamicTopTip/Transform2/dynamicTopTip1/ContentLabel \"金币+1\"", dynamic);
        Assert.Contains("TipsContainer/DynamicTopTip/Transform1/dynamicTopTip2/ContentLabel \"积分+2\"", dynamic);
        Assert.DoesNotContain("第三条", dynamic);
        Do("wait 3");
        Assert.DoesNotContain("dynamicTopTip", Show());

        // The click effect is placed under the given transform and removed by DestoryClickEffect.
        LoadingOrError.ShowClickEffect(tips.transform.Find("TaskCompleteTrans"));
        Do("wait 0.03");
        Assert.Contains("TipsContainer/TaskCompleteTrans/Click [sprite click]", Show());
        LoadingOrError.DestoryClickEffect();
        Do("wait 0.03");
        Assert.DoesNotContain("Click", Show());
    }

    [Fact]
    public void LoadingOrErrorGradesLevelsAndNumbersStages()
    {
        // Sampled grades: 7 gives 1, 20 gives 3, 36 gives 5, and 0 or 37 give 0. Stages 1 to 16
        // fit four checkpoints per chapter: 5 is chapter 2, 15 is chapter 4 checkpoint 3 and 16 is
        // chapter 4 checkpoint 4, while 0 and 17 give 0.
        Assert.Equal(new[] { 0, 0, 0, 1, 3, 5, 0 }, new[] { 0, 1, 6, 7, 20, 36, 37 }.Select(LoadingOrError.GetRoleGrading));
        Assert.Equal(new[] { 0, 0, 5, 1, 5, 0 }, new[] { 0, 1, 6, 20, 36, 37 }.Select(LoadingOrError.GetRoleGradingStar));
        Assert.Equal(new[] { 0, 1, 2, 4, 0 }, new[] { 0, 4, 5, 16, 17 }.Select(LoadingOrError.GetChapterID));
        Assert.Equal(new[] { 0, 1, 4, 3, 4, 0 }, new[] { 0, 1, 8, 15, 16, 17 }.Select(LoadingOrError.GetCheckpointID));
    }

    [Fact]
    public void EngineHelpersPlayTweensMarkClipAViewportAndSetDepth()
    {
        _ = App;
        TestTween tween = OtherScenes.TestTweenObject();
        Do("wait 0.1");
        // The tween's play button is drawn, and the object rests at the origin until it is
        // clicked.
        Assert.Contains("[play]", GUI.Drawn);
        Assert.Equal(Vector3.zero, tween.transform.localPosition);
        GUI.Click("play");
        Do("wait 0.5");
        // At 0.5 s alpha and x are both midway, and by 1.2 s the tween has ended at alpha 1 and x
        // = 100.
        Assert.InRange(tween.GetComponent<UIWidget>().alpha, 0.3f, 0.7f);
        Assert.InRange(tween.transform.localPosition.x, 30f, 70f);
        Do("wait 0.7");
        Assert.Equal(1f, tween.GetComponent<UIWidget>().alpha);
        Assert.Equal(new Vector3(100, 0, 0), tween.transform.localPosition);

        TestColor color = OtherScenes.TestColorObject();
        // PosColor adds a 1 × 1 green sprite at the given point at the highest depth. It fades
        // within 0.16 s and is seen again 0.1 s later.
        color.PosColor(new Vector2(12, 34));
        UISprite marker = color.parent.GetChild(0).GetComponent<UISprite>();
        Assert.Equal((1, 1, int.MaxValue, Color.green, new Vector3(12, 34, 0)), (marker.width, marker.height, marker.depth, marker.color, marker.transform.localPosition));
        Do("wait 0.16");
        Assert.True(marker.alpha < 0.2f, "the marker fades");
        Do("wait 0.1");
        Assert.True(marker.alpha > 0.5f, "the marker blinks: it is seen again after it faded");

        // Corners (-260, 440) and (100, -200) on a 720 × 1280 screen centred on the origin fit the
        // checked numbers: width (100 + 260) / 720 = 0.5, height (440 + 200) / 1280 = 0.5, x =
        // (-260 + 360) / 720 and y = (-200 + 640) / 1280.
        UIViewport viewport = OtherScenes.Viewport(UICamera.currentCamera, new Vector3(-260, 440, 0), new Vector3(100, -200, 0));
        Do("wait 0.03");
        Camera clipped = viewport.GetComponent<Camera>();
        Rect rect = clipped.rect;
        Assert.Equal(new[] { 100f / 720, 440f / 1280, 0.5f, 0.5f, 0.5f }, new[] { rect.x, rect.y, rect.width, rect.height, clipped.orthographicSize }, (a, b) => Math.Abs(a - b) < 1e-4);
        // Turning off a corner object disables the clipped camera.
        viewport.topLeft.gameObject.SetActive(false);
        Do("wait 0.03");
        Assert.False(clipped.enabled);

        // The helper sets its camera's depth texture mode to Depth.
        EnableCameraDepthInForward depth = OtherScenes.DepthCamera();
        Do("wait 0.03");
        Assert.Equal(DepthTextureMode.Depth, depth.GetComponent<Camera>().depthTextureMode);
    }
}
