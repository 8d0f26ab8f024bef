/*
 * Runs the main menu. Play and Look load other scenes, while Print and Help swap the main group
 * for their own panels. The help panel is a three-page grid. The left and right buttons move the
 * centered page one step and grey out the button at either end. OnHelp always starts at the first
 * page.
 */
using UnityEngine;

public class MainManager : MonoBehaviour
{
	private UIButton btnPlay;
	private UIButton btnLook;
	private UIButton btnHelp;
    private UIButton btnPrint;
	private UIButton btnHelpBack;
	private UIButton btnLeft;
	private UIButton btnRight;
    private UIButton btnPrintBack;

    private UISprite picLeft;
    private UISprite picRight;

	private GameObject objHelpGroup;
	private GameObject objMainGroup;
    private GameObject objPrintGroup;

	/// <summary>
	/// The centering component and the grid sit on the same Grid object. The grid's child list
	/// gives the index of the page currently centered.
	/// </summary>
	private UICenterOnChild centerGrid;
	private UIGrid grid;

	// Use this for initialization
	void Start()
	{
		btnPlay = transform.Find("MainGroup/ButtonGroup/BtnStart").GetComponent<UIButton>();
        btnPrint = transform.Find("MainGroup/ButtonGroup/BtnPrint").GetComponent<UIButton>();
        btnLook = transform.Find("MainGroup/ButtonGroup/BtnLook").GetComponent<UIButton>();
        btnHelp = transform.Find("MainGroup/ButtonGroup/BtnHelp").GetComponent<UIButton>();
        objPrintGroup = transform.Find("PrintGroup").gameObject;
		objHelpGroup = transform.Find("HelpGroup").gameObject;
		objMainGroup = transform.Find("MainGroup").gameObject;

		centerGrid = transform.Find("HelpGroup/HelpScollGroup/Grid").GetComponent<UICenterOnChild>();
		grid = transform.Find("HelpGroup/HelpScollGroup/Grid").GetComponent<UIGrid>();

		btnHelpBack = transform.Find("HelpGroup/ButtonGroup/BtnBack").GetComponent<UIButton>();
		btnLeft = transform.Find("HelpGroup/ButtonGroup/BtnLeft").GetComponent<UIButton>();
		btnRight = transform.Find("HelpGroup/ButtonGroup/BtnRight").GetComponent<UIButton>();
        btnPrintBack = transform.Find("PrintGroup/ButtonGroup/BtnBack").GetComponent<UIButton>();
        // These sprites are tinted grey or white to show whether the matching button is enabled.
        picLeft = transform.Find("HelpGroup/ButtonGroup/BtnLeft").GetComponent<UISprite>();
        picRight = transform.Find("HelpGroup/ButtonGroup/BtnRight").GetComponent<UISprite>();


        btnPrintBack.onClick.Add(new EventDelegate(OnPrintBack));
        btnHelp.onClick.Add(new EventDelegate(OnHelp));
        btnPrint.onClick.Add(new EventDelegate(OnPrint));
		btnLook.onClick.Add(new EventDelegate(OnLook));
		btnPlay.onClick.Add(new EventDelegate(OnPlay));
		btnHelpBack.onClick.Add(new EventDelegate(OnBack));
		btnLeft.onClick.Add(new EventDelegate(OnLeft));
		btnRight.onClick.Add(new EventDelegate(OnRight));
	}

	private void OnPlay()
	{
		Application.LoadLevel("AR");
    }

    private void OnLook()
    {
        Application.LoadLevel("ShowModel");
    }

    private void OnPrint()
    {
        objMainGroup.SetActive(false);
        objPrintGroup.SetActive(true);
    }

    private void OnHelp()
    {
        objMainGroup.SetActive(false);
		objHelpGroup.SetActive(true);
		// Opening help always resets to page 0, so left starts disabled and right enabled.
		btnLeft.enabled = false;
        picLeft.color = Color.gray;
		btnRight.enabled = true;
        picRight.color = Color.white;
		centerGrid.CenterOn(centerGrid.transform.GetChild(0));
	}

	private void OnBack()
	{
		objMainGroup.SetActive(true);
		objHelpGroup.SetActive(false);
	}

	/// <summary>
	/// Moves one page back. For example, from index 1 it centers child 0 and then disables left. At
	/// index 0 it does not move, and left stays disabled.
	/// </summary>
	private void OnLeft()
	{
		btnRight.enabled = true;
        picRight.color = Color.white;
        int index = grid.GetChildList().IndexOf(centerGrid.centeredObject.transform);
		if (index > 0)
		{
			index--;
			centerGrid.CenterOn(centerGrid.transform.GetChild(index));
		}

		if (index == 0)
		{
			btnLeft.enabled = false;
            picLeft.color = Color.gray;
        }
	}

	/// <summary>
	/// Moves one page forward. Index 2 is treated as the last page, so from 1 it goes to 2 and
	/// disables right.
	/// </summary>
	private void OnRight()
	{
		btnLeft.enabled = true;
        picLeft.color = Color.white;
        int index = grid.GetChildList().IndexOf(centerGrid.centeredObject.transform);
		if (index < 2)
		{
			index++;
			centerGrid.CenterOn(centerGrid.transform.GetChild(index));
		}

		if (index == 2)
		{
			btnRight.enabled = false;
            picRight.color = Color.gray;
        }
	}

    private void OnPrintBack()
    {
        objMainGroup.SetActive(true);
        objPrintGroup.SetActive(false);
    }
}
