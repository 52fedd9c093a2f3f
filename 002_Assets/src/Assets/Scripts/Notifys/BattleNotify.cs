/*
 * Opens the battle replay window when OpenBattleWindow is broadcast, passing the battle data and
 * the completion callback straight to BattleCtrl.Show.
 */
using System;
using Game.Battle;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class BattleNotify
    {
        public BattleNotify()
        {

        }
        public static void Init()
        {
            // 打开战斗回放窗口
            Messenger.AddListener<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, (data, callback) =>
            {
                BattleCtrl.Show(data, callback);
            });
        }
    }
}
