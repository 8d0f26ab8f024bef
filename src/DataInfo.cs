using UnityEngine;
//识别展示物体需要的信息
public class DataInfo
{
    /// <summary>
    /// 播放动画的键
    /// </summary>
    public const string Key_ShowPar = "Show";
    //图片路径
    public const string Path_Fly = "Fly_image.png";
}
