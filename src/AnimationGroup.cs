/*
 * Plays a video as soon as this view is enabled and goes back to the Login scene, on the MainGroup
 * view, when the video ends or the back button is pressed. It can also show a web page whose
 * address comes from localization.
 */
using UnityEngine;
using System;
using EasyAR;

public class AnimationGroup : UIViewBase
{
    private UIButton btnBack;

    public VideoPlayerBehaviour videoPlayer;

    public UniWebView webView;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();


        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Each enable reopens and restarts the video and adds the end-of-video handler.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        videoPlayer.Open();
        videoPlayer.Play();
        videoPlayer.VideoReachEndEvent += OnVideoReachEndEvent;
    }

    void OnBack()
    {
        UIViewManger.LoginViewType = UIViewType.MainGroup;
        UIInfo.SceneName = "Login";
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// Closes and stops the player before leaving, so the scene change does not happen while the
    /// video is still playing.
    /// </summary>
    void OnVideoReachEndEvent(object sender, EventArgs e)
    {
        videoPlayer.Close();
        videoPlayer.Stop();
        OnBack();
    }

    void OnOpenURL()
    {

        if (webView != null)
        {
            // Keeps the top 135 units clear of the web view, leaving room for the UI above it.
            webView.insets = new UniWebViewEdgeInsets(135, 0, 0, 0);
        }
        webView.url = Localization.Get("www");
        webView.Load();
        webView.Show();
    }
}
