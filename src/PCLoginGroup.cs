/*
 * Confirms a PC login. The OK button sends the scan-login request, and the screen goes back to the
 * scan view either on the back button or when LoginServerBack raises EventWebLoginMessage.
 */
using UnityEngine;

/// <summary>
/// PC登录确认
/// </summary>
public class PCLoginGroup : UIViewBase
{
    //返回
    private UIButton btnBack;
    private UIButton btnOk;


    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnOk = transform.Find("BtnOkLogin").GetComponent<UIButton>();

        //PC登录返回
        LoginServerBack.Instance.EventWebLoginMessage += EventWebLoginMessage;

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnOk.onClick.Add(new EventDelegate(OnOpenURL));

    }

    private void OnBack()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.ScanGroup, 0, 0);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }

    private void OnOpenURL()
    {
        // Only starts the request; the view changes when EventWebLoginMessage fires.
        StartCoroutine(HTTPStart.Instance.Post_ScanLogin());
    }

    void EventWebLoginMessage()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.ScanGroup, 0, 0);
    }
}
