/*
 * Holds one model's name and its Android and iOS download URLs. LoadServerData fills these from
 * the model list, ServerData.modelData keys them by ModelName, and GetSingleAndoridModelUrl or
 * GetSingleIOSModelUrl returns one path. The setters store values unchecked.
 */
using UnityEngine;
/// <summary>
/// 模型数据
/// </summary>
public class Model
{
    /// <summary>
    /// 模型名称
    /// </summary>
    private string modelName;
    /// <summary>
    /// 安卓使用的模型地址
    /// 可缺省
    /// </summary>
    private string androidModelPath;
    /// <summary>
    /// IOS使用的模型地址
    /// 可缺省
    /// </summary>
    private string iosModelPath;

    public string ModelName
    {
        get
        {
            return modelName;
        }

        set
        {
            modelName = value;
        }
    }

    public string AndroidModelPath
    {
        get
        {
            return androidModelPath;
        }

        set
        {
            androidModelPath = value;
        }
    }

    public string IosModelPath
    {
        get
        {
            return iosModelPath;
        }

        set
        {
            iosModelPath = value;
        }
    }

}
