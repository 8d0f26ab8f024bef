/*
 * Builds JSON request strings by hand and sends them over the socket held by
 * NetWorkStart.Instance. Each sender formats a fixed envelope with the opcode as a string,
 * messageId 1000 and a data object. User values are escaped with JsonEscape so they cannot break
 * the JSON.
 */
using UnityEngine;
using System.Text;



public static class SendToWebSocket
{

    /// <summary>
    /// Holds the last payload built by any sender; each call overwrites it before sending.
    /// </summary>
    private static string data;

    public static void SendPhoneIMEI()
    {
    }

    public static void Login(int mOpcodeID, string mId, string mPassword)
    {
        //发送
        data = string.Format("{{\"Opcode\":\"{0}\",\"messageId\":{1},\"data\":{{\"ID\":\"{2}\",\"Password\":\"{3}\"}}}}", mOpcodeID, 1000, JsonEscape(mId), JsonEscape(mPassword));
        // The log repeats the payload with the password replaced by asterisks, so only the ID is
        // written to the log.
        Debug.Log("向服务器发送 ：  " + string.Format("{{\"Opcode\":\"{0}\",\"messageId\":{1},\"data\":{{\"ID\":\"{2}\",\"Password\":\"***\"}}}}", mOpcodeID, 1000, JsonEscape(mId)));
        NetWorkStart.Instance.websocket.Send(data);
    }

    /// <summary>
    ///扫描 
    /// </summary>
    public static void SendPicID(int mOpcodeID, string mPicID)
    {
        data = string.Format("{{\"Opcode\":\"{0}\",\"messageId\":{1},\"data\":{{\"PicID\":\"{2}\"}}}}", mOpcodeID, 1000, JsonEscape(mPicID));
        Debug.Log("向服务器发送 ：  " + data);
        NetWorkStart.Instance.websocket.Send(data);
    }

    public static string JsonEscape(string value)
    {
        if (value == null)
            return string.Empty;
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
}
