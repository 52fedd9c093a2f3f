/*
 * Handles the recruit window and the ten-draw. Requests post empty arrays, and each echo either
 * shows its window or updates and redraws the open one. RecruitModel.isRequesting is set true when
 * a ten-draw is sent and cleared in the echo only when the ten-draw window already exists.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class RecruitNotify
    {
        public static void Init()
        {
            // 招兵界面需要的数据
            Messenger.AddListener(NotifyTypes.OpenRecruitListWindow, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.RecruitListInfo, new JArray());
            });

            // 招兵界面需要的数据返回
            Messenger.AddListener<JObject>(NotifyTypes.RecruitListEcho, (obj) =>
            {
                if (RecruitCtrl.ctrl == null)
                {
                    RecruitCtrl.Show(obj["data"] as JArray);
                }
                else
                {
                    RecruitCtrl.ctrl.UpdateData(obj["data"] as JArray);
                    RecruitCtrl.ctrl.RefreshView();
                }
            });

            // 十连抽
            Messenger.AddListener(NotifyTypes.OpenTenMemberWindow, () =>
            {
                RecruitModel.isRequesting = true;
                NetWork.Post(Modules.TenMemberModule, new JArray());
            });

            // 十连抽返回
            Messenger.AddListener<JObject>(NotifyTypes.TenMemberEcho, (obj) =>
            {
                // Player info is fetched again on every ten-draw reply, before the window is
                // handled.
                Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
                TenMemberCtrl ctrl = TenMemberCtrl.ctrl;
                if (ctrl != null)
                {
                    // The payload is the first element of "data"; the explicit cast throws if that
                    // element is not a JArray.
                    ctrl.UpdateData((JArray)obj["data"][0]);
                    ctrl.RefreshView();
                    RecruitModel.isRequesting = false;
                }
                else
                {
                    // On this first-show path isRequesting is not reset here.
                    TenMemberCtrl.Show((JArray)obj["data"][0]);
                }
            });
        }
    }
}
