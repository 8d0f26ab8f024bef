/*
 * Shows one model at a time from the children of models and plays a model's animation when it is
 * tapped. Left and right hide every model, show the neighbour, and disable the button at the end
 * reached: index 0 on the left, index 3 on the right. The disabling is done by BtnGrey after the
 * current frame ends. OnOpen and OnClose turn this view's object on and off around the base class
 * calls.
 */
using UnityEngine;
using System.Collections;

public class ModelShowManager : UIViewBase
{
	public Transform models;

	private UIButton btnBack;
	private UIButton btnLeft;
	private UIButton btnRight;

	private UISprite picLeft;
	private UISprite picRight;

	protected override void Start()
	{
		btnBack = transform.Find("ButtonGroup/BtnBack").GetComponent<UIButton>();
		btnLeft = transform.Find("ButtonGroup/BtnLeft").GetComponent<UIButton>();
		btnRight = transform.Find("ButtonGroup/BtnRight").GetComponent<UIButton>();

		picLeft = transform.Find("ButtonGroup/BtnLeft").GetComponent<UISprite>();
		picRight = transform.Find("ButtonGroup/BtnRight").GetComponent<UISprite>();

		btnBack.onClick.Add(new EventDelegate(OnBack));
		btnLeft.onClick.Add(new EventDelegate(OnLeft));
		btnRight.onClick.Add(new EventDelegate(OnRight));

		// Starts with left disabled, since the shown code assumes the first model is active.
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

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit rayHit = new RaycastHit();
			// A tap hits objects up to 100 units away; only a hit object that has a TargetBase
			// plays its animation.
			if (Physics.Raycast(ray, out rayHit, 100))
			{
				RayHitResult(rayHit.collider.gameObject);
			}
		}
	}

	void RayHitResult(GameObject go)
	{
		TargetBase target = go.GetComponent<TargetBase>();
		if (target)
		{
			target.PlayAnimation();
		}
	}

	void OnBack()
	{
		UIViewManger.LoginViewType = UIViewType.MainGroup;
		Application.LoadLevel("Login");
	}

	void OnLeft()
	{
		btnRight.isEnabled = true;
		// GetNowShowModel returns -1 when no child is active; then neither branch below runs.
		int index = GetNowShowModel();
		if (index > 0)
		{
			HideAllModel();
			index--;
			models.GetChild(index).gameObject.SetActive(true);
		}

		if (index == 0)
		{
			StartCoroutine(BtnGrey(0));
		}
	}

	void OnRight()
	{
		btnLeft.isEnabled = true;
		int index = GetNowShowModel();
		// With no model active (index -1), this shows child 0. Index 3 counts as the last model.
		if (index < 3)
		{
			HideAllModel();
			index++;
			models.GetChild(index).gameObject.SetActive(true);
		}

		if (index == 3)
		{
			StartCoroutine(BtnGrey(1));
		}
	}

	int GetNowShowModel()
	{
		for (int i = 0; i < models.childCount; i++)
		{
			if (models.GetChild(i).gameObject.activeSelf == true)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Disables the left button for 0 and the right button for 1, once the current frame has
	/// finished.
	/// </summary>
	IEnumerator BtnGrey(int mType)
	{
		yield return new WaitForEndOfFrame();
		if (mType == 0)
		{
			btnLeft.isEnabled = false;
		}
		else if (mType == 1)
		{
			btnRight.isEnabled = false;
		}
	}

	private void HideAllModel()
	{
		for (int i = 0; i < models.childCount; i++)
		{
			models.GetChild(i).gameObject.SetActive(false);
		}
		// Every switch also resets the models' rotation to (-11, 0, 0).
		models.localEulerAngles = new Vector3(-11, 0, 0);
	}
}
