/*
 * Shows one gift entry and sends a gift request when its button is clicked. The owner first calls
 * UpdateData to store the list controller and the gift, then calls RefreshView to fill the labels,
 * sprite and click handler from that gift. On click, the request type depends on the friends
 * panel's current tab.
 */
namespace Game
{
    using UnityEngine;
    using Newtonsoft.Json.Linq;

    public class GiftItemCtrl : UIMerthodExtension
    {
        public GiftListModel.Gift data;
        public GiftListCtrl mainCtrl;

        UILabel descLabel;
        UILabel nameLabel;

        UISprite giftSprite;

        public UIButton button;

        void Awake()
        {
            descLabel = this.GetChildComponent<UILabel>("DescLabel");
            nameLabel = this.GetChildComponent<UILabel>("NameLabel");

            giftSprite = this.GetChildComponent<UISprite>("GiftSprite");

            button = this.GetChildComponent<UIButton>("Button");
        }

        /// <summary>
        /// Must run before RefreshView, which reads data without a null check.
        /// </summary>
        public void UpdateData(GiftListCtrl ctrl, GiftListModel.Gift gift)
        {
            this.mainCtrl = ctrl;
            this.data = gift;
        }

        public void RefreshView()
        {
            descLabel.text = data.sDesc;
            nameLabel.text = data.sName;

            Statics.SetIconIdToUISprite(giftSprite, data.sIconId, true);

            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        /// <summary>
        /// MyFriends posts SendGift and EventNotice posts ReturnGift, each with the payload
        /// [GiftListModel.sId, iGiftId]. Any other tab posts nothing.
        /// </summary>
        void OnButtonClick()
        {
            FriendsCtrl friend = FriendsCtrl.ctrl;

            if (friend.model.currenTab == FriendsModel.Tabs.MyFriends)
            {
                NetWork.Post(Modules.SendGift,
                                    new JArray(GiftListModel.sId,
                                                data.iGiftId), 1f);
            }
            else if (friend.model.currenTab == FriendsModel.Tabs.EventNotice)
            {
                NetWork.Post(Modules.ReturnGift,
                                     new JArray(GiftListModel.sId,
                                                 data.iGiftId), 1f);
            }
        }
    }
}
