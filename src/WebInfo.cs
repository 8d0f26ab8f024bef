using UnityEngine;

/// <summary>
/// Shape of a web message. res is matched as text and red as an integer.
/// </summary>
public class WebInfo
{
    public string res
    {
        get;
        set;
    }

    public int red
    {
        get;
        set;
    }
}
