using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyAR;
using UnityEngine;
using Xunit;

/// <summary>The Scan scene: the album (browse, delete, upload, share, add photos) and the PC login by QR code.</summary>
public class ScanTests : AlbumTest
{
    /// <summary>
    /// The account every test logs in with; Account reads it back from the server as user type 1.
    /// </summary>
    const string Phone = "13800000001";
    /// <summary>
    /// The upload and share tests expect the part before the underscore as the sent name, for
    /// example 100000010003.
    /// </summary>
    const string Clip = "100000010003_1410.mp4";
    const string LongClip = "100000010004_1500.mp4";

    /// <summary>A real PNG of the given width in the album.</summary>
    static void Photo(string name, int width = 16)
    {
        // Only the width varies, so a test can tell photos apart after loading them back (16, 24,
        // or 20 after an upload).
        Texture2D t = new Texture2D(width, 8);
        File.WriteAllBytes(Path.Combine(Album, name), t.EncodeToPNG());
    }

    static void ClipFile(string name, int seconds)
    {
        // The seconds written here are the clip lengths that the playback tests wait on. The
        // upload test also compares these exact bytes with what the server received.
        File.WriteAllText(Path.Combine(Album, name), "clip duration=" + seconds);
    }

    /// <summary>Logs in and opens the album from the member centre.</summary>
    void OpenAlbum()
    {
        // The album opens only when the folder already holds a work, so callers must write a file
        // first; otherwise the scene stays put and the assert fails.
        LogInToMenu(Phone);
        Do("click BtnUserCenter", "wait 0.4", "click Grid/BtnMyAlbum", "wait 0.5");
        Assert.Equal("Scan", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Looked up by path on each access, so it always reflects the live strip; its localPosition.x
    /// is minus 405 per page turned.
    /// </summary>
    static Transform Strip { get { return GameObject.Find("UI Root/PicGroup/UIEventListener/Grid").transform; } }

    static List<Transform> Children(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList(); }

    static List<string> Pages() { return Children(Strip).Select(t => t.name).ToList(); }

    /// <summary>A finger swipes the strip one page left (next) or right (previous); the two releases leave the bars as they were.</summary>
    void Swipe(bool next)
    {
        // The 0.4 s wait lets the turn settle before the caller reads the strip's position or the
        // counter.
        Do(next ? "tap 600 300" : "tap 100 300", next ? "drag -300 0" : "drag 300 0", "wait 0.4");
    }

    void GoToPage(string name)
    {
        // curIndex is one-based, so it is mapped to a list index here. From page 1 to index 2, for
        // example, i runs 0 then 1, giving two swipes toward the next page.
        int to = Pages().IndexOf(name);
        for (int i = VideoManager.Instance.curIndex - 1; i != to; i += to > i ? 1 : -1) Swipe(to > i);
        // The loop steps i itself and never rereads curIndex, so this check confirms that each
        // swipe really turned a page.
        Assert.Equal(name, Pages()[VideoManager.Instance.curIndex - 1]);
    }

    /// <summary>
    /// Looked up again on every use, so it shows uploads, shares and points made since the test
    /// began.
    /// </summary>
    static StandInServer.User Account { get { return Server.FindUser(1, Phone); } }

    [Fact]
    public void AlbumShowsThePicturesAndTheClipOfTheFolder()
    {
        Photo("100000010001_1201.png", 16);
        Photo("100000020002_1305.png", 24);
        ClipFile(Clip, 3);
        OpenAlbum();

        string screen = Show();
        // The counter reads current page over total, counting photos and clips together.
        Assert.Contains("UI Root/PicGroup/Up/LblNum \"1/3\"", screen);
        Assert.Equal(3, Pages().Count);
        Assert.Equal(16, Strip.Find("100000010001_1201.png").GetComponent<UITexture>().mainTexture.width);
        Assert.Equal(24, Strip.Find("100000020002_1305.png").GetComponent<UITexture>().mainTexture.width);
        Assert.Equal("Photo", Strip.Find("100000020002_1305.png").tag);
        Transform clip = Strip.Find(Clip);
        Assert.Equal("Video", clip.tag);
        // Opening on the album starts the clip's preview right away, with the bofang sprite over
        // it.
        Assert.Contains("Grid/" + Clip + " [video " + Clip + " playing", screen);
        Assert.Contains("Grid/" + Clip + "/Play [sprite bofang]", screen);

        Do("wait 1");   // the clip plays a one-second preview, then stops
        // After the one-second preview the player is closed, not just paused, so no video line is
        // left in the scene text.
        Assert.False(clip.GetComponent<VideoPlayerBehaviour>().IsOpen);
        Assert.DoesNotContain("[video", Show());
    }

    [Fact]
    public void TheMemberCentreAndTheTasksOpenTheAlbumOnlyWithWorksInIt()
    {
        LogInToMenu(Phone);
        Do("click BtnUserCenter", "wait 0.4", "click Grid/BtnMyAlbum");
        // With an empty album, the member centre refuses with message017 instead of opening the
        // album.
        Assert.Contains("LblError \"" + Text("message017") + "\"", Show());
        Do("click BtnMyTask", "wait 0.4", "click 4/BtnComplete", "wait 0.2");
        // With no works, the test expects task 4's complete button to land on the Login scene.
        Assert.Equal("Login", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // One photo is enough for task 5 to open the album; its back button then returns to the
        // member centre.
        Photo("100000010001_1200.png");
        Do("click 5/BtnComplete", "wait 0.5");
        Assert.Equal("Scan", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(IsOpen("PicGroup"));
        Do("click Up/BtnBack", "wait 0.2");
        Assert.True(IsOpen("UserCenterGroup"));
    }

    [Fact]
    public void SwipesTurnPagesTapsToggleTheBarsAndPlayTheClip()
    {
        ClipFile(LongClip, 4);
        ClipFile(Clip, 2);
        OpenAlbum();
        // Waits out the first clip's one-second preview before swiping.
        Do("wait 1");

        Swipe(true);
        // Page two sits 405 units to the right, so the strip moves to minus 405.
        Assert.Equal(-405f, Strip.localPosition.x, 1);
        Assert.Contains("LblNum \"2/2\"", Show());
        Swipe(true);   // past the last page nothing moves
        Assert.Equal(-405f, Strip.localPosition.x, 1);
        Assert.Contains("LblNum \"2/2\"", Show());

        // Each tap toggles both bars together, so two taps restore them.
        Do("tap 100 300");
        Assert.False(IsOpen("PicGroup/Up") || IsOpen("PicGroup/Down"));
        Do("tap 100 300");
        Assert.True(IsOpen("PicGroup/Up") && IsOpen("PicGroup/Down"));

        Swipe(false);
        Assert.Equal(0f, Strip.localPosition.x, 1);
        Assert.Contains("LblNum \"1/2\"", Show());
        GoToPage(Clip);
        Transform play = Strip.Find(Clip + "/Play");
        // The tap lands on page centre, where the Play sign is; starting playback hides the sign.
        Do("tap 360 640");   // the Play sign in the middle of the page
        Assert.False(play.gameObject.activeSelf);
        Assert.Contains("[video " + Clip + " playing", Show());
        GoToPage(LongClip);
        // The long clip starts 0.4 s after the short one, which cuts the short one off.
        Do("tap 360 640", "wait 1.7");   // the other clip is played before the first ends
        Assert.True(play.gameObject.activeSelf, "at its end the clip shows its Play sign again");
        Assert.DoesNotContain("[video " + Clip, Show());
        Assert.Contains("[video " + LongClip + " playing", Show());
        // 1.7 plus 2.5 is 4.2 s, past the 4 seconds written for LongClip, so it has ended and
        // shows its Play sign.
        Do("wait 2.5");
        Assert.True(Strip.Find(LongClip + "/Play").gameObject.activeSelf);
        Assert.DoesNotContain("[video", Show());
    }

    [Fact]
    public void DeleteAsksFirstThenRemovesOnlyTheFileOfThePage()
    {
        Photo("100000010001_1201.png");
        Photo("100000020002_1305.png");
        ClipFile(Clip, 1);
        OpenAlbum();
        List<string> pages = Pages();
        Swipe(true);
        // After one swipe the second page is the current one, so the delete targets pages[1].
        string doomed = pages[1];

        Do("click Up/BtnDel");
        Assert.Contains("UITipIcon/LblError \"" + Text("message019") + "\"", Show());
        // Cancel must leave both the file and the page in place.
        Do("click UITipIcon/BtnCancel");
        Assert.True(File.Exists(Path.Combine(Album, doomed)));
        Assert.Equal(3, Pages().Count);

        Do("click Up/BtnDel", "click UITipIcon/BtnOk", "wait 0.1");
        Assert.False(File.Exists(Path.Combine(Album, doomed)));
        // Only the file of the current page goes; the two others stay.
        Assert.Equal(2, Directory.GetFiles(Album).Length);
        Assert.Equal(pages.Where(p => p != doomed), Pages());
        Assert.Contains("LblNum \"1/2\"", Show());
        // The remaining pages are laid out again at 0 and 405, and the strip returns to the first
        // page.
        Assert.Equal(new[] { 0f, 405f }, Children(Strip).Select(t => t.localPosition.x));
        Assert.Equal(0f, Strip.localPosition.x);
    }

    [Fact]
    public void UploadSendsThePictureWithItsCaptionAndAddsPoints()
    {
        Photo("100000010001_1201.png");
        Photo("100000020002_1305.png", 20);
        OpenAlbum();
        GoToPage("100000020002_1305.png");

        Do("click Down/BtnUpLoad", "wait 0.4");
        Assert.True(IsOpen("UpLoadGroup") && !IsOpen("PicGroup"));
        // The upload screen names the picture by its name before the underscore, with .png added.
        Assert.Contains("UpLoadGroup/Grid/InitTexture(Clone) [picture 100000020002.png]", Show());
        Do("type UpLoadGroup/Input 我画的大象", "click BtnRelease", "wait 0.5");

        StandInServer.StoredFile sent = Assert.Single(Account.Uploads);
        Assert.Equal(("image", "100000020002", "我画的大象"), (sent.Kind, sent.Name, sent.Caption));
        Texture2D png = new Texture2D(2, 2);
        // Decoding the sent bytes back to width 20 proves the current page's photo was sent, not
        // the first one.
        Assert.True(png.LoadImage(sent.Data));
        Assert.Equal(20, png.width);
        // The account starts with no points, so one image upload leaves exactly UploadImagePoints;
        // the client's Integral must match.
        Assert.Equal(StandInServer.BackendServer.UploadImagePoints, Account.Points);
        Assert.Equal(Account.Points, ServerData.PlayerInfo.Integral);
        Assert.Contains("LblError \"" + Text("error008") + "\"", Show());
        Assert.True(IsOpen("PicGroup") && !IsOpen("UpLoadGroup"));
        // The list of picked photos is emptied once the upload is done.
        Assert.Empty(UIViewManger.Instance.upLoadPhotoList);
    }

    [Fact]
    public void UploadOfAClipSendsTheFileAndPreviewsIt()
    {
        ClipFile(Clip, 3);
        OpenAlbum();
        Do("wait 1", "click Down/BtnUpLoad", "wait 0.4");
        Assert.Contains("UpLoadGroup/Grid/videoSmall(Clone) [video " + Clip + " playing", Show());
        // A clip upload offers no button for adding photos.
        Assert.False(IsOpen("UpLoadGroup/Grid/BtnAdd"));

        Do("type UpLoadGroup/Input 大象动起来", "click BtnRelease", "wait 0.5");
        StandInServer.StoredFile sent = Assert.Single(Account.Uploads);
        Assert.Equal(("video", "100000010003", "大象动起来"), (sent.Kind, sent.Name, sent.Caption));
        Assert.Equal(File.ReadAllBytes(Path.Combine(Album, Clip)), sent.Data);
        Assert.Equal(StandInServer.BackendServer.UploadVideoPoints, Account.Points);
        Assert.True(IsOpen("PicGroup"));
    }

    [Fact]
    public void ShareMakesTheShareAndReportsItForPoints()
    {
        Photo("100000020002_1305.png");
        OpenAlbum();
        Do("click Down/BtnShare", "wait 0.4");
        Assert.False(IsOpen("UpLoadGroup/Grid/BtnAdd"), "a share takes no more photos");

        Do("type UpLoadGroup/Input 我的飞机", "click BtnRelease", "wait 0.5");
        StandInServer.StoredFile shared = Assert.Single(Account.Shares);
        // The share is recorded on the server and marked as rewarded.
        Assert.Equal(("100000020002", "我的飞机", true), (shared.Name, shared.Caption, shared.Rewarded));
        var made = Assert.Single(cn.sharesdk.unity3d.ShareSDK.Shares).Value;
        // The share made on the device uses message016 as title, the caption as content and the
        // url the server returned.
        Assert.Equal((Text("message016"), "我的飞机", shared.Url), ((string)made["title"], (string)made["content"], (string)made["url"]));
        Assert.Contains("shared to WeChatSession: " + Text("message016") + " | 我的飞机 | " + shared.Url, Show());
        Assert.Equal(StandInServer.BackendServer.SharePoints, Account.Points);
        Assert.Equal(Account.Points, ServerData.PlayerInfo.Integral);
        // A share stores nothing among the uploads.
        Assert.Empty(Account.Uploads);
    }

    [Fact]
    public void AddPhotosStopsAtFiveAndUploadsThemOneByOneWithACounter()
    {
        // Builds 100000010001_01.png up to 100000010007_07.png; for i = 3 the name is
        // 100000010003_03.png.
        for (int i = 1; i <= 7; i++) Photo("10000001000" + i + "_0" + i + ".png");
        OpenAlbum();
        Do("click Down/BtnUpLoad", "wait 0.4", "click Grid/BtnAdd", "wait 0.4");
        List<Transform> items = Children(GameObject.Find("UI Root/AddPhotoGroup/UIEventListener/Grid").transform);
        Assert.Equal(7, items.Count);
        // OK stays disabled while nothing is ticked.
        Assert.Contains("AddPhotoGroup/BtnOK [button, disabled]", Show());

        foreach (Transform item in items.Take(6)) Do("click AddPhotoGroup/UIEventListener/Grid/" + item.name);
        Assert.Equal(5, items.Count(t => t.Find("Checkmark").gameObject.activeSelf));
        Assert.False(items[5].Find("Checkmark").gameObject.activeSelf, "a sixth photo is refused");
        Assert.Contains("AddPhotoGroup/BtnOK/Label \"" + Text("message009") + "(5/5)\"", Show());
        // Unticking one drops the counter to 4/5, which leaves room for exactly one new pick.
        Do("click AddPhotoGroup/UIEventListener/Grid/" + items[0].name);
        Assert.Contains("AddPhotoGroup/BtnOK/Label \"" + Text("message009") + "(4/5)\"", Show());
        Do("click AddPhotoGroup/UIEventListener/Grid/" + items[5].name, "click AddPhotoGroup/UIEventListener/Grid/" + items[0].name);   // five again, then one more: refused
        Assert.False(items[0].Find("Checkmark").gameObject.activeSelf, "at five a new pick is refused");
        Assert.Contains("AddPhotoGroup/BtnOK/Label \"" + Text("message009") + "(5/5)\"", Show());
        Assert.Contains("AddPhotoGroup/BtnOK [button]", Show());

        // OK, then 返回 without uploading: the picker opened again takes a tap on a photo
        Do("click AddPhotoGroup/BtnOK", "wait 0.4", "click UpLoadGroup/BtnBack", "wait 0.4",
           "click Down/BtnUpLoad", "wait 0.4", "click Grid/BtnAdd", "wait 0.4", "tap 140 1000");
        // The counter reads 1/5 after a single tap, so the earlier picks do not carry into the
        // reopened picker.
        Assert.Contains("AddPhotoGroup/BtnOK/Label \"" + Text("message009") + "(1/5)\"", Show());
        items = Children(GameObject.Find("UI Root/AddPhotoGroup/UIEventListener/Grid").transform);
        Assert.True(items[0].Find("Checkmark").gameObject.activeSelf);
        // Four more make five picks; with the page's own photo that gives the six counted below.
        foreach (Transform item in items.Skip(1).Take(4)) Do("click AddPhotoGroup/UIEventListener/Grid/" + item.name);

        Do("click AddPhotoGroup/BtnOK", "wait 0.4", "type UpLoadGroup/Input 一组作品", "click BtnRelease");
        // the click's frame brings the first reply, which sends the second photo
        Assert.Contains("UIUpLoading(Clone)/LblIndex \"2/6\"", Show());
        // Each frame brings the next reply, so one more frame moves the counter to 3/6.
        Do("wait 0");
        Assert.Contains("UIUpLoading(Clone)/LblIndex \"3/6\"", Show());
        Do("wait 1");
        Assert.Equal(6, Account.Uploads.Count);
        Assert.Equal("一组作品", Account.Uploads[0].Caption);
        // All six uploads earn points, six times UploadImagePoints.
        Assert.Equal(6 * StandInServer.BackendServer.UploadImagePoints, Account.Points);
        Assert.False(IsOpen("ErrorGroup/UIUpLoading(Clone)"));
        Assert.True(IsOpen("PicGroup") && !IsOpen("UpLoadGroup"));
    }

    /// <summary>On the upload screen: 添加, tick the photos named in the picker, OK.</summary>
    void AddPhotos(params string[] names)
    {
        Do("click Grid/BtnAdd", "wait 0.4");
        foreach (string name in names) Do("click AddPhotoGroup/UIEventListener/Grid/" + name);
        Do("click AddPhotoGroup/BtnOK", "wait 0.4");
    }

    [Fact]
    public void ASecondUploadOfSeveralPhotosIsSentToo()
    {
        // The first release sends two picks plus the page photo and the second sends one plus the
        // page photo: five in all.
        for (int i = 1; i <= 3; i++) Photo("10000001000" + i + "_0" + i + ".png");
        OpenAlbum();
        Do("click Down/BtnUpLoad", "wait 0.4");
        AddPhotos("100000010001_01.png", "100000010002_02.png");
        Do("click BtnRelease", "wait 1", "click Down/BtnUpLoad", "wait 0.4");
        AddPhotos("100000010003_03.png");
        Do("click BtnRelease", "wait 1");
        Assert.Equal(5, Account.Uploads.Count);
        Assert.True(IsOpen("PicGroup") && !IsOpen("UpLoadGroup"));
    }

    [Fact]
    public void BackingOutOfThePickerLeavesThePhotoOnce()
    {
        Photo("100000010001_01.png");
        OpenAlbum();
        Do("click Down/BtnUpLoad", "wait 0.4", "click Grid/BtnAdd", "wait 0.4", "click AddPhotoGroup/Up/BtnBack", "wait 0.4");
        // Leaving the picker must not add the page's photo a second time, so one upload follows.
        Assert.Single(Show().Split('\n'), line => line.Contains("UpLoadGroup/Grid/InitTexture(Clone)"));
        Do("click BtnRelease", "wait 1");
        Assert.Single(Account.Uploads);
    }

    [Fact]
    public void UploadAndShareThatFailShowTheirNotice()
    {
        Photo("100000020002_1305.png");
        OpenAlbum();
        Server.Users.Clear();   // the server no longer knows the account

        Do("click Down/BtnUpLoad", "wait 0.4", "click BtnRelease", "wait 0.3");
        // The failed upload shows error017 and keeps the upload screen open.
        Assert.Contains("UIErrorIcon(Clone)/Sprite/LblError \"" + Text("error017") + "\"", Show());
        Assert.True(IsOpen("UpLoadGroup"));

        Do("click UpLoadGroup/BtnBack", "wait 3", "click Down/BtnShare", "wait 0.4", "click BtnRelease", "wait 0.3");
        Assert.Contains("UIErrorIcon(Clone)/Sprite/LblError \"" + Text("error017") + "\"", Show());
        // When the server refuses, nothing is shared on the device either.
        Assert.Empty(cn.sharesdk.unity3d.ShareSDK.Shares);
    }

    [Fact]
    public void ScanningAPcCodeFromTheMenuAndConfirmingLogsThePcIn()
    {
        LogInToMenu(Phone, "pw 1/#");
        Do("click BtnScan", "wait 0.5");
        Assert.True(IsOpen("SanManager"));
        // The returned text is the code that the qr command scans.
        string pc = Server.CreatePcLogin();

        // An unknown code leaves the scanner open and shows no login screen.
        Do("qr " + StandInServer.BackendServer.Prefix + "pclogin/unknown", "wait 0.5");
        Assert.True(IsOpen("SanManager") && !IsOpen("PCLoginGroup"));

        Do("qr " + pc, "wait 0.5");
        Assert.True(IsOpen("PCLoginGroup") && !IsOpen("SanManager"));
        // Scanning alone marks the login as scanned, before the user confirms it.
        Assert.True(Server.PcLogins[0].Scanned);

        Do("click BtnOkLogin", "wait 0.5");
        Assert.Contains("LblError \"" + Text("error007") + "\"", Show());
        Assert.True(IsOpen("SanManager") && !IsOpen("PCLoginGroup"));
        StandInServer.PcLogin done = Assert.Single(Server.PcLogins);
        // After confirming, the login no longer waits and is bound to the phone and user type 1.
        Assert.Equal((false, Phone, 1), (done.Waiting, done.Phone, done.UserType));
    }
}
