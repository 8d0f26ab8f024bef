/*
 * Handles image targets found by AR tracking. It stores the target id, shows its model or a shared
 * fallback object, charges gold when the server requires it, and plays a target's animation when
 * it is tapped. FindTarget uses a local record file to decide between showing a known model and
 * asking the server for the model path. The server replies through LoginServerBack events:
 * OnDownLoad and OnARBack decide whether to prompt for payment, and OnSubGoldBack or OnBalanceno
 * end a payment. PlayerPrefs "imageid" and the static targetIndex and ZZHTartget carry the current
 * target between these callbacks.
 */
using UnityEngine;
using System.Collections;
using EasyAR;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;

public class TargetManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake is the one reachable from other code.
    /// </summary>
    public static TargetManager Instance;
    /// <summary>
    /// Object for the target currently tracked; FindTarget sets it through GetTargetIndex and
    /// LostTarget clears it.
    /// </summary>
    public static GameObject ZZHTartget;
    /// <summary>
    /// Object shown at (0,-25,0) whenever a model is to be displayed outside the "LastAR" scene.
    /// </summary>
    public static GameObject ZhiquTarget;
    public List<GameObject> targetList;
    public UIEventListener eventListener;

    Vector3 startTouchPos;
    Vector3 endTouchPos;

    private Color leftUp;
    private Color leftDown;
    private Color rightUp;
    private Color rightDown;
    private Color center;
    private Color leftCenter;
    private Color rightCenter;

    MeshRenderer[] meshList = new MeshRenderer[0];


    /// <summary>
    /// Index into targetList for the current target; -1 until some target name has matched. Because
    /// it is static, it keeps its value across scene loads.
    /// </summary>
    private static int targetIndex = -1;

    /// <summary>
    /// Guard that allows only one gold-deduction request at a time; SendSubGold sets it, and the
    /// success and balance callbacks clear it.
    /// </summary>
    private bool isSendSubGold;

    /// <summary>
    /// True only after a release, which limits RayHitResult to taps that have ended.
    /// </summary>
    private bool isPressed;

    /// <summary>
    /// Gold cost shown in the payment prompt, taken from the digit at index 7 of the target id.
    /// </summary>
    private int goldNum;

    private Ray ray;

    private TargetBase target;

    private bool isLoadDown;

    private AudioSource audio;

    private string destination;

    private string Path_save;

    int count;

    void Awake()
    {
        Instance = this;
    }

	/// <summary>
	/// Event handlers are attached once here and cover every server reply this class reacts to.
	/// </summary>
	void Start ()
    {
        eventListener.onPress = OnPressed;

        LoginServerBack.Instance.OnARBack += Instance_OnARBack;

        LoginServerBack.Instance.OnDownLoad += Instance_OnDownLoad;

        LoginServerBack.Instance.OnSubGoldBack += Instance_OnSubGoldBack;

        LoginServerBack.Instance.OnBalanceno += OnBalanceno;
	}

    /// <summary>
    /// Ends the pending deduction and offers a prompt whose confirm action leads to the recharge
    /// view.
    /// </summary>
    void OnBalanceno()
    {
        isSendSubGold = false;
        UILoadingError.ShowTip(Localization.Get("error019"), Localization.Get("message011"), () =>
        {
            OnJumpRecharge();
        }, 2);
    }

    void OnJumpRecharge()
    {
        Debug.Log("跳转充值界面");
        UIViewManger.LoginViewType = UIViewType.RechargeGroup;
        UIInfo.SceneName = "Login";
        // Loads the "Loading" scene with the recharge view queued in LoginViewType, and the Login
        // scene recorded as the scene to go to.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Runs after the server confirms the gold deduction. It clears the guard, records "id,model
    /// url" in the local file so the model counts as known next time, and then shows the model.
    /// </summary>
    void Instance_OnSubGoldBack()
    {
        UILoadingError.ShowError(Localization.Get("error015"), 0);

        isSendSubGold = false;
        FileText.Instacne.CreateFile(UIViewManger.FilePath, Localization.Get("message010"), string.Format("{0},{1}",PlayerPrefs.GetString("imageid"), ServerData.ModelUrl));

        if (SceneManager.GetActiveScene().name == "LastAR")
        {
            // A target with exactly one child already has its model loaded, so that child is just
            // reactivated instead of being loaded again.
            if (targetList[targetIndex].transform.childCount == 1)
            {
                targetList[targetIndex].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                // Prefers a model bundle cached as <imageid>.assetbundle and downloads from
                // ServerData.ModelUrl only when that file does not exist.
                string path = string.Format("{0}/{1}.assetbundle", UIViewManger.SavaModelPath, PlayerPrefs.GetString("imageid"));

                if (File.Exists(path))
                {
                    StartCoroutine(Load.Instance.LoadLocalModel(path));
                }
                else
                {
                    Load.Instance.StartLoadModel(ServerData.ModelUrl);
                }
            }
        }
        else
        {
            ZhiquTarget.transform.localPosition = new Vector3(0,-25,0);
            ZhiquTarget.SetActive(true);
        }
    }

    /// <summary>
    /// Reacts to the server's model-path reply. ModelPay 0 asks the user to confirm a gold payment
    /// first, and ModelPay 1 posts the AR request directly.
    /// </summary>
    void Instance_OnDownLoad()
    {
        if (ServerData.ModelPay == 0)
        {
            // The digit at index 7 of the target id sets the price: '1' costs 2 and '2' costs 3.
            // Any other digit leaves goldNum at its previous value.
            if (int.Parse(PlayerPrefs.GetString("imageid")[7].ToString()) == 1)
            {
                goldNum = 2;
            }
            else if (int.Parse(PlayerPrefs.GetString("imageid")[7].ToString()) == 2)
            {
                goldNum = 3;
            }
            
            UILoadingError.ShowTip(Localization.Get("message008"), string.Format("{0} {1} {2}", Localization.Get("message006"), goldNum, Localization.Get("message007")), () =>
            {
                SendSubGold();
            });
        }
        else if (ServerData.ModelPay == 1)
        {
            StartCoroutine(HTTPStart.Instance.Post_AR(PlayerPrefs.GetString("imageid")));
        }
    }

    /// <summary>
    /// Records the model as known. When ServerData.ScaneNum is 1 it still asks for payment;
    /// otherwise it shows the model the same way as after a payment.
    /// </summary>
    void Instance_OnARBack()
    {
        FileText.Instacne.CreateFile(UIViewManger.FilePath, Localization.Get("message010"), string.Format("{0},{1}", PlayerPrefs.GetString("imageid"), ServerData.ModelUrl));

        if (ServerData.ScaneNum == 1)
        {
            if (int.Parse(PlayerPrefs.GetString("imageid")[7].ToString()) == 1)
            {
                goldNum = 2;
            }
            else if (int.Parse(PlayerPrefs.GetString("imageid")[7].ToString()) == 2)
            {
                goldNum = 3;
            }

            UILoadingError.ShowTip(Localization.Get("message008"), string.Format("{0} {1} {2}", Localization.Get("message006"), goldNum, Localization.Get("message007")), () =>
            {
                SendSubGold();
            });
        }
        else if (SceneManager.GetActiveScene().name == "LastAR")
        {
            if (targetList[targetIndex].transform.childCount == 1)
            {
                targetList[targetIndex].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                string path = string.Format("{0}/{1}.assetbundle", UIViewManger.SavaModelPath, PlayerPrefs.GetString("imageid"));

                if (File.Exists(path))
                {
                    StartCoroutine(Load.Instance.LoadLocalModel(path));
                }
                else
                {
                    Load.Instance.StartLoadModel(ServerData.ModelUrl);
                }
            }
        }
        else
        {
            ZhiquTarget.transform.localPosition = new Vector3(0, -25, 0);
            ZhiquTarget.SetActive(true);
        }
    }

    /// <summary>
    /// On press, records where the touch started and casts a ray from the mouse position; on
    /// release, records where it ended and tests that ray against colliders up to 100 units away.
    /// </summary>
    void OnPressed(GameObject go, bool isPrssed)
    {
        Debug.Log(go.name);
        Touch[] touches = Input.touches;
        if (isPrssed)
        {
            isPressed = false;

            // Without touches, as in the editor or on desktop, the mouse position stands in for
            // the first touch.
            if (touches.Length == 0)
            {
                startTouchPos = Input.mousePosition;
            }
            else
            {
                startTouchPos = touches[0].position;
            }

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            isPressed = true;

            if (touches.Length == 0)
            {
                endTouchPos = Input.mousePosition;
            }
            else
            {
                endTouchPos = touches[0].position;
            }

            RaycastHit hit;
            hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 100))
            {
                RayHitResult(hit.collider.gameObject);
            }
        }
    }

    void Update()
    {
    }

    void SendSubGold()
    {
        if (!isSendSubGold)
        {
            isSendSubGold = true;

            StartCoroutine(HTTPStart.Instance.Post_SubGold(PlayerPrefs.GetString("imageid"), ServerData.ModelPay));
        }
    }

    /// <summary>
    /// Plays the hit target's animation only for taps: start and end must be less than 1 pixel
    /// apart, so any drag is ignored.
    /// </summary>
    void RayHitResult(GameObject go)
    {
        target = go.GetComponent<TargetBase>();
        if (target == null)
        {
            return;
        }

        float distance = Vector3.Distance(endTouchPos, startTouchPos);

        if (isPressed&&distance < 1)
        {
            target.PlayAnimation();
        }
    }

    /// <summary>
    /// Entry point when AR tracking finds a target. It saves the target name as "imageid", selects
    /// the matching object, starts the screen colour check, enables audio in "LastAR" and opens the
    /// AR UI.
    /// </summary>
    public void FindTarget(ImageTarget mTrarget)
    {
        PlayerPrefs.SetString("imageid", mTrarget.Name);

        GetTargetIndex(mTrarget.Name);

        // The check runs as a coroutine because it has to wait for the end of the frame before
        // reading pixels.
        StartCoroutine(CalculatePixelColor(mTrarget.Images[0].Width, mTrarget.Images[0].Height));

        // Needs GetTargetIndex to have found a match, since ZZHTartget is read at once.
        audio = ZZHTartget.GetComponent<AudioSource>();
        if (SceneManager.GetActiveScene().name == "LastAR")
    {
        if (audio != null)    audio.enabled = true;   
    }
        
     

        ARUIManager.Instance.OnOpenUI();


        // Targets with any name other than this fixed one go through the model lookup; that one
        // only gets the UI above.
        if (mTrarget.Name != "000000000000")
        {
            if (Directory.Exists(UIViewManger.FilePath))
            {
                // Loads the local record of known models; an empty record means a server lookup is
                // needed.
                ServerData.ModelInfo = FileText.Instacne.LoadFile(UIViewManger.FilePath + "/" + Localization.Get("message010"));

                if (ServerData.ModelInfo.Count == 0)
                {
                    StartCoroutine(HTTPStart.Instance.Post_DownLoadModelPath(mTrarget.Name));
                }
                else
                {
                    // Builds a record line in the same "id,url" form that is written after
                    // payment: "id,<wwwmodel prefix>id.assetbundle".
                    string temp = string.Format("{0},{1}{2}.assetbundle", mTrarget.Name,Localization.Get("wwwmodel"), mTrarget.Name);

                    if (ServerData.ModelInfo.Contains(temp))
                    {
                        if (SceneManager.GetActiveScene().name == "LastAR")
                        {
                            if (targetList[targetIndex].transform.childCount == 1)
                            {
                                targetList[targetIndex].transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else
                            {
                                // Strips the localized URL prefix to get the cached file name: for
                                // target "T1", "prefixT1.assetbundle" becomes "T1.assetbundle"
                                // under SavaModelPath.
                                string path = string.Format("{0}/{1}", UIViewManger.SavaModelPath, temp.Split(',')[1].Remove(0,Localization.Get("wwwmodel").Length));
                                if (System.IO.File.Exists(path))
                                {
                                    StartCoroutine(Load.Instance.LoadLocalModel(path));
                                }
                                else
                                {
                                    Load.Instance.StartLoadModel(temp.Split(',')[1]);
                                }
                            }
                        }
                        else
                        {
                            ZhiquTarget.transform.localPosition = new Vector3(0, -25, 0);

                            ZhiquTarget.SetActive(true);
                        }
                    }
                    else
                    {
                        StartCoroutine(HTTPStart.Instance.Post_DownLoadModelPath(mTrarget.Name));
                    }
                }
            }
            else
            {
                StartCoroutine(HTTPStart.Instance.Post_DownLoadModelPath(mTrarget.Name));
            }
        }

       
    }

    /// <summary>
    /// Reads the middle half of the screen after rendering. On a 1920x1080 screen that is the
    /// 960x540 area starting at (480,270). It samples four points near the corners and three around
    /// the centre.
    /// </summary>
    IEnumerator CalculatePixelColor (int width,int height)
    {
        yield return new WaitForEndOfFrame();
        
        Texture2D tex = new Texture2D(Screen.width/2, Screen.height/2, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), 0, 0, true);

        
        leftUp = tex.GetPixel(1, 1);
        leftDown = tex.GetPixel(1, tex.height - 1);
        rightUp = tex.GetPixel(tex.width - 1, 1);
        rightDown = tex.GetPixel(tex.width - 1, tex.height - 1);
        center = tex.GetPixel(tex.width / 2, tex.height / 2);       //屏幕中点
        leftCenter = tex.GetPixel(tex.width / 2 - 5, tex.height / 2); //屏幕左中点
        rightCenter = tex.GetPixel(tex.width / 2 + 5, tex.height / 2); //屏幕右中点
        Destroy(tex);


        // All four corner samples must be at 0.8 or above in every channel, and the three centre
        // samples must be opaque and strictly between 0 and 0.9 in each colour channel.
        if (leftUp.r >= 0.8f && leftUp.g >= 0.8f && leftUp.b >= 0.8f && leftUp.a >= 0.8f && leftDown.r >= 0.8f && leftDown.g >= 0.8f && leftDown.b >= 0.8f && leftDown.a >= 0.8f && rightUp.r >= 0.8f && rightUp.g >= 0.8f && rightUp.b >= 0.8f && rightUp.a >= 0.8f && rightDown.r >= 0.8f && rightDown.g >= 0.8f && rightDown.b >= 0.8f && rightDown.a >= 0.8f && center.r < 0.9f && center.g < 0.9f && center.b < 0.9f && center.a == 1&&center.r > 0&&center.g>0&&center.b>0&&center.a>0&&leftCenter.r<0.9f && leftCenter.g<0.9f && leftCenter.b<0.9f && leftCenter.a == 1 && leftCenter.r > 0 && leftCenter.g > 0 && leftCenter.b > 0 && leftCenter.a > 0 && rightCenter.r < 0.9f && rightCenter.g < 0.9f && rightCenter.b < 0.9f && rightCenter.a == 1 && rightCenter.r > 0 && rightCenter.g > 0 && rightCenter.b > 0 && rightCenter.a > 0)
        {
            // The "Show" flag lets the particle effect play only once per device, since it is set
            // to 1 right after playing.
            if (PlayerPrefs.GetInt("Show") <= 0)
            {
                ARUIManager.Instance.PlayParticle();
                PlayerPrefs.SetInt("Show", 1);
            }
        }
    }

    /// <summary>
    /// Stores the first object whose name matches in targetIndex and ZZHTartget. When nothing
    /// matches it returns -1 and leaves both as they were.
    /// </summary>
    int GetTargetIndex(string name)
    {
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i].name == name)
            {
                targetIndex = i;
                ZZHTartget = targetList[i];
                return targetIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Unlike GetTargetIndex it does not stop at the first match, so the last matching object sets
    /// targetIndex and meshList.
    /// </summary>
    void GetCamera(string name)
    {
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i].name == name)
            {
                targetIndex = i;
                meshList = targetList[i].GetComponentsInChildren<MeshRenderer>();
            }
        }
    }

    /// <summary>
    /// Clears the current image id, hides the AR UI and silences the lost target's audio;
    /// ZZHTartget stays null until the next FindTarget.
    /// </summary>
    public void LostTarget(ImageTarget mTartget)
    {
        ServerData.ImageId = string.Empty;

        ARUIManager.Instance.OnHideSelfUI();

        AudioSource lostAudio = ZZHTartget.GetComponent<AudioSource>();
        if (lostAudio != null) lostAudio.enabled = false;
        ZZHTartget = null;
    }
}
