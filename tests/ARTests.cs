using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EasyAR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The AR scenes LastAR and Fun: recognise a page, unlock and show its model, play it, and the toolbar.</summary>
public class ARTests : AlbumTest
{
    /// <summary>
    /// The account every test logs in with; LogInToMenu registers it on the server when it is not
    /// known yet.
    /// </summary>
    const string Phone = "13800000001";
    /// <summary>
    /// Page ids as the image targets know them; their eighth digits are 1, 2 and 1, and the tests
    /// expect the first two to cost 2 and 3 gold.
    /// </summary>
    const string Daxiang = "100000010001", Feiji = "100000020002", Haitun = "100000010003";

    /// <summary>
    /// Looked up anew at each read, so an assert sees the gold and bought pages as the server holds
    /// them after the last command.
    /// </summary>
    static StandInServer.User Account { get { return Server.FindUser(1, Phone); } }

    /// <summary>Logs in and opens LastAR (or Fun) from the main menu.</summary>
    void Enter(string scene = "LastAR")
    {
        // Logging in leaves the Login scene on its main menu, where both scene buttons sit.
        LogInToMenu(Phone);
        // The second start button, named "BtnStart (1)", opens Fun; any other scene name takes the
        // first button, so the assert below fails for a name other than LastAR or Fun.
        Do("click MainGroup/" + (scene == "Fun" ? "BtnStart (1)" : "BtnStart"), "wait 0.5");
        Assert.Equal(scene, Engine.ActiveSceneName);
    }

    /// <summary>
    /// Tracks the page, gives the price prompt 0.3 s to open, confirms it and gives the download
    /// 0.5 s; when gold is short a different prompt, UITipIcon, opens instead and stays open.
    /// </summary>
    void Unlock(string page) { Do("target " + page, "wait 0.3", "click UITip/BtnOk", "wait 0.5"); }

    /// <summary>
    /// Targets hang under ImageTargets by page id, and the downloaded model becomes their child, so
    /// a child count of 0 means nothing was loaded.
    /// </summary>
    static Transform Target(string page) { return GameObject.Find("ImageTargets/" + page).transform; }

    /// <summary>
    /// The first child is the model instance, whose name ends in (Clone).
    /// </summary>
    static GameObject Model(string page) { return Target(page).GetChild(0).gameObject; }

    /// <summary>
    /// Builds the dump line of the price label: the message006 text, the gold and the message007
    /// text joined by single spaces and quoted; for 2 gold it reads message006 + " 2 " +
    /// message007.
    /// </summary>
    static string Price(int gold) { return "UITip/LblError \"" + Text("message006") + " " + gold + " " + Text("message007") + "\""; }

    [Theory]
    [InlineData(Daxiang, 2, "Daxiang")]
    [InlineData(Feiji, 3, "Feiji")]
    public void ANewPageCostsGoldByItsEighthDigitAndItsModelIsDownloadedUnderTheTarget(string page, int price, string model)
    {
        Enter();
        Do("target " + page, "wait 0.3");
        Assert.Contains(Price(price), Show());
        // Until the price is confirmed nothing is downloaded under the target.
        Assert.Equal(0, Target(page).childCount);

        Do("click UITip/BtnOk", "wait 0.5");
        // From 5 gold, Daxiang at 2 leaves 3 and Feiji at 3 leaves 2.
        Assert.Equal(5 - price, Account.Gold);
        Assert.Contains(page, Account.BoughtPages);
        string screen = Show();
        Assert.Contains("UIErrorIcon(Clone)/Sprite/LblError \"" + Text("error015") + "\"", screen);
        Assert.Contains("ImageTargets/" + page + "/" + model + "(Clone) [model, animation", screen);
        Assert.Equal(model, File.ReadAllText(Path.Combine(DataPath, "bundles", page + ".assetbundle")));
        // The record file, named by the message010 text, holds the page, a comma and the bundle
        // URL made of the wwwmodel text and the file name.
        Assert.Equal(page + "," + Text("wwwmodel") + page + ".assetbundle", File.ReadAllText(Path.Combine(DataPath, "file", Text("message010"))));
    }

    [Fact]
    public void AKnownPageShowsItsModelAgainFromTheTargetOrTheCachedBundleWithoutAskingForGold()
    {
        Enter();
        Unlock(Daxiang);
        // lost ends tracking; the model is hidden rather than destroyed, so tracking again shows
        // the same child.
        Do("lost");
        Assert.False(Model(Daxiang).activeSelf);
        Do("target " + Daxiang, "wait 0.3");
        Assert.True(Model(Daxiang).activeSelf);
        Assert.Equal(1, Target(Daxiang).childCount);
        Assert.DoesNotContain("UITip/", Show());

        // The back button leads to the menu; in a new LastAR the model comes from the cached bundle file.
        Do("click ButtonGroup/BtnBack", "wait 0.3");
        Assert.True(IsOpen("MainGroup"));
        // Writing Haitun's name into Daxiang's cached bundle shows where the next model comes
        // from: a fresh download would give Daxiang(Clone).
        File.WriteAllText(Path.Combine(DataPath, "bundles", Daxiang + ".assetbundle"), "Haitun");
        Do("click MainGroup/BtnStart", "wait 0.5", "target " + Daxiang, "wait 0.3");
        Assert.Equal("Haitun(Clone)", Model(Daxiang).name);
        // No object whose name starts with Loding exists, so no loading overlay was shown.
        Assert.DoesNotContain(Engine.AllSceneObjects(), go => go.name.StartsWith("Loding"));
        Assert.DoesNotContain("UITip/", Show());
        // Only the first unlock was charged: 5 − 2 = 3.
        Assert.Equal(3, Account.Gold);
    }

    [Fact]
    public void APageBoughtBeforeIsDownloadedWithoutAPrice()
    {
        // The server lists Haitun as bought before the app starts, so tracking downloads it at
        // once with no confirm click; the longer wait covers that download.
        Server.Register(1, Phone, "pw1", "another-phone").BoughtPages.Add(Haitun);
        Enter();
        Do("target " + Haitun, "wait 0.5");
        Assert.DoesNotContain("UITip/", Show());
        Assert.Equal("Haitun(Clone)", Model(Haitun).name);
        Assert.Equal(5, Account.Gold);
        Assert.Contains(Haitun + ",", File.ReadAllText(Path.Combine(DataPath, "file", Text("message010"))));
    }

    [Fact]
    public void WhenTheGoldRunsOutThePromptLeadsToTheRechargeScreen()
    {
        Enter();
        Unlock(Daxiang);
        Unlock(Feiji);
        // Prices 2 and 3 spend the fresh account's 5 gold exactly.
        Assert.Equal(0, Account.Gold);
        Assert.True(File.Exists(Path.Combine(DataPath, "bundles", Feiji + ".assetbundle")), "the second download of a scene goes to the bundles folder too");

        // At 0 gold the shortage prompt opens, and nothing is bought or downloaded.
        Unlock(Haitun);
        string screen = Show();
        Assert.Contains("UITipIcon/LblTitle \"" + Text("error019") + "\"", screen);
        Assert.Contains("UITipIcon/LblError \"" + Text("message011") + "\"", screen);
        Assert.DoesNotContain(Haitun, Account.BoughtPages);
        Assert.Equal(0, Target(Haitun).childCount);

        Do("click UITipIcon/BtnOk", "wait 0.5");
        // Confirming the shortage prompt leaves AR for the Login scene, where a web view loads the
        // recharge page built from wwwrecharge, type 1 and this phone.
        Assert.Equal("Login", Engine.ActiveSceneName);
        Assert.Contains("web view " + Text("wwwrecharge") + "type/1/username/" + Phone + ".html (loaded)", Show());
    }

    [Fact]
    public void TheModelRecordKeepsEveryUnlockedPageForANewLastAR()
    {
        Enter();
        Unlock(Daxiang);
        Unlock(Feiji);
        Account.BoughtPages.Clear(); // as a backend that kept nothing: the app's own record tells the page is known
        // A new LastAR has to read the record file written by the earlier unlocks to skip the
        // price prompt.
        Do("click ButtonGroup/BtnBack", "wait 0.3", "click MainGroup/BtnStart", "wait 0.5", "target " + Daxiang, "wait 0.3");
        Assert.DoesNotContain("UITip/", Show());
        Assert.Equal("Daxiang(Clone)", Model(Daxiang).name);
    }

    [Fact]
    public void AfterTooLittleGoldTheSameUnlockAsksTheServerAgain()
    {
        Enter();
        Unlock(Daxiang);
        Unlock(Feiji);
        Unlock(Haitun);
        // Cancel closes the shortage prompt, and lost ends tracking so the next target starts the
        // unlock anew.
        Do("click UITipIcon/BtnCancel", "wait 0.3", "lost");
        // With 2 more gold the retried unlock must reach the server again and succeed instead of
        // repeating the earlier refusal.
        Server.GiveGold(Phone, 2);
        Unlock(Haitun);
        Assert.Contains(Haitun, Account.BoughtPages);
        Assert.Equal("Haitun(Clone)", Model(Haitun).name);
    }

    [Fact]
    public void TappingTheModelPlaysItButADragDoesNot()
    {
        Enter();
        Unlock(Daxiang);
        Animator animator = Model(Daxiang).GetComponent<Animator>();
        // 360, 640 is the centre of the 720 × 1280 screen, the size CameraImage also uses.
        Do("tap 360 640");
        Assert.Equal("play", animator.CurrentState);
        Assert.Contains(Daxiang + "/Daxiang(Clone)/Particles [particles playing]", Show());
        // The play state lasts about a second; 1.1 s later the animator is back to idle.
        Do("wait 1.1");
        Assert.Equal("idle", animator.CurrentState);

        // A drag must not start play, unlike the tap.
        Do("drag 200 0");
        Assert.Equal("idle", animator.CurrentState);
    }

    [Fact]
    public void WithoutATrackedPageTheToolsAreGreyAndOnlyHint()
    {
        Enter();
        // 660, 1040 hits the enlarge button: with no page tracked it only shows the hint, and with
        // a tracked page the same tap enlarges the model.
        Do("tap 660 1040");
        Assert.Contains("UI Root/Tip \"请将摄像头对准涂色卡片\"", Show());
        Assert.Null(TargetManager.ZZHTartget);

        Unlock(Daxiang);
        Assert.DoesNotContain("_Hui", Show());
        // Tracking turns on the target's audio source, and losing the page turns it off again.
        Assert.True(Target(Daxiang).GetComponent<AudioSource>().enabled);
        Do("tap 660 1040");
        // One enlarge step of 0.5 from scale 1 gives 1.5.
        Assert.Equal(1.5f, Model(Daxiang).transform.localScale.x, 3);

        Do("lost");
        // Once tracking is lost, the toolbar shows its grey _Hui buttons again.
        Assert.Contains("UI Root/ButtonGroup/BtnBig_Hui [button]", Show());
        Assert.False(Model(Daxiang).activeSelf);
        Assert.False(Target(Daxiang).GetComponent<AudioSource>().enabled);
        Assert.Null(TargetManager.ZZHTartget);
    }

    /// <summary>A camera image: white, with a coloured patch at the centre and, if asked, one at the top right of the sampled half.</summary>
    string CameraImage(string name, bool colouredCorner)
    {
        Texture2D image = new Texture2D(720, 1280);
        Color paint = new Color(0.8f, 0.4f, 0.2f);
        for (int y = 0; y < 1280; y++)
        {
            for (int x = 0; x < 720; x++)
            {
                // The centre patch spans x 300–419 and y 560–719, so it covers the screen centre
                // (360, 640) that the taps and the screenshot check use.
                bool centre = x >= 300 && x < 420 && y >= 560 && y < 720;
                // The corner patch spans x 500–599 and y 900–999, which is in the upper part
                // because texture rows count up from the bottom.
                bool corner = colouredCorner && x >= 500 && x < 600 && y >= 900 && y < 1000;
                if (centre || corner) image.SetPixel(x, y, paint);
            }
        }
        string file = Path.Combine(DataPath, name);
        File.WriteAllBytes(file, image.EncodeToPNG());
        return file;
    }

    [Fact]
    public void AWellColouredPageWithWhiteCornersIsRewardedOnce()
    {
        Enter();
        // The camera command sets the image the app samples before the page is tracked.
        Do("camera " + CameraImage("offside.png", true), "target " + Daxiang, "wait 0.2");
        Assert.False(GameObject.Find("UI Root/Camera/Panel/Back"), "a page whose top right corner is coloured is not rewarded");

        // lost makes the next target a fresh recognition that judges the colouring again.
        Do("lost", "camera " + CameraImage("good.png", false), "target " + Daxiang, "wait 0.2");
        Assert.Contains("UI Root/Camera/Panel/Back/LblName \"" + Phone + "\"", Show());
        Assert.Contains("UI Root/Camera/Panel/Great", Show());
        // The reward is marked in PlayerPrefs with Show = 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Show"));
        Do("wait 3");
        // The reward panel closes by itself within 3 s.
        Assert.False(GameObject.Find("UI Root/Camera/Panel/Back"));

        Do("lost", "target " + Daxiang, "wait 0.2");
        // A second recognition of the good page shows no panel, so the reward is given once.
        Assert.False(GameObject.Find("UI Root/Camera/Panel/Back"));
    }

    [Fact]
    public void TheResizeButtonsStepTheModelWithinItsBounds()
    {
        Enter();
        Unlock(Daxiang);
        for (int i = 0; i < 6; i++) Do("click BtnBig");
        Assert.Equal(3f, Model(Daxiang).transform.localScale.x, 3);
        for (int i = 0; i < 6; i++) Do("click BtnSmall");
        Assert.Equal(0.5f, Model(Daxiang).transform.localScale.y, 3);
    }

    [Fact]
    public void AScreenshotIsSavedInTheAlbumFolder()
    {
        Enter();
        Unlock(Daxiang);
        Do("camera " + CameraImage("page.png", false), "click BtnScreenShot", "wait 0.1");

        // Single fails unless the album holds exactly one file, which the emptying in AlbumTest
        // makes possible.
        string shot = Directory.GetFiles(Album).Single();
        // Shots are named by the tracked page, an underscore and digits.
        Assert.Matches("^" + Daxiang + @"_\d+\.png$", Path.GetFileName(shot));
        Texture2D image = new Texture2D(2, 2);
        Assert.True(image.LoadImage(File.ReadAllBytes(shot)));
        Assert.Equal(1280, image.height);
        // A red of 0.8 at (360, 640) shows that the camera image, with its centre patch, went into
        // the full-height shot.
        Assert.Equal(0.8f, image.GetPixel(360, 640).r, 2);

        // Shots taken an hour before, at the minutes and seconds the clock is about to show, keep their files.
        System.DateTime hourAgo = System.DateTime.Now.AddHours(-1);
        // Minute and Second are joined without padding or hour, so a shot at 10:05:07 is named
        // Daxiang_57.png; names for the next 30 seconds make the new shot meet one of them.
        string[] older = Enumerable.Range(0, 30).Select(s => hourAgo.AddSeconds(s)).Select(t => Daxiang + "_" + t.Minute + t.Second + ".png").ToArray();
        foreach (string name in older) File.WriteAllText(Path.Combine(Album, name), "older shot");
        Do("click BtnScreenShot", "wait 0.1");
        // None of the older files is overwritten, so the new shot must take a name that is not in
        // use.
        Assert.All(older, name => Assert.Equal("older shot", File.ReadAllText(Path.Combine(Album, name))));
    }

    [Fact]
    public void RecordingStopsAtTheButtonOrAfterTenSecondsAndTheClipIsNamedByThePage()
    {
        Enter();
        Unlock(Daxiang);
        Do("click BtnCapScreen", "wait 3.1");
        string screen = Show();
        // At 3.1 s the REC label shows whole seconds, and the toolbar is hidden while recording.
        Assert.Contains("UI Root/REC/Label \"3s\"", screen);
        Assert.DoesNotContain("ButtonGroup/", screen);

        Do("click REC/BtnStop");
        Assert.Contains("UI Root/ButtonGroup/BtnCapScreen [button]", Show());
        Assert.DoesNotContain("REC/", Show());
        // The clip appears in the album about 2 s after stopping, named like a screenshot but
        // ending in .mp4.
        Do("wait 2.1");
        string clip = Path.GetFileName(Directory.GetFiles(Album).Single());
        Assert.Matches("^" + Daxiang + @"_\d+\.mp4$", clip);
        File.Delete(Path.Combine(Album, clip));

        // Without a stop click the recording ends by itself within 10.5 s and the toolbar returns.
        Do("click BtnCapScreen", "wait 10.5");
        Assert.DoesNotContain("REC/", Show());
        Assert.Contains("UI Root/ButtonGroup/BtnCapScreen [button]", Show());
    }

    [Fact]
    public void ARecordingRenamesOnlyItsOwnClip()
    {
        // A clip of another page with the same name pattern must survive the renaming.
        File.WriteAllText(Path.Combine(Album, Feiji + "_101.mp4"), "older clip");
        Enter();
        Unlock(Daxiang);
        Do("click BtnCapScreen", "wait 1.1", "click REC/BtnStop", "wait 2.1");
        Assert.Empty(Engine.Errors);
        Assert.Equal("older clip", File.ReadAllText(Path.Combine(Album, Feiji + "_101.mp4")));
        // The new clip takes the Daxiang name and nothing is logged as an error.
        Assert.Single(Directory.GetFiles(Album, Daxiang + "_*.mp4"));

        // Back to the menu before the clip is named leaves it unnamed; the next recording names both.
        Do("click BtnCapScreen", "wait 1.1", "click REC/BtnStop", "click ButtonGroup/BtnBack", "wait 0.3",
           "click MainGroup/BtnStart", "wait 0.5", "target " + Daxiang, "wait 0.3", "click BtnCapScreen", "wait 1.1", "click REC/BtnStop", "wait 2.1");
        Assert.Empty(Engine.Errors);
        // Three clips: the first, the one left unnamed on leaving the scene, and the last one.
        Assert.Equal(3, Directory.GetFiles(Album, Daxiang + "_*.mp4").Length);
    }

    [Fact]
    public void TheAlbumOpensOverTheCameraAndItsBackReturnsToTheToolbar()
    {
        // One picture in the album before the scene opens, so the counter reads 1/1.
        File.WriteAllBytes(Path.Combine(Album, Daxiang + "_101.png"), new Texture2D(8, 8).EncodeToPNG());
        Enter();
        Do("click BtnOpenPic", "wait 0.2");
        string screen = Show();
        Assert.Contains("UI Root/PicGroup/Up/LblNum \"1/1\"", screen);
        Assert.Contains("Grid/" + Daxiang + "_101.png", screen);
        Assert.DoesNotContain("ButtonGroup/", screen);

        Do("click PicGroup/Up/BtnBack", "wait 0.2");
        // Back closes PicGroup and brings the toolbar back.
        Assert.False(IsOpen("PicGroup"));
        Assert.Contains("UI Root/ButtonGroup/BtnOpenPic [button]", Show());
    }

    [Fact]
    public void TheCameraButtonSwitchesBetweenBackAndFrontCamera()
    {
        Enter();
        // The scene starts on the front camera: the first switch gives the back one and the second
        // returns to the front.
        Do("click BtnCameraChange");
        Assert.Contains("ARCamera [back camera]", Show());
        Do("click BtnCameraChange");
        Assert.Contains("ARCamera [front camera]", Show());
        // After two switches the first camera device is still open.
        Assert.True(ARBuilder.Instance.CameraDeviceBehaviours[0].IsOpen);
    }

    [Fact]
    public void DraggingTurnsTheModelAndPinchingScalesIt()
    {
        Enter();
        Unlock(Daxiang);
        Transform pages = GameObject.Find("ImageTargets").transform;
        // The tap sets the touch start away from the toolbar, and the horizontal drag of 200 turns
        // the ImageTargets parent about y only.
        Do("tap 100 300", "drag 200 0");
        Assert.NotEqual(0f, pages.eulerAngles.y);
        Assert.Equal(0f, pages.eulerAngles.x, 3);

        Do("pinch 2");
        // A pinch factor of 2 from scale 1 reads 1.50, not 2, and 0.5 brings it back to 1.00, so
        // the scale does not follow the factor by multiplication.
        Assert.Contains("] scale 1.50 turn", Show());
        Do("pinch 0.5");
        Assert.Contains("] scale 1.00 turn", Show());
    }

    [Fact]
    public void TheColouredModelTakesTheCameraImageAndThePageCorners()
    {
        Enter();
        Unlock(Haitun);
        Material material = Model(Haitun).transform.Find("Mesh").GetComponent<Renderer>().material;
        Assert.Equal("ColorMaterial", material.name);
        // The mesh is painted from a render texture rather than a fixed image.
        Assert.IsType<RenderTexture>(material.GetTexture("_MainTex"));
        Vector3 page = Target(Haitun).position;
        Vector4 first = material.GetVector("_Uvpoint1"), last = material.GetVector("_Uvpoint4");
        // The first corner sits 5 left and 5 forward of the page: for a page at (0, 0, 0) it is
        // (−5, 0, 5), and the fourth is the opposite corner (5, 0, −5), with w = 1.
        Assert.Equal(new Vector3(page.x - 5, page.y, page.z + 5), new Vector3(first.x, first.y, first.z));
        Assert.Equal(new Vector3(page.x + 5, page.y, page.z - 5), new Vector3(last.x, last.y, last.z));
        Assert.Equal(1f, first.w);
        Assert.Equal(31, Model(Haitun).transform.Find("Mesh").gameObject.layer);
    }

    [Fact]
    public void ThePlanesPropellerSpins()
    {
        Enter();
        Unlock(Feiji);
        Transform rotor = Model(Feiji).transform.Find("Rotor");
        Quaternion before = rotor.localRotation;
        Do("wait 1");
        // After 1 s the rotor's up vector has turned 50° while its forward vector is unchanged,
        // which is a spin of 50° a second about the forward axis.
        Assert.Equal(50f, Vector3.Angle(before * Vector3.up, rotor.localRotation * Vector3.up), 0);
        Assert.Equal(before * Vector3.forward, rotor.localRotation * Vector3.forward);
    }

    [Fact]
    public void APageUnlockedInLastARShowsItsFunModelFromTheRecord()
    {
        Enter();
        Unlock(Daxiang);
        Do("click ButtonGroup/BtnBack", "wait 0.3", "click MainGroup/BtnStart (1)", "wait 0.5", "target " + Daxiang, "wait 0.1");
        // In Fun, the page unlocked in LastAR shows its model from the record with no price
        // prompt.
        Assert.True(GameObject.Find("FunModels/Daxiang"));
        Assert.DoesNotContain("UITip/", Show());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FunShowsTheRisingModelOfThePageItsPlayButtonAndDragTurnThemAndBackLeadsToTheMenu()
    {
        Enter("Fun");
        Unlock(Daxiang);
        // Fun charges the same 2 gold: 5 − 2 = 3.
        Assert.Equal(3, Account.Gold);
        GameObject model = GameObject.Find("FunModels/Daxiang");
        Assert.Same(model, TargetManager.ZhiquTarget);
        Do("wait 1.5");
        // After 1.5 s the model's first child has risen to a height of at least 17.
        Assert.True(model.transform.GetChild(0).position.y >= 17);
        // GameObject.Find skips inactive objects, so only the tracked page's model is active.
        Assert.False(GameObject.Find("FunModels/Feiji"));

        Animator animator = model.GetComponent<Animator>();
        Do("click BtnPlay");
        Assert.Equal("play", animator.CurrentState);
        Do("wait 1.1", "click BtnPlay");
        // A second click after the play ends sets the pose state.
        Assert.Equal("pose", animator.CurrentState);

        Do("tap 100 300", "drag 200 0");
        Assert.NotEqual(0f, model.transform.eulerAngles.y);
        // transform.Find also reaches the inactive Feiji, which has turned by the same angle, so
        // the drag turns all models together.
        Assert.Equal(model.transform.eulerAngles.y, GameObject.Find("FunModels").transform.Find("Feiji").eulerAngles.y, 3);

        Do("click ButtonGroup/BtnBack", "wait 0.5");
        Assert.Equal("Login", Engine.ActiveSceneName);
        Assert.True(IsOpen("MainGroup"));
    }
}
