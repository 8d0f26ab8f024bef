/*
 * Shows the PNG files saved under UIViewManger.SavePath as a grid of thumbnails and lets the user
 * pick up to five of them for upload. OnRefresh rebuilds the grid: LoadPhoto clears it and starts
 * one LoadPhoto coroutine per PNG, and each coroutine adds one tappable thumbnail.
 * OnClickSmallTexture adds or removes the tapped texture in the shared
 * UIViewManger.Instance.addUpLoadPhotoList and keeps isUpperLimit, the OK button and the counter
 * label in step with it. OnOk and OnBack both return to the UpLoadGroup view.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class AddPhotoGroup : UIViewBase
{
    /// <summary>
    /// Prefab cloned for each thumbnail; it needs a UITexture and a child named "Checkmark" that
    /// marks the selected state.
    /// </summary>
    public GameObject texture;

    private UIButton btnBack;
    private UIButton btnOk;
    private UILabel lblSelectPic;
    private UIGrid grid;

    DirectoryInfo folder;

    int photoNum;

    int mp4Num;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Start looks up the child widgets, so OnRefresh can only run after it; Start calls OnRefresh
    /// itself for the first display.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        btnBack = transform.Find("Up/BtnBack").GetComponent<UIButton>();
        btnOk = transform.Find("BtnOK").GetComponent<UIButton>();
        lblSelectPic = transform.Find("BtnOK/Label").GetComponent<UILabel>();
        grid = transform.Find("UIEventListener/Grid").GetComponent<UIGrid>();
        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnOk.onClick.Add(new EventDelegate(OnOk));
        OnRefresh();

        // With nothing selected yet, OK stays disabled until OnClickSmallTexture adds a photo.
        if (UIViewManger.Instance.addUpLoadPhotoList.Count == 0)
        {
            btnOk.isEnabled = false;
        }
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
        // lblSelectPic is set only in Start, so this skips the refresh when the view opens before
        // Start has run.
        if (lblSelectPic != null)
        {
            OnRefresh();
        }
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        // Shows the selection count against the fixed cap of 5, for example "(2/5)" when two
        // textures are in the shared list.
        lblSelectPic.text = string.Format("{0}({1}/5)", Localization.Get("message009"), UIViewManger.Instance.addUpLoadPhotoList.Count);


        LoadPhoto();
    }


    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }

    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    void OnOk()
    {
        OnBack();
    }

    /// <summary>
    /// Thumbnails appear one by one as their coroutines finish, not by the time this method
    /// returns.
    /// </summary>
    void LoadPhoto()
    {
        if (grid.GetChildList().Count > 0)
        {
            foreach (Transform item in grid.GetChildList())
            {
                Destroy(item.gameObject);
            }

            // The old children are only marked for destruction here, so the child list is cleared
            // at once to keep them out of later lookups.
            grid.GetChildList().Clear();
        }


        folder = new DirectoryInfo(UIViewManger.SavePath);

        foreach (FileInfo item in folder.GetFiles())
        {
            // Any file name containing ".png" matches, not only names that end with it.
            if (item.Name.Contains(".png"))
            {
                StartCoroutine(LoadPhoto(string.Format("{0}{1}/{2}","file://", UIViewManger.SavePath, item.Name),item.Name));
            }

            grid.Reposition();
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Loads one image through WWW, clones the prefab, puts the texture in it, parents it to the
    /// grid and ticks its checkmark if a selected texture has the same name.
    /// </summary>
    IEnumerator LoadPhoto(string mPath,string name)
    {
        WWW wwwPic = new WWW(mPath);

        yield return wwwPic;

        if (wwwPic.isDone)
        {
            GameObject go = Instantiate(texture);
            UIEventListener.Get(go).onClick = OnClickSmallTexture;

            Texture2D t = wwwPic.texture;

            // Naming the object after the file is what lets selections match across refreshes,
            // because OnClickSmallTexture gives the texture the same name.
            go.name = name;
            go.GetComponent<UITexture>().mainTexture = t;
            go.transform.SetParent(grid.transform);

            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            grid.repositionNow = true;
            grid.Reposition();

            for (int i = 0; i < UIViewManger.Instance.addUpLoadPhotoList.Count; i++)
            {
                if (UIViewManger.Instance.addUpLoadPhotoList[i].name == go.name)
                {
                    go.transform.Find("Checkmark").gameObject.SetActive(true);
                }
            }

        }
        wwwPic.Dispose();
    }

    /// <summary>
    /// When anything is selected, destroys the PNG thumbnails before switching views, so the next
    /// OnRefresh starts from an empty grid.
    /// </summary>
    void OnBack()
    {
        if (UIViewManger.Instance.addUpLoadPhotoList.Count > 0)
        {
            for (int i = 0; i < grid.GetChildList().Count; i++)
            {
                if (grid.GetChildList()[i].name.Contains(".png"))
                {
                    Destroy(grid.GetChildList()[i].gameObject);
                }
            }
        }
        UIViewManger.Instance.SetView(viewType, UIViewType.UpLoadGroup, 0, 0);
    }

    /// <summary>
    /// Toggles selection of a thumbnail. Once the limit is reached, only taps that remove a
    /// selection go through.
    /// </summary>
    void OnClickSmallTexture(GameObject go)
    {
        if (UIViewManger.Instance.isUpperLimit && !go.transform.Find("Checkmark").gameObject.activeSelf)
        {
            return;
        }

        Texture2D t = (Texture2D)go.GetComponent<UITexture>().mainTexture;

        // Gives the texture the file name so that later checks by name match the thumbnail.
        t.name = go.name;

        GameObject target = go.transform.Find("Checkmark").gameObject;

        if (target.activeSelf)
        {
            Debug.Log("删除");
            target.SetActive(false);
            for (int i = 0; i < UIViewManger.Instance.addUpLoadPhotoList.Count; i++)
            {
                if (UIViewManger.Instance.addUpLoadPhotoList[i].name == go.name)
                {
                    UIViewManger.Instance.addUpLoadPhotoList.RemoveAt(i);
                }
            }
            if(UIViewManger.Instance.addUpLoadPhotoList.Count == 0)
            {
                btnOk.isEnabled = false;
            }
        }
        else
        {
            Debug.Log("添加");
            target.SetActive(true);

            if (!UIViewManger.Instance.addUpLoadPhotoList.Contains(t))
            {
                UIViewManger.Instance.addUpLoadPhotoList.Add(t);
            }
            if (UIViewManger.Instance.addUpLoadPhotoList.Count > 0)
            {
                btnOk.isEnabled = true;
            }
        }


        // Recomputes the limit from the list after every change: four selections leave it false,
        // and a fifth sets it true.
        UIViewManger.Instance.isUpperLimit = UIViewManger.Instance.addUpLoadPhotoList.Count >= 5;

        lblSelectPic.text = string.Format("{0}({1}/5)", Localization.Get("message009"), UIViewManger.Instance.addUpLoadPhotoList.Count);
    }

   
}
