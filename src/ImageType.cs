using UnityEngine;

/// <summary>
/// 作品发布方式：上传或分享，None为未选择
/// </summary>
public enum ImageType
{
    None,
    UpLoad,
    Share,
}
