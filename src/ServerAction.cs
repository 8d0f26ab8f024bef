/*
 * Base component that receives raw server text from HTTPStart, parses it with LitJson and hands
 * the result to virtual hooks for subclasses. Start subscribes to HTTPStart's message, error and
 * web events. Each HTTP message is parsed into netPacket and passed to OnHTTPMessageCallBack, then
 * OnHotImageList. Each web message is parsed into web_Info and passed to OnWebMessage. The parsed
 * objects stay in the public fields until the next message replaces them, and every instance's
 * Awake overwrites the static Instance, so the last component awakened wins.
 */
using UnityEngine;
using LitJson;

public class ServerAction : MonoBehaviour
{
    public static ServerAction Instance = null;

    //服务器返回数据的类
    [HideInInspector]
    public NetPacket netPacket = null;

    [HideInInspector]
    public WebInfo web_Info = null;

    protected virtual void Awake()
    {
        Instance = this;
    }

    protected virtual void Start()
    {
        // HTTPStart.Instance must already exist when Start runs. Subscribing in Start rather than
        // Awake lets other components finish their Awake first.
        HTTPStart.Instance.EventOnMessageReceived += On_HTTP_MessageReceived;
        HTTPStart.Instance.EventOnServerError += On_HTTP_ServerError;
        HTTPStart.Instance.EventOnMessage_Web += Instance_EventOnMessage_Web;
    }

    private string serverMessageReceived;
    private string webMessageReceived;

    private void Instance_EventOnMessage_Web(string message)
    {
        web_Info = JsonMapper.ToObject<WebInfo>(message, false);
        // Appends each web reply's res and red plus a line break, so this text grows for the life
        // of the component.
        webMessageReceived += web_Info.res;
        webMessageReceived += web_Info.red;
        webMessageReceived += "\r\n";
        Debug.Log("web_Info = " + web_Info.res);

        OnWebMessage(web_Info);
    }

    protected virtual void On_HTTP_ServerError(string message)
    {

    }

    protected virtual void OnMessageReceived(string mesage)
    {
        netPacket = JsonMapper.ToObject<NetPacket>(mesage, false);
        Debug.Log("OnMessageReceived 2 服务器返回消息 = " + netPacket.data + netPacket.OpCode);
    }


    protected virtual void On_HTTP_MessageReceived(string message)
    {
        // Overwrites netPacket on every response, so subclasses reading the field see only the
        // latest packet.
        netPacket = JsonMapper.ToObject<NetPacket>(message, false);

        serverMessageReceived += netPacket.gold;
        serverMessageReceived += netPacket.status;
        serverMessageReceived += netPacket.error;
        serverMessageReceived += netPacket.info;
        serverMessageReceived += netPacket.apppath;
        serverMessageReceived += netPacket.jifen;
        serverMessageReceived += netPacket.level;
        serverMessageReceived += netPacket.shareimagepath;
        serverMessageReceived += netPacket.sharevideopath;
        serverMessageReceived += netPacket.signin;
        serverMessageReceived += netPacket.signinnum;
        serverMessageReceived += netPacket.scan;
        serverMessageReceived += netPacket.modelpath;
        serverMessageReceived += netPacket.imagepath;
        serverMessageReceived += netPacket.perfectmember;
        serverMessageReceived += netPacket.jifentype;
        serverMessageReceived += netPacket.modelpay;
        serverMessageReceived += netPacket.balanceno;
        serverMessageReceived += netPacket.hotimagelist;

        serverMessageReceived += "\r\n";

        Debug.Log("netPacket = " + netPacket.perfectmember);
        Debug.LogError("服务器返回消息 = 成功 = " + netPacket.status + "失败   = " + netPacket.error);
        // The callback runs before the hot image list hook, so status handling still sees the
        // previous ServerData.imagesData.
        OnHTTPMessageCallBack(netPacket, message);
        OnHotImageList(netPacket);
    }
    /// <param name="mNetPacket">Net packet.</param>
    protected virtual void OnHTTPMessageCallBack(NetPacket mNetPacket, string message = null)
    {


    }

    protected virtual void OnHotImageList(NetPacket mNetPacket)
    {

    }

    protected virtual void OnWebMessage(WebInfo mWebInfo)
    {

    }

}
