/*
 * Drives one row of the exchange place list. UpdateData stores an item, and RefreshView fills the
 * count text, description and icon and hooks the button. A click records this row on the exchange
 * controller and then posts the exchange request. ExchangeEcho requests a heartbeat and broadcasts
 * the open-window notification.
 */
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 兑换货物类
    /// </summary>
    public class ExchangeItem:MonoBehaviour
    {
        public ExchangePlaceModel.Item data;
        public UILabel countLabel; // 兑换次数文字
        public UILabel descLAbel; // 描述文字
        public UISprite iconSprite; // 图标Sprite  
        public UIButton button; // 兑换按钮


        /// <summary>
        /// 更新类库数据
        /// </summary>
        /// <param name="da"></param>
        public void UpdateData(ExchangePlaceModel.Item da)
        {
           data = da;
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshView()
        {
            // The localized format string receives exchangeCount as its {0} argument.
            countLabel.text = string.Format(Localization.Get("jrydhnc"), data.exchangeCount);
            descLAbel.text = data.desc;
            // iconId is converted to text and looked up in ItemMapping for the sprite name. The
            // atlas is replaced only when Statics.ItemAtlase is set.
            iconSprite.spriteName = Singleton<ItemMapping>.It.Get(data.iconId.ToString()).sprite;
            if (Statics.ItemAtlase != null)
            {
                iconSprite.atlas = Statics.ItemAtlase;
            }
            // Adds OnExchange to the button's click list on each call to RefreshView.
            EventDelegate.Add(button.onClick, OnExchange);
        }

        /// <summary>
        /// 兑换
        /// </summary>
        private void OnExchange()
        {
            // Records this row as the selected item on the shared exchange controller before the
            // request is sent.
            CtrlBase<ExchangePlaceModel, ExchangePlaceCtrl>.ctrl.selectedItem = this;
            NetWork.Post(Modules.Exchange, new JArray(data.type));
        }

        /// <summary>
        /// 兑换的时候后台回复 刷新界面
        /// </summary>
        internal void ExchangeEcho()
        {
            //刷新绿叶（兑换货币界面数据）
            NetWork.Post(Modules.HeartBeatModule, new JArray());
            Messenger.Broadcast(NotifyTypes.OpenExchangePlaceWindow);
        }
    }
}
