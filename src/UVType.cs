using UnityEngine;

/// <summary>
/// 模型贴图方式：UV按识别图在屏幕上的位置取色，Texture使用固定贴图
/// </summary>
public enum UVType
{
    UV,
    Texture,
}
