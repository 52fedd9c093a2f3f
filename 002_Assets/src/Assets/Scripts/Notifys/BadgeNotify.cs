/*
 * Links the badge panel to the server. Opening the panel requests its data and the echo shows it,
 * and each reward claim posts the chosen id. A weapon-claim echo posts to HeartBeatModule and then
 * reopens each related panel that is currently open, so each one refreshes through its own request
 * and echo.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class BadgeNotify
    {
        public static void Init()
        {
            // 打开徽章面板
            Messenger.AddListener(NotifyTypes.CallBadgePanelData, () =>
            {
                NetWork.Post(Modules.CallBadgePanelData, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.CallBadgePanelDataEcho, jn =>
            {
                BadgePanelCtrl.Show((JArray)jn["data"]);
            });
            // 领取徽章奖励：灵魂或武器
            Messenger.AddListener<int>(NotifyTypes.ReceiveGhost, id =>
            {
                NetWork.Post(Modules.ReceiveGhost, new JArray(id), 1f, null, false);
            });
            Messenger.AddListener<int>(NotifyTypes.ReceiveWeapon, id =>
            {
                NetWork.Post(Modules.ReceiveWeapon, new JArray(id), 1f, null, false);
            });
            // 领取后刷新打开着的徽章、主角武器、英雄武器面板
            Messenger.AddListener<JObject>(NotifyTypes.ReceiveWeaponEcho, jn =>
            {
                NetWork.Post(Modules.HeartBeatModule, new JArray());
                // The three checks are independent, so any combination of open panels is reloaded.
                // Panels that are closed stay closed.
                if (BadgePanelCtrl.ctrl != null)
                {
                    Messenger.Broadcast(NotifyTypes.CallBadgePanelData);
                }
                if (HostWeaponPanelCtrl.ctrl != null)
                {
                    // The hero id is read from the open panel, so the panel reloads for the same
                    // hero.
                    Messenger.Broadcast<int>(NotifyTypes.CallHostWeaponPanel, HostWeaponPanelCtrl.GetHeroId());
                }
                if (HeroWeaponPanelCtrl.ctrl != null)
                {
                    Messenger.Broadcast<int>(NotifyTypes.CallHeroWeaponPanel, HeroWeaponPanelCtrl.GetHeroId());
                }
            });
        }
    }
}
