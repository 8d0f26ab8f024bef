// Stand-in for the UniWebView plug-in: Load does a real GET of the url and keeps the page it got;
// Show and Hide keep their state so the host can tell which page is on screen.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>The margins of the page on the screen; the stand-in draws no page, so it keeps none.</summary>
public class UniWebViewEdgeInsets
{
    public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { }
}

public class UniWebView : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    Task<string> loading;

    public string url { get; set; }
    public UniWebViewEdgeInsets insets { get; set; }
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
        if (loading.IsCompletedSuccessfully) Content = loading.Result;
        loading = null;
    }
}
