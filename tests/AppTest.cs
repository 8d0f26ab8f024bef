using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh run of the app for each test, with its own persistentDataPath, driven by the host's commands.</summary>
public abstract class AppTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
    Session session;

    protected AppTest()
    {
        Directory.CreateDirectory(DataPath);
        Server.Reset();
    }

    /// <summary>The app, started on first use so that a test can set the phone and the server up before.</summary>
    protected Session App { get { return session ??= new Session(DataPath); } }

    /// <summary>The app started as the host starts it: the backend keeps its state in a file beside the data folder.</summary>
    protected void StartHost() { session = Session.Start(DataPath); }

    protected static StandInServer.BackendServer Server { get { return StandInServer.BackendServer.Start(); } }

    /// <summary>Runs host commands, one a line, and returns what they printed.</summary>
    protected string Do(params string[] lines)
    {
        string output = "";
        foreach (string line in lines) output += App.Do(line);
        return output;
    }

    protected string Show() { return App.Show(); }

    protected static string Text(string key) { return Localization.Get(key); }

    /// <summary>A screen of the Login scene is open (active).</summary>
    protected static bool IsOpen(string screen) { return UnityEngine.GameObject.Find("UI Root/" + screen) != null; }

    /// <summary>A user the server knows logs in from the welcome screen and skips the opening page to the menu.</summary>
    protected void LogInToMenu(string phone = "13800000001", string password = "pw1")
    {
        if (Server.FindUser(1, phone) == null) Server.Register(1, phone, password, "another-phone");
        Do("click Panel/BtnImmediateExperience", "wait 0.4",
           "type LoginGroup/InputAccount " + phone, "type LoginGroup/InputPassword " + password, "click LoginGroup/BtnLogin", "wait 0.4",
           "click OpenMessageGroup/BtnBack", "wait 0.4");
    }

    public virtual void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        File.Delete(DataPath + ".server.json");
    }
}

/// <summary>
/// A test that makes album files: the album is UIViewManger.SavePath, a folder the app hard-codes.
/// It is emptied before and after, and the folders the test had to make go again.
/// </summary>
public abstract class AlbumTest : AppTest
{
    /// <summary>UIViewManger.SavePath, as the app sets it when its first scene wakes.</summary>
    protected static string Album { get { return UIViewManger.SavePath; } }
    readonly string made;

    protected AlbumTest()
    {
        _ = App;
        for (string d = Album; d != null && !Directory.Exists(d); d = Path.GetDirectoryName(d)) made = d;
        Directory.CreateDirectory(Album);
        EmptyAlbum();
    }

    public override void Dispose()
    {
        EmptyAlbum();
        if (made != null) Directory.Delete(made, true);
        base.Dispose();
    }

    protected static void EmptyAlbum()
    {
        foreach (string file in Directory.GetFiles(Album)) File.Delete(file);
    }
}
