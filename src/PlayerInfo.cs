/*
 * Plain holder for a user's integral, gold, user name and VIP level, with one shared instance kept
 * in ServerData.PlayerInfo. Each property reads or writes its backing field directly with no range
 * checks, so zero or negative values are stored as given.
 */
using UnityEngine;
/// <summary>
/// 用户信息
/// </summary>
public class PlayerInfo
{

    private int integral;
    private int gold;
    private string userName;
    private int vipLevel;

    public int Integral
    {
        get
        {
            return integral;
        }

        set
        {
            integral = value;
        }
    }

    public int Gold
    {
        get
        {
            return gold;
        }

        set
        {
            gold = value;
        }
    }

    public string UserName
    {
        get
        {
            return userName;
        }

        set
        {
            userName = value;
        }
    }

    public int VipLevel
    {
        get
        {
            return vipLevel;
        }

        set
        {
            vipLevel = value;
        }
    }
}
