/*
 * Drives a three-page help pager. Start finds the back, left and right buttons and the centering
 * grid under fixed child paths, wires their clicks, and greys the left arrow once the first frame
 * ends. OnLeft and OnRight read the index of the page now centred, step it within 0 to 2, and
 * recentre on that page. They grey whichever arrow has reached its end and re-enable the opposite
 * one. Back returns to the main view through the shared view manager.
 */
using UnityEngine;
using System.Collections;

public class HelpGroup : UIViewBase {

    private UIButton btnBack;
    private UIButton btnLeft;
    private UIButton btnRight;
    private UISprite spiLeft;
    private UISprite spiRight;
    private UIGrid grid;
    private UICenterOnChild centerGrid;

    protected override void Start()
    {
        btnBack = transform.Find("ButtonGroup/BtnBack").GetComponent<UIButton>();
        btnLeft = transform.Find("ButtonGroup/BtnLeft").GetComponent<UIButton>();
        btnRight = transform.Find("ButtonGroup/BtnRight").GetComponent<UIButton>();
        centerGrid = transform.Find("HelpScroll/Grid").GetComponent<UICenterOnChild>();
        grid = transform.Find("HelpScroll/Grid").GetComponent<UIGrid>();
        spiLeft = transform.Find("ButtonGroup/BtnLeft").GetComponent<UISprite>();
        spiRight = transform.Find("ButtonGroup/BtnRight").GetComponent<UISprite>();


        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnLeft.onClick.Add(new EventDelegate(OnLeft));
        btnRight.onClick.Add(new EventDelegate(OnRight));
        StartCoroutine(BtnGrey(0));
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

    private void OnBack()
    {
        UIViewManger.Instance.SetView(viewType,UIViewType.MainGroup,0,0);
    }

    private void OnLeft()
    {
        btnRight.isEnabled = true;
        // The page index is the position, in the grid's child list, of the object the centering
        // component holds now; both components sit on the same HelpScroll/Grid object.
        int _index = grid.GetChildList().IndexOf(centerGrid.centeredObject.transform);
        if (_index > 0)
        {
            _index--;
            centerGrid.CenterOn(centerGrid.transform.GetChild(_index));
        }
        // Also true when the view was already on page 0, so a repeated left click greys the button
        // again.
        if(_index == 0)
        {
           StartCoroutine(BtnGrey(0));
        }
        
    }

	IEnumerator BtnGrey(int mType)
	{
		// Resumes only after the current frame has rendered, so the button change lands after
		// everything else done to it during this frame.
		yield return new WaitForEndOfFrame ();
		// 0 disables the left arrow, 1 the right one; any other value changes nothing.
		if (mType == 0)
		{
			btnLeft.isEnabled = false;
		}
		else if (mType == 1)
		{
			btnRight.isEnabled = false;
		}
	}

    private void OnRight()
    {
        btnLeft.isEnabled = true;
        int _index = grid.GetChildList().IndexOf(centerGrid.centeredObject.transform);
        // Example: centred on page 1, the index becomes 2, child 2 is centred, and the check below
        // greys the right arrow.
        if (_index < 2)
        {
            _index++;
            centerGrid.CenterOn(centerGrid.transform.GetChild(_index));
        }
        if (_index == 2)
        {
            StartCoroutine(BtnGrey(1));
        }
    }
}
