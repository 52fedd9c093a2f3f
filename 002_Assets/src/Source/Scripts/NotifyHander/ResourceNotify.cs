/*
 * Requests resource panel data and, on reply, opens the resource window if it is not open. If it
 * is already open, the reply's data is not used; the status window's info button is re-enabled
 * instead, if that window exists.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class ResourceNotify
    {
        public static void Init()
        {
            // 打开资源面板
            Messenger.AddListener(NotifyTypes.OpenResourceWindow, () =>
            {
                // 发送请求事件
                NetWork.Post(Modules.ResourceViewInfo, new JArray());
            });

            // 打开资源面板返回
            Messenger.AddListener<JObject>(NotifyTypes.ResourceViewInfoEcho, (jn) =>
            {
                if (ResourceInfoCtrl.ctrl == null)
                {
                    ResourceInfoCtrl.Show(jn["data"] as JArray);
                }
                else if (PlayerStateCtrl.ctrl != null)
                {
                    (PlayerStateCtrl.ctrl as PlayerStateCtrl).infoBtn.isEnabled = true;
                }
            });
        }
    }
}
