using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so values persist across scene loads and are shared by all callers.
/// </summary>
public class ServerData : MonoBehaviour
{
    /// <summary>
    /// 版本号
    /// </summary>
    public static int Version;
    /// <summary>
    /// ID
    /// </summary>
    public static string ImageId;
    /// <summary>
    /// 热更地址
    /// </summary>
    public static string HotUpdate;
    /// <summary>
    /// 模型地址
    /// </summary>
    public static string ModelUrl;
    /// <summary>
    /// user地址
    /// </summary>
    public static PlayerInfo PlayerInfo;

    /// <summary>
    /// app上传跟新地址
    /// </summary>
    public static string APPUpdatePath;

    private static string sharePath;

    /// <summary>
    ///个人数据
    /// </summary>
    public static TaskInfo TaskInfo;

    /// <summary>
    /// 用来判断是否增加积分
    /// </summary>
    public static int IsAddIntegral;

    /// <summary>
    /// 扫描次数
    /// </summary>
    public static int ScaneNum;

    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    public static List<string> ModelInfo;

    /// <summary>
    /// 购买的模型,空格分割
    /// </summary>
    public static int ModelPay;

    /// <summary>
    /// 用来区分相机扫图
    /// </summary>
    public static int Balanceno;

    /// <summary>
    /// 判断是不是本地APP版本和服务器版本
    /// </summary>
    public static bool IsLocalAppVersion;

    /// <summary>
    /// 当前展示批次图片
    /// </summary>
    public static int CurrentImageBatch;

    /// <summary>
    /// 图片数据,以ID为键
    /// </summary>
    public static Dictionary<string, Image> imagesData = new Dictionary<string, Image>();

    /// <summary>
    /// 模型数据,以name为键
    /// </summary>
    public static Dictionary<string, Model> modelData = new Dictionary<string, Model>();

    /// <summary>
    /// 太空URL
    /// </summary>
    public static string SpaceURL = string.Empty;
    /// <summary>
    /// 用户信息URL
    /// </summary>
    public static string UserDataURL = string.Empty;
    /// <summary>
    /// 消息URL
    /// </summary>
    public static string NewMessageURL = string.Empty;
    /// <summary>
    /// 用户账户类型
    /// </summary>
    public static int AccountType = 1;
    /// <summary>
    /// 下载列表
    /// </summary>
    public static List<string> DownLoadList = new List<string>();

    /// <summary>
    /// False until set; being static, it keeps its value across scene loads.
    /// </summary>
    public static bool isLoginComplete = false;

    /// <summary>
    /// 服务器上app版本号
    /// </summary>
    public static string ServerAppVersion = string.Empty;

    /// <summary>
    /// Plain wrapper over sharePath with no checks; null until set.
    /// </summary>
    public static string SharePath
    {
        get
        {
            return sharePath;
        }
        set
        {
            sharePath = value;
        }
    }

    /// <summary>
    /// Scans all models by name; returns an empty string when none match or the match has no
    /// Android path.
    /// </summary>
    public static string GetSingleAndoridModelUrl(string mModelName)
    {
        foreach (Model item in modelData.Values)
        {
            if (item.ModelName == mModelName)
            {
                return item.AndroidModelPath;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Same scan for the iOS path; empty when none match or the path is empty.
    /// </summary>
    public static string GetSingleIOSModelUrl(string mModelName)
    {
        foreach (Model item in modelData.Values)
        {
            if (item.ModelName == mModelName)
            {
                return item.IosModelPath;
            }
        }
        return string.Empty;
    }
}
