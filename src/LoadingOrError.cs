/*
 * Shows and hides NGUI popups under the scene object named "TipsContainer": a loading indicator,
 * fading top tips, message boxes with an optional queue, choice and password boxes, task and
 * reward tips, a request tip and a click highlight. It also maps role levels and stage numbers to
 * ranks, chapters and checkpoints. Most popups are built once from a Resources prefab, cached in a
 * static field and reactivated on later calls. The choice box, request tip, task-complete tip and
 * click effect are destroyed when closed, so they are rebuilt the next time. A single shared
 * callback, RunAction, holds the action of the dialog shown last, and the button and tween
 * handlers invoke it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public static class LoadingOrError
{
	private static GameObject loading;
	private static GameObject parent;
	private static GameObject topTip;
	private static GameObject messageBox;
	private static GameObject choiceBox;
	private static GameObject taskTip;
	private static GameObject requestAgainsTip;
	private static GameObject taskCompleteTip;
	private static GameObject dynamicTopTip1;
	private static GameObject dynamicTopTip2;
	private static TweenAlpha topTipAlpha;
	private static TweenAlpha dynamicTopTip1Alpha;
	private static TweenAlpha dynamicTopTip2Alpha;
	private static TweenTransform dynamicTopTip1Transform;
	private static TweenTransform dynamicTopTip2Transform;
	private static TweenScale taskCompleteTweenScale;
	static UIInput input;
	private static GameObject dynamicTip;
	private static GameObject clickButton;
	private static TweenAlpha taskCompleteTweenAlpha;
	/// <summary>
	/// Pending message keys for AddMessageBox, with index 0 being the one on screen. The head is
	/// removed only when OK closes a box whose label still shows that key's localized text.
	/// </summary>
	private static List<string> messageBoxInfoList = new List<string> ();
	/// <summary>
	/// Set by AddMessageBox. ClickMessageBoxButton advances the queue only while this is true.
	/// </summary>
	private static bool isQueue = false;
	/// <summary>
	/// Backing store for RunAction, shared by every dialog, so whichever Show method ran last
	/// decides what the next click or tween end invokes.
	/// </summary>
	private static Action runAction = null;

	public static void ShowLoading ()
	{
		// The container found here is kept in the static parent field, which several later Show
		// methods pass straight to NGUITools.AddChild without looking it up again.
		parent = GameObject.Find ("TipsContainer");
		if (loading == null) {
			loading = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Loading"));
		} else {
			loading.SetActive (true);
		}
	}

	public static void DestoryLoading ()
	{
		
		// Hidden rather than destroyed, so the next ShowLoading only reactivates the cached
		// object.
		if (loading != null) {
			loading.SetActive (false);
		}
			
	}

	public static void ShowTopTip (string message)
	{
		parent = GameObject.Find ("TipsContainer").gameObject;
		if (topTip == null) {
			topTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/TopTip"));
			topTip.transform.localPosition = new Vector3 (25, 254, 31);
			topTip.transform.localRotation = Quaternion.identity;
			topTip.transform.localScale = Vector3.one;
		} else {
			topTip.SetActive (true);
		}

		// The message is shown as given, without the Localization lookup the message boxes use.
		topTip.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = message;
		topTipAlpha = topTip.GetComponent<TweenAlpha> ();
		// The tip stays opaque for 2 seconds before fading; TopTipAlphaOver then rewinds the tween
		// and hides the tip, so the next call plays from the start.
		topTipAlpha.delay = 2;
		topTipAlpha.enabled = true;
		topTipAlpha.PlayForward ();
		EventDelegate.Add (topTipAlpha.onFinished, new EventDelegate.Callback (TopTipAlphaOver));

	}

	private static void TopTipAlphaOver ()
	{
		topTipAlpha.ResetToBeginning ();
		topTipAlpha.enabled = false;
		topTip.SetActive (false);
	}

	/// <summary>
	/// 增加MessageBoxQueue
	/// </summary>
	/// <param name="message">Message.</param>
	public static void AddMessageBox (string message)
	{
		// Always shows the head, not the new message. For example, queue [A] plus B shows A again;
		// OK on A removes it and shows B, and OK on B empties the queue.
		messageBoxInfoList.Add (message);
		isQueue = true;
		ShowMessageBox (messageBoxInfoList [0]);
	}

	/// <summary>
	/// 显示MessageBox
	/// </summary>
	/// <param name="message">Message.</param>
	public static void ShowMessageBox (string message)
	{
		parent = GameObject.Find ("TipsContainer").gameObject;
		if (messageBox == null) {
			messageBox = NGUITools.AddChild (parent, Resources.Load<GameObject> ("MessageBox"));
			messageBox.name = "MessageBox";
			messageBox.transform.localPosition = Vector3.zero;
			messageBox.transform.localScale = Vector3.one;
		} else {
			messageBox.SetActive (true);
		}

		// The plain overload clears any earlier callback, so OK on a queued or plain box runs
		// nothing.
		if (RunAction != null) {
			RunAction = null;
		}

		messageBox.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = Localization.Get (message);
		// onClick is assigned, not added, so re-showing the box never stacks handlers.
		UIEventListener.Get (messageBox.transform.Find ("OKButton").gameObject).onClick = ClickMessageBoxButton;
	}

	private static System.Action RunAction {
		get {
			return runAction;
		}
		set {
			runAction = value;
		}
	}

	/// <summary>
	/// 需要回调的MessageBox
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="action">Action.</param>
	public static void ShowMessageBox (string message, Action action)
	{
		// Builds from the cached parent field, then re-parents the new box under TipsContainer
		// explicitly.
		if (messageBox == null) {
			messageBox = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/MessageBox"));
			messageBox.name = "MessageBox";
			messageBox.transform.parent = GameObject.Find ("TipsContainer").transform;
			messageBox.transform.localPosition = Vector3.zero;
			messageBox.transform.localScale = Vector3.one;
		} else {
			messageBox.SetActive (true);
		}

		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;

		// The text goes through Localization here as in the plain overload, and the queue check in
		// ClickMessageBoxButton compares against the localized string.
		messageBox.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = Localization.Get (message);
		UIEventListener.Get (messageBox.transform.Find ("OKButton").gameObject).onClick = ClickMessageBoxButton;
	}

	private static void ClickMessageBoxButton (GameObject go = null)
	{
		// Runs before the queue check, so a callback that opens another message box changes the
		// label that the comparison below reads.
		if (RunAction != null) {
			RunAction.Invoke ();
		}

		// A box carrying a TweenScale component is left active here.
		if (messageBox.GetComponent<TweenScale> () == null) {
			messageBox.SetActive(false);
		}
		// The head is dropped only if the label still shows it. A box opened by the other
		// ShowMessageBox path with different text leaves the queue untouched.
		if (messageBoxInfoList.Count >= 1 && isQueue && messageBox.transform.Find ("ContentLabel").GetComponent<UILabel> ().text == Localization.Get (messageBoxInfoList [0])) {
			messageBoxInfoList.RemoveAt (0);
			if (messageBoxInfoList.Count >= 1) {
				ShowMessageBox (messageBoxInfoList [0]);
			}
		}
	}

	/// <summary>
	/// 增加任务完成提示
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="action">Action.</param>
	public static void ShowTaskTip (string message, string rewardTip, string reward, Action action)
	{
		if (taskTip == null) {
			taskTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/TaskTip"));
			taskTip.name = "TaskTip";
			taskTip.transform.parent = GameObject.Find ("TipsContainer").transform;
			taskTip.transform.localPosition = Vector3.zero;
			taskTip.transform.localScale = Vector3.one;
		} else {
			taskTip.SetActive (true);
		}
		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;

		// The text is the message followed by the localized text for key msg060.
		taskTip.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = string.Format ("{0}{1}", message, Localization.Get ("msg060"));
		taskTip.transform.Find ("RewardTip").GetComponent<UISprite> ().spriteName = rewardTip;
		taskTip.transform.Find ("Reward").GetComponent<UILabel> ().text = reward;
		UIEventListener.Get (taskTip.transform.Find ("OKButton").gameObject).onClick = ClickTaskTipButton;
	}

	private static void ClickTaskTipButton (GameObject go = null)
	{
		if (RunAction != null) {
			RunAction.Invoke ();
		}
		// Hidden after the callback runs, so the cached tip is reactivated by the next
		// ShowTaskTip.
		taskTip.SetActive (false);
	}

	/// <summary>
	/// 显示一个选择框,有某个功能调用可以从某个入口进入
	/// </summary>
	/// <param name="message">Message.</param>
	public static void ShowChoiceBoxTip (string message)
	{
		parent = GameObject.Find ("TipsContainer");
		if (choiceBox == null) {
			choiceBox = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/ChoiceBox"));
			choiceBox.transform.parent = GameObject.Find ("TipsContainer").transform;
			choiceBox.transform.localPosition = Vector3.zero;
			choiceBox.transform.localScale = Vector3.one;
		}
		// This overload leaves no callback, so OK only closes the box.
		if (RunAction != null) {
			RunAction = null;
		}
		choiceBox.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = message;
		UIEventListener.Get (choiceBox.transform.Find ("OKButton").gameObject).onClick = ClickChoiceBoxOkButton;
		UIEventListener.Get (choiceBox.transform.Find ("CancelButton").gameObject).onClick = ClickChoiceBoxCancelButton;
	}

	public static void ShowChoiceBoxTip (string message, Action action)
	{
		parent = GameObject.Find ("TipsContainer");
		if (choiceBox == null) {
			choiceBox = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/ChoiceBox"));
			choiceBox.name = "ChoiceBox";
			choiceBox.transform.parent = GameObject.Find ("TipsContainer").transform;
			choiceBox.transform.localPosition = Vector3.zero;
			choiceBox.transform.localScale = Vector3.one;
		}
		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;
		choiceBox.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = message;
		UIEventListener.Get (choiceBox.transform.Find ("OKButton").gameObject).onClick = ClickChoiceBoxOkButton;
		UIEventListener.Get (choiceBox.transform.Find ("CancelButton").gameObject).onClick = ClickChoiceBoxCancelButton;
	}

	/// <summary>
	/// This uses the same choiceBox field as the ordinary choice dialog. An ordinary ChoiceBox still
	/// open has no PasswordInput, so it is replaced by the password box.
	/// </summary>
	public static void ShowChicePasswordBoxTip (Action action)
	{
		parent = GameObject.Find ("TipsContainer");
		// Replaces an ordinary choice box, which has no PasswordInput child, so the password
		// prefab is loaded in its place.
		if (choiceBox != null && choiceBox.transform.Find ("PasswordInput") == null) {
			NGUITools.Destroy (choiceBox);
			choiceBox = null;
		}
		if (choiceBox == null) {
			choiceBox = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/PasswordChoiceBox"));
			choiceBox.transform.parent = GameObject.Find ("TipsContainer").transform;
			choiceBox.transform.localPosition = Vector3.zero;
			choiceBox.transform.localScale = Vector3.one;
		}
		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;
		input = choiceBox.transform.FindChild ("PasswordInput").GetComponent<UIInput> ();
		// Adds another handler on each call.
		input.onChange.Add (new EventDelegate (OnInputPasswordChange));
		UIEventListener.Get (choiceBox.transform.Find ("OKButton").gameObject).onClick = ClickChoiceBoxOkButton;
		UIEventListener.Get (choiceBox.transform.Find ("CancelButton").gameObject).onClick = ClickChoiceBoxCancelButton;
	}

	private static void OnInputPasswordChange ()
	{
	}

	private static void ClickChoiceBoxOkButton (GameObject go = null)
	{
		if (RunAction != null) {
			RunAction.Invoke ();
		}
		// Destroyed rather than hidden. Once Unity has destroyed it, the choiceBox == null check
		// is true and the next Show call builds a fresh box.
		NGUITools.Destroy (choiceBox.gameObject);
	}

	private static void ClickChoiceBoxCancelButton (GameObject go = null)
	{
		if (RunAction != null) {
			// Cancel drops the callback without running it.
			RunAction = null;
		}
		NGUITools.Destroy (choiceBox.gameObject);
	}

	public static void DynamicTopTipUI (string tipsContent)
	{
		// Reuses an existing DynamicTopTip container by its path under TipsContainer and creates
		// one only if none is found.
		if (GameObject.Find ("TipsContainer/DynamicTopTip") == null) {
			dynamicTip = NGUITools.AddChild (GameObject.Find ("TipsContainer"), Resources.Load<GameObject> ("Prefabs/UITip/DynamicTopTip")); 
		} else {
			dynamicTip = GameObject.Find ("TipsContainer/DynamicTopTip");
		}
		//判断第一次添加动态提示
		if (dynamicTip.transform.Find ("Transform2").childCount == 0) {
			// First slot: Transform2 is empty, so the tip goes there, fades after 2 seconds and is
			// destroyed by Alpha1Over. When Transform1 and Transform2 both hold tips, a call does
			// nothing.
			dynamicTopTip1 = NGUITools.AddChild (dynamicTip.transform.Find ("Transform2").gameObject, Resources.Load<GameObject> ("Prefabs/UITip/TopTip"));
			dynamicTopTip1.name = "dynamicTopTip1";
			dynamicTopTip1.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = tipsContent;

			dynamicTopTip1Alpha = dynamicTopTip1.GetComponent<TweenAlpha> ();
			dynamicTopTip1Alpha.enabled = true;
			dynamicTopTip1Alpha.delay = 2;
			EventDelegate.Add (dynamicTopTip1Alpha.onFinished, Alpha1Over);
			//第二次添加动态提示
		} else if (dynamicTip.transform.Find ("Transform2").childCount != 0 && dynamicTip.transform.Find ("Transform1").childCount == 0) {
			// Second slot: Transform2 is taken and Transform1 is free, so the first tip gets a
			// move toward Transform3. The new tip goes in Transform1 with a move toward Transform2
			// and a fade after 2 seconds.
			dynamicTopTip1Transform = dynamicTopTip1.AddComponent<TweenTransform> ();
			dynamicTopTip1Transform.to = GameObject.Find ("TipsContainer/DynamicTopTip/Transform3").transform;
			dynamicTopTip2 = NGUITools.AddChild (dynamicTip.transform.Find ("Transform1").gameObject, Resources.Load<GameObject> ("Prefabs/UITip/TopTip"));
			dynamicTopTip2.name = "dynamicTopTip2";
			dynamicTopTip2.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = tipsContent;

			dynamicTopTip2Alpha = dynamicTopTip2.GetComponent<TweenAlpha> ();
			dynamicTopTip2Alpha.enabled = true;
			dynamicTopTip2Alpha.delay = 2;
			dynamicTopTip2Alpha.PlayForward ();
			EventDelegate.Add (dynamicTopTip2Alpha.onFinished, Alpha2Over);

			dynamicTopTip2Transform = dynamicTopTip2.AddComponent<TweenTransform> ();
			dynamicTopTip2Transform.to = GameObject.Find ("TipsContainer/DynamicTopTip/Transform2").transform;
		}
	}

	//第一次的alpha结束
	static void Alpha1Over ()
	{
		NGUITools.Destroy (dynamicTopTip1);
	}

	//第二次的alpha结束
	static void Alpha2Over ()
	{
		NGUITools.Destroy (dynamicTopTip2);
	}

	//第二次的transform结束
	static void TransformOver ()
	{
		// Restarts the second tip's fade, moves it under Transform2 and clears the field, so that
		// tip is then reached only through the Alpha2Over destroy.
		dynamicTopTip2Alpha = dynamicTopTip2.GetComponent<TweenAlpha> ();
		dynamicTopTip2Alpha.enabled = true;
		dynamicTopTip2Alpha.delay = 2;
		dynamicTopTip2Alpha.PlayForward ();
		EventDelegate.Add (dynamicTopTip2Alpha.onFinished, Alpha2Over);
		dynamicTopTip2.transform.SetParent (dynamicTip.transform.Find ("Transform2"));
		dynamicTopTip2 = null;
	}

	public static void ShowClickEffect (Transform trans)
	{
		// Each call adds a new effect under trans. The field keeps only the latest, which is the
		// only one DestoryClickEffect removes.
		clickButton = NGUITools.AddChild (trans.gameObject, Resources.Load<GameObject> ("Prefabs/UIGuide/Click"));
		clickButton.transform.localPosition = Vector3.zero; 
	}

	public static void DestoryClickEffect ()
	{
		NGUITools.Destroy (clickButton);
	}

	public static void ShowRequestAgainst (string message)
	{
		if (requestAgainsTip == null) {
			requestAgainsTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/RequestAgains"));
			requestAgainsTip.name = "RequestAgainst";
			requestAgainsTip.transform.parent = GameObject.Find ("TipsContainer").transform;
			requestAgainsTip.transform.localPosition = Vector3.zero;
			requestAgainsTip.transform.localScale = Vector3.one;
		} else {
			requestAgainsTip.SetActive (true);
		}
		// This overload clears the callback, so its Cancel button only destroys the tip.
		if (RunAction != null) {
			RunAction = null;
		}
		requestAgainsTip.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = Localization.Get (message);
		UIEventListener.Get (requestAgainsTip.transform.Find ("CancelButton").gameObject).onClick = ClickDecliningInvitationsButton;
	}

	/// <summary>
	/// 带有回调的Request
	/// </summary>
	/// <param name="message"></param>
	/// <param name="action"></param>
	public static void ShowRequestAgainst (string message,Action action)
	{
		if (requestAgainsTip == null) {
			requestAgainsTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/RequestAgains"));
			requestAgainsTip.name = "RequestAgainst";
			requestAgainsTip.transform.parent = GameObject.Find ("TipsContainer").transform;
			requestAgainsTip.transform.localPosition = Vector3.zero;
			requestAgainsTip.transform.localScale = Vector3.one;
		} else {
			requestAgainsTip.SetActive (true);
		}
		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;
		requestAgainsTip.transform.Find ("ContentLabel").GetComponent<UILabel> ().text = Localization.Get (message);
		UIEventListener.Get (requestAgainsTip.transform.Find ("CancelButton").gameObject).onClick = ClickDecliningInvitationsButton;
	}
		
	private static void ClickDecliningInvitationsButton (GameObject go = null)
	{
		// The tip's one button runs the callback that the callback overload saved.
		if (RunAction != null) {
			RunAction.Invoke ();
		}
		// Destroyed, not hidden, so the next ShowRequestAgainst rebuilds it from the prefab.
		NGUITools.Destroy (requestAgainsTip);
	}

	public static void ShowTaskCompleteTip (string message)
	{
		if (taskCompleteTip == null) {
			taskCompleteTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/TaskComplete"));
			taskCompleteTip.name = "TaskCompleteTip";
			taskCompleteTip.transform.parent = GameObject.Find ("TipsContainer/TaskCompleteTrans").transform;
			taskCompleteTip.transform.localPosition = Vector3.zero;
			taskCompleteTip.transform.localScale = Vector3.one;
		} else {
			taskCompleteTip.SetActive (true);
		}
		// No callback runs when this plain tip's fade ends.
		RunAction = null;
		taskCompleteTip.transform.Find ("TaskContent").GetComponent<UILabel> ().text = Localization.Get (message);
		taskCompleteTweenScale = taskCompleteTip.transform.Find ("Sprite").GetComponent<TweenScale> ();
		// Cleared before re-adding TaskCompleteTweenOver, so repeated calls on a reused tip do not
		// stack finish handlers.
		taskCompleteTweenScale.onFinished.Clear ();
		taskCompleteTweenScale.enabled = true;
		taskCompleteTweenScale.delay = 0.2f;

		taskCompleteTip.transform.Find ("Sprite").gameObject.SetActive (true);
		taskCompleteTweenScale.PlayForward ();
		EventDelegate.Add (taskCompleteTweenScale.onFinished, TaskCompleteTweenOver);
	}

	static void TaskCompleteTweenOver ()
	{
		// Each pass adds a new TweenAlpha that waits 2 seconds and then fades from 1 to 0 over 0.2
		// seconds. The tip is then destroyed, so the components do not pile up.
		TweenAlpha tweenA = taskCompleteTip.AddComponent<TweenAlpha> ();
		tweenA.from = 1f;
		tweenA.to = 0f;
		tweenA.duration = 0.2f;
		tweenA.delay = 2f;
		tweenA.PlayForward ();
		taskCompleteTweenAlpha = tweenA;
		EventDelegate.Add (taskCompleteTweenAlpha.onFinished, TaskCompleteTweenAlphaOver);
	}

	//AlphaOver回调函数
	static void TaskCompleteTweenAlphaOver ()
	{
		// Clears handlers before destroying the tip; the callback runs after that, once the tip is
		// already gone.
		taskCompleteTweenAlpha.onFinished.Clear ();
		NGUITools.Destroy (taskCompleteTip);

		if (RunAction != null) {
			RunAction ();
		}
	}

	public static void ShowTaskCompleteTip (string message, string rewardTip, string reward, Action action)
	{
		if (taskCompleteTip == null) {
			taskCompleteTip = NGUITools.AddChild (parent, Resources.Load<GameObject> ("Prefabs/UITip/TaskComplete"));
			taskCompleteTip.name = "TaskCompleteTip";
			taskCompleteTip.transform.parent = GameObject.Find ("TipsContainer/TaskCompleteTrans").transform;
			taskCompleteTip.transform.localPosition = Vector3.zero;
			taskCompleteTip.transform.localScale = Vector3.one;
		} else {
			taskCompleteTip.SetActive (true);
		}
		if (RunAction != null) {
			RunAction = null;
		}
		RunAction = action;
		taskCompleteTip.transform.Find ("TaskContent").GetComponent<UILabel> ().text = Localization.Get (message);
		taskCompleteTip.transform.Find ("RewardTip").GetComponent<UISprite> ().spriteName = rewardTip;
		taskCompleteTip.transform.Find ("Reward").GetComponent<UILabel> ().text = reward;
		taskCompleteTweenScale = taskCompleteTip.transform.Find ("Sprite").GetComponent<TweenScale> ();
		taskCompleteTweenScale.onFinished.Clear ();
		taskCompleteTweenScale.enabled = true;
		taskCompleteTweenScale.delay = 0.2f;

		taskCompleteTip.transform.Find ("Sprite").gameObject.SetActive (true);
		taskCompleteTweenScale.PlayForward ();
		EventDelegate.Add (taskCompleteTweenScale.onFinished, TaskCompleteTweenOver);

	}

	/// <summary>
	/// 通过角色等级获取局比
	/// </summary>
	/// <returns>The role grading.</returns>
	public static int GetRoleGrading (int level)
	{
		// Groups of six levels: 1–6 give 0, 7–12 give 1, and so on up to 31–36 giving 5. Level 20
		// gives 3; 0, negatives and anything above 36 give 0.
		int rank = 0;
		if (level <= 6 && level >= 1) {
			rank = 0;
			return rank;
		}
			
		if (level <= 12 && level >= 7) {
			rank = 1;
			return rank;
		}
			
		if (level <= 18 && level >= 13) {
			rank = 2;
			return rank;
		}
			
		if (level <= 24 && level >= 19) {
			rank = 3;
			return rank;
		}
			
		if (level <= 30 && level >= 25) {
			rank = 4;
			return rank;
		}
			
		if (level <= 36 && level >= 31) {
			rank = 5;
			return rank;
		}
			
		return rank;
	}

	public static int GetRoleGradingStar (int level)
	{
		int rank = 0;
		// Position inside a group of six, the same as (level − 1) % 6 for 1–36. Level 20 gives 1,
		// level 36 gives 5, and any other value gives 0.
		switch (level) {
			case 1:
			case 7:
			case 13:
			case 19:
			case 25:
			case 31:
				rank = 0;
				break;    
			case 2:
			case 8:
			case 14:
			case 20:
			case 26:
			case 32:
				rank = 1;
				break;  
			case 3:
			case 9:
			case 15:
			case 21:
			case 27:
			case 33:
				rank = 2;
				break;  
			case 4:
			case 10:
			case 16:
			case 22:
			case 28:
			case 34:
				rank = 3;
				break;  
			case 5:
			case 11:
			case 17:
			case 23:
			case 29:
			case 35:
				rank = 4;
				break;
			case 6:
			case 12:
			case 18:
			case 24:
			case 30:
			case 36:
				rank = 5;
				break;
		}
		return rank;
	}

	/// <summary>
	/// 过关斩将中根据关卡数计算关卡章节Id
	/// </summary>
	/// <returns>The chapter I.</returns>
	/// <param name="stageNum">Stage.</param>
	public static int GetChapterID (int stageNum)
	{
		// Four stages per chapter: 1–4 give 1 up to 13–16 giving 4. Stage 10 gives 3; anything
		// outside 1–16 gives 0.
		int chapterId = 0;
		if (stageNum <= 4 && stageNum >= 1) {
			chapterId = 1;
			return chapterId;
		}

		if (stageNum <= 8 && stageNum >= 5) {
			chapterId = 2;
			return chapterId;
		}

		if (stageNum <= 12 && stageNum >= 9) {
			chapterId = 3;
			return chapterId;
		}

		if (stageNum <= 16 && stageNum >= 13) {
			chapterId = 4;
			return chapterId;
		}

		return chapterId;
	}

	/// <summary>
	/// 过关斩将中根据玩家的关卡进度计算关卡Id
	/// </summary>
	/// <returns>The checkpoint ID.</returns>
	/// <param name="stageNum">Stage.</param>
	public static int GetCheckpointID (int stageNum)
	{
		// Stage position within its chapter: stage % 4, with 0 mapped to 4. Stage 8 gives 4 and
		// stage 9 gives 1; outside 1–16 the result is 0.
		int checkpointID = 0;

		if (stageNum <= 4 && stageNum >= 1) {
			checkpointID = stageNum % 4;
			if (checkpointID <= 0) {
				checkpointID = 4;
			}
				
			return checkpointID;
		}
			

		if (stageNum <= 8 && stageNum >= 5) {
			checkpointID = stageNum % 4;
			if (checkpointID <= 0) {
				checkpointID = 4;
			}
				
			return checkpointID;
		}
			
		if (stageNum <= 12 && stageNum >= 9) {
			checkpointID = stageNum % 4;
			if (checkpointID <= 0) {
				checkpointID = 4;
			}
			return checkpointID;
		}

		if (stageNum <= 16 && stageNum >= 13) {
			checkpointID = stageNum % 4;
			if (checkpointID <= 0) {
				checkpointID = 4;
			}
			return checkpointID;
		}

		return checkpointID;
	}

}
