// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d) and the MiniJSON class that ships with it:
// a share keeps its content and answers the share handler with success, as a user who completes it.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, WeChatSession, WeChatTimeline, QQ, Email }

    public enum ResponseState { Success, Fail, Cancel }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventResultListener(int reqID, ResponseState state, PlatformType type, Hashtable data);

        /// <summary>Every share made in this run, with the platform the user picked.</summary>
        public static readonly List<KeyValuePair<PlatformType, Hashtable>> Shares = new List<KeyValuePair<PlatformType, Hashtable>>();

        public EventResultListener authHandler;
        public EventResultListener shareHandler;
        public EventResultListener showUserHandler;
        public EventResultListener getFriendsHandler;
        public EventResultListener followFriendHandler;

        public void ShareContent(int reqID, PlatformType type, Hashtable content)
        {
            Shares.Add(new KeyValuePair<PlatformType, Hashtable>(type, content));
            shareHandler?.Invoke(reqID, ResponseState.Success, type, new Hashtable());
        }

        /// <summary>The menu offers the platforms; the user picks the first one (WeChat friends when none is named).</summary>
        public void ShowShareMenu(int reqID, PlatformType[] platforms, Hashtable content, int x, int y)
        {
            PlatformType picked = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChatSession;
            ShareContent(reqID, picked, content);
        }
    }
}

public class MiniJSON
{
    public static string jsonEncode(object json) { return JsonSerializer.Serialize(json); }
}
