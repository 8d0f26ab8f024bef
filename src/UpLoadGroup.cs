/*
 * Upload and share screen. It shows the chosen photos, or one recorded video, as thumbnails in a
 * grid and sends them to the server one at a time. OnRefresh builds the grid from the photo lists
 * or video name held by UIViewManger and sets loadType to 1 for photos or 2 for video. OnRelease
 * encodes the grid item at currentUpLoadIndex and posts it as a share or an upload, depending on
 * imageType. Each OnUpLoadBack reply advances the index and calls OnRelease again, until OnBack
 * clears the grid and the shared lists and returns to MyPhotoGroup. Both server events are
 * subscribed only while the screen is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using EasyAR;

public class UpLoadGroup : UIViewBase
{
    public static UpLoadGroup Instance;
    public GameObject textureSmall;
    public GameObject videoSmall;
    private UIButton btnBack;
    private UIButton btnAdd;
    private UIButton btnRelease;
    private UIGrid grid;
    private UIInput input;
    /// <summary>
    /// 1 for photos and 2 for video. It picks the branch in OnRelease and is passed along with each
    /// post.
    /// </summary>
    private int loadType;
    /// <summary>
    /// Becomes true once the grid holds photos, so InitTexture does not add the originals again.
    /// OnBack resets it.
    /// </summary>
    private bool isLoadOther;
    /// <summary>
    /// Grid child index of the next item to send. OnBack resets it to 0.
    /// </summary>
    private int currentUpLoadIndex;
    private VideoPlayerBehaviour videoPlayer;
    private byte[] bytes;
    private string fileName;
    private DirectoryInfo folder;
    private string softFish = "softfish";

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // The grid is found in Awake because OnRefresh uses it, while the buttons are set only in
        // Start.
        grid = transform.Find("Grid").GetComponent<UIGrid>();
    }
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("BtnBack").GetComponent<UIButton>();
        btnAdd = transform.Find("Grid/BtnAdd").GetComponent<UIButton>();
        btnRelease = transform.Find("BtnRelease").GetComponent<UIButton>();
        input = transform.Find("Input").GetComponent<UIInput>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnAdd.onClick.Add(new EventDelegate(OnAdd));
        btnRelease.onClick.Add(new EventDelegate(OnRelease));

        OnRefresh();
    }

    private void Instance_OnShareBack()
    {
        // The typed text and ServerData.SharePath are handed to the share manager.
        ShareManager.Instance.Share(Localization.Get("message016"), input.value, ServerData.SharePath);  
    }

    private void Instance_OnUpLoadBack()
    {
      
        input.value = string.Empty;
        // With n grid children and n at least 3, each reply moves the index toward n - 1. For
        // example, n = 4 sends indices 0, 1 and 2, and the third reply goes back. With fewer than
        // 3 children, the first reply ends the run.
        if (grid.GetChildList().Count >= 3)
        {
            currentUpLoadIndex++;
            Debug.LogError("currentUpLoadIndex = " + currentUpLoadIndex + " Count = " + grid.GetChildList().Count);
            //此时判断是否已经上传完毕
            if (currentUpLoadIndex >= grid.GetChildList().Count - 1)
            {
                OnBack();
            }
            else
            {
                OnRelease();
            }
        }
        else
        {
            OnBack();
        }
        // The limit flag is cleared after every reply, whichever path was taken.
        UIViewManger.Instance.isUpperLimit = false;
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnUpLoadBack -= Instance_OnUpLoadBack;
        LoginServerBack.Instance.OnShareBack -= Instance_OnShareBack;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        LoginServerBack.Instance.OnUpLoadBack += Instance_OnUpLoadBack;
        LoginServerBack.Instance.OnShareBack += Instance_OnShareBack;
        if (btnAdd != null)
        {
            OnRefresh();
        }
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        // In share mode the add button is hidden; the photo branch below keeps it hidden.
        if (UIViewManger.Instance.imageType == ImageType.Share)
        {
            btnAdd.gameObject.SetActive(false);
        }
        // A video name takes precedence: no photos are drawn, and the add button stays hidden.
        if (UIViewManger.Instance.upLoadVideoList != string.Empty)
        {
            InitVideo();
            loadType = 2;
            btnAdd.gameObject.SetActive(false);
        }
        else
        {
            btnAdd.gameObject.SetActive(UIViewManger.Instance.imageType != ImageType.Share);
            if (UIViewManger.Instance.addUpLoadPhotoList.Count != 0)
            {
                // The added photos are drawn on each refresh while the add list is non-empty.
                // OnAdd first removes the earlier copies, so they are not doubled.
                LoadOther();
            }
            // The original photos are drawn once; a return from the picker keeps them.
            if (!isLoadOther)
            {
                InitTexture();
                isLoadOther = true;
            }
            loadType = 1;
        }
    }

    public override void OnPlayForwardLeft()
    {
        base.OnPlayForwardLeft();
    }

    public override void OnPlayReverseLeft()
    {
        base.OnPlayReverseLeft();
    }


    public override void OnPlayForwardRight()
    {
        base.OnPlayForwardRight();
    }


    public override void OnPlayReverseRight()
    {
        base.OnPlayReverseRight();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void InitTexture()
    {
        for (int i = 0; i < UIViewManger.Instance.upLoadPhotoList.Count; i++)
        {
            GameObject go = Instantiate(textureSmall);
            // The "(Clone)" part of this name lets OnBack remove the thumbnail. It lacks "New", so
            // OnAdd leaves it in place.
            go.name = "InitTexture(Clone)";
            go.transform.SetParent(grid.transform);
            // Each thumbnail goes first, so the items end up ahead of the add button, and the last
            // photo in the list appears first.
            go.transform.SetAsFirstSibling();
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UITexture texture = go.GetComponent<UITexture>();
            texture.mainTexture = UIViewManger.Instance.upLoadPhotoList[i];

            grid.Reposition();
            grid.repositionNow = true;
        }
    }

    private void LoadOther()
    {
        isLoadOther = true;
        for (int i = 0; i < UIViewManger.Instance.addUpLoadPhotoList.Count; i++)
        {
            GameObject go = Instantiate(textureSmall);
            // The "New" in this name is what OnAdd uses to find and remove the added photos.
            go.name = "InitNewTexture(Clone)";
            go.transform.SetParent(grid.transform);
            go.transform.SetAsFirstSibling();
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UITexture texture = go.GetComponent<UITexture>();
            texture.mainTexture = UIViewManger.Instance.addUpLoadPhotoList[i];

            grid.Reposition();
            grid.repositionNow = true;
        }
    }


    private void InitVideo()
    {

        // Instantiate appends "(Clone)" to the name, so OnBack removes this thumbnail as well.
        GameObject go = Instantiate(videoSmall);
        go.transform.SetParent(grid.transform);
        go.transform.SetAsFirstSibling();
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(100, 100, 1);
        videoPlayer = go.AddComponent<VideoPlayerBehaviour>();
        videoPlayer.Storage = StorageType.Absolute;
        // This is the same file under SavePath that OnRelease later reads as bytes.
        videoPlayer.Path = "file://" + UIViewManger.SavePath + "/" + UIViewManger.Instance.upLoadVideoList;
        videoPlayer.EnableAutoPlay = true;
        videoPlayer.EnableLoop = false;
        videoPlayer.Type = VideoPlayer.VideoType.Normal;
        videoPlayer.VideoScaleMode = VideoPlayerBehaviour.ScaleMode.StretchToFill;
        videoPlayer.Open();
        videoPlayer.Play();

        // The thumbnail plays for one second, then it is stopped and closed.
        StartCoroutine(StopVideo(videoPlayer));
        grid.Reposition();
        grid.repositionNow = true;
    }

    private IEnumerator StopVideo(VideoPlayerBehaviour mVideo)
    {
        yield return new WaitForSeconds(1);
        mVideo.Stop();
        mVideo.Close();
    }

    private void OnBack()
    {
        //上传完毕
        isLoadOther = false;
        currentUpLoadIndex = 0;
        // Destroy is deferred to the end of the frame, so the children stay in the list while this
        // loop runs.
        for (int i = 0; i < grid.GetChildList().Count; i++)
        {
            if (grid.GetChildList()[i].name.Contains("(Clone)"))
            {
                Destroy(grid.GetChildList()[i].gameObject);
            }
        }
        // The lists on the manager are shared, so they are cleared here and the next visit starts
        // empty.
        UIViewManger.Instance.upLoadVideoList = string.Empty;
        UIViewManger.Instance.upLoadPhotoList.Clear();
        UIViewManger.Instance.addUpLoadPhotoList.Clear();
        UIViewManger.Instance.imageType = ImageType.None;
        UIViewManger.Instance.isUpperLimit = false;
        UIViewManger.Instance.SetView(viewType, UIViewType.MyPhotoGroup);
    }



    private void OnAdd()
    {
        // Added photos are removed because returning from the picker draws the whole add list
        // again.
        for (int i = 0; i < grid.GetChildList().Count; i++)
        {
            if (grid.GetChildList()[i].name.Contains("New"))
            {
                Destroy(grid.GetChildList()[i].gameObject);
            }
        }

        UIViewManger.Instance.SetView(viewType, UIViewType.AddPhotoGroup, 1, 1);
    }


    private void OnRelease()
    {
        if (loadType == 1)
        {
            // The add button is skipped; no post is made for that index.
            if (grid.GetChildList()[currentUpLoadIndex].name != "BtnAdd")
            {
                Texture2D texture = (Texture2D)grid.GetChildList()[currentUpLoadIndex].GetComponent<UITexture>().mainTexture;
                // The last four characters are dropped, so "photo_01.png" becomes "photo_01". For
                // an upload, only the part before the first underscore, "photo", is sent.
                fileName = texture.name.Substring(0, texture.name.Length - 4);

                bytes = texture.EncodeToPNG();
                if (UIViewManger.Instance.imageType == ImageType.Share)
                {
                    StartCoroutine(HTTPStart.Instance.Post_Share(input.value, fileName, bytes, loadType));
                }
                else if (UIViewManger.Instance.imageType == ImageType.UpLoad)
                {
                    fileName = fileName.Split('_')[0];
                    StartCoroutine(HTTPStart.Instance.Post_UpLoad(input.value, fileName, bytes, loadType));
                }
                if (grid.GetChildList().Count >= 3)
                {
                    // The tip shows index + 1 of all photos, so the second of three shows 2 of 3.
                    // It appears only when the grid has at least 3 children.
                    UILoadingError.ShowUpLaodingTip(currentUpLoadIndex + 1, UIViewManger.Instance.upLoadPhotoList.Count + UIViewManger.Instance.addUpLoadPhotoList.Count, 1);
                }
            }
          
        }
        else if (loadType == 2)
        {
            FileStream st = new FileStream(UIViewManger.SavePath + "/" + UIViewManger.Instance.upLoadVideoList, FileMode.Open, FileAccess.Read);
            bytes = new byte[(int)st.Length];
            st.Read(bytes, 0, bytes.Length);
            st.Close();
            // The same trimming as for photos applies to the video file name.
            fileName = UIViewManger.Instance.upLoadVideoList.Substring(0, UIViewManger.Instance.upLoadVideoList.Length - 4);
            if (UIViewManger.Instance.imageType == ImageType.Share)
            {
                StartCoroutine(HTTPStart.Instance.Post_Share(input.value, fileName, bytes, loadType));
            }
            else if (UIViewManger.Instance.imageType == ImageType.UpLoad)
            {
                fileName = fileName.Split('_')[0];
                StartCoroutine(HTTPStart.Instance.Post_UpLoad(input.value, fileName, bytes, loadType));
            }
            UILoadingError.ShowUpLaodingTip(1, 1, 1);
        }
    }

}
