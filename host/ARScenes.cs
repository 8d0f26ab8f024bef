using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The AR colouring scenes LastAR and Fun, the model download bar UI/Loding, and the model
    /// bundles Bundles/NAME that the AssetBundle stand-in gives for the server's pages.
    /// </summary>
    public static class ARScenes
    {
        /// <summary>The printed page's size in world units (ImageTarget.Size).</summary>
        public static readonly Vector2 PageSize = new Vector2(10, 10);

        public static void Register()
        {
            Engine.RegisterScene("LastAR", () => BuildAR(false));
            Engine.RegisterScene("Fun", () => BuildAR(true));
            Engine.RegisterPrefab("UI/Loding", () =>
            {
                GameObject bar = Prefab("Loding", "Label:Label=模型下载中");
                bar.AddComponent<UISlider>();
                return bar;
            });
            Engine.RegisterPrefab("Bundles/Daxiang", () => Model(typeof(Daxiang)));
            Engine.RegisterPrefab("Bundles/Haitun", () => Colouring(Model(typeof(Haitun))));
            // The plane's clip starts by itself as it appears (its controller's entry state); its propeller turns.
            Engine.RegisterPrefab("Bundles/Feiji", () =>
            {
                GameObject plane = Model(typeof(Feiji), "play");
                Roate propeller = plane.transform.Find("Rotor").GetComponent<Roate>();
                propeller.ratateType = RotateType.Froward;
                propeller.enabled = true;
                return plane;
            });
        }

        /// <summary>
        /// A placeholder model with the Inspector values the TargetBase subclasses read: its collider,
        /// an Animator (clips idle, play and pose; entryState first), an AudioSource, Lights (off),
        /// Hide (shown, isHide), a Rotor with a Roate (off, isRoate), one particle system in parList,
        /// the ground material of the scrolling cars, a child Fly, and a 2 s countdown (isTimer).
        /// </summary>
        public static GameObject Model(Type type, string entryState = "idle")
        {
            GameObject model = new GameObject(type.Name);
            Add<BoxCollider>(model).size = new Vector3(4, 4, 4);
            Animator animator = model.AddComponent<Animator>();
            animator.defaultState = entryState;
            TargetBase script = (TargetBase)model.AddComponent(type);
            script.animator = animator;
            script.idleAnimationName = "idle";
            script.needPlayAnimationName = "play";
            script.possAnimationName = "pose";
            script.audio = model.AddComponent<AudioSource>();
            script.lights = Node(model.transform, "Lights", false);
            script.hideObject = Node(model.transform, "Hide");
            script.isHide = true;
            Roate rotor = Node(model.transform, "Rotor").AddComponent<Roate>();
            rotor.enabled = false;
            script.roateList = new List<Roate> { rotor };
            script.isRoate = true;
            script.isTimer = true;
            script.time = 2;
            ParticleSystem particles = Node(model.transform, "Particles").AddComponent<ParticleSystem>();
            type.GetField("parList")?.SetValue(script, new List<ParticleSystem> { particles });
            type.GetField("jingche_ground")?.SetValue(script, new Material { name = "jingche_ground" });
            Node(model.transform, "Fly");
            return model;
        }

        /// <summary>The model's mesh takes its colours from the camera image of the page (ModelUV, UV mode).</summary>
        static GameObject Colouring(GameObject model)
        {
            GameObject mesh = Node(model.transform, "Mesh");
            mesh.AddComponent<MeshRenderer>();
            ModelUV uv = mesh.AddComponent<ModelUV>();
            uv.uvType = UVType.UV;
            uv.colorMater = new Material { name = "ColorMaterial" };
            return model;
        }

        /// <summary>LastAR, or Fun with its rising models and Play button.</summary>
        static void BuildAR(bool fun)
        {
            Transform root = LoginScene.Services(true);
            UIViewManger manager = LoginScene.Manager(root);

            // The camera and the pages it tracks, all at one place in front of it.
            GameObject camera = Node(null, "ARCamera");
            camera.tag = "MainCamera";
            camera.transform.position = World;
            camera.AddComponent<Camera>();
            camera.AddComponent<EasyAR.CameraDeviceBehaviour>();
            Transform targets = Node(null, "ImageTargets").transform;
            targets.position = World + new Vector3(0, 0, 10);
            List<GameObject> targetList = new List<GameObject>();
            // The camera tracks the server's colouring pages; each target is named by its page id.
            foreach (StandInServer.Page page in StandInServer.BackendServer.Pages)
            {
                GameObject target = Node(targets, page.Id);
                ImageTargetEvent image = target.AddComponent<ImageTargetEvent>();
                image.Name = page.Id;
                image.Size = PageSize;
                target.AddComponent<AudioSource>().enabled = false;
                targetList.Add(target);
            }

            // Touches anywhere the buttons are not: a tap plays the model, a drag turns it.
            GameObject touch = Node(root, "Touch");
            Add<BoxCollider>(touch).size = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 1);
            UIEventListener listener = touch.AddComponent<UIEventListener>();

            Toolbar(root, fun);
            GameObject manage = Node(null, "ARManager");
            TargetManager targetManager = manage.AddComponent<TargetManager>();
            targetManager.targetList = targetList;
            targetManager.eventListener = listener;
            Load load = manage.AddComponent<Load>();
            load.loadingParent = Node(root, "LoadingParent").transform;
            if (fun)
            {
                FunModels(root, manage, listener, targetList);
            }
            else
            {
                TouchScale scale = manage.AddComponent<TouchScale>();
                scale.target = targets;
                scale.eventListener = listener;
                scale.containerBox = touch.GetComponent<BoxCollider>();
            }
            ScanScene.Album(root, manager);
            root.Find("ErrorGroup").SetAsLastSibling();
        }

        /// <summary>ARUIManager on the UI root: the toolbar, the grey copies over it, REC bar, hint and reward.</summary>
        static void Toolbar(Transform root, bool fun)
        {
            string[][] buttons =
            {
                new[] { "BtnBig", "放大", "fangda" }, new[] { "BtnSmall", "缩小", "suoxiao" },
                new[] { "BtnScreenShot", "拍照", "paizhao" }, new[] { "BtnCapScreen", "录像", "luxiang" },
                new[] { "BtnOpenPic", "相册", "xiangce" }, new[] { "BtnCameraChange", "切换镜头", "jingtou" },
            };
            Widgets(root, "ButtonGroup/BtnBack:Button,Sprite=返回");
            Place(root, "ButtonGroup/BtnBack", -290, 580, 120, 80);
            // In Fun the toolbar's back button is FunUIManager's too: it goes back through Loading.
            if (fun) root.Find("ButtonGroup").gameObject.AddComponent<FunUIManager>();
            List<UISprite> sprites = new List<UISprite>();
            for (int i = 0; i < buttons.Length; i++)
            {
                string path = "ButtonGroup/" + buttons[i][0];
                Widgets(root, path + ":Button,Sprite=" + buttons[i][1]);
                Place(root, path, 300, 400 - 130 * i, 100, 100);
                UISprite sprite = root.Find(path).GetComponent<UISprite>();
                sprite.spriteName = buttons[i][2];
                sprites.Add(sprite);
            }
            // The grey copies lie over the first four until a page is tracked.
            for (int i = 0; i < 4; i++)
            {
                string path = "ButtonGroup/" + buttons[i][0] + "_Hui";
                Widgets(root, path + ":Button,Sprite=" + buttons[i][1]);
                Place(root, path, 300, 400 - 130 * i, 100, 100);
                root.Find(path).GetComponent<UISprite>().spriteName = buttons[i][2] + "_hui";
            }
            Widgets(root, "REC/Label:Label=0s", "REC/RECTimeSlider:Slider", "REC/BtnStop:Button,Sprite=停止");
            Place(root, "REC/BtnStop", 0, -520, 140, 100);
            root.Find("REC").gameObject.SetActive(false);
            Widgets(root, "Tip:Label=请将摄像头对准涂色卡片");
            TweenAlpha hint = root.Find("Tip").gameObject.AddComponent<TweenAlpha>();
            hint.from = 1;
            hint.to = 0;
            hint.duration = 2;
            hint.enabled = false;
            root.Find("Tip").gameObject.SetActive(false);
            Widgets(root, "Camera/Panel/Back:Sprite", "Camera/Panel/Back/LblName:Label", "Camera/Panel/Great:Label=真棒！");
            root.Find("Camera/Panel/Back").GetComponent<UISprite>().spriteName = "mask";
            GameObject back = root.Find("Camera/Panel/Back").gameObject;
            back.SetActive(false);
            ParticleSystem great = root.Find("Camera/Panel/Great").gameObject.AddComponent<ParticleSystem>();
            great.playOnAwake = true;
            great.duration = 3;
            great.gameObject.SetActive(false);

            ARUIManager ui = root.gameObject.AddComponent<ARUIManager>();
            ui.btnList = sprites;
            ui.backMask = back;
            ui.great = great;
            ui.speed = 0.5f;
            ui.minSmall = 0.5f;
            ui.maxBig = 3;
        }

        /// <summary>
        /// Fun: a model for each page (ZhiquAnim, main clip "play", pose "pose") under zhenf, shown
        /// while the "Show" marker on its page's target is active; TouchZhiqu; the Play button.
        /// </summary>
        static void FunModels(Transform root, GameObject manage, UIEventListener listener, List<GameObject> targetList)
        {
            GameObject zhenf = Node(null, "FunModels");
            ZSetactive show = manage.AddComponent<ZSetactive>();
            show.zhenf = zhenf;
            show.GreatTransfrom = Node(zhenf.transform, "Great").transform;
            show.Target = new GameObject[targetList.Count];
            show.zhen = new GameObject[targetList.Count];
            for (int i = 0; i < targetList.Count; i++)
            {
                show.Target[i] = Node(targetList[i].transform, "Show", false);
                GameObject model = Node(zhenf.transform, StandInServer.BackendServer.Pages[i].ModelName);
                Add<BoxCollider>(model).size = new Vector3(4, 4, 4);
                Animator animator = model.AddComponent<Animator>();
                animator.defaultState = "idle";
                ZhiquAnim anim = model.AddComponent<ZhiquAnim>();
                anim.animator = animator;
                anim.idleAnimationName = "idle";
                anim.needPlayAnimationName = "play";
                anim.possAnimationName = "pose";
                Node(model.transform, "Body");
                show.zhen[i] = model;
            }
            TouchZhiqu turn = manage.AddComponent<TouchZhiqu>();
            turn.eventListener = listener;
            turn.modle = Array.ConvertAll(show.zhen, z => z.transform);

            Widgets(root, "BtnPlay:Button,Sprite=播放");
            Place(root, "BtnPlay", -250, -520, 140, 100);
            root.Find("BtnPlay").GetComponent<UIButton>().onClick.Add(new EventDelegate(show.OnPlay));
        }
    }
}
