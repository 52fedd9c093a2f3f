/*
 * Connects the food window to its server echoes. The open request is skipped while a food window
 * is showing. The info echo either refreshes the existing window or creates one from the data. The
 * eat echo passes the first data element to an open window. Each handler reads the static
 * FoodCtrl.ctrl reference to decide what to do.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Game.Food;

namespace Game
{
    public class FoodNotify
    {
        public FoodNotify()
        {

        }
        public static void Init()
        {
            // 食物信息返回
            Messenger.AddListener<JObject>(NotifyTypes.FoodInfoEcho, jn =>
            {
                FoodCtrl ctrl = FoodCtrl.ctrl;
                if (ctrl != null)
                {
                    ctrl.UpdateData((JArray)jn["data"]);
                    ctrl.RefreshView();
                }
                else
                {
                    FoodCtrl.Show((JArray)jn["data"]);
                }
            });

            // 打开食物篝火窗口
            Messenger.AddListener(NotifyTypes.OpenFoodWindow, () =>
            {
                if (FoodCtrl.ctrl != null)
                {
                    // Returning here means no second info request is posted while a window is
                    // open.
                    return;
                }
                NetWork.Post(Modules.FoodInfo, new JArray(), 1f, null, false);
            });

            Messenger.AddListener<JObject>(NotifyTypes.EatFoodEcho, jn =>
            {
                if (FoodCtrl.ctrl != null)
                {
                    FoodCtrl.ctrl.EatFoodEcho((JArray)jn["data"][0]);
                }
            });
        }
    }
}
