/*
 * Manual test harness for a WebSocket4Net connection, drawn with immediate-mode GUI. OnGUI redraws
 * the text areas and buttons on every GUI event. The connect button closes any open socket and
 * opens a new one, the send button wraps the typed text in a JSON message, and the close button
 * shuts the socket down. OpenSocket builds the URL from the serialized IP and port and attaches
 * four handlers that only log; CloseSocket detaches them and drops the reference. StartConnect
 * gives other code the same close-then-open sequence, and OnDestroy closes the socket when the
 * component goes away.
 */
using UnityEngine;
using System.IO;
using System;
using WebSocket4Net;

public class WebSocketManager : MonoBehaviour
{
    public string mServerIp = "192.168.1.109";
    public int mServerPort = 12345;
    private string message = string.Empty;
    private int index = 0;
    private string ServerMessage;

    public WebSocket websocket;

    // Use this for initialization
    void Start()
    {
        ServerMessage = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        string filed = GUI.TextField(new Rect(10, 10, 100, 20), "Test");
        message = GUI.TextArea(new Rect(10, 40, 200, 200), message);
        // The server text area is editable, but nothing in this class writes received data into
        // ServerMessage; incoming messages only go to the log.
        ServerMessage = GUI.TextArea(new Rect(10, 250, 400, 200), ServerMessage);

        if (GUI.Button(new Rect(250, 10, 150, 40), "Client连接"))
        {
            //关闭原来的连接
            CloseSocket();

            //开启客户端Socket连接
            OpenSocket();
        }
        // The send and close buttons exist only while a socket reference is held.
        if (websocket != null)
        {
            if (GUI.Button(new Rect(250, 60, 150, 40), "SendMessageToServer"))
            {
                Debug.Log("websocket.State:" + websocket.State);
                // Typed text is escaped with SendToWebSocket.JsonEscape so quotes or line breaks
                // keep the JSON valid. For example, He said "hi" is sent as He said \"hi\".
                string data = string.Format("{{\"messageId\":1000,\"data\":{{\"message\":\"{0}\"}}}}", SendToWebSocket.JsonEscape(message));
                Debug.Log(data);
                websocket.Send(data);
            }

            if (GUI.Button(new Rect(250, 120, 150, 40), "CloseSocket"))
            {
                websocket.Close();
                // With the field set to null, CloseSocket later skips this socket, since it acts
                // only on a non-null reference.
                websocket = null;
            }
        }
    }


    /// <summary>
    /// 请求连接
    /// </summary>
    public void StartConnect()
    {
        CloseSocket();
        OpenSocket();
    }


    /// <summary>
    /// 开启websocket连接
    /// </summary>
    public void OpenSocket()
    {
        // The path is fixed and only host and port come from the serialized fields, so values set
        // in the inspector replace the defaults.
        string url = string.Format("ws://{0}:{1}/WebSocketServer/loginwebsocket", mServerIp, mServerPort);
        Debug.Log("++++++++++++++++ 连接服务器 ： " + string.Format("{0}:{1}", mServerIp, mServerPort));
        websocket = new WebSocket(url, string.Empty, WebSocketVersion.Rfc6455);
        websocket.Opened += new System.EventHandler(websocket_Opened);
        websocket.Error += new System.EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
        websocket.Closed += new System.EventHandler(websocket_Closed);
        websocket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
        websocket.Open();
    }

    private void websocket_Opened(object sender, System.EventArgs e)
    {
        Debug.Log("open");
    }

    private void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log(e.Message);
    }

    private void websocket_Closed(object sender, System.EventArgs e)
    {
        Debug.Log("Close");

        CloseSocket();
    }

    private void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
    {
        Debug.Log("websocket_Error:" + e.Exception.Message);
    }

    void OnDestroy()
    {
        CloseSocket();
    }

    private void CloseSocket()
    {
        // Acts only while the socket reports Open or Connecting; in any other state the reference
        // is left in place.
        if (websocket != null && (websocket.State == WebSocketState.Open || websocket.State == WebSocketState.Connecting))
        {
            Debug.Log("close");
            // Handlers are removed before Close, so the Closed event raised by this call does not
            // run websocket_Closed again.
            websocket.Opened -= websocket_Opened;
            websocket.Error -= websocket_Error;
            websocket.Closed -= websocket_Closed;
            websocket.MessageReceived -= websocket_MessageReceived;
            websocket.Close();
            websocket = null;
        }
    }
}
