/*
 * Fetches three text files at startup and parses them into static tables in ServerData: an image
 * list keyed by imageID, a model list keyed by model name, and an integer version. Awake starts
 * all three coroutines at once, so they finish in whatever order the network allows, and nothing
 * may rely on one being done before another. ActionOnLoadOverImages is raised only after the image
 * list has parsed without a request error.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class LoadServerData : MonoBehaviour
{
    public static LoadServerData Instance;
    public System.Action ActionOnLoadOverImages;
    public string imageDataUrl = "http://www.bundles.example/Bundles/imagesURL.txt";
    public string modelDataUrl = "http://www.bundles.example/Bundles/modelURL.txt";
    public string versionUrl = "http://www.bundles.example/Bundles/versionUrl.txt";
    private void Awake()
    {
        Instance = this;
        StartCoroutine(LoadImageData(imageDataUrl));
        StartCoroutine(LoadModelData(modelDataUrl));
        StartCoroutine(LoadVersion(versionUrl));
    }
    IEnumerator LoadImageData(string imageDataUrl)
    {
        WWW imagesData = new WWW(imageDataUrl);
        yield return imagesData;
        if (imagesData.error == null)
        {
            JsonToImagesData(imagesData.text);
            if (this.ActionOnLoadOverImages != null)
            {
                ActionOnLoadOverImages();
            }
        }
        if (imagesData.error != null)
        {
            Debug.Log(imagesData.error);
        }
        imagesData.Dispose();
    }

    void JsonToImagesData(string mText)
    {
        // The table is replaced before parsing, so a later exception leaves it partly filled.
        // Dictionary.Add throws when two entries share an imageID.
        ServerData.imagesData = new Dictionary<string, Image>();
        JsonData jd = JsonMapper.ToObject(mText);
        for (int i = 0; i < jd.Count; i++)
        {
            Image image = JsonMapper.ToObject<Image>(jd[i].ToJson(), false);
            ServerData.imagesData.Add(image.imageID, image);
        }
    }

    IEnumerator LoadModelData(string modelPath)
    {
        WWW modelTxt = new WWW(modelPath);
        yield return modelTxt;
        if (modelTxt.error == null)
        {
            JsonToModelData(modelTxt.text);
            Debug.Log(modelTxt.text);
        }

        if (modelTxt.error != null)
        {
            Debug.Log(modelTxt.error);
        }
        modelTxt.Dispose();
    }

    void JsonToModelData(string mText)
    {
        ServerData.modelData = new Dictionary<string, Model>();
        JsonData jd = JsonMapper.ToObject(mText);
        for (int i = 0; i < jd.Count; i++)
        {
            Model model = new Model();
            // A field holding JSON null becomes string.Empty, so a nameless entry is keyed by the
            // empty string and a second one would throw in Add.
            model.ModelName = jd[i]["modelName"] == null ? string.Empty : jd[i]["modelName"].ToString();
            model.AndroidModelPath = jd[i]["androidModelURL"] == null ? string.Empty : jd[i]["androidModelURL"].ToString();
            model.IosModelPath = jd[i]["iosModelURL"] == null ? string.Empty : jd[i]["iosModelURL"].ToString();
            ServerData.modelData.Add(model.ModelName, model);
            Debug.Log("图片地址 = " + model.IosModelPath);
        }
    }

    IEnumerator LoadVersion(string versionUrl)
    {
        WWW vrsion = new WWW(versionUrl);
        yield return vrsion;
        int version;
        // Text that is not a plain integer, or a failed request, leaves ServerData.Version as it
        // was.
        if (vrsion.error == null && int.TryParse(vrsion.text, out version))
        {
            ServerData.Version = version;
        }
        vrsion.Dispose();
    }
}
