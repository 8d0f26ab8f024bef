/*
 * Makes a popup selector whose options are consecutive integers counting up from firstValue. Start
 * finds the child widgets by fixed paths, hooks the button click and shows firstValue. A click
 * opens the scroll group and, when the grid's child count differs from length, builds rows from
 * the UI/ChildItem prefab and selects the defaultIndex row. Clicking a row stores its grid
 * position and label text as the selection and closes the list.
 */
using UnityEngine;

public class CustomPopupList : MonoBehaviour
{
    /// <summary>
    /// Awake sets this without any check, so with several popups in a scene it refers to whichever
    /// one ran Awake last.
    /// </summary>
    public static CustomPopupList Instance;

    /// <summary>
    /// This is shown and used as CurrentValue until the rows exist. When they are built it must
    /// parse as an int, or int.Parse throws.
    /// </summary>
    public string firstValue;
    public int length;
    public int defaultIndex;

    private int currentIndex;
    public int CurrentIndex
    {
        get
        {
            return currentIndex;
        }

        set
        {
            currentIndex = value;
        }
    }

    private string currentValue;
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
    public Color childColor;

    private UIButton btnThis;
    private UILabel lblText;
    private UISprite pic;
    private UIGrid grid;
    private GameObject popupListScroll;

    private GameObject item;
    private UILabel lblContent;
    private UISprite picChildBack;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        btnThis = transform.GetComponent<UIButton>();
        lblText = transform.Find("Label").GetComponent<UILabel>();
        grid = transform.Find("ScrollGroup/PopupScorll/Grid").GetComponent<UIGrid>();
        pic = transform.GetComponent<UISprite>();
        popupListScroll = transform.Find("ScrollGroup").gameObject;

        btnThis.onClick.Add(new EventDelegate(OnClickPopupList));
        lblText.text = firstValue;
        CurrentValue = firstValue;
    }
    void OnClickPopupList()
    {
        popupListScroll.SetActive(true);
        // Rows are built only while the grid's child count differs from length. Once the counts
        // match, later clicks only reopen the list.
        if (grid.GetChildList().Count != length)
        {
            LoadChild();
        }
    }
    void LoadChild()
    {
        item = Resources.Load<GameObject>("UI/ChildItem");
        grid.GetChildList().Clear();
        for (int i = 0; i < length; i++)
        {
            GameObject comp= Instantiate(item);
            comp.transform.SetParent(grid.transform);
            comp.transform.localPosition = Vector3.zero;
            comp.transform.localScale = Vector3.one;
            lblContent = comp.transform.Find("Label").GetComponent<UILabel>();
            picChildBack = comp.GetComponent<UISprite>();
            picChildBack.color = childColor;

            // Each row takes the button sprite's own width and height.
            picChildBack.width = pic.width;
            picChildBack.height = pic.height;
            // Labels count up from the parsed first value: firstValue "5" with length 3 gives "5",
            // "6" and "7".
            lblContent.text = (int.Parse(firstValue) + i).ToString();

            // Assigning the handler, rather than adding it, replaces any earlier click handler on
            // the row.
            UIEventListener.Get(comp).onClick = OnClickChild;
            grid.Reposition();
            grid.repositionNow = true;
        }
        // defaultIndex must lie in the range 0 to length - 1, or the lookup throws; the selection
        // follows the label.
        lblText.text = grid.GetChildList()[defaultIndex].Find("Label").GetComponent<UILabel>().text;
        CurrentIndex = defaultIndex;
        CurrentValue = lblText.text;
    }
    void OnClickChild(GameObject go)
    {
        // The clicked row's position in the grid's child list becomes the index. An object that is
        // not among those children gives -1, and the lookups below then throw.
        CurrentIndex = grid.GetChildList().IndexOf(go.transform);
        lblText.text = grid.GetChildList()[CurrentIndex].Find("Label").GetComponent<UILabel>().text;
        CurrentValue = grid.GetChildList()[CurrentIndex].Find("Label").GetComponent<UILabel>().text;
        popupListScroll.SetActive(false);
    }
}
