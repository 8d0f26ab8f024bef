/*
 * Makes a popup selector whose options are the lines of value1. Start splits value1, finds the
 * widgets by fixed paths, hooks the button click and sets CurrentValue from index. A click opens
 * the scroll group and builds one row per line from the UI/ChildItem prefab when the grid's child
 * count differs from the option count. Clicking a row selects by its grid position and closes the
 * list.
 */
using UnityEngine;
using System;

public class CustomStrPop : MonoBehaviour
{
    /// <summary>
    /// The inspector edits this as multi-line text, with one option per line.
    /// </summary>
    [TextArea(1, 10)]
    public string value1;
    public int index;
    private string currentValue;
    private int currentIndex;
    private string[] valueList;
    public Color childColor;
    private UIButton btnThis;
    private UILabel lblText;
    private UISprite pic;
    private UIGrid grid;
    private GameObject popupListScroll;

    private GameObject item;
    private UILabel lblContent;
    private UISprite picChildBack;

    public int CurrentIndex {
        get {
            return currentIndex;
        }
        set {
            currentIndex = value;
        }
    }
    public string CurrentValue
    {
        get
        {
            return currentValue;
        }

        set
        {
            currentValue = value;
        }
    }

    void Start()
    {
        // The split uses '\n' alone, so "A\nB" gives two options. A trailing newline adds an empty
        // option, and Windows line endings leave '\r' on each one.
        valueList = value1.Split('\n');
        btnThis = transform.GetComponent<UIButton>();
        lblText = transform.Find("Label").GetComponent<UILabel>();
        grid = transform.Find("ScrollGroup/PopupScorll/Grid").GetComponent<UIGrid>();
        pic = transform.GetComponent<UISprite>();
        popupListScroll = transform.Find("ScrollGroup").gameObject;

        btnThis.onClick.Add(new EventDelegate(OnClickPopupList));
        // index must lie from 0 to valueList.Length - 1, or this throws. The label text is not set
        // here, and CurrentIndex stays 0 until a row is clicked.
        CurrentValue = valueList[index];
    }
    void OnClickPopupList()
    {
        popupListScroll.SetActive(true);
        if (grid.GetChildList().Count != valueList.Length)
        {
            LoadChild();
        }
    }
    void LoadChild()
    {
        item = Resources.Load<GameObject>("UI/ChildItem");
        grid.GetChildList().Clear();
        for (int i = 0; i < valueList.Length; i++)
        {
            GameObject comp= Instantiate(item);
            comp.transform.SetParent(grid.transform);
            comp.transform.localPosition = Vector3.zero;
            comp.transform.localScale = Vector3.one;
            lblContent = comp.transform.Find("Label").GetComponent<UILabel>();
            picChildBack = comp.GetComponent<UISprite>();
            picChildBack.color = childColor;

            picChildBack.width = pic.width;
            picChildBack.height = pic.height;
            lblContent.text = valueList[i];

            UIEventListener.Get(comp).onClick = OnClickChild;
            grid.Reposition();
            grid.repositionNow = true;
        }
        // The label shows the index option once the rows are built.
        lblText.text = valueList[index];
    }
    void OnClickChild(GameObject go)
    {
        CurrentIndex = grid.GetChildList().IndexOf(go.transform);
        // Values are read from valueList by grid position, so the grid's child order must match
        // the list order.
        lblText.text = valueList[CurrentIndex];
        CurrentValue = valueList[CurrentIndex];
        popupListScroll.SetActive(false);
    }
}
