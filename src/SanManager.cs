/*
 * Moves to the PC login view when LoginServerBack raises EventWebMessage, and its back button
 * loads the Login scene on the MainGroup view.
 */
using UnityEngine;

public class SanManager : UIViewBase
{
    UIButton btnBack;

	void Start ()
    {
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();

        // Subscribed once in Start, so the handler stays attached for as long as this object
        // lives.
        LoginServerBack.Instance.EventWebMessage += EventWebMessage;

        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    private void OnBack()
    {
        UIViewManger.LoginViewType = UIViewType.MainGroup;
        UIInfo.SceneName = "Login";
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    void EventWebMessage()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.PCLoginGroup, 0, 0);
    }
}
