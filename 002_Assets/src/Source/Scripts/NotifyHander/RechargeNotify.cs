/*
 * Connects the recharge flow. The payment SDK's result callback becomes a RechargeCompleted
 * broadcast. Non-PC channels request panel data and purchase orders from the server, and the
 * purchase echo hands the order fields to RechargeHandler.BuyItem. On the PC channel both requests
 * are replaced by opening a web page.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //充值通知类
    class RechargeNotify
    {
        public static void Init()
        {
            // 支付SDK回调的充值结果
            RechargeHandler.onResult = paid => Messenger.Broadcast<bool>(NotifyTypes.RechargeCompleted, paid);

            // 获取充值信息
            Messenger.AddListener(NotifyTypes.CallRechargePanelData, () =>
            {
                // Only non-PC channels post, with the value from Statics.GetDevice as the single
                // argument.
                if (ConfigMapping.It.currentChannnelType != ConfigMapping.ChannnelTye.PC)
                {
                    // 发送请求事件
                    NetWork.Post(Modules.CallRechargePanelData, new JArray(Statics.GetDevice()));
                }
                else
                {
                    Application.OpenURL("http://uc.ixvobex.com/usercenter/payindex.nj?gameid=1");
                }
            });

            // 获取充值返回
            Messenger.AddListener<JObject>(NotifyTypes.CallRechargePanelDataEcho, (obj) =>
            {
                RechargePanelCtrl.Show(obj["data"] as JArray);
            });

            // 充值请求
            Messenger.AddListener<int, int>(NotifyTypes.Recharge, (money, type) =>
            {
                // Same channel split as the panel request; money and type are sent in that order.
                if (ConfigMapping.It.currentChannnelType != ConfigMapping.ChannnelTye.PC)
                {
                    // 发送请求事件
                    NetWork.Post(Modules.Recharge, new JArray(money, type));
                }
                else
                {
                    Application.OpenURL("http://uc.ixvobex.com/usercenter/payindex.nj?gameid=1");
                }
            });

            // 充值返回
            Messenger.AddListener<JObject>(NotifyTypes.RechargeEcho, (obj) =>
            {
                JArray jData = obj["data"] as JArray;

                // 调充值接口
                RechargeHandler.BuyItem(jData[2].ToString(), jData[0].ToString(), jData[1].ToString());
            });
        }
    }
}
