/*
 * Start screen that, when it starts, asks the server for a hot update and reacts to its replies.
 * It passes the number stored in the file under SavaImagePath when that file exists, and 1
 * otherwise. Replies come in through the OnImageUpdate and OnAppUpdate events of LoginServerBack.
 * Each reply shows a tip whose confirm action either opens the app update address or downloads
 * each image whose ID is not yet on DownLoadList. The single button closes this screen, sets
 * isStartOpenAPP and switches to LoginGroup.
 */
using UnityEngine;

public class ShowGroup : UIViewBase
{

    private UIButton btnImmediateExperience;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        btnImmediateExperience = transform.Find("Panel/BtnImmediateExperience").GetComponent<UIButton>();

        btnImmediateExperience.onClick.Add(new EventDelegate(OnImmediateExperience));

        if (FileText.Instacne.IsHaveFile(UIViewManger.SavaImagePath))
        {
            Debug.Log(FileText.Instacne.LoadLastPath(UIViewManger.SavaImagePath));
            // The stored text is read again here and must parse as a whole number; int.Parse
            // throws on anything else.
            StartCoroutine(HTTPStart.Instance.Post_HotUpdate(int.Parse(FileText.Instacne.LoadLastPath(UIViewManger.SavaImagePath))));
        }
        else
        {
            StartCoroutine(HTTPStart.Instance.Post_HotUpdate(1));
        }
        // These handlers are added once, in Start, and removed in OnClose; OnOpen does not add
        // them again.
        LoginServerBack.Instance.OnImageUpdate += Instance_OnImageUpdate;
        LoginServerBack.Instance.OnAppUpdate += Instance_OnAppUpdate;
    }

    private void Instance_OnAppUpdate()
    {
        UILoadingError.ShowTip(Localization.Get("message014"), Localization.Get("message023"),
         () =>
         {
             OnOpenAPPURL();
         });
    }

    private void Instance_OnImageUpdate()
    {
        UILoadingError.ShowTip(Localization.Get("message014"), Localization.Get("message015"),
            () => {
                OnDownLoadImage();
            });
    }

    private void OnOpenAPPURL()
    {
        Application.OpenURL(ServerData.APPUpdatePath);
    }

    private void OnDownLoadImage()
    {
        UILoadingError.ShowDownLoading();
        // Each image starts its own coroutine on this component. The downloads run side by side
        // and stop if this object is deactivated.
        foreach (var item in ServerData.imagesData.Values)
        {
            if (!ServerData.DownLoadList.Contains(item.imageID))
            {
                StartCoroutine(UIViewManger.Instance.StartDownLoadImage(item.imageID,item.imagePath));    
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);

        LoginServerBack.Instance.OnImageUpdate -= Instance_OnImageUpdate;
        LoginServerBack.Instance.OnAppUpdate -= Instance_OnAppUpdate;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    private void OnImmediateExperience()
    {
        // OnClose runs first so the update handlers are removed before the view switch starts.
        OnClose();
        UIViewManger.isStartOpenAPP = true;
        UIViewManger.Instance.SetView(viewType, UIViewType.LoginGroup);
    }

}
