/*
 * Keeps a WebSocket4Net connection to a server and forwards each text message it receives through
 * EventOnMessageReceived. Start checks Application.internetReachability and connects only when a
 * carrier or local network is reachable; otherwise it shows an error. StartConnect closes any open
 * or connecting socket before OpenSocket builds a new one, subscribes its four handlers and calls
 * Open. A reconnect through StartConnect therefore drops the previous socket first. The static
 * Instance is set in Awake, and OnDestroy closes the socket.
 */
using UnityEngine;
using WebSocket4Net;
using SuperSocket.ClientEngine;
using System;

public class NetWorkStart : MonoBehaviour {

    /// <summary>
    /// webSocket客户端
    /// </summary>
	public WebSocket websocket;
    public string mServerIp = "192.168.1.109";
    public int mServerPort = 12345;
    private int index;
    private string ServerMessage;
	private string message = string.Empty;
    public event Action<string> EventOnMessageReceived;
    public static NetWorkStart Instance;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {

        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                UILoadingError.ShowError(Localization.Get("error001"));
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                StartConnect();
            	break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
				StartConnect();
				break;
        }
    }
    void Update()
    {
        

    }
    void OnGUI()
    {

    }
    /// <summary>
    /// 开启连接服务器
    /// </summary>
    public void StartConnect()
    {
        CloseSocket();
        OpenSocket();
    }
    /// <summary>
    /// 连接服务器
    /// </summary>
	public void OpenSocket()
    {
        string url = string.Format("ws://{0}:{1}/WebSocketServer/logout", mServerIp, mServerPort);
        Debug.Log("++++++++++++++++ 连接服务器 ： " + string.Format("{0}",url));
        websocket = new WebSocket(url,string.Empty,WebSocketVersion.Rfc6455);
		websocket.Opened += new EventHandler(OnWebsocket_Opened);
		websocket.Error += new EventHandler<ErrorEventArgs>(OnWebsocket_Error);
		websocket.Closed += new EventHandler(OnWebsocket_Closed);
		websocket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(OnWebsocket_MessageReceived);
        websocket.Open();
    }
    /// <summary>
    /// Raises the websocket_ opened event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
	void OnWebsocket_Opened(object sender, EventArgs e)
	{
		Debug.Log("open");
	}
    /// <summary>
    /// Raises the websocket_ message received event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
	private void OnWebsocket_MessageReceived(object sender, MessageReceivedEventArgs e)
	{
		Debug.Log("networkStart 服务器消息： " + e.Message);
		// The null check avoids throwing when no listener is subscribed.
		if(EventOnMessageReceived != null)
		{
			EventOnMessageReceived(e.Message);
		}
	}
 	/// <summary>
 	/// Raises the websocket_ closed event.
 	/// </summary>
 	/// <param name="sender">Sender.</param>
 	/// <param name="e">E.</param>
 	private void OnWebsocket_Closed(object sender, EventArgs e)
 	{
 		Debug.Log("Close");

		CloseSocket();
 	}
    /// <summary>
    /// Raises the websocket_ error event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
	private void OnWebsocket_Error(object sender, ErrorEventArgs e)
	{
		Debug.Log("websocket_Error:"+e.Exception.Message);
		// An error whose message contains 404 gets an extra log line. No reconnect is attempted
		// for any error.
		if(e.Exception.Message.Contains("404"))
		{
			Debug.Log("连接服务器失败  =  " + e.Exception.Message);
		}
	}
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        CloseSocket();
    }
    /// <summary>
    /// 关闭连接
    /// </summary>
    private void CloseSocket()
    {
		// Acts only while the socket is Open or Connecting, and in any other state leaves the
		// reference as it is. Handlers are removed before Close, so the resulting Closed event
		// does not run OnWebsocket_Closed, and late messages from the old socket never reach
		// listeners.
		if(websocket != null && (websocket.State == WebSocketState.Open || websocket.State == WebSocketState.Connecting))
		{
			Debug.Log("close socket");
			websocket.Opened -= OnWebsocket_Opened;
			websocket.Error -= OnWebsocket_Error;
			websocket.Closed -= OnWebsocket_Closed;
			websocket.MessageReceived -= OnWebsocket_MessageReceived;
			websocket.Close();
			websocket = null;
		}
    }
}
