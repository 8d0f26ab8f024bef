/*
 * Downloads or reads a model asset bundle and shows its main asset as a child of
 * TargetManager.ZZHTartget; downloaded bundles are also saved under UIViewManger.SavaModelPath.
 * StartLoadModel starts LoadSingleModelBundle and shows a loading slider. While isStartDownload is
 * set, Update copies the download progress into that slider each frame. The coroutine clears the
 * flag and hides the loading UI when the request ends, so another download can then begin.
 * LoadLocalModel is a public coroutine that callers start themselves to load a saved bundle from a
 * file path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
/// <summary>
/// 主要用于实例化模型
/// </summary>
public class Load : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the most recently awakened Load.
    /// </summary>
    public static Load Instance;
    /// <summary>
    /// 加载ui的父类
    /// </summary>
    public Transform loadingParent;
    /// <summary>
    /// 当前碰撞的目标,处理模型用
    /// </summary>
    public Transform currentTartget;
    UISlider loadingProgress;
    GameObject loading;
    /// <summary>
    /// Blocks a second concurrent download and gates the progress copy in Update; it is true from
    /// StartLoadModel until LoadSingleModelBundle finishes or fails.
    /// </summary>
    bool isStartDownload;
    WWW singleModelURL;
    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isStartDownload)
        {
            loadingProgress.value = singleModelURL.progress;
        }
    }
    /// <summary>
    /// Loads the prefab at path from Resources and instantiates it under loadingParent only the
    /// first time; later calls just reactivate the existing one. The UISlider lookup runs on every
    /// call.
    /// </summary>
    public void LoadLoadingUI(string path)
    {
        GameObject load = Resources.Load<GameObject>(path);
        if (loading == null)
        {
            loading = GameObject.Instantiate(load);
            loading.transform.SetParent(loadingParent);
            loading.transform.eulerAngles = new Vector3(0, 0, -90);
            loading.transform.localPosition = Vector3.zero;
            loading.transform.localScale = Vector3.one;
        }
        else
        {
            loading.SetActive(true);
        }
        loadingProgress = loading.GetComponent<UISlider>();
    }

    /// <summary>
    /// 单个下载模型实例
    /// </summary>
    /// <param name="mUrl"></param>
    public void StartLoadModel(string mUrl)
    {
        if (isStartDownload == false)
        {
            Debug.LogError(mUrl);
            // The coroutine runs up to its first yield here, so singleModelURL exists before
            // isStartDownload lets Update read it. The saved file is named after the PlayerPrefs
            // value stored under imageid.
            StartCoroutine(LoadSingleModelBundle(mUrl, PlayerPrefs.GetString("imageid")));
            LoadLoadingUI("UI/Loding");
            isStartDownload = true;
        }
    }

    #region 单个下载模型
    /// <summary>
    /// 下载包含多个模型的一张图片
    /// </summary>
    /// <param name="url">Url.</param>
    IEnumerator LoadSingleModelBundle(string url, string mModelName)
    {
        // Overwrites ServerData.Version with the stored PlayerPrefs value, which is 0 when no
        // version was saved.
        ServerData.Version = PlayerPrefs.GetInt("version");
        singleModelURL = new WWW(url);
        yield return singleModelURL;
        if (singleModelURL.error != null)
        {
            Debug.Log(singleModelURL.error);
            isStartDownload = false;
            loading.SetActive(false);
            yield break;
        }
        if (singleModelURL.isDone)
        {
            isStartDownload = false;
            loading.SetActive(false);
            if (TargetManager.ZZHTartget != null)
            {
                //赋予模型位置信息

                //EasyAR
                GameObject go = GameObject.Instantiate(singleModelURL.assetBundle.mainAsset) as GameObject;
                go.transform.SetParent(TargetManager.ZZHTartget.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            else
            {
                singleModelURL.assetBundle.Unload(false);
                System.GC.Collect();
            }

            byte[] bytes = singleModelURL.bytes;
            if (!Directory.Exists(UIViewManger.SavaModelPath))
            {
                Directory.CreateDirectory(UIViewManger.SavaModelPath);
            }
            // For an id of 12 this gives SavaModelPath + "/12.assetbundle".
            string modelPath = UIViewManger.SavaModelPath + "/" + mModelName + ".assetbundle";
            if (!Directory.Exists(modelPath))
            {
                File.WriteAllBytes(modelPath, bytes);
            }
        }
        singleModelURL.assetBundle.Unload(false);
        System.GC.Collect();
    }

    /// <summary>
    /// 均衡器内的也去加载模型
    /// </summary>
    /// <param name="mURL"></param>
    /// <returns></returns>
    public IEnumerator LoadLocalModel(string mURL)
    {
        Debug.LogError(mURL);
        WWW www = new WWW("file://" + mURL);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }
        if (www.isDone)
        {
            UnityEngine.Object o = www.assetBundle.mainAsset;
            if (TargetManager.ZZHTartget != null)
            {
                //赋予模型位置信息

                //EasyAR
                GameObject go = GameObject.Instantiate(o) as GameObject;
                go.transform.SetParent(TargetManager.ZZHTartget.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            else
            {
                www.assetBundle.Unload(false);
                System.GC.Collect();
            }
        }

        www.assetBundle.Unload(false);
        System.GC.Collect();
    }
}
#endregion
