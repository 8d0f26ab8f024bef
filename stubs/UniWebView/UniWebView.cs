// Stand-in for the UniWebView plug-in: Load does a real GET of the url and raises OnLoadComplete;
// Show, Hide and the insets keep their state so the host can tell which page is on screen.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebView : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    Task<string> loading;

    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public event LoadCompleteDelegate OnLoadComplete;

    public string url { get; set; }
    public UniWebViewEdgeInsets insets { get; set; } = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool Shown { get; private set; }
    /// <summary>The page the last load got, or null while it loads or when it failed.</summary>
    public string Content { get; private set; }
    public string LoadedUrl { get; private set; }

    public void Load()
    {
        string address = url;
        Content = null;
        loading = Task.Run(async () =>
        {
            HttpResponseMessage response = await client.GetAsync(address);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        });
        lock (Engine.pendingRequests) Engine.pendingRequests.Add(loading);
        LoadedUrl = address;
    }

    public void Show() { Shown = true; }
    public void Hide() { Shown = false; }

    void Update()
    {
        if (loading == null || !loading.IsCompleted) return;
        Task<string> done = loading;
        loading = null;
        if (done.IsCompletedSuccessfully) Content = done.Result;
        OnLoadComplete?.Invoke(this, done.IsCompletedSuccessfully, done.Exception?.InnerException?.Message);
    }
}
