/*
 * A single lazily created instance rebuilds each named scene from code. ChangeScene destroys the
 * roots recorded for the previous scene, runs the builders for the new name, and only then
 * activates the new roots. Root registers each top-level object, inactive, in sceneRoots, the one
 * state every builder shares, and Child nests objects under it. The login builder also alters the
 * loaded login view prefab once, so every later copy carries the wired components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    //场景切换：场景文件没有写出，按场景名在代码中搭建该场景里的物体（脚本按名字查找的）和挂在上面的脚本，
    //像加载场景一样先接好各公开字段再激活（Awake/OnEnable，下一帧前Start）；切换时销毁上一个场景的物体
    public class SceneManagerController
    {
        private static SceneManagerController instance;
        /// <summary>
        /// Every top-level object built for the current scene; emptied and refilled by each
        /// ChangeScene call.
        /// </summary>
        private readonly List<GameObject> sceneRoots = new List<GameObject>();

        public string CurrentScene { get; private set; }

        public static SceneManagerController GetInstance()
        {
            return instance ?? (instance = new SceneManagerController());
        }

        public void ChangeScene(string sceneName)
        {
            // Roots already destroyed by other code compare equal to null through Unity's
            // overloaded operator and are skipped; Destroy only takes effect at frame end, so the
            // old objects still exist while the new ones are built below.
            foreach (var root in sceneRoots)
            {
                if (root != null)
                {
                    UnityEngine.Object.Destroy(root);
                }
            }
            sceneRoots.Clear();

            // Adventure calls two builders, so AdventureWorld and AreaWorld are both roots of one
            // scene and are activated together.
            switch (sceneName)
            {
                case "login":
                    BuildLogin();
                    break;
                case "Adventure":
                    BuildAdventure();
                    BuildArea();
                    break;
                case "MiningMesh":
                    BuildMiningMesh();
                    break;
                // An unknown name returns after the old roots were already queued for destruction,
                // activating nothing and leaving CurrentScene at its old value.
                default:
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
                    return;
            }
            CurrentScene = sceneName;
            // Activation waits until every builder for the name has finished, so Awake and
            // OnEnable on any root also see the objects of the other roots.
            foreach (var root in sceneRoots)
            {
                root.SetActive(true);
            }
        }

        //场景根物体先不激活，接好字段后统一激活
        GameObject Root(string name)
        {
            // Children added under this inactive root stay dormant even when their own activeSelf
            // is true, because their activeInHierarchy is false until the root is switched on.
            var go = new GameObject(name);
            go.SetActive(false);
            sceneRoots.Add(go);
            return go;
        }

        static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the new object's local transform as given, so callers
            // can set localPosition relative to the parent afterwards.
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        #region login
        void BuildLogin()
        {
            Root("LoadingUIRoot").AddComponent<UIPanel>();

            var scenery = Root("LoginScenery");
            var sceneCtrl = scenery.AddComponent<LoginSceneCtrl>();
            var camera = Child(scenery, "Camera").AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size is half the visible height in world units, so half the pixel
            // height gives one unit per pixel; a resolution.y of 960 gives 480.
            camera.orthographicSize = Statics.resolution.y / 2f;
            sceneCtrl.sceneCamera = camera;
            sceneCtrl.RolesContainer = Child(scenery, "Roles");
            sceneCtrl.shadow = Child(scenery, "shadow");
            sceneCtrl.shadow.AddComponent<SpriteRenderer>();
            //远景云带：两块首尾相接的图片，Scroller循环滚动
            var strip = Child(scenery, "Clouds");
            for (int i = 0; i < 2; i++)
            {
                var tile = Child(strip, "cloud" + i);
                // Both tiles are scaled 640 in x and y and load the same sprite; Resources.Load
                // returns null for a missing asset, leaving the renderer without a sprite.
                tile.transform.localScale = new Vector3(640f, 640f, 1f);
                tile.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/login/cloud");
            }
            var scroller = strip.AddComponent<Scroller>();
            scroller.step = new Vector3(1f, 0f, 0f);
            scroller.offsetY = 300f;

            WireLoginView();
        }

        //登录界面预制体 Views/LoginView/LoginView：挂上LoginViewCtrl和各容器，接好它们的公开字段（Instantiate时随之复制）
        static void WireLoginView()
        {
            var view = Resources.Load("Views/LoginView/LoginView") as GameObject;
            // A prefab that already carries LoginViewCtrl was wired by an earlier login build in
            // this run, so returning here keeps every component from being added twice when the
            // login scene is rebuilt; a missing prefab skips wiring altogether.
            if (view == null || view.GetComponents<LoginViewCtrl>().Length > 0)
            {
                return;
            }
            // part finds a descendant by slash-separated path from the prefab root and sets its
            // activeSelf; a wrong path makes Find return null and the .gameObject access throw.
            Func<string, bool, GameObject> part = (path, active) =>
            {
                var go = view.transform.Find(path).gameObject;
                // Copies take over activeSelf from the asset, so the flag given here is the state
                // each part has when a copy of the view is created.
                go.SetActive(active);
                return go;
            };
            view.AddComponent<UIPanel>();
            var ctrl = view.AddComponent<LoginViewCtrl>();
            ctrl.mask = part("Mask", false).AddComponent<UIWidget>();
            ctrl.versionLabel = part("VersionLabel", true).AddComponent<UILabel>();
            ctrl.AppVersionLabel = part("AppVersionLabel", true).AddComponent<UILabel>();
            ctrl.usernmameLabel = part("UsernameLabel", false).AddComponent<UILabel>();
            ctrl.logoutButton = part("LogoutButton", false).AddComponent<UIButton>();
            //闪烁的星星
            for (int i = 0; i < 3; i++)
            {
                part("Stars/Star" + i, true).AddComponent<Star>();
            }

            // Each container starts inactive while its inner parts are active, so switching the
            // container on shows them at once.
            var buttons = part("ButtonsContainer", false).AddComponent<ButtonsContainer>();
            buttons.RegisterOrLoginButton = part("ButtonsContainer/RegisterOrLoginButton", true).AddComponent<UIButton>();
            buttons.QQButton = part("ButtonsContainer/QQButton", false).AddComponent<UIButton>();
            buttons.WeiXinButton = part("ButtonsContainer/WeiXinButton", false).AddComponent<UIButton>();
            buttons.GuideButton = part("ButtonsContainer/GuideButton", false).AddComponent<UIButton>();
            buttons.ctrl = ctrl;
            ctrl.buttonsContainer = buttons;

            var server = part("ServerContainer", false).AddComponent<ServerContainer>();
            server.gameObject.AddComponent<UIWidget>();
            server.ServerLabel = part("ServerContainer/ServerLabel", true).AddComponent<UILabel>();
            server.TypeSprite = part("ServerContainer/TypeSprite", true).AddComponent<UISprite>();
            server.ChooseButton = part("ServerContainer/ChooseButton", true).AddComponent<UIButton>();
            server.PlayButton = part("ServerContainer/PlayButton", true).AddComponent<UIButton>();
            server.ctrl = ctrl;
            ctrl.serverContainer = server;

            var list = part("ServerListContainer", false).AddComponent<ServerListContainer>();
            list.gameObject.AddComponent<UIWidget>();
            list.background = part("ServerListContainer/Background", true).AddComponent<UISprite>();
            list.LatelyWidget = part("ServerListContainer/LatelyWidget", true).AddComponent<UIWidget>();
            list.LatelyGrid = part("ServerListContainer/LatelyWidget/LatelyGrid", true).AddComponent<UIGrid>();
            list.scrollView = part("ServerListContainer/ScrollView", true).AddComponent<UIScrollView>();
            // NGUI's UIScrollView works through a UIPanel on its own object, so one is added
            // beside it; the board's scroll view below does the same.
            list.scrollView.gameObject.AddComponent<UIPanel>();
            list.grid = part("ServerListContainer/ScrollView/Grid", true).AddComponent<UIGrid>();
            //服务器条目模板：放在不显示的节点下，复制出的条目是激活的
            part("ServerListContainer/Template", false);
            list.serverItem = part("ServerListContainer/Template/ServerItem", true).AddComponent<UIWidget>();
            var item = list.serverItem.gameObject.AddComponent<ServerItem>();
            item.serverLabel = part("ServerListContainer/Template/ServerItem/ServerLabel", true).AddComponent<UILabel>();
            item.typeLabel = part("ServerListContainer/Template/ServerItem/TypeLabel", true).AddComponent<UILabel>();
            item.chooseSprite = part("ServerListContainer/Template/ServerItem/ChooseSprite", true).AddComponent<UISprite>();
            list.ctrl = ctrl;
            ctrl.ServerListContainer = list;

            var board = part("BoardContainer", false).AddComponent<BoardContainer>();
            board.scrollView = part("BoardContainer/ScrollView", true).AddComponent<UIScrollView>();
            board.scrollView.gameObject.AddComponent<UIPanel>();
            board.label = part("BoardContainer/ScrollView/BoardLabel", true).AddComponent<UILabel>();
            board.button = part("BoardContainer/BoardButton", true).AddComponent<UIButton>();
            board.ctrl = ctrl;
            ctrl.boardContainer = board;

            var loginAndRegister = part("LoginAndRegister", false).AddComponent<LoginAndRegisterCtrl>();
            loginAndRegister.Tab1Toggle = part("LoginAndRegister/Tab1", true).AddComponent<UIToggle>();
            loginAndRegister.Tab2Toggle = part("LoginAndRegister/Tab2", true).AddComponent<UIToggle>();
            // Sharing group 1 makes the two toggles exclusive, so switching one tab on turns the
            // other off.
            loginAndRegister.Tab1Toggle.group = loginAndRegister.Tab2Toggle.group = 1;
            ctrl.LoginAndRegisterCtrl = loginAndRegister;

            var login = part("LoginAndRegister/LoginContainer", true).AddComponent<LoginContainer>();
            login.userNamrInput = part("LoginAndRegister/LoginContainer/LoginUserInput", true).AddComponent<UIInput>();
            login.passwordInput = part("LoginAndRegister/LoginContainer/LoginPasswordInput", true).AddComponent<UIInput>();
            login.loginButton = part("LoginAndRegister/LoginContainer/LoginButton", true).AddComponent<UIButton>();

            var register = part("LoginAndRegister/RegisterContainer", true).AddComponent<RegisterContainer>();
            register.userNamrInput = part("LoginAndRegister/RegisterContainer/RegisterUserInput", true).AddComponent<UIInput>();
            register.passwordInput = part("LoginAndRegister/RegisterContainer/RegisterPasswordInput", true).AddComponent<UIInput>();
            register.passwordAgainInput = part("LoginAndRegister/RegisterContainer/RegisterPasswordAgainInput", true).AddComponent<UIInput>();
            register.ArgeeLabel = part("LoginAndRegister/RegisterContainer/AgreeLabel", true).AddComponent<UILabel>();
            register.checkBox = part("LoginAndRegister/RegisterContainer/AgreeCheckBox", true).AddComponent<UIToggle>();
            register.registerButton = part("LoginAndRegister/RegisterContainer/RegisterButton", true).AddComponent<UIButton>();
            //页签切换登录和注册容器
            loginAndRegister.Tab1Toggle.gameObject.AddComponent<UIToggledObjects>().activate.Add(login.gameObject);
            // NGUI's UIToggledObjects activates each object in its activate list while its toggle
            // is on and deactivates it while off.
            loginAndRegister.Tab2Toggle.gameObject.AddComponent<UIToggledObjects>().activate.Add(register.gameObject);
        }
        #endregion

        #region Adventure
        //冒险场景：AdventureSceneController按名字查找的物体（敌人行走和飞行路线的路点），主摄像机上挂AdventureMain（接好角色层）
        void BuildAdventure()
        {
            var world = Root("AdventureWorld");
            foreach (var name in new[] { "SphereEarth", "SkyEarth", "daorendonghua", "Enemys" })
            {
                Child(world, name);
            }
            var paths = new[] { "EnemyPath1", "EnemyFlyPath1", "EnemyFlyPath2", "EnemyFlyPath3", "EnemyFlyPath4" };
            for (int p = 0; p < paths.Length; p++)
            {
                var path = Child(world, paths[p]);
                for (int i = 0; i < 3; i++)
                {
                    // EnemyPath1 runs leftwards at constant height: x 5.4, 2.9, 0.4 with y and z
                    // at -4.1. The fly paths rise with their index p: point i is at x 0.5 * i, y
                    // -4.1 + 1.5 * i * p, z -4.1 + i, so EnemyFlyPath2 goes (0, -4.1, -4.1), (0.5,
                    // -1.1, -3.1), (1, 1.9, -2.1).
                    Child(path, "p" + i).transform.localPosition = p == 0 ? new Vector3(5.4f - 2.5f * i, -4.1f, -4.1f) : new Vector3(0.5f * i, -4.1f + 1.5f * i * p, -4.1f + i);
                }
            }
            foreach (var name in new[] { "frontLeft", "frontRight", "centerLeft", "centerRight", "backgroundLeft", "backgroundRight" })
            {
                Child(world, name).AddComponent<SpriteRenderer>();
            }
            // Passing false keeps AdventureRoles inactive even after the root is activated, so its
            // roles and balloons stay hidden until something switches it on.
            var adventureRoles = Child(world, "AdventureRoles", false);
            var roles = Child(adventureRoles, "Roles");
            for (int i = 1; i <= 5; i++)
            {
                var box = Child(roles, "roleBox" + i);
                box.transform.localPosition = new Vector3(-0.8f * i, 0f, 0f);
                Child(box, "role").AddComponent<Animator>();
                // Each balloons object is a sibling of Roles directly under AdventureRoles, not a
                // child of its role box.
                Child(adventureRoles, "balloons" + i).AddComponent<Animator>();
            }
            var camera = Child(world, "AdventureCamera").AddComponent<Camera>();
            // The field is set before activation, so AdventureMain already has it in Awake.
            camera.gameObject.AddComponent<AdventureMain>().adventureRoles = adventureRoles;
        }
        #endregion

        #region Area
        //世界地图（与冒险同一场景）：AreaSceneController和AreaNotify按名字查找的物体。每个区域的岛屿island_区域_序号带点击体island_click_…；
        //每个区域的迷雾牌cloudRange_区域：第0个子物体是金币牌（图标、金币TextMesh），第1个是说明牌（标题、说明TextMesh），点击体cloudRange_click_区域
        void BuildArea()
        {
            var world = Root("AreaWorld");
            var cameras = Child(world, "Cameras");
            // The camera holder sits at z -10, so the area camera, looking along +z by default,
            // has everything at z 0 in front of it.
            cameras.transform.localPosition = new Vector3(0f, 0f, -10f);
            var areaCamera = Child(cameras, "AreaCamera").AddComponent<Camera>();
            areaCamera.orthographic = true;
            areaCamera.orthographicSize = Statics.resolution.y / 2f;
            var area = Child(world, "area1");
            Child(area, "yuns");
            var lands = Child(area, "lands");
            var ranges = Child(area, "cloudRanges");
            for (int a = 1; a <= 3; a++)
            {
                for (int i = 1; i <= (a == 1 ? 4 : 2); i++)
                {
                    var island = Child(lands, "island_" + a + "_" + i);
                    // Area 1 gets four islands and areas 2 and 3 two each; island_a_i sits at x
                    // -300 + 120i and y 300 - 250a, so island_1_1 is at (-180, 50) and island_3_2
                    // at (-60, -450).
                    island.transform.localPosition = new Vector3(-300f + 120f * i, 300f - 250f * a, 0f);
                    Child(island, "island_click_" + a + "_" + i).AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                }
                var range = Child(ranges, "cloudRange_" + a);
                // Each cloud range lies on its area's row at x 0, for example cloudRange_2 at y
                // -200.
                range.transform.localPosition = new Vector3(0f, 300f - 250f * a, 0f);
                // The sibling indexes come from creation order: gold becomes child 0, info child 1
                // and the click object child 2, so reordering these lines changes what index
                // lookups find.
                var gold = Child(range, "gold");
                Child(gold, "icon").AddComponent<SpriteRenderer>();
                Child(gold, "goldText").AddComponent<TextMesh>();
                var info = Child(range, "info");
                Child(info, "title").AddComponent<TextMesh>();
                Child(info, "desc").AddComponent<TextMesh>();
                Child(range, "cloudRange_click_" + a).AddComponent<BoxCollider>().size = new Vector3(200f, 100f, 1f);
            }
        }
        #endregion

        #region MiningMesh
        //挖矿场景：MiningMeshSceneController按名字查找的物体。矿区World（地砖、地面、主摄像机挂MiningMeshMain，Start时打开挖矿界面）
        //和总览地图Map（地图地砖、地图摄像机挂MiningMeshMapMain）；MiningRange/MiningMapRange的碰撞盒是摄像机的移动范围（不受射线检测）
        void BuildMiningMesh()
        {
            var world = Root("MiningMeshWorld");
            var tiles = Child(world, "World");
            var map = Child(world, "Map");
            foreach (var name in new[] { "mining_top_bg", "landlines", "WorldTiles" })
            {
                Child(tiles, name);
            }
            Child(map, "MapTiles");
            // The range box is found again by name under the same parent, so the range name passed
            // to MiningCamera and the Find path must match, or GetComponent is called on null.
            MiningCamera(tiles, "MiningRange", "MiningMainCamera").AddComponent<MiningMeshMain>().moveArea = tiles.transform.Find("MiningRange").GetComponent<BoxCollider>();
            MiningCamera(map, "MiningMapRange", "MiningMapCamera").AddComponent<MiningMeshMapMain>().moveArea = map.transform.Find("MiningMapRange").GetComponent<BoxCollider>();
        }

        //每张图一个碰撞盒范围（Ignore Raycast层）和一台正交摄像机（每单位100像素）
        static GameObject MiningCamera(GameObject parent, string range, string name)
        {
            var box = Child(parent, range);
            box.layer = 2;
            box.AddComponent<BoxCollider>();
            var camera = Child(parent, name).AddComponent<Camera>();
            camera.orthographic = true;
            // Dividing by 200 rather than 2 shrinks the view a hundredfold; a resolution.y of 960
            // gives 4.8, so the camera shows 9.6 units of height.
            camera.orthographicSize = Statics.resolution.y / 200f;
            // At z -5 the camera sits in front of content at local z 0 along its default +z view.
            camera.transform.localPosition = new Vector3(0f, 0f, -5f);
            return camera.gameObject;
        }
        #endregion
    }
}
