using UnityEngine;

/// <summary>
/// 提示方式，对应UILoadingError.ShowError的图标类型(0:对号，1:错号)
/// </summary>
public class EnumErrorShow
{
    //成功提示
    public const int Toast = 0;
    //失败提示
    public const int Snackbar = 1;
}
