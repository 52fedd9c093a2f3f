/*
 * Sets up the adventure scene. Awake publishes the roles object and closes the other windows.
 * Start opens the player status window, waits until its controller exists, then requests adventure
 * data for the player's current world, area and point, after which Update drives the scene
 * controller each frame.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //冒险场景主摄像机上的脚本：场景加载后打开玩家状态栏并请求当前副本数据，每帧驱动冒险场景（如MiningMeshMain驱动挖矿场景）
    public class AdventureMain : MonoBehaviour
    {
        public GameObject adventureRoles;

        void Awake()
        {
            AdventureModel.AdventureRoles = adventureRoles;
            //如MiningMeshMain：进入场景时关闭上一个场景的界面（挖矿界面等），只留玩家状态栏
            Global.It.WindowMgr.CloseAllWindowExcept("PlayerStateCtrl");
        }

        //当前世界、区域、格子来自玩家状态数据：状态栏打开后再请求
        IEnumerator Start()
        {
            Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
            while (PlayerStateCtrl.ctrl == null)
            {
                yield return null;
            }
            Messenger.Broadcast<JArray>(NotifyTypes.CallAdventureData, new JArray
            {
                PlayerModel.instance.WorldId,
                PlayerModel.instance.AreaId,
                PlayerModel.instance.PointId
            });
        }

        void Update()
        {
            // Nothing runs until both the scene controller and the world have been set.
            if (AdventureModel.SceneCtrl == null || AdventureModel.World == null)
            {
                return;
            }
            AdventureModel.SceneCtrl.Action();
        }
    }
}
