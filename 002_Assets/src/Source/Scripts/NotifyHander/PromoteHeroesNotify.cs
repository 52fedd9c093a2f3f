/*
 * Wires the hero reincarnation and fusion (forging) flows to the message bus. Opening a hero list
 * stores the two hero ids and the list type in static fields of MetempsychosisListModel and then
 * posts the request. The shared list echo reads that stored type, so the fields must be set before
 * the reply arrives. Cost and start requests post hero ids, and their echoes refresh the panels.
 * The reincarnation echoes also rebroadcast OpenPlayerStateWindow so player info is fetched again.
 * Starting a fusion plays a forging animation and sends its request from the animation's callback.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class PromoteHeroesNotify
    {
        public static void Init()
        {
            // 替换英雄
            Messenger.AddListener<HeroModule, HeroModule>(NotifyTypes.SendReincarnationHero, (hero1, hero2) =>
            {
                HeroReincarnationPanelCtrl.RefreshHeroes(hero1, hero2);
            });

            Messenger.AddListener<HeroModule, HeroModule>(NotifyTypes.SendFusionHero, (hero1, hero2) =>
            {
                HeroFusionPanelCtrl.RefreshHeroes(hero1, hero2);
            });

            // 打开历练面板
            Messenger.AddListener(NotifyTypes.ShowHeroReincarnationPanel, () =>
            {
                HeroReincarnationPanelCtrl.Show();
            });

            //  打开转世寄生英雄列表
            Messenger.AddListener<MetempsychosisListModel.ListType, int, int>(NotifyTypes.OpenMetempsychosisList, (type, imparter, metempsychosis) =>
            {
                // These static fields carry state from this request to MetempsychosisListEcho; a
                // second open before the reply overwrites them.
                MetempsychosisListModel.iZhuDongId = imparter;
                MetempsychosisListModel.iBeiDongId = metempsychosis;
                MetempsychosisListModel.type = type;
                // 发送请求事件
                NetWork.Post(Modules.MetempsychosisList, new JArray());
            });

            // 打开合并主英雄选择列表
            Messenger.AddListener<MetempsychosisListModel.ListType, int[]>(NotifyTypes.OpenFusionHeroList, (type, pms) =>
            {
                // pms needs at least three values: indexes 0 and 1 are the hero ids kept in the
                // model, and index 2 is the only value sent to the server; a shorter array throws
                // IndexOutOfRangeException.
                MetempsychosisListModel.iZhuDongId = pms[0];
                MetempsychosisListModel.iBeiDongId = pms[1];
                MetempsychosisListModel.type = type;

                // 发送请求事件
                NetWork.Post(Modules.FusionHeroList, new JArray(pms[2]));
            });

            // 转世列表返回
            Messenger.AddListener<JObject>(NotifyTypes.MetempsychosisListEcho, (jn) =>
            {
                MetempsychosisListCtrl ctrl = MetempsychosisListCtrl.ctrl;
                JArray jData = null;

                // All four listed types read the same "data" array; any other type leaves jData
                // null, and that null is still passed on below.
                switch (MetempsychosisListModel.type)
                {
                    case MetempsychosisListModel.ListType.Metempsychosis:
                    case MetempsychosisListModel.ListType.Imparter:

                        jData = jn["data"] as JArray;
                        break;
                    case MetempsychosisListModel.ListType.ZhuTi:
                    case MetempsychosisListModel.ListType.BeiRongHe:

                        jData = jn["data"] as JArray;
                        break;
                }

                // An open list is updated in place and redrawn; otherwise a new one is shown with
                // the data.
                if (ctrl != null)
                {
                    ctrl.UpdateData(jData);
                    ctrl.RefreshView();
                }
                else
                {
                    MetempsychosisListCtrl.Show(jData);
                }
            });

            // 发送英雄替换请求
            Messenger.AddListener<int, int>(NotifyTypes.StartHeroReincarnation, (hero1Id, hero2Id) =>
            {
                // 发送请求事件
                NetWork.Post(Modules.StartHeroReincarnation, new JArray(hero1Id, hero2Id));
            });

            // 替换英雄成功返回
            Messenger.AddListener<JObject>(NotifyTypes.StartHeroReincarnationEcho, (obj) =>
            {
                // Passing null for both heroes clears the panel's two slots after a successful
                // replacement.
                HeroReincarnationPanelCtrl.RefreshHeroes(null, null);

                // Fetches player info again; the PlayerInfoEcho listener then updates or opens the
                // status window.
                Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
            });

            // 替换英雄
            Messenger.AddListener<int, int>(NotifyTypes.GetHeroReincarnationParam, (hero1Id, hero2Id) =>
            {
                // 发送请求事件
                NetWork.Post(Modules.GetHeroReincarnationParam, new JArray(hero1Id, hero2Id));
            });

            // 获取替换英雄消费值返回
            Messenger.AddListener<JObject>(NotifyTypes.GetHeroReincarnationParamEcho, (obj) =>
            {
                // 刷新消费面板
                HeroReincarnationPanelCtrl.RefreshCost(obj["data"] as JArray);

                // A cost reply also triggers a player info fetch, unlike the fusion cost echo
                // below.
                Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
            });

            // 打开锻造面板
            Messenger.AddListener(NotifyTypes.ShowHeroFusionPanel, () =>
            {
                HeroFusionPanelCtrl.Show();
            });

            // 发送锻造英雄请求
            Messenger.AddListener<int, int>(NotifyTypes.StartHeroFusion, (hero1Id, hero2Id) =>
            {
                // The Post call is wrapped in a callback given to ForgingAnimationPanelCtrl.Show,
                // so the fusion request is sent only if and when that panel invokes it; the sound
                // below plays right away.
                ForgingAnimationPanelCtrl.Show(() =>
                {
                    // 发送请求事件
                    NetWork.Post(Modules.StartHeroFusion, new JArray(hero1Id, hero2Id));
                }, 2.2f, "duanzaodonghuadiban", 430, 258, "tupodonghua", 8);
                AudioManager.PlaySound("TuPo", 1);
            });

            // 锻造系统成功返回
            Messenger.AddListener<JObject>(NotifyTypes.StartHeroFusionEcho, (obj) =>
            {
                // The result goes straight to the fusion panel; no player info fetch follows here.
                HeroFusionPanelCtrl.FusionComplete(obj["data"] as JArray);
            });

            // 获取锻造系统消费值
            Messenger.AddListener<int>(NotifyTypes.GetHeroFusionParam, (heroId) =>
            {
                // 发送请求事件
                NetWork.Post(Modules.GetHeroFusionParam, new JArray(heroId));
            });

            // 获取锻造系统消费值返回
            Messenger.AddListener<JObject>(NotifyTypes.GetHeroFusionParamEcho, (obj) =>
            {
                // 刷新消费面板
                HeroFusionPanelCtrl.RefreshCost(obj["data"] as JArray);
            });
        }
    }
}
