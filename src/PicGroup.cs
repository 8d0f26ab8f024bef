/*
 * Shows the saved photos and videos from UIViewManger.SavePath as items in an NGUI grid and lets
 * the user delete, upload or share the current one. LoadPhoto clears the grid and starts one
 * coroutine per file: a texture load for .png files, and a briefly played video item for .mp4
 * files. The current item is chosen by VideoManager.Instance.curIndex, a 1-based index into the
 * grid children. The upload and share handlers read that item before handing it to UIViewManger
 * and opening UpLoadGroup. The static Instance is set in Awake so other code can reach this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EasyAR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class PicGroup : UIViewBase
{
    public static PicGroup Instance;

    /// <summary>
    /// Prefab cloned for each photo; it must carry a UITexture.
    /// </summary>
    public GameObject texture;

    /// <summary>
    /// Prefab cloned for each video; LoadVideo hides its first child in the type 1 style.
    /// </summary>
    public GameObject videoTex;

    private UIButton btnBack;
    private UIButton btnDel;
    private UIButton btnUpLoad;
    private UIButton btnShare;

    private UILabel lblNum;

    private UIGrid grid;

    private DirectoryInfo folder;

    /// <summary>
    /// fileCount counts every file in the folder, including ones that are neither .png nor .mp4.
    /// </summary>
    [HideInInspector]
    public int fileCount;

    private VideoPlayerBehaviour videoPlayer;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        btnBack = transform.Find("Up/BtnBack").GetComponent<UIButton>();
        btnDel = transform.Find("Up/BtnDel").GetComponent<UIButton>();
        btnUpLoad = transform.Find("Down/BtnUpLoad").GetComponent<UIButton>();
        btnShare = transform.Find("Down/BtnShare").GetComponent<UIButton>();

        lblNum = transform.Find("Up/LblNum").GetComponent<UILabel>();

        grid = transform.Find("UIEventListener/Grid").GetComponent<UIGrid>();

        btnBack.onClick.Add(new EventDelegate(OnBack));
        btnDel.onClick.Add(new EventDelegate(OnDel));
        btnUpLoad.onClick.Add(new EventDelegate(OnUpLoad));
        btnShare.onClick.Add(new EventDelegate(OnShare));
        LoadPhoto();
    }

    void Instance_OnGetPlayerInfo()
    {
        UIViewManger.Instance.SetView(viewType, UIViewType.UserCenterGroup, 0, 0);
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
        LoginServerBack.Instance.OnGetPlayerInfo -= Instance_OnGetPlayerInfo;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
        // Start already loads once; in the LastAR or Fun scenes, each reopen reloads so files
        // saved since then appear.
        if (SceneManager.GetActiveScene().name == "LastAR" || SceneManager.GetActiveScene().name == "Fun")
        {
            LoadPhoto();
        }
        // Removed again in OnClose.
        LoginServerBack.Instance.OnGetPlayerInfo += Instance_OnGetPlayerInfo;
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


    //加载
    private void LoadPhoto()
    {
        //请理Grid,再重新加载预制体
        if (grid.GetChildList().Count > 0)
        {
            foreach (Transform tran in grid.GetChildList())
            {
                // Destroy removes the items at the end of the frame, not immediately.
                Destroy(tran.gameObject);
            }
            grid.GetChildList().Clear();
        }

        // SavePath must exist here, since DirectoryInfo.GetFiles throws for a missing folder.
        folder = new DirectoryInfo(UIViewManger.SavePath);

        fileCount = folder.GetFiles().Length;


        //单张加载界面
        foreach (FileInfo fileI in folder.GetFiles())
        {
            // Matching uses Contains, so a name such as a.png.bak also counts as a photo. A video
            // name must also be longer than four characters, which excludes a file named just
            // .mp4.
            if (fileI.Name.Contains(".png"))
            {
                StartCoroutine(LoadPhoto("file://" + UIViewManger.SavePath + "/" + fileI.Name, fileI.Name));
            }
            else if (fileI.Name.Contains(".mp4") && fileI.Name.Length > 4)
            {
                StartCoroutine(LoadVideo(fileI.Name, fileI.Name));
            }
            // These calls run before any coroutine has added its item; each item repositions the
            // grid again when it is added.
            grid.Reposition();
            grid.repositionNow = true;
        }


        // Shows the current index over the total file count, such as 1/6.
        lblNum.text = VideoManager.Instance.curIndex + "/" + fileCount;
    }

    //单张加载,包括照片和视频截取帧
    IEnumerator LoadPhoto(string mPath, string name)
    {
        // Loads the image file through WWW; once done, it clones the photo prefab, names it after
        // the file and attaches the texture.
        WWW wwwPic = new WWW(mPath);

        yield return wwwPic;

        if (wwwPic.isDone)
        {
            GameObject go = Instantiate(texture);
            Texture2D t = wwwPic.texture;
            go.name = name;
            go.GetComponent<UITexture>().mainTexture = t;

            go.transform.SetParent(grid.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            grid.repositionNow = true;
            grid.Reposition();
        }
        wwwPic.Dispose();
    }

    /// <summary>
    /// Creates a video item for the file mPath under SavePath, scaled to 405 by 720, and plays it
    /// with EasyAR's VideoPlayerBehaviour. With type 0, the default used by LoadPhoto, the video is
    /// stopped and closed after one second. Type 1 hides the item's first child and leaves the
    /// video playing.
    /// </summary>
    IEnumerator LoadVideo(string mPath, string mName, int type = 0)
    {
        yield return new WaitForEndOfFrame();
        GameObject go = Instantiate(videoTex);
        //第二种样式
        if (type == 1)
        {
            go.transform.GetChild(0).gameObject.SetActive(false);
        }
        go.transform.SetParent(grid.transform);
        go.name = mName;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(405, 720, 1);

        // The field keeps only the latest item, since each call overwrites it.
        videoPlayer = go.AddComponent<VideoPlayerBehaviour>();
        videoPlayer.Storage = StorageType.Absolute;
        videoPlayer.Path = "file://" + UIViewManger.SavePath + "/" + mPath;
        videoPlayer.EnableAutoPlay = true;
        videoPlayer.EnableLoop = false;
        videoPlayer.Type = VideoPlayer.VideoType.Normal;
        videoPlayer.VideoScaleMode = VideoPlayerBaseBehaviour.ScaleMode.StretchToFill;
        videoPlayer.Open();
        videoPlayer.Play();
        if (type == 0)
        {
            StartCoroutine(StopVideo(videoPlayer));
            grid.Reposition();
            grid.repositionNow = true;
        }
    }


    //停止视频，截帧
    IEnumerator StopVideo(VideoPlayerBehaviour video)
    {
        yield return new WaitForSeconds(1);
        video.Stop();
        video.Close();
    }

    //实时刷新照片的数目
    public void RefNum(int mFileCount)
    {
        // Same format as LoadPhoto but with a count passed in: curIndex 2 and 5 files give 2/5.
        lblNum.text = VideoManager.Instance.curIndex + "/" + mFileCount;
    }

    #region 按钮点击事件

    //回退
    private void OnBack()
    {
        //扫描界面返回
        if (UIViewManger.Instance.currentScene.name == "LastAR")
        {
            // In the LastAR and Fun scenes the view only closes and the AR button group reappears.
            UIViewManger.Instance.CloseView(viewType);
            ARUIManager.Instance.btnGroup.SetActive(true);
        }
        //趣味界面返回
        else if (UIViewManger.Instance.currentScene.name == "Fun")
        {
            UIViewManger.Instance.CloseView(viewType);
            ARUIManager.Instance.btnGroup.SetActive(true);
        }
        //我的作品返回，从登陆界面进来
        else if (UIViewManger.Instance.currentScene.name == "Scan")
        {
            // From Scan, the Login scene is loaded with LoginViewType set to the task view when
            // the previous view was TaskGroup, otherwise to the user center.
            if (UIInfo.BeforeViewType == UIViewType.TaskGroup)
            {
                UIViewManger.LoginViewType = UIViewType.TaskGroup;
                SceneManager.LoadScene("Login");
            }
            else
            {
                UIViewManger.LoginViewType = UIViewType.UserCenterGroup;
                SceneManager.LoadScene("Login");
            }
        }
    }

    private void OnUpLoad()
    {
        //相册为空时没有当前页
        if (grid.GetChildList().Count < VideoManager.Instance.curIndex)
        {
            // When curIndex exceeds the number of grid items there is nothing to pick; with
            // curIndex equal to the count, the last item is taken.
            return;
        }
        //照片
        if (grid.GetChildList()[VideoManager.Instance.curIndex - 1].gameObject.tag == "Photo")
        {
            Texture2D mTex2D =
                (Texture2D) grid.GetChildList()[VideoManager.Instance.curIndex - 1].GetComponent<UITexture>().mainTexture;
            mTex2D.name = grid.GetChildList()[VideoManager.Instance.curIndex - 1].name.Split('_')[0] + ".png";
            // Photos are appended to the list, while a video name replaces the previous value.
            UIViewManger.Instance.upLoadPhotoList.Add(mTex2D);
        }
        //视频
        else if (grid.GetChildList()[VideoManager.Instance.curIndex - 1].gameObject.tag == "Video")
        {
            UIViewManger.Instance.upLoadVideoList = grid.GetChildList()[VideoManager.Instance.curIndex - 1].name;
        }
        // The only difference from OnShare is the imageType set here.
        UIViewManger.Instance.imageType = ImageType.UpLoad;
        UIViewManger.Instance.SetView(viewType, UIViewType.UpLoadGroup, 1, 1);
    }

    private void OnShare()
    {
        //相册为空时没有当前页
        if (grid.GetChildList().Count < VideoManager.Instance.curIndex)
        {
            return;
        }
        //照片
        if (grid.GetChildList()[VideoManager.Instance.curIndex - 1].gameObject.tag == "Photo")
        {
            Texture2D mTex2D =
                (Texture2D) grid.GetChildList()[VideoManager.Instance.curIndex - 1].GetComponent<UITexture>().mainTexture;
            mTex2D.name = grid.GetChildList()[VideoManager.Instance.curIndex - 1].name.Split('_')[0] + ".png";
            UIViewManger.Instance.upLoadPhotoList.Add(mTex2D);
        }
        //视频
        else if (grid.GetChildList()[VideoManager.Instance.curIndex - 1].gameObject.tag == "Video")
        {
            UIViewManger.Instance.upLoadVideoList = grid.GetChildList()[VideoManager.Instance.curIndex - 1].name;
        }
        // Same selection as OnUpLoad, ending with ImageType.Share.
        UIViewManger.Instance.imageType = ImageType.Share;
        UIViewManger.Instance.SetView(viewType, UIViewType.UpLoadGroup, 1, 1);
    }

    //删除资源
    private void OnDel()
    {
        // Deletion itself is left to VideoManager.Instance.OnDel, run through the delegate given
        // to ShowTip along with the localized message.
        UILoadingError.ShowTip(string.Empty, Localization.Get("message019"),
            delegate
            {
                VideoManager.Instance.OnDel();
            }, 2);
    }

    #endregion
}
