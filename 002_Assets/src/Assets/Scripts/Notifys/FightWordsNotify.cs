/*
 * Registers message-bus listeners for the fight words window. Opening the window posts an info
 * request with an empty argument array. The info echo either builds the window from the returned
 * data or, if one is already open, posts a heartbeat request and then updates and redraws that
 * window. The change echo goes only to a window that is already open. The static
 * FightWordsCtrl.ctrl reference is the shared state that picks each branch.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class FightWordsNotify
    {
        public FightWordsNotify()
        {

        }
        public static void Init()
        {
            // 打开战斗宣言窗口
            Messenger.AddListener(NotifyTypes.OpenFightWordsWindow, () =>
            {
                NetWork.Post(Modules.FightWordsInfo, new JArray(), 1f, null, false);
            });

            // 战斗宣言信息返回
            Messenger.AddListener<JObject>(NotifyTypes.FightWordsInfoEcho, js =>
            {
                FightWordsCtrl ctrl = FightWordsCtrl.ctrl;
                JArray info = (JArray)js["data"];
                // A null ctrl means no window exists, so the data builds a new one; otherwise the
                // same array updates the existing instance before it is redrawn.
                if (ctrl == null)
                {
                    FightWordsCtrl.Show(info);
                }
                else
                {
                    NetWork.Post(Modules.HeartBeatModule, new JArray(), 1f, null, false);
                    ctrl.UpdateData(info);
                    ctrl.RefreshView();
                }
            });

            // 更换战斗宣言
            Messenger.AddListener<JObject>(NotifyTypes.ChangeFightWordsEcho, js =>
            {
                FightWordsCtrl ctrl = FightWordsCtrl.ctrl;
                JArray jArr = (JArray)js["data"];
                if (ctrl != null)
                {
                    ctrl.ChangeFightWordsEcho(jArr);
                }
                
            });
        }
    }
}
