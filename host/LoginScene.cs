/*
 * Builds the Login and Loading scenes and registers the notice prefabs, all in code through the
 * Build helpers. Register hands the scene builders to Engine as callbacks, and it registers each
 * notice as a factory that builds a new object tree on every call. A scene that talks to the
 * server starts with Services, which makes the server objects and then the UI camera and root.
 * Manager then puts the screen manager and its ErrorGroup on that root, and the screens are
 * appended to the manager's list. ARScenes reuses Services, Manager and UiRoot, and OtherScenes
 * reuses UiRoot and Loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    /// <summary>The Login scene (welcome, login, menu, member centre ...), the Loading scene and the notice prefabs.</summary>
    static class LoginScene
    {
        /// <summary>
        /// Only the builders are handed over here; the scene objects are made when Engine calls
        /// them.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Login", BuildLogin);
            Engine.RegisterScene("Loading", BuildLoading);
            RegisterNotices();
        }

        /// <summary>The objects every scene that talks to the server holds, made before the screens so they wake first.</summary>
        public static Transform Services(bool share)
        {
            // Each call makes a new Server object. The ShareSDK object follows only when share is
            // true, and both exist before UiRoot runs.
            GameObject server = Node(null, "Server");
            server.AddComponent<HTTPStart>();
            server.AddComponent<LoginServerBack>();
            server.AddComponent<FileText>();
            if (share)
            {
                GameObject shareSdk = Node(null, "ShareSDK");
                shareSdk.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
                shareSdk.AddComponent<ShareManager>();
            }
            return UiRoot();
        }

        /// <summary>The UI camera and the UI root: an orthographic camera one UI unit a pixel; the 3D world is elsewhere.</summary>
        public static Transform UiRoot()
        {
            GameObject camera = Node(null, "UICamera");
            camera.transform.position = new Vector3(0, 0, -10);
            Camera ui = camera.AddComponent<Camera>();
            ui.orthographic = true;
            // This is integer division. A 1280-pixel-high screen gives 640, so the camera sees y
            // from -640 to 640 and one unit is one pixel; an odd height such as 1281 also gives
            // 640.
            ui.orthographicSize = UnityEngine.Screen.height / 2;
            // currentCamera is assigned before the UICamera component is added, so it already
            // holds this camera when that component is created.
            UICamera.currentCamera = ui;
            camera.AddComponent<UICamera>();
            // The root is a separate top-level object, not a child of the camera. It sits at the
            // origin, in front of the camera at z -10.
            return Node(null, "UI Root").transform;
        }

        /// <summary>UIViewManger with its ErrorGroup (the notices' parent) and an empty screen list.</summary>
        public static UIViewManger Manager(Transform uiRoot)
        {
            UIViewManger manager = uiRoot.gameObject.AddComponent<UIViewManger>();
            // The lists start empty rather than null. BuildLogin fills uIViewList through the
            // reference it reads from here.
            manager.uIViewList = new List<UIViewBase>();
            manager.upLoadPhotoList = new List<Texture2D>();
            manager.addUpLoadPhotoList = new List<Texture2D>();
            manager.dur = 0.3f;
            manager.audio = uiRoot.gameObject.AddComponent<AudioSource>();
            // ErrorGroup is made before any screen, so it starts as the root's first child. The
            // scene builders move it to the end once their screens exist.
            GameObject errorGroup = Node(uiRoot, "ErrorGroup");
            errorGroup.AddComponent<UILoadingError>();
            return manager;
        }

        static void BuildLogin()
        {
            Transform root = Services(true);
            UIViewManger manager = Manager(root);
            // screens is the manager's own list, so each Add below registers a screen with the
            // manager, in this order.
            List<UIViewBase> screens = manager.uIViewList;
            // Only this first screen starts active, and it has viewType None. Every other screen
            // is built closed.
            screens.Add(Screen<ShowGroup>(root, UIViewType.None, true,
                "Panel/BtnImmediateExperience:Button=立即体验"));
            screens.Add(Screen<LoginGroup>(root, UIViewType.LoginGroup, false,
                "InputAccount:Input", "InputPassword:Input", "BtnLogin:Button=登录",
                "BtnForgetPassword:Button=忘记密码", "BtnOneKeyRegister:Button=一键注册", "BtnBackPersonal:Button=企业登录"));
            screens.Add(Screen<EnterpriseLoginGroup>(root, UIViewType.EnterpriseLoginGroup, false,
                "InputAccount:Input", "InputPassword:Input", "BtnLogin:Button=登录",
                "BtnForgetPassword:Button=忘记密码", "BtnOneKeyRegister:Button=一键注册", "BtnBackPersonal:Button=个人登录"));
            // In BtnUserAgreement/Label, the Button kind and the text land on the Label child; At
            // makes BtnUserAgreement itself as a bare node.
            screens.Add(Screen<RegisterGroup>(root, UIViewType.RegisterGroup, false,
                "InputPhoneNum:Input", "InputPassword:Input", "InputPasswordAgain:Input", "BtnRegister:Button=注册",
                "BtnUserAgreement/Label:Button=用户协议", "BtnLogin:Button=已有账号，去登录"));
            screens.Add(Screen<UserAgreementGroup>(root, UIViewType.UserAgreementGroup, false,
                "BtnBack:Button=返回", "Content:Label=用户协议：请在家长陪同下使用本应用。"));
            screens.Add(Web(Screen<RetrievePasswordGroup>(root, UIViewType.RetrievePasswordGroup, false, "BtnBack:Button=返回")));
            screens.Add(Pages(Screen<HelpGroup>(root, UIViewType.HelpGroup, false, PagerSpecs), "帮助"));
            screens.Add(Pages(Screen<HowPlayGroup>(root, UIViewType.HowPlayGroup, false, PagerSpecs), "玩法"));
            // BtnBack:Button,Label has no '=' part, so its UILabel is added with no text set.
            screens.Add(Web(Screen<OpenMessageGroup>(root, UIViewType.OpenMessageGroup, false, "BtnBack:Button,Label")));
            screens.Add(Web(Screen<MyMessageGroup>(root, UIViewType.MessageGroup, false, "BtnBack:Button=返回")));
            screens.Add(Screen<UserCenterGroup>(root, UIViewType.UserCenterGroup, false,
                "LblVIPName:Label", "LblVIPLevel:Label", "LblIntegral:Label", "LblCheeseGold:Label",
                "Grid/BtnUserData:Button=个人资料", "Grid/BtnMyAlbum:Button=我的相册", "Grid/BtnMySpace:Button=我的空间",
                "Grid/BtnMyTask:Button=我的任务", "Grid/BtnMyMessage:Button=我的消息", "Grid/BtnService:Button=服务中心",
                "Grid/BtnAboutUs:Button=关于我们", "Grid/BtnInviteFriends:Button=邀请好友", "Grid/BtnSystemSet:Button=系统设置",
                "BtnIntegralExchange:Button=积分兑换", "BtnRecharge:Button=充值", "BtnBack:Button=返回"));
            screens.Add(Screen<MainGroup>(root, UIViewType.MainGroup, false,
                "BtnUserCenter:Button=会员中心", "BtnHelp:Button=帮助", "BtnScan:Button=扫一扫", "BtnStart:Button=开始涂色",
                "BtnStart (1):Button=趣味涂色", "BtnAnimation:Button=动画", "BtnLookSample:Button=看样例", "BtnHowToPaly:Button=玩法"));
            screens.Add(Web(Screen<UserDataGroup>(root, UIViewType.UserDataGroup, false, "BtnBack:Button=返回")));
            screens.Add(Web(Screen<MySpaceGroup>(root, UIViewType.MySpaceGroup, false, "BtnBack:Button=返回")));
            // The parents 1 to 5 are bare nodes. Under 3, BtnComplete is bare too and only its
            // Label child gets a text-less UILabel, with no button.
            screens.Add(Screen<MyTaskGroup>(root, UIViewType.TaskGroup, false,
                "BtnBack:Button=返回", "BtnRule:Button=任务规则", "LblName:Label", "LblVIPType:Label", "LblIintegral:Label",
                "1/BtnComplete:Button=完善资料", "2/BtnComplete:Button=签到", "3/BtnComplete/Label:Label",
                "4/BtnComplete:Button=去分享", "5/BtnComplete:Button=去上传"));
            screens.Add(Screen<TaskRuleGroup>(root, UIViewType.TaskRuleGroup, false,
                "BtnBack:Button=返回", "Content:Label=每日签到、完善资料、分享和上传作品都可获得积分。"));
            screens.Add(Screen<ServiceCentreGroup>(root, UIViewType.ServiceCentreGroup, false,
                "BtnBack:Button=返回", "Instructions:Button=使用说明"));
            screens.Add(Screen<InviteFriendsGroup>(root, UIViewType.InviteFriendsGroup, false,
                "BtnBack:Button=返回", "1:Button=微信好友", "2:Button=朋友圈", "3:Button=QQ", "4:Button=QQ空间", "5:Button=微博", "6:Button=邮件"));
            screens.Add(Screen<SystemSetGroup>(root, UIViewType.SystemSetGroup, false,
                "BtnBack:Button=返回", "1:Button=意见反馈", "2:Button=版本", "2/LblNumber:Label",
                "Cache:Button=清除缓存", "Cache/LblNumber:Label", "BtnQuitLogin:Button=退出登录"));
            screens.Add(Screen<FeedbackGroup>(root, UIViewType.FeedbackGroup, false,
                "BtnBack:Button=返回", "InputFeedback:Input", "BtnSend:Button=发送"));
            screens.Add(Web(Screen<IntegralExchangeGroup>(root, UIViewType.IntegralExchangeGroup, false, "BtnBack:Button=返回")));
            screens.Add(Web(Screen<RechargeGroup>(root, UIViewType.RechargeGroup, false, "BtnBack:Button=返回")));
            // Moving ErrorGroup last puts the notices under it after every screen in the root's
            // child order.
            root.Find("ErrorGroup").SetAsLastSibling();
        }

        /// <summary>
        /// A static field initializer runs before any static member is read, so PagerSpecs is
        /// filled before BuildLogin reads it even though it is declared later.
        /// </summary>
        static readonly string[] PagerSpecs =
        {
            "ButtonGroup/BtnBack:Button=返回", "ButtonGroup/BtnLeft:Button,Sprite", "ButtonGroup/BtnRight:Button,Sprite",
            "HelpScroll/Grid:Grid,Center",
        };

        /// <summary>The three pages of a help screen, each a child of its grid.</summary>
        static T Pages<T>(T screen, string title) where T : UIViewBase
        {
            // The grid exists only because the PagerSpecs passed to Screen end with
            // HelpScroll/Grid:Grid,Center. Without that spec, Find returns null here.
            Transform grid = screen.transform.Find("HelpScroll/Grid");
            grid.GetComponent<UIGrid>().cellWidth = 405;
            // Reposition runs after all three pages are added, so Page1 to Page3 are laid out 405
            // units apart, at 0, 405 and 810.
            for (int i = 1; i <= 3; i++) Widgets(grid, "Page" + i + ":Label=" + title + " " + i + "/3");
            grid.GetComponent<UIGrid>().Reposition();
            return screen;
        }

        /// <summary>A screen that shows a web page: its Inspector web view.</summary>
        static T Web<T>(T screen) where T : UIViewBase
        {
            UniWebView view = screen.gameObject.AddComponent<UniWebView>();
            // The screen type must declare a public field named webView. Otherwise GetField
            // returns null and SetValue throws.
            typeof(T).GetField("webView").SetValue(screen, view);
            return screen;
        }

        static void BuildLoading()
        {
            // The Loading scene gets neither Services nor a UI camera. The LoadingManager object
            // is its only root and holds the slider and the label.
            GameObject root = Node(null, "LoadingManager");
            root.AddComponent<LoadingManager>();
            Widgets(root.transform, "Loading:Slider", "Label:Label=加载中…");
        }

        static void RegisterNotices()
        {
            // "Sprite/LblError" makes a plain child named Sprite, not a UISprite; only the part
            // after ':' picks components.
            Engine.RegisterPrefab("UI/UIError", () => Slide(Prefab("UIError", "Sprite/LblError:Label")));
            Engine.RegisterPrefab("UI/UIErrorIcon", () => Slide(Prefab("UIErrorIcon", "Sprite/LblError:Label", "Icon:Sprite")));
            Engine.RegisterPrefab("UI/UITip", () => Slide(Prefab("UITip", TipSpecs)));
            Engine.RegisterPrefab("UI/UITipIcon", () =>
            {
                GameObject tip = Slide(Prefab("UITipIcon", TipSpecs));
                Widgets(tip.transform, "TipIcon:Sprite");
                return tip;
            });
            Engine.RegisterPrefab("UI/UIUpLoading", () => Prefab("UIUpLoading", "Label:Label=上传中", "LblIndex:Label", "Slider:Slider"));
            Engine.RegisterPrefab("UI/UIDownLoading", () => Prefab("UIDownLoading", "Label:Label=下载中", "Slider:Slider"));
            // The method group serves as the factory. OtherScenes registers the same method under
            // Loading, so both keys build the same tree.
            Engine.RegisterPrefab("UI/Loading", Loading);
            Engine.RegisterPrefab("UI/RewardTip", () => Prefab("RewardTip",
                "Label:Label=注册成功，金币已送到您的账户", "BtnLook:Button=查看", "BtnClose:Button=关闭"));
        }

        /// <summary>The loading notice, which the scripts load as UI/Loading and as Loading.</summary>
        public static GameObject Loading() { return Prefab("Loading", "Label:Label=加载中…"); }

        static readonly string[] TipSpecs = { "LblTitle:Label", "LblError:Label", "BtnOk:Button=确定", "BtnCancel:Button=取消" };

        /// <summary>The notices slide up a little as they appear.</summary>
        static GameObject Slide(GameObject prefab)
        {
            TweenPosition tween = prefab.AddComponent<TweenPosition>();
            // The notice rises 40 units into its rest position over 0.3 s, about 133 units a
            // second.
            tween.from = new Vector3(0, -40, 0);
            tween.to = Vector3.zero;
            tween.duration = 0.3f;
            return prefab;
        }
    }
}
