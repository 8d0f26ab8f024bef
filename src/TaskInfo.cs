/*
 * Plain holder for user data text, sign-in text and a sign-in day count, with one shared instance
 * kept in ServerData.TaskInfo. Each property reads or writes its backing field directly, with no
 * conversion or checks.
 */
using UnityEngine;

public class TaskInfo
{
    /// <summary>
    /// 个人信息
    /// </summary>
    private string userData;
    /// <summary>
    /// 签到
    /// </summary>
    private string sginIn;
    /// <summary>
    /// 签到天数
    /// </summary>
    private int sginDay;

    public string UserData
    {
        get
        {
            return userData;
        }

        set
        {
            userData = value;
        }
    }

    public string SginIn
    {
        get
        {
            return sginIn;
        }

        set
        {
            sginIn = value;
        }
    }

    public int SginDay
    {
        get
        {
            return sginDay;
        }

        set
        {
            sginDay = value;
        }
    }
}
