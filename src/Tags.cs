/*
 * Lists the recognizable target kinds as an enum, plus one string tag.
 */
using UnityEngine;

//声明图像识别标记
public class Tags
{
    public enum TargetType
    {
        //识别物体
        None,
        Fly,
        Hema,
        Motuo,
        JingChe,
        Car1,
        Lu,
    }
    public const string Fly = "Fly";
}
