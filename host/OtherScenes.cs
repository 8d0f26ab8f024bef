/*
 * Registers the Animation and ShowModel scenes, an empty AR scene and a set of tip and picker
 * prefabs. It also offers factory methods that build the objects of scripts that no registered
 * scene contains. The scene builders start from LoginScene.UiRoot and use the Build helpers, and
 * ShowModel reuses ARScenes.Model for its four sample models. Each public factory builds its root
 * inactive, adds and fills its script, and only then activates it through Wake, so the script
 * wakes with its values already in place. The network factories take their host and port from the
 * backend server's Prefix.
 */
using System.Collections.Generic;
using System.IO;
using EasyAR;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The Animation and ShowModel scenes, the empty AR scene, the prefabs that LoadingOrError and the
    /// drop-down pickers load, and the objects of the scripts that no scene holds (built as their
    /// scene would hold them, in the active scene).
    /// </summary>
    public static class OtherScenes
    {
        /// <summary>The cartoon's length: its placeholder file says so to the video player stand-in.</summary>
        public const int CartoonSeconds = 12;
        /// <summary>The server stand-in's address.</summary>
        static readonly System.Uri Server = new System.Uri(StandInServer.BackendServer.Prefix);

        /// <summary>
        /// The builders are handed to Engine here and run when their scene is requested.
        /// RegisterPrefabs adds the prefab factories in the same call.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Animation", BuildAnimation);
            Engine.RegisterScene("ShowModel", BuildShowModel);
            // Only MainManager loads it and no script says what it holds.
            Engine.RegisterScene("AR", () => { });
            RegisterPrefabs();
        }

        static void BuildAnimation()
        {
            // This scene gets only the UI camera and root, with no Services, so it holds no server
            // objects.
            Transform root = LoginScene.UiRoot();
            string cartoon = Path.Combine(Application.persistentDataPath, "cartoon.mp4");
            // WriteAllText replaces any earlier file, so each build writes the same single line,
            // duration=12, into the file the player is pointed at.
            File.WriteAllText(cartoon, "duration=" + CartoonSeconds);
            VideoPlayerBehaviour player = Node(null, "VideoPlayer").AddComponent<VideoPlayerBehaviour>();
            // Absolute storage goes with the full path built above under persistentDataPath.
            player.Storage = StorageType.Absolute;
            player.Path = cartoon;
            player.VideoScaleMode = VideoPlayerBaseBehaviour.ScaleMode.FitWithinScreen;
            AnimationGroup group = Screen<AnimationGroup>(root, UIViewType.None, true, "BtnBack:Button=返回");
            // Place also sizes the button's collider to 120 by 80, because the Button kind gave it
            // one. On a 1280-pixel-high screen, y 580 with height 80 spans 540 to 620, near the
            // top edge.
            Place(group.transform, "BtnBack", -290, 580, 120, 80);
            group.videoPlayer = player;
        }

        static void BuildShowModel()
        {
            Transform root = LoginScene.UiRoot();
            GameObject camera = Node(null, "Main Camera");
            camera.tag = "MainCamera";
            // The model camera sits at World, 5000 units above the UI, so its rays and the UI
            // camera's rays reach different colliders.
            camera.transform.position = World;
            camera.AddComponent<Camera>();
            Transform models = Node(null, "Models").transform;
            // The models sit 6 units in front of the camera, tilted 11 degrees about x.
            models.position = World + new Vector3(0, 0, 6);
            models.localEulerAngles = new Vector3(-11, 0, 0);
            // Only Car1 starts active; the other three models are built but hidden.
            Model<Car1>(models, true);
            Model<Taikonghangtianfeiji2>(models, false);
            Model<MoTuo>(models, false);
            Model<Chuan01>(models, false);

            // Drags anywhere the buttons are not turn the models.
            GameObject area = Node(root, "TouchArea");
            // Place runs before the collider exists, so its collider sizing finds nothing to size.
            // The box is then sized by hand to cover the whole screen.
            Place(root, "TouchArea", 0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.size = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 1);
            TouchShow touch = area.AddComponent<TouchShow>();
            touch.eventListener = area.AddComponent<UIEventListener>();
            touch.containerBox = box;
            touch.modle = new Transform[models.childCount];
            // childCount counts inactive children too, so modle holds all four models in sibling
            // order, with Car1 at index 0.
            for (int i = 0; i < models.childCount; i++) touch.modle[i] = models.GetChild(i);

            ModelShowManager manager = Screen<ModelShowManager>(root, UIViewType.None, true,
                "ButtonGroup/BtnBack:Button=返回", "ButtonGroup/BtnLeft:Button,Sprite", "ButtonGroup/BtnRight:Button,Sprite");
            Place(manager.transform, "ButtonGroup/BtnBack", -290, 580, 120, 80);
            // The arrows sit in the bottom corners, 290 units either side of centre, each 120
            // units square with matching colliders.
            Place(manager.transform, "ButtonGroup/BtnLeft", -290, -560, 120, 120);
            Place(manager.transform, "ButtonGroup/BtnRight", 290, -560, 120, 120);
            manager.transform.Find("ButtonGroup/BtnLeft").GetComponent<UISprite>().spriteName = "left";
            manager.transform.Find("ButtonGroup/BtnRight").GetComponent<UISprite>().spriteName = "right";
            manager.models = models;
        }

        /// <summary>A sample model: the placeholder the AR scenes use, under the models' parent.</summary>
        static T Model<T>(Transform models, bool active) where T : TargetBase
        {
            // ARScenes.Model builds the model with no parent and the idle entry state. SetParent
            // with false keeps its local values, so the model lands at the parent's origin and
            // takes on its tilt.
            GameObject go = ARScenes.Model(typeof(T));
            go.transform.SetParent(models, false);
            go.SetActive(active);
            // The cast inside ARScenes.Model holds because T is constrained to TargetBase.
            // BuildShowModel ignores the returned script.
            return go.GetComponent<T>();
        }

        // ------------------------------------------------------------ prefabs

        static void RegisterPrefabs()
        {
            Engine.RegisterPrefab("UI/ChildItem", () =>
            {
                GameObject item = Prefab("ChildItem", "Label:Label");
                item.AddComponent<UISprite>();
                // Nothing places the item, so its collider keeps its default size.
                item.AddComponent<BoxCollider>();
                return item;
            });
            Engine.RegisterPrefab("Loading", LoginScene.Loading);
            // One factory serves two keys, and each call builds a new MessageBox.
            System.Func<GameObject> messageBox = () => Prefab("MessageBox", "ContentLabel:Label", "OKButton:Button=确定");
            Engine.RegisterPrefab("MessageBox", messageBox);
            Engine.RegisterPrefab("Prefabs/UITip/MessageBox", messageBox);
            Engine.RegisterPrefab("Prefabs/UITip/TopTip", () =>
            {
                GameObject tip = Prefab("TopTip", "ContentLabel:Label");
                TweenAlpha fade = tip.AddComponent<TweenAlpha>();
                fade.from = 1;
                fade.to = 0;
                fade.duration = 0.5f;
                // The fade runs from opaque to clear over 0.5 s and is disabled, so it does not
                // play on its own.
                fade.enabled = false;
                return tip;
            });
            Engine.RegisterPrefab("Prefabs/UITip/TaskTip", () => Prefab("TaskTip",
                "ContentLabel:Label", "RewardTip:Sprite", "Reward:Label", "OKButton:Button=确定"));
            Engine.RegisterPrefab("Prefabs/UITip/ChoiceBox", () => Prefab("ChoiceBox",
                "ContentLabel:Label", "OKButton:Button=确定", "CancelButton:Button=取消"));
            Engine.RegisterPrefab("Prefabs/UITip/PasswordChoiceBox", () => Prefab("PasswordChoiceBox",
                "ContentLabel:Label=请输入密码", "PasswordInput:Input", "OKButton:Button=确定", "CancelButton:Button=取消"));
            Engine.RegisterPrefab("Prefabs/UITip/RequestAgains", () => Prefab("RequestAgains", "ContentLabel:Label", "CancelButton:Button=取消"));
            Engine.RegisterPrefab("Prefabs/UITip/DynamicTopTip", () =>
            {
                // These specs have no ':' part, so each becomes a bare node with no widget. The
                // next lines stack them 60 units apart, at -60, 0 and 60.
                GameObject tips = Prefab("DynamicTopTip", "Transform1", "Transform2", "Transform3");
                tips.transform.Find("Transform1").localPosition = new Vector3(0, -60, 0);
                tips.transform.Find("Transform3").localPosition = new Vector3(0, 60, 0);
                return tips;
            });
            Engine.RegisterPrefab("Prefabs/UITip/TaskComplete", () =>
            {
                GameObject tip = Prefab("TaskComplete", "TaskContent:Label", "RewardTip:Sprite", "Reward:Label", "Sprite:Sprite");
                Transform sprite = tip.transform.Find("Sprite");
                sprite.GetComponent<UISprite>().spriteName = "task_complete";
                TweenScale pop = sprite.gameObject.AddComponent<TweenScale>();
                pop.from = Vector3.zero;
                pop.duration = 0.3f;
                pop.enabled = false;
                // The sprite and its tween both start off. Because from is zero, the pop grows
                // from nothing when it plays.
                sprite.gameObject.SetActive(false);
                return tip;
            });
            Engine.RegisterPrefab("Prefabs/UIGuide/Click", () =>
            {
                GameObject click = Prefab("Click");
                // Prefab with no specs gives only the root's UIWidget, and the sprite goes on that
                // same root.
                click.AddComponent<UISprite>().spriteName = "click";
                return click;
            });
        }

        // ------------------------------------------------------------ objects of the scripts no scene holds

        /// <summary>Wakes a tree built inactive with its Inspector values, as a scene load wakes its objects.</summary>
        static T Wake<T>(T script) where T : Component
        {
            // Activating the root wakes the scripts under it after every field was assigned while
            // it was inactive.
            script.gameObject.SetActive(true);
            return script;
        }

        /// <summary>LoginManager's one-object welcome, login, register, agreement and menu panels; the welcome panel is shown.</summary>
        public static LoginManager LoginManagerObjects()
        {
            GameObject root = Node(null, "LoginManager", false);
            Widgets(root.transform,
                "ShowGroup/Panel/BtnImmediateExperience:Button=立即体验",
                "LoginGroup/InputAccount:Input", "LoginGroup/InputPassword:Input", "LoginGroup/BtnLogin:Button=登录",
                "LoginGroup/BtnForgetPassword:Button=忘记密码", "LoginGroup/BtnOneKeyRegister:Button=一键注册",
                "RegisterGroup/InputPhoneNum:Input", "RegisterGroup/InputPassword:Input", "RegisterGroup/BtnRegister:Button=注册",
                "RegisterGroup/BtnUserAgreement/Label:Button=用户协议", "RegisterGroup/BtnLogin:Button=已有账号，去登录",
                "UserAgreementGroup/BtnBackRegister:Button=返回",
                "MainGroup/BtnUserCenter:Button=会员中心", "MainGroup/BtnHelp:Button=帮助", "MainGroup/BtnScan:Button=扫一扫",
                "MainGroup/BtnStart:Button=开始涂色", "MainGroup/BtnAnimation:Button=动画", "MainGroup/BtnLookSample:Button=看样例",
                "MainGroup/BtnHowToPaly:Button=玩法");
            // The other panels are hidden while the root is still inactive, so only ShowGroup and
            // its button are active when LoginManager wakes.
            foreach (string panel in new[] { "LoginGroup", "RegisterGroup", "UserAgreementGroup", "MainGroup" }) root.transform.Find(panel).gameObject.SetActive(false);
            return Wake(root.AddComponent<LoginManager>());
        }

        /// <summary>MainManager's old menu with its print panel and three help pages; the menu is shown.</summary>
        public static MainManager MainManagerObjects()
        {
            GameObject root = Node(null, "MainManager", false);
            Widgets(root.transform,
                "MainGroup/ButtonGroup/BtnStart:Button=开始", "MainGroup/ButtonGroup/BtnPrint:Button=打印",
                "MainGroup/ButtonGroup/BtnLook:Button=看样例", "MainGroup/ButtonGroup/BtnHelp:Button=帮助",
                "PrintGroup/ButtonGroup/BtnBack:Button=返回",
                "HelpGroup/HelpScollGroup/Grid:Grid,Center", "HelpGroup/ButtonGroup/BtnBack:Button=返回",
                "HelpGroup/ButtonGroup/BtnLeft:Button,Sprite", "HelpGroup/ButtonGroup/BtnRight:Button,Sprite");
            Transform grid = root.transform.Find("HelpGroup/HelpScollGroup/Grid");
            for (int i = 1; i <= 3; i++) Widgets(grid, "Page" + i + ":Label=帮助 " + i + "/3");
            grid.GetComponent<UIGrid>().cellWidth = 405;
            // Reposition runs after the three pages exist and the width is set, so the pages end
            // up 405 units apart.
            grid.GetComponent<UIGrid>().Reposition();
            root.transform.Find("PrintGroup").gameObject.SetActive(false);
            root.transform.Find("HelpGroup").gameObject.SetActive(false);
            return Wake(root.AddComponent<MainManager>());
        }

        /// <summary>NetWorkStart pointed at the server stand-in.</summary>
        public static NetWorkStart NetWorkStartObject()
        {
            NetWorkStart net = Node(null, "NetWorkStart", false).AddComponent<NetWorkStart>();
            // Uri.Host drops the scheme and the path. Uri.Port returns the scheme's default, 80
            // for http, when Prefix names no port.
            net.mServerIp = Server.Host;
            net.mServerPort = Server.Port;
            return Wake(net);
        }

        /// <summary>WebSocketManager's test client pointed at the server stand-in.</summary>
        public static WebSocketManager WebSocketManagerObject()
        {
            WebSocketManager client = Node(null, "WebSocketManager", false).AddComponent<WebSocketManager>();
            client.mServerIp = Server.Host;
            client.mServerPort = Server.Port;
            return Wake(client);
        }

        /// <summary>LoadServerData with its three lists on the server stand-in.</summary>
        public static LoadServerData LoadServerDataObject()
        {
            LoadServerData data = Node(null, "LoadServerData", false).AddComponent<LoadServerData>();
            // These are plain string joins, so the three addresses are well formed only if Prefix
            // ends with a slash.
            string bundles = StandInServer.BackendServer.Prefix + "Bundles/";
            data.imageDataUrl = bundles + "imagesURL.txt";
            data.modelDataUrl = bundles + "modelURL.txt";
            data.versionUrl = bundles + "versionUrl.txt";
            return Wake(data);
        }

        /// <summary>A drop-down picker on the UI root: its button and label, and the closed list under it, whose grid the items fill.</summary>
        static GameObject Picker(string name)
        {
            // GameObject.Find sees only active objects and returns a real null on a miss. In that
            // case UiRoot makes a new root together with its own UI camera.
            GameObject go = Node(GameObject.Find("UI Root")?.transform ?? LoginScene.UiRoot(), name, false);
            Add<UISprite>(go).width = 200;
            go.GetComponent<UISprite>().height = 40;
            Add<UIButton>(go);
            Add<BoxCollider>(go);
            Widgets(go.transform, "Label:Label", "ScrollGroup/PopupScorll/Grid:Grid");
            UIGrid grid = go.transform.Find("ScrollGroup/PopupScorll/Grid").GetComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            // With a vertical arrangement and 40-unit cells, item n sits 40n units below the
            // first. The list itself starts 40 units down, just under the 40-unit-high button.
            grid.cellHeight = 40;
            Transform list = go.transform.Find("ScrollGroup");
            list.localPosition = new Vector3(0, -40, 0);
            // The list is built closed, so at first only the button and its label show.
            list.gameObject.SetActive(false);
            return go;
        }

        public static CustomPopupList PopupList(string firstValue, int length, int defaultIndex)
        {
            // Picker leaves the node inactive, so these fields are set before CustomPopupList
            // wakes.
            CustomPopupList list = Picker("PopupList").AddComponent<CustomPopupList>();
            list.firstValue = firstValue;
            list.length = length;
            list.defaultIndex = defaultIndex;
            list.childColor = Color.white;
            return Wake(list);
        }

        public static CustomStrPop StrPop(string lines, int index)
        {
            CustomStrPop pop = Picker("StrPop").AddComponent<CustomStrPop>();
            pop.value1 = lines;
            pop.index = index;
            pop.childColor = Color.white;
            return Wake(pop);
        }

        /// <summary>The scene object LoadingOrError puts its tips under, with the task-complete anchor.</summary>
        public static GameObject TipsContainer()
        {
            GameObject tips = Node(null, "TipsContainer", false);
            // The task-complete anchor sits 200 units above the container's origin.
            Node(tips.transform, "TaskCompleteTrans").transform.localPosition = new Vector3(0, 200, 0);
            // Wake accepts the Transform because it is a Component, and this activates the
            // container.
            Wake(tips.transform);
            return tips;
        }

        /// <summary>TestTween with its two tweens, which wait for its play button.</summary>
        public static TestTween TestTweenObject()
        {
            GameObject go = Node(null, "TestTween", false);
            Add<UIWidget>(go);
            TestTween test = go.AddComponent<TestTween>();
            // Both tweens start disabled. t1 fades alpha from 0 to 1, and t2 moves toward
            // (100,0,0) from its default starting point.
            test.t1 = go.AddComponent<TweenAlpha>();
            test.t1.from = 0;
            test.t1.to = 1;
            test.t1.enabled = false;
            test.t2 = go.AddComponent<TweenPosition>();
            test.t2.to = new Vector3(100, 0, 0);
            test.t2.enabled = false;
            return Wake(test);
        }

        /// <summary>TestColor with the parent of its markers and their atlas.</summary>
        public static TestColor TestColorObject()
        {
            GameObject go = Node(null, "TestColor", false);
            TestColor test = go.AddComponent<TestColor>();
            // The atlas sits on the same object as the script, and the markers' parent is a child
            // of it.
            test.atlas = go.AddComponent<UIAtlas>();
            test.parent = Node(go.transform, "Markers").transform;
            return Wake(test);
        }

        /// <summary>A viewport camera clipped to two corners seen by the source camera.</summary>
        public static UIViewport Viewport(Camera source, Vector3 topLeft, Vector3 bottomRight)
        {
            GameObject go = Node(null, "ViewportCamera", false);
            UIViewport viewport = go.AddComponent<UIViewport>();
            viewport.sourceCamera = source;
            viewport.topLeft = Node(go.transform, "TopLeft").transform;
            // The corners take world positions. The viewport object sits at the origin with no
            // parent, so these equal its local positions.
            viewport.topLeft.position = topLeft;
            viewport.bottomRight = Node(go.transform, "BottomRight").transform;
            viewport.bottomRight.position = bottomRight;
            return Wake(viewport);
        }

        public static EnableCameraDepthInForward DepthCamera()
        {
            // This follows the same pattern with no fields to set: the component is added while
            // its object is inactive, then woken at once.
            return Wake(Node(null, "DepthCamera", false).AddComponent<EnableCameraDepthInForward>());
        }
    }
}
