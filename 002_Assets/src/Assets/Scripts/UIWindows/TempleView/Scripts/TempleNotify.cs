/*
 * Opens the temple by requesting its info. The echo refreshes an open temple window in place with
 * UpdateData and RefreshView, or creates one with Show when none is open.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TempleNotify
    {
        public static void Init()
        {
            // 打开神殿
            Messenger.AddListener(NotifyTypes.OpenTempleWindow, () =>
            {
                NetWork.Post(Modules.TempleInfo, new JArray());
            });

            // 神殿数据返回
            Messenger.AddListener<JObject>(NotifyTypes.TempleInfoEcho, (jn) =>
            {
                TempleCtrl ctrl = TempleCtrl.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    TempleCtrl.Show((JArray)jn["data"]);
                }
            });
        }
    }
}
