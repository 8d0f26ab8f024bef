/*
 * Rules screen. Its back button posts a task request instead of switching screens directly.
 * TaskGroup opens only when LoginServerBack raises OnGetAllTaskType. That event is subscribed in
 * OnOpen and removed in OnClose, so the switch happens only while this screen is open.
 */
using UnityEngine;

public class TaskRuleGroup : UIViewBase
{
    private UIButton btnBack;
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();


        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    private void Instance_OnGetAllTaskType()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.TaskGroup);
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);

        LoginServerBack.Instance.OnGetAllTaskType -= Instance_OnGetAllTaskType;
    }

    private void OnBack()
    {
        StartCoroutine(HTTPStart.Instance.Post_GetTask());
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);

        LoginServerBack.Instance.OnGetAllTaskType += Instance_OnGetAllTaskType;
    }

    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }
}
