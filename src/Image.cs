using UnityEngine;
/// <summary>
/// Image.
/// 图片数据
/// </summary>
public class Image
{
    /// <summary>
    /// Used as the key in ServerData.imagesData, so IDs must be unique.
    /// </summary>
    public string imageID { get; set; }
    public string imagePath { get; set; }
}
