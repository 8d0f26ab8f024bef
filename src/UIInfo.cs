using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static, so values survive scene changes; the URL and scene name fields stay null until assigned.
/// </summary>
public static class UIInfo
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public static List<string> UserInfo = new List<string>();
    
    /// <summary>
    /// 视图加载前一个视图
    /// </summary>
    public static UIViewType BeforeViewType = UIViewType.None; 

    /// <summary>
    /// 视图加载前场景名
    /// </summary>
    public static string SceneName;
    /// <summary>
    /// 积分兑换
    /// </summary>
    public static string IntegralExchangeURL;
    /// <summary>
    /// 充值
    /// </summary>
    public static string RechargeURL;
    /// <summary>
    /// 找回密码
    /// </summary>
    public static string RetrievePasswordURL;
}
