/*
 * Agreement screen whose back button returns to RegisterGroup; opening and closing only toggle the
 * object's activity.
 */
using UnityEngine;

public class UserAgreementGroup : UIViewBase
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

    public override void OnPlayForwardRight()
    {
       
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    public override void OnHideSelf()
    {
        base.OnHideSelf();
        // The base version already calls OnClose. Calling it again here only deactivates the
        // object once more, which leaves the same state.
        OnClose();
    }

    private void OnBack()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.RegisterGroup);
    }
}
