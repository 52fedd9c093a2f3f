/*
 * Routes weapon upgrade and weapon panel traffic between Messenger and the server. Open
 * notifications post request arrays, and panel echoes show their panels. Upgrade echoes post to
 * HeartBeatModule and reopen the relevant panel by rebroadcasting its open notification with the
 * panel's current hero id. Diamond forging is a two-step exchange: the cost request and its echo
 * share a captured copy of the parameters, and confirming the dialog replays them as an ordinary
 * hero weapon upgrade.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class WeaponNotify
    {
        public static void Init()
        {
            // 打开武器升级的英雄列表
            Messenger.AddListener(NotifyTypes.OpenWeaponMembers, () =>
            {
                NetWork.Post(Modules.WeaponMembersInfo, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.WeaponMembersEcho, jn =>
            {
                WeaponMembersCtrl.Show((JArray)jn["data"][0]);
            });
            // 武器升级后刷新列表里选中的英雄
            Messenger.AddListener(NotifyTypes.RefreshSelectedMember, () =>
            {
                // The refresh goes to both the weapon member list and FireCtrl, each only if it is
                // open.
                if (WeaponMembersCtrl.ctrl != null)
                {
                    WeaponMembersCtrl.ctrl.RefreshSelectedMember();
                }
                if (FireCtrl.ctrl != null)
                {
                    FireCtrl.ctrl.RefreshSelectedMember();
                }
            });
            // 主角武器面板：武器列表、主角武器信息、武器徽章
            Messenger.AddListener<int>(NotifyTypes.CallHostWeaponPanel, heroId =>
            {
                // Each part of the request gets its own sub-array, so heroId 7 is sent as
                // [[],[7],[7]].
                NetWork.Post(Modules.CallHostWeaponPanelData, new JArray { new JArray(), new JArray(heroId), new JArray(heroId) }, 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.CallHostWeaponPanelEcho, jn =>
            {
                HostWeaponPanelCtrl.Show((JArray)jn["data"]);
            });
            // 英雄武器面板：武器信息、武器徽章
            Messenger.AddListener<int>(NotifyTypes.CallHeroWeaponPanel, heroId =>
            {
                NetWork.Post(Modules.CallHeroWeaponPanelData, new JArray { new JArray(heroId), new JArray(heroId) }, 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.CallHeroWeaponPanelEcho, jn =>
            {
                HeroWeaponPanelCtrl.Show((JArray)jn["data"]);
            });
            // 主角锻造确认：[英雄id, 所需资源, 目标等级]
            Messenger.AddListener<JArray>(NotifyTypes.ShowHostWeaponUpgradeConfirm, data =>
            {
                HostWeaponUpgradeConfirmCtrl.Show(data);
            });
            Messenger.AddListener<int>(NotifyTypes.UpgradeHostWeapon, heroId =>
            {
                NetWork.Post(Modules.UpgradeHostWeapon, new JArray(heroId), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.UpgradeHostWeaponEcho, jn =>
            {
                // The confirm dialog is closed first, then the host weapon panel is reloaded for
                // the hero it was showing.
                HostWeaponUpgradeConfirmCtrl.Hide();
                NetWork.Post(Modules.HeartBeatModule, new JArray());
                Messenger.Broadcast<int>(NotifyTypes.CallHostWeaponPanel, HostWeaponPanelCtrl.GetHeroId());
            });
            // 切换主角武器
            Messenger.AddListener<int>(NotifyTypes.SwitchHostWeapon, weaponId =>
            {
                NetWork.Post(Modules.SwitchHostWeapon, new JArray(weaponId), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.SwitchHostWeaponEcho, jn =>
            {
                HostWeaponPanelCtrl.SetWeaponEquiped();
            });
            // 英雄锻造：[英雄id, 是否钻石锻造, 是否使用幸运值]
            Messenger.AddListener<JArray>(NotifyTypes.UpgradeHeroWeapon, param =>
            {
                NetWork.Post(Modules.UpgradeHeroWeapon, param, 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.UpgradeHeroWeaponEcho, jn =>
            {
                NetWork.Post(Modules.HeartBeatModule, new JArray());
                Messenger.Broadcast<int>(NotifyTypes.CallHeroWeaponPanel, HeroWeaponPanelCtrl.GetHeroId());
            });
            // 钻石锻造先问所需钻石，确认后以同样的参数锻造（发送会在参数前插入频道和模块，先留一份）
            JArray diamondForging = null;
            Messenger.AddListener<JArray>(NotifyTypes.GetHeroWeaponUpgradeNeedDiamond, param =>
            {
                // diamondForging is shared with the echo listener below and holds only the latest
                // request, so a second cost request made before its echo replaces the first. A
                // copy is stored so it stays free of what the post adds to param.
                diamondForging = new JArray(param);
                NetWork.Post(Modules.GetHeroWeaponUpgradeNeedDiamond, param, 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.GetHeroWeaponUpgradeNeedDiamondEcho, jn =>
            {
                JArray param = diamondForging;
                // The first value of the echo data is formatted into the localized confirmation
                // text.
                ConfirmCtrl.Show(string.Format(Localization.Get("zsdz"), jn["data"][0]), () =>
                {
                    // The array is copied again on each confirmation, so the stored array is never
                    // the one posted and repeated confirms send identical parameters.
                    Messenger.Broadcast<JArray>(NotifyTypes.UpgradeHeroWeapon, new JArray(param));
                });
            });
        }
    }
}
