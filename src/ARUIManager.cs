/*
 * Runs the AR scene's on-screen controls: it scales the tracked model, switches cameras, takes
 * screenshots and records clips of up to ten seconds. Awake publishes the instance and finds the
 * four _Hui buttons, whose clicks only play the fading tip. Start finds the rest and wires every
 * click. A recording starts in OnCapScreen and is timed frame by frame in Update. It ends either
 * at ten seconds or through the stop button. Both endings run the same reset steps and then start
 * RenameVideo, which renames the new video file in UIViewManger.SavePath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ARUIManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static ARUIManager Instance;
    /// <summary>
    /// These sprites are disabled for one rendered frame during a screenshot, so they do not appear
    /// in the saved image.
    /// </summary>
    public List<UISprite> btnList;
    public GameObject backMask;
    /// <summary>
    /// PlayParticle turns this on together with backMask; Update turns both off once the particle
    /// system's time reaches its duration.
    /// </summary>
    public ParticleSystem great;

    [HideInInspector]
    public GameObject btnGroup;
    /// <summary>
    /// Added to or taken from all three scale axes on each click; for example, a scale of 1 with
    /// speed 0.5 becomes 1.5 after OnBig.
    /// </summary>
    public float speed = 0.5f;
    /// <summary>
    /// The x scale must be above this before OnSmall shrinks. Only the scale before the step is
    /// checked, so the result can go below it by up to one step.
    /// </summary>
    public float minSmall;
    /// <summary>
    /// Checked the same way by OnBig: with maxBig 2 and speed 0.5, a scale of 1.8 still grows to
    /// 2.3.
    /// </summary>
    public float maxBig;

    private UIButton btnBig;
    private UIButton btnSmall;
    private UIButton btnScreenShot;
    private UIButton btnCapScreen;
    private UIButton btnOpenPic;
    private UIButton btnCameraChange;

    private UIButton btnBig_Hui;
    private UIButton btnSmall_Hui;
    private UIButton btnScreenShot_Hui;
    private UIButton btnCapScreen_Hui;

    private UIButton btnBack;

    private UISprite picBig;
    private UISprite picSmall;
    private UISprite picScreenShot;
    private UISprite picCapScreen;
    private UISprite picCameraChange;

    private TweenAlpha tipTween;

    private UISlider slider;
    private UILabel lblREC;

    private UILabel lblName;

    private UIButton btnStop;
    private GameObject arTip;
    private GameObject recGroup;

    /// <summary>
    /// Starts false, so the first OnCameraChange switches to the back camera and sets it to true.
    /// </summary>
    private bool isCameraChange { get; set; }

    /// <summary>
    /// After GetTexture runs, this holds the same full file path as path_save.
    /// </summary>
    private string destination;
    private string path_save;
    /// <summary>
    /// Set only by OnCapScreen; cleared by the ten-second branch in Update and by OnStopREC.
    /// </summary>
    private bool isStartREC;
    /// <summary>
    /// Seconds since the recording started; reset to 0 on both stop paths.
    /// </summary>
    private float timer;
    private int showTime;


    void Awake()
    {
        Instance = this;

        // These are looked up in Awake rather than Start, so OnOpenUI and OnHideSelfUI already
        // have them if another script calls them from its own Start.
        btnBig_Hui = transform.Find("ButtonGroup/BtnBig_Hui").GetComponent<UIButton>();
        btnSmall_Hui = transform.Find("ButtonGroup/BtnSmall_Hui").GetComponent<UIButton>();
        btnScreenShot_Hui = transform.Find("ButtonGroup/BtnScreenShot_Hui").GetComponent<UIButton>();
        btnCapScreen_Hui = transform.Find("ButtonGroup/BtnCapScreen_Hui").GetComponent<UIButton>();
    }

    // Use this for initialization
    private void Start()
    {
        btnBack = transform.Find("ButtonGroup/BtnBack").GetComponent<UIButton>();

        btnBig = transform.Find("ButtonGroup/BtnBig").GetComponent<UIButton>();
        btnSmall = transform.Find("ButtonGroup/BtnSmall").GetComponent<UIButton>();
        btnScreenShot = transform.Find("ButtonGroup/BtnScreenShot").GetComponent<UIButton>();
        btnCapScreen = transform.Find("ButtonGroup/BtnCapScreen").GetComponent<UIButton>();
        btnOpenPic = transform.Find("ButtonGroup/BtnOpenPic").GetComponent<UIButton>();
        btnCameraChange = transform.Find("ButtonGroup/BtnCameraChange").GetComponent<UIButton>();

        // Each sprite sits on the same object as the button of the same name.
        picBig = transform.Find("ButtonGroup/BtnBig").GetComponent<UISprite>();
        picSmall = transform.Find("ButtonGroup/BtnSmall").GetComponent<UISprite>();
        picScreenShot = transform.Find("ButtonGroup/BtnScreenShot").GetComponent<UISprite>();
        picCapScreen = transform.Find("ButtonGroup/BtnCapScreen").GetComponent<UISprite>();
        picCameraChange = transform.Find("ButtonGroup/BtnCameraChange").GetComponent<UISprite>();

        lblREC = transform.Find("REC/Label").GetComponent<UILabel>();

        lblName = transform.Find("Camera/Panel/Back/LblName").GetComponent<UILabel>();

        btnGroup = transform.Find("ButtonGroup").gameObject;
        arTip = transform.Find("Tip").gameObject;
        tipTween = transform.Find("Tip").GetComponent<TweenAlpha>();
        recGroup = transform.Find("REC").gameObject;
        slider = transform.Find("REC/RECTimeSlider").GetComponent<UISlider>();

        btnStop = transform.Find("REC/BtnStop").GetComponent<UIButton>();

        btnBig.onClick.Add(new EventDelegate(OnBig));
        btnSmall.onClick.Add(new EventDelegate(OnSmall));
        btnScreenShot.onClick.Add(new EventDelegate(OnScreenShot));
        btnCapScreen.onClick.Add(new EventDelegate(OnCapScreen));
        btnOpenPic.onClick.Add(new EventDelegate(OnOpenPic));
        btnCameraChange.onClick.Add(new EventDelegate(OnCameraChange));
        // All four _Hui buttons share one handler: they only show the tip and run no action.
        btnBig_Hui.onClick.Add(new EventDelegate(ShowTip));
        btnSmall_Hui.onClick.Add(new EventDelegate(ShowTip));
        btnScreenShot_Hui.onClick.Add(new EventDelegate(ShowTip));
        btnCapScreen_Hui.onClick.Add(new EventDelegate(ShowTip));
        btnStop.onClick.Add(new EventDelegate(OnStopREC));
        btnBack.onClick.Add(new EventDelegate(OnBack));
    }

    void Update()
    {
        // Without this check the mask stays up after the effect ends. This relies on the particle
        // system's time reaching its duration when a run finishes.
        if (great.gameObject.activeSelf && great.time >= great.duration)
        {
            great.gameObject.SetActive(false);
            backMask.SetActive(false);
        }

        if (isStartREC)
        {
            // Set active on every frame while recording; the two stop paths hide it again.
            recGroup.SetActive(true);
            timer += Time.deltaTime;
            // Maps ten seconds onto the slider's 0 to 1 range; for example, 2.5 s gives 0.25.
            slider.value = timer / 10;

            // The label shows the whole seconds elapsed; for example, a timer of 3.4 falls in this
            // chain at "3s". Before one second the label keeps its old text, which is "0s" after a
            // reset.
            if (timer > 1 && timer < 2)
            {
                lblREC.text = "1s";
            }
            else if (timer > 2 && timer < 3)
            {
                lblREC.text = "2s";
            }
            else if (timer > 3 && timer < 4)
            {
                lblREC.text = "3s";
            }
            else if (timer > 4 && timer < 5)
            {
                lblREC.text = "4s";
            }
            else if (timer > 5 && timer < 6)
            {
                lblREC.text = "5s";
            }
            else if (timer > 6 && timer < 7)
            {
                lblREC.text = "6s";
            }
            else if (timer > 7 && timer < 8)
            {
                lblREC.text = "7s";
            }
            else if (timer > 8 && timer < 9)
            {
                lblREC.text = "8s";
            }
            else if (timer > 9 && timer < 10)
            {
                lblREC.text = "9s";
            }
            else if (timer > 10 && timer < 11)
            {
                // Just past ten seconds the recording stops automatically, and the same reset
                // steps as OnStopREC run.
                lblREC.text = "10s";
                Debug.LogError("录屏结束");
                cn.sharerec.ShareREC.StopRecorder();

                recGroup.SetActive(false);
                btnGroup.SetActive(true);
                isStartREC = false;
                lblREC.text = "0s";
                // The timer and slider go back to zero so the next OnCapScreen starts from the
                // beginning.
                timer = 0;
                slider.value = 0;
                StartCoroutine(RenameVideo());
            }
        }
    }

    /// <summary>
    /// Also fills the name label from the "username" player preference, so the effect shows the
    /// stored user name.
    /// </summary>
    public void PlayParticle()
    {
        lblName.text = PlayerPrefs.GetString("username");
        great.gameObject.SetActive(true);

        backMask.SetActive(true);
    }

    /// <summary>
    /// Runs when the tip tween finishes: it rewinds the tween and hides the tip so the next ShowTip
    /// plays from the start.
    /// </summary>
    private void InitTipTween()
    {
        tipTween.ResetToBeginning();
        arTip.SetActive(false);
    }

    void OnBig()
    {
        // The target depends on the scene. In "LastAR" it is the first child of ZZHTartget, and in
        // "Fun" it is ZhiquTarget itself.
        Transform target = null;
        if (SceneManager.GetActiveScene().name == "LastAR")
        {
            target = TargetManager.ZZHTartget.transform.GetChild(0);
        }
        else if (SceneManager.GetActiveScene().name == "Fun")
        {
            target = TargetManager.ZhiquTarget.transform;
        }

        if (target.localScale.x < maxBig)
        {
            target.localScale = new Vector3(target.localScale.x + speed, target.localScale.y + speed, target.localScale.z + speed);
        }
    }

    void OnSmall()
    {
        // The target is chosen per scene in the same way as in OnBig.
        Transform target = null;
        if (SceneManager.GetActiveScene().name == "LastAR")
        {
            target = TargetManager.ZZHTartget.transform.GetChild(0);
        }
        else if (SceneManager.GetActiveScene().name == "Fun")
        {
            target = TargetManager.ZhiquTarget.transform;
        }

        if (target.localScale.x > minSmall)
        {
            target.localScale = new Vector3(target.localScale.x - speed, target.localScale.y - speed, target.localScale.z - speed);
        }
    }

    void OnBack()
    {
        // Set before the load because a static value keeps its value across the scene change, and
        // the Login scene reads it to choose its view.
        UIViewManger.LoginViewType = UIViewType.MainGroup;
        SceneManager.LoadScene("Login");
    }

    void OnScreenShot()
    {
        StartCoroutine(GetTexture(ServerData.ImageId));
    }

    void OnCapScreen()
    {
        // Ignores clicks while a recording is running, so a second StartRecorder is never issued
        // mid-clip.
        if (!isStartREC)
        {
            isStartREC = true;
            cn.sharerec.ShareREC.StartRecorder();
            // Hides the buttons for the whole clip; both stop paths show them again.
            btnGroup.SetActive(false);
        }
    }

    void OnOpenPic()
    {
        // Hides the AR buttons before the photo view opens on top.
        btnGroup.SetActive(false);
        UIViewManger.Instance.OpenView(UIViewType.MyPhotoGroup);
    }

    void OnCameraChange()
    {
        // Each branch closes the first camera device, changes its type, and reopens it. The flag
        // then records which camera is live, so clicks alternate between the two.
        if (isCameraChange)
        {
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].Close();
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].CameraDeviceType = EasyAR.CameraDevice.Device.Front;
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].OpenAndStart();
            isCameraChange = false;
        }
        else
        {
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].Close();
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].CameraDeviceType = EasyAR.CameraDevice.Device.Back;
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].OpenAndStart();
            isCameraChange = true;
        }
    }

    public void OnOpenUI()
    {
        // Hides all four _Hui buttons; OnHideSelfUI shows them again.
        btnBig_Hui.gameObject.SetActive(false);
        btnSmall_Hui.gameObject.SetActive(false);
        btnScreenShot_Hui.gameObject.SetActive(false);
        btnCapScreen_Hui.gameObject.SetActive(false);
    }

    public void OnHideSelfUI()
    {
        btnBig_Hui.gameObject.SetActive(true);
        btnSmall_Hui.gameObject.SetActive(true);
        btnScreenShot_Hui.gameObject.SetActive(true);
        btnCapScreen_Hui.gameObject.SetActive(true);
    }

    /// <summary>
    /// Captures the rendered screen to a PNG file. The file name comes from the "imageid" player
    /// preference plus a timestamp.
    /// </summary>
    private IEnumerator GetTexture(string mImageName)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            btnList[i].enabled = false;
        }

        // Waiting for the end of the frame means the pixels read below are from a frame already
        // drawn with btnList disabled.
        yield return new WaitForEndOfFrame();

        Texture2D t = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // Re-enabling here does not change the capture, because ReadPixels reads the frame that
        // was already rendered.
        for (int i = 0; i < btnList.Count; i++)
        {
            btnList[i].enabled = true;
        }

        // Copies the whole screen, from the bottom-left corner, into the texture.
        t.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);

        // The PNG bytes are taken before Compress, so the file holds the uncompressed capture.
        byte[] bytes = t.EncodeToPNG();

        t.Compress(true);
        t.Apply();
        Destroy(t);


        System.DateTime nowTime = System.DateTime.Now;
        // The name ends in the date and time to the millisecond, so each shot keeps a file of its own.
        string filename = string.Format("{0}_{1}.png", PlayerPrefs.GetString("imageid"), nowTime.ToString("yyyyMMddHHmmssfff"));

        // The folder depends on the platform: UIViewManger.SavePath on Android, persistentDataPath
        // on iOS, and a fixed folder elsewhere. A missing folder is created first.
        if (Application.platform == RuntimePlatform.Android)
        {
            destination = UIViewManger.SavePath; //按指定路径存储 android 文件   

            if (!System.IO.Directory.Exists(destination))
            {
                System.IO.Directory.CreateDirectory(destination);
            }
            destination = destination + "/" + filename;
            path_save = destination;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            destination = Application.persistentDataPath;

            if (!System.IO.Directory.Exists(destination))
            {
                System.IO.Directory.CreateDirectory(destination);
            }

            destination = destination + "/" + filename;
            path_save = destination;
        }
        else
        {
            destination = "D:/prisalia";
            if (!System.IO.Directory.Exists(destination))
            {
                System.IO.Directory.CreateDirectory(destination);
            }
            destination = destination + "/" + filename;
            path_save = destination;
        }

        // WriteAllBytes replaces any existing file of the same name.
        System.IO.File.WriteAllBytes(path_save, bytes);
    }

    private void ShowTip()
    {
        arTip.SetActive(true);
        tipTween.PlayForward();
        // Hooks InitTipTween to the tween's finish, so the tip hides and rewinds once the fade
        // completes.
        EventDelegate.Add(tipTween.onFinished, InitTipTween);
    }

    private void OnStopREC()
    {
        // Uses the same reset steps as the ten-second branch in Update, so stopping early leaves
        // the same state.
        cn.sharerec.ShareREC.StopRecorder();
        recGroup.SetActive(false);
        btnGroup.SetActive(true);
        isStartREC = false;
        lblREC.text = "0s";
        timer = 0;
        slider.value = 0;
        StartCoroutine(RenameVideo());
    }

    private IEnumerator RenameVideo()
    {
        // Waits two seconds after stopping before scanning the folder for the saved video.
        yield return new WaitForSeconds(2f);
        System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(UIViewManger.SavePath);
        foreach (System.IO.FileInfo file in folder.GetFiles())
        {
            // Only names without "_" are renamed. Every new name contains "_", so each clip is
            // renamed once. For example, a file "123.mp4" becomes "<imageid>_<write time>.mp4".
            if (file.Name.Contains(".mp4") && file.Name.Length > 5 && !file.Name.Contains("_"))
            {
                string oldPath = UIViewManger.SavePath + "/" + file.Name;
                // Named by the time the clip was written, to the millisecond, so clips waiting together get names of their own.
                string newPath = UIViewManger.SavePath + "/" + PlayerPrefs.GetString("imageid") + "_" + file.LastWriteTime.ToString("yyyyMMddHHmmssfff") + ".mp4";
                System.IO.File.Move(oldPath, newPath);
            }

            // Any file whose name contains ".vi" is deleted.
            if (file.Name.Contains(".vi"))
            {
                file.Delete();
            }
        }
    }
}
