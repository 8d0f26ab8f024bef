using EasyAR;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    /// <summary>The Scan scene (PC login by QR code) and the album overlay it shares with LastAR and Fun.</summary>
    static class ScanScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Scan", BuildScan);
        }

        static void BuildScan()
        {
            Transform root = LoginScene.Services(true);
            UIViewManger manager = LoginScene.Manager(root);
            SanManager scan = Screen<SanManager>(root, UIViewType.ScanGroup, false,
                "BtnBack:Button=返回", "Tip:Label=将电脑上的二维码放入框内");
            // The camera reads QR codes while the scan screen is open.
            scan.gameObject.AddComponent<QRCodeScannerBehaviour>();
            scan.gameObject.AddComponent<ScanQRCode>();
            manager.uIViewList.Add(scan);
            manager.uIViewList.Add(Screen<PCLoginGroup>(root, UIViewType.PCLoginGroup, false,
                "Tip:Label=确认在电脑上登录", "BtnOkLogin:Button=确认登录", "BtnBack:Button=取消"));
            Album(root, manager);
            root.Find("ErrorGroup").SetAsLastSibling();
        }

        /// <summary>
        /// The album screens under uiRoot, all closed: PicGroup (MyPhotoGroup) with VideoManager on it,
        /// UpLoadGroup and AddPhotoGroup with their Inspector prefabs. Pages sit 405 units apart on the
        /// strip (UIEventListener/Grid) and the page shown is at the centre of the screen.
        /// </summary>
        public static void Album(Transform uiRoot, UIViewManger manager)
        {
            PicGroup pictures = Screen<PicGroup>(uiRoot, UIViewType.MyPhotoGroup, false,
                "Up/BtnBack:Button=返回", "Up/BtnDel:Button=删除", "Up/LblNum:Label",
                "Down/BtnUpLoad:Button=上传", "Down/BtnShare:Button=分享", "UIEventListener/Grid:Grid");
            pictures.texture = Engine.BuildAsset(() => Tagged(Picture(Prefab("texture")), "Photo"));
            pictures.videoTex = Engine.BuildAsset(() =>
            {
                GameObject clip = Tagged(Prefab("videoTex"), "Video");
                GameObject play = Tagged(At(clip.transform, "Play"), "Play");
                play.transform.localPosition = new Vector3(0, 0, -1);   // in front of the page's touch area
                Add<UISprite>(play).spriteName = "bofang";
                Add<BoxCollider>(play).size = new Vector3(0.25f, 0.15f, 1);   // of the 405x720 page
                return clip;
            });
            Transform touch = pictures.transform.Find("UIEventListener");
            Add<BoxCollider>(touch.gameObject).size = new Vector3(720, 1280, 1);
            UIGrid strip = touch.Find("Grid").GetComponent<UIGrid>();
            strip.cellWidth = 405;
            VideoManager video = pictures.gameObject.AddComponent<VideoManager>();
            video.eventListener = Add<UIEventListener>(touch.gameObject);
            video.trans = strip.transform;
            video.grid = strip;
            video.objUpUI = pictures.transform.Find("Up").gameObject;
            video.objDownUI = pictures.transform.Find("Down").gameObject;
            manager.uIViewList.Add(pictures);

            UpLoadGroup upload = Screen<UpLoadGroup>(uiRoot, UIViewType.UpLoadGroup, false,
                "BtnBack:Button=返回", "Input:Input", "BtnRelease:Button=发布", "Grid:Grid", "Grid/BtnAdd:Button=+");
            upload.transform.Find("Grid").GetComponent<UIGrid>().cellWidth = 150;
            upload.textureSmall = Engine.BuildAsset(() => Picture(Prefab("textureSmall")));
            upload.videoSmall = Engine.BuildAsset(() => Prefab("videoSmall"));
            manager.uIViewList.Add(upload);

            AddPhotoGroup picker = Screen<AddPhotoGroup>(uiRoot, UIViewType.AddPhotoGroup, false,
                "Up/BtnBack:Button=返回", "BtnOK:Button", "BtnOK/Label:Label", "UIEventListener/Grid:Grid");
            UIGrid items = picker.transform.Find("UIEventListener/Grid").GetComponent<UIGrid>();
            items.maxPerLine = 3;
            items.cellWidth = items.cellHeight = 220;
            items.transform.localPosition = new Vector3(-220, 360, 0);   // three columns across the screen, rows from under the top bar
            picker.texture = Engine.BuildAsset(() =>
            {
                GameObject item = Picture(Prefab("item", "Checkmark:Sprite"));
                Add<BoxCollider>(item).size = new Vector3(200, 200, 1);
                GameObject check = item.transform.Find("Checkmark").gameObject;
                check.GetComponent<UISprite>().spriteName = "gou";
                check.SetActive(false);
                return item;
            });
            manager.uIViewList.Add(picker);
        }

        static GameObject Picture(GameObject go)
        {
            go.AddComponent<UITexture>();
            return go;
        }

        static GameObject Tagged(GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }
    }
}
