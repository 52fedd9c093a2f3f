/*
 * Sets up the persistent game root. Awake keeps the first instance alive across scenes and
 * destroys later copies. It then adds the window manager, network and audio components, creates a
 * persistent UI root sized to the design height and runs each Notify Init. Start loads the first
 * scene. The class also loads Resources assets synchronously and drives the periodic heartbeat
 * request.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //游戏入口：第一个场景里常驻的对象，搭建界面根节点、窗口管理、网络、声音，注册各模块消息，然后进入登录场景
    public class Global : MonoBehaviour
    {
        public static Global It;

        public static int GameId = 1;
        public static int ChannelId = 1;
        //资源版本（小包）与程序版本（大包）
        public static int Version = 1;
        public static string AppVersion = "1.0.0";

        public static float heartBeatInterval = 30f;
        public static string firstScene = "login";

        public WindowManager WindowMgr;
        public Transform UIParentTransform;

        void Awake()
        {
            // A duplicate destroys itself and returns before any setup, so components and
            // listeners are registered only once.
            if (It != null && It != this)
            {
                Destroy(gameObject);
                return;
            }
            It = this;
            DontDestroyOnLoad(gameObject);

            WindowMgr = gameObject.AddComponent<WindowManager>();
            gameObject.AddComponent<NetWork>();
            gameObject.AddComponent<AudioManager>();

            var uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>().manualHeight = (int)Statics.resolution.y;
            uiRoot.AddComponent<UIPanel>();
            DontDestroyOnLoad(uiRoot);
            UIParentTransform = uiRoot.transform;

            InitNotifies();
        }

        void Start()
        {
            // Only the kept instance changes the scene.
            if (It == this)
            {
                SceneManagerController.GetInstance().ChangeScene(firstScene);
            }
        }

        //各模块的XNotify.Init()：注册服务器回包与界面消息的监听
        static void InitNotifies()
        {
            // Picks every type in this assembly that is in namespace Game and whose name ends in
            // Notify, in name order, and calls its public static parameterless Init. Types without
            // such an Init are skipped, and an exception inside an Init is logged without stopping
            // the rest.
            var notifies = typeof(Global).Assembly.GetTypes()
                .Where(t => t.Namespace == "Game" && t.Name.EndsWith("Notify"))
                .OrderBy(t => t.Name);
            foreach (var type in notifies)
            {
                var init = type.GetMethod("Init", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (init == null)
                {
                    continue;
                }
                try
                {
                    init.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        public UnityEngine.Object LoadPrefabs(string res)
        {
            return Resources.Load(res);
        }

        //资源即时可用：窗口在调用返回前已创建，随后的查找（ctrl、WindowMgr）能看到它
        public void LoadPrefabs(string res, Action<UnityEngine.Object> onLoaded)
        {
            // Resources.Load returns null for an unknown path, so onLoaded then receives null.
            var asset = Resources.Load(res);
            if (onLoaded != null)
            {
                onLoaded(asset);
            }
        }

        //网络请求超过delay秒未返回时显示等待界面，NetWork以名字启动和停止
        IEnumerator ShowWating(float delay)
        {
            yield return new WaitForSeconds(delay);
            WaitingCtrl.Show(NetWork.timeOut, "watting");
        }

        public void StartHeartBeat()
        {
            // Cancelling first stops a second call from starting a second repeating heartbeat. The
            // first post comes one interval after the call, 30 seconds by default.
            CancelInvoke("HeartBeat");
            InvokeRepeating("HeartBeat", heartBeatInterval, heartBeatInterval);
        }

        public void StopHeartBeat()
        {
            CancelInvoke("HeartBeat");
        }

        void HeartBeat()
        {
            NetWork.Post(Modules.HeartBeatModule, new JArray());
        }
    }
}
