/*
 * Routes rank window notifications: opening stores the requested tab and then shows the window,
 * and each of the three rank-list echoes is passed to the open RankCtrl.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class RankNotify
    {
        public static void Init()
        {
            // 查看排行榜返回
            Messenger.AddListener<RankModel.Tab>(NotifyTypes.OpenRankWindow, (tab) =>
            {
                // The tab is stored before Show so the window can read which tab to display.
                RankModel.tabToShow = tab;
                RankCtrl.Show();
            });
            Messenger.AddListener<JObject>(NotifyTypes.PowerRankListEcho, (jn) =>
            {
                RankCtrl ctrl = RankCtrl.ctrl;

                // A list reply that arrives while no rank window is open is dropped.
                if (ctrl != null)
                    ctrl.PowerRankListEcho(jn);
            });
            Messenger.AddListener<JObject>(NotifyTypes.ProgessRankListEcho, (jn) =>
            {
                RankCtrl ctrl = RankCtrl.ctrl;

                if (ctrl != null)
                    ctrl.ProgressRankListEcho(jn);
            });
            Messenger.AddListener<JObject>(NotifyTypes.UnionRankListEcho, (jn) =>
            {
                RankCtrl ctrl = RankCtrl.ctrl;

                if (ctrl != null)
                    ctrl.UnionRankListEcho(jn);
            });
        }
    }
}
