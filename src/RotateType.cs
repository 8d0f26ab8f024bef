using UnityEngine;

/// <summary>
/// 旋转轴
/// </summary>
public enum RotateType
{
    Up,
    Froward,
    Left_Up_30,
    Right,
}
