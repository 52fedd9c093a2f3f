/*
 * Registers listeners for the campfire window and the batch dismissal window. Opening either
 * window posts a request with an empty argument array, and the matching info echo shows the window
 * only if none exists yet. animateFlag is captured by the closures, so the value passed to
 * OpenFireWindow is stored before the request goes out and is read when FireInfoEcho arrives. The
 * batch dismissal and single campfire echoes are passed to the controllers that are already shown.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class FireNotify
    {
        public FireNotify()
        {

        }
        public static void Init()
        {
            // Shared by the open and echo lambdas; it starts true, so an info echo that arrives
            // before any OpenFireWindow call shows the window with animation.
            bool animateFlag = true;
            // 篝火信息返回
            Messenger.AddListener<JObject>(NotifyTypes.FireInfoEcho, jn =>
            {
                FireCtrl ctrl = FireCtrl.ctrl;
                if (ctrl == null)
                {
                    JArray info = (JArray)jn["data"];
                    FireCtrl.Show(info, animateFlag);
                }
            });
            // 打开篝火窗口
            Messenger.AddListener<bool>(NotifyTypes.OpenFireWindow, (aniFlag) =>
            {
                animateFlag = aniFlag;
                NetWork.Post(Modules.FireInfo, new JArray(), 1f, null, false);
            });
            // 打开批量解雇
            Messenger.AddListener(NotifyTypes.OpenBatchFireWindow, () =>
            {
                NetWork.Post(Modules.BatchFireInfo, new JArray(), 1f, null, false);
            });
            Messenger.AddListener<JObject>(NotifyTypes.BatchFireInfoEcho, jn =>
            {
                if (BatchFireCtrl.ctrl == null)
                {
                    // The batch window gets only the first element of the data array, not the
                    // whole array.
                    BatchFireCtrl.Show((JArray)jn["data"][0]);
                }
            });
            // 批量解雇返回
            Messenger.AddListener<JObject>(NotifyTypes.BatchFireEcho, jn =>
            {
                if (BatchFireCtrl.ctrl != null)
                {
                    BatchFireCtrl.ctrl.OnBatchFireEchoUpdate();
                }
            });
            // 单个篝火
            Messenger.AddListener<JObject>(NotifyTypes.SingleFireEcho, (jn) =>
            {
                FireCtrl.ctrl.SingleFireEcho();
            });
        }
    }
}
