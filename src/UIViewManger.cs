/*
 * Scene-wide manager that holds the list of screens and switches between them. Awake publishes it
 * as Instance, sets the storage paths and, in the Login or Scan scene, opens the screen named by
 * the static LoginViewType or ScanViewType. Because those fields are static, they keep their value
 * across scene loads. SetView pairs a closing slide and an opening slide from UIViewBase.
 * RewardTip shows a delayed popup prefab. StartDownLoadImage saves one remote image as a PNG. The
 * instance fields also carry state between screens, such as the photos, video name and image type
 * used by the upload screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIViewManger : MonoBehaviour
{
    public static string SavePath;
    /// <summary>
    /// This is set in Awake, so the last manager to wake is the one other code reaches.
    /// </summary>
    public static UIViewManger Instance = null;
    public static UIViewType ModelScenceViewType;
    public static UIViewType LoginViewType;
    public static UIViewType ScanViewType;
    public List<UIViewBase> uIViewList;
    public List<Texture2D> upLoadPhotoList;
    public List<Texture2D> addUpLoadPhotoList;
    public string upLoadVideoList = string.Empty;
    public Transform leftPoint;
    public Transform rightPoint;
    public Transform centerPoint;
    /// <summary>
    /// Seconds each slide in UIViewBase lasts.
    /// </summary>
    public float dur;
    [HideInInspector]
    public Scene currentScene;
    public ImageType imageType;
    public bool isUpperLimit;
    public static string SavaModelPath;
    public static string SavaImagePath;
    public static string FilePath;
    /// <summary>
    /// ShowGroup sets this flag when its button is pressed.
    /// </summary>
    public static bool isStartOpenAPP;
    public AudioSource audio;
    private Transform errorGroup;
    private UIButton btnLookGold;
    private UIButton btnClose;
    /// <summary>
    /// The reward tip currently shown, or null when none has been created.
    /// </summary>
    private GameObject go;

    private void Awake()
    {
        // Other components read the paths and Instance set here, so they rely on this Awake having
        // run first.
        Instance = this;
        FilePath = Application.persistentDataPath + "/file";
        SavaImagePath = Application.persistentDataPath + "/images";
        SavaModelPath = Application.persistentDataPath + "/bundles";
        SavePath = "/storage/emulated/0/Mob/com.knowledgepanda.app/cache/videoes";
        currentScene = SceneManager.GetActiveScene();

        Debug.Log(currentScene.name);

        if (currentScene.name == "Login")
        {
            Debug.Log(LoginViewType);
            if (LoginViewType != UIViewType.None)
            {
                // Every listed screen is closed, and any whose viewType matches is reopened right
                // after its own OnClose. Several matching screens would all open, and the audio
                // would play once for each.
                for (int i = 0; i < uIViewList.Count; i++)
                {
                    uIViewList[i].OnClose();
                    if (uIViewList[i].viewType == LoginViewType)
                    {
                        audio.Play();
                        uIViewList[i].OnOpen();
                    }
                }
            }
        }
        if (currentScene.name == "Scan")
        {
            Debug.Log(ScanViewType);
            if (ScanViewType != UIViewType.None)
            {
                for (int i = 0; i < uIViewList.Count; i++)
                {
                    uIViewList[i].OnClose();
                    if (uIViewList[i].viewType == ScanViewType)
                    {
                         Debug.Log(uIViewList[i].viewType);
                        uIViewList[i].OnOpen();
                    }
                }
            }
        }
    }
    private void Start()
    {
        // The reward tip is parented here. RewardTip relies on this lookup having run, and its
        // two-second delay comes after Start.
        errorGroup = transform.Find("ErrorGroup");
    }
    /// <summary>
    /// 切换动画
    /// </summary>
    /// <param name="mClsoeType"> 关闭界面类型</param>
    /// <param name="mOpenType">打开界面类型</param>
    /// <param name="mDir">关闭界面方向</param>
    /// <param name="mOpenDir">打开界面方向</param>
    public void SetView(UIViewType mClsoeType, UIViewType mOpenType, int mDir = 0, int mOpenDir = 0)
    {
        // If mDir is 0, the closing screen slides right with OnPlayReverseRight; otherwise it
        // slides left with OnPlayForwardLeft. If mOpenDir is 0, the opening screen enters from the
        // left with OnPlayReverseLeft; otherwise it enters from the right with OnPlayForwardRight.
        // For example, SetView(a, b, 1, 1) moves a out to the left and b in from the right, and
        // both start in this same pass.
        for (int i = 0; i < uIViewList.Count; i++)
        {
            // When a back target is stored in UIInfo.BeforeViewType it overrides mOpenType, and is
            // reset to None once used so the next switch behaves normally. mOpenType then names the
            // back target, so a later screen in the list is not opened as well.
            if (UIInfo.BeforeViewType != UIViewType.None)
            {

                if (uIViewList[i].viewType == mClsoeType)
                {
                    //关闭

                    if (mDir == 0)
                    {
                        uIViewList[i].OnPlayReverseRight();
                    }
                    else
                    {
                        uIViewList[i].OnPlayForwardLeft();
                    }
                }

                if (uIViewList[i].viewType == UIInfo.BeforeViewType)
                {
                    //打开


                    if (mOpenDir == 0)
                    {
                        uIViewList[i].OnPlayReverseLeft();
                    }
                    else
                    {
                        uIViewList[i].OnPlayForwardRight();
                    }
                    mOpenType = UIInfo.BeforeViewType;
                    UIInfo.BeforeViewType = UIViewType.None;
                }

            }
            else
            {
                if (uIViewList[i].viewType == mClsoeType)
                {
                    //关闭

                    if (mDir == 0)
                    {
                        uIViewList[i].OnPlayReverseRight();
                    }
                    else
                    {
                        uIViewList[i].OnPlayForwardLeft();
                    }
                }

                if (uIViewList[i].viewType == mOpenType)
                {
                    //打开


                    if (mOpenDir == 0)
                    {
                        // Only this path removes every tween on the opening screen first, so
                        // tweens left by an interrupted slide are gone before the new one is
                        // added.
                        ClearSingleViewTween(mOpenType);
                        uIViewList[i].OnPlayReverseLeft();
                    }
                    else
                    {
                        uIViewList[i].OnPlayForwardRight();
                    }
                }
            }

        }
    }

    /// <summary>
    /// This opens each matching screen without a slide and leaves all others as they are.
    /// </summary>
    public void OpenView(UIViewType mOpenType)
    {
        for (int i = 0; i < uIViewList.Count; i++)
        {
            if (uIViewList[i].viewType == mOpenType)
            {
                uIViewList[i].OnOpen();
            }
        }
    }

    /// <summary>
    /// This closes each matching screen without a slide; the others are untouched.
    /// </summary>
    public void CloseView(UIViewType mCloseType)
    {
        for (int i = 0; i < uIViewList.Count; i++)
        {
            if (uIViewList[i].viewType == mCloseType)
            {
                uIViewList[i].OnClose();
            }
        }
    }

    public void ShowRewardTip()
    {

        StartCoroutine(RewardTip());

    }


    private IEnumerator RewardTip()
    {
        // The tip appears two seconds after the call. A tip still open is removed first, because
        // the buttons of every tip close the one that go holds.
        yield return new WaitForSeconds(2);
        // The prefab is loaded from Resources on each call.
        GameObject reward = Resources.Load<GameObject>("UI/RewardTip");
        Destroy(go);
        go = Instantiate(reward);
        // With local position zero and scale one, the tip sits at the origin of ErrorGroup at that
        // group's scale.
        go.transform.SetParent(errorGroup);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        btnLookGold = go.transform.Find("BtnLook").GetComponent<UIButton>();
        btnClose = go.transform.Find("BtnClose").GetComponent<UIButton>();

        // Listeners are added to the buttons of the new instance, so they do not stack up across
        // tips.
        btnLookGold.onClick.Add(new EventDelegate(OnLookGold));
        btnClose.onClick.Add(new EventDelegate(OnCloseRewardTip));
    }

    private void OnLookGold()
    {
        // The user-info request is started before the tip is removed.
        StartCoroutine(HTTPStart.Instance.Post_GetUserInfo());
        Destroy(go);
    }

    private void OnCloseRewardTip()
    {
        Destroy(go);
    }

    /// <summary>
    /// 下载图片
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartDownLoadImage(string mImageID,string mImageURL)
    {
        WWW www = new WWW(mImageURL);
        yield return www;
        // A failed download is only logged: its ID stays off DownLoadList, so a later download
        // tries it again.
        if (www.error != null)
        {
            Debug.Log(www.error);

        }
        else if (www.isDone)
        {
           
            // The ID is recorded and the progress slider updated before the file is written. The
            // slider receives the total image count.
            ServerData.DownLoadList.Add(mImageID);
            UILoadingError.UpdateDownLoadingSlider(ServerData.imagesData.Count);
            // The texture is always re-encoded as PNG. It is written to SavaImagePath/ID.png,
            // which is created if missing, and WriteAllBytes replaces any earlier file with that
            // name.
            var bytes = www.texture.EncodeToPNG();
            if (!System.IO.Directory.Exists(SavaImagePath))
            {
                System.IO.Directory.CreateDirectory(SavaImagePath);
            }
            string imageFilePath = SavaImagePath + "/" + mImageID + ".png";
            File.WriteAllBytes(imageFilePath, bytes);
            
        }
        // The request is disposed after either outcome.
        www.Dispose();
    }

    public void ClearSingleViewTween(UIViewType mType) {
        for (int i = 0; i < uIViewList.Count; i++)
        {
            if (uIViewList[i].viewType == mType)
            {
                // Every TweenPosition on each screen of this type is destroyed, and each removal
                // takes effect at the end of the frame.
                TweenPosition[] allTween = uIViewList[i].gameObject.GetComponents<TweenPosition>();
                for (int j = 0; j < allTween.Length; j++)
                {
                    Destroy(allTween[j]);
                }
            }
        }
    }

    public UIViewBase GetCurrentOpenView()
    {
        UIViewBase tempView = null;
        // List order decides the result: the first screen whose own object is active is returned,
        // and null if none is.
        for (int i = 0; i < uIViewList.Count; i++)
        {
            if (uIViewList[i].gameObject.activeSelf)
            {
                tempView = uIViewList[i];
                return tempView;
            }
        }
        return tempView;
    }


}
