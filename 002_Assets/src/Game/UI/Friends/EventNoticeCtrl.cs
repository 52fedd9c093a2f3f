/*
 * Fills one reused row of an event-notice list and reacts to its buttons. The list hands each
 * notice to OnSetItemData, which stores it in itemData and redraws the row by notice type: item
 * icon or role portrait, which of the two buttons show, their sprites and their click handlers.
 * Clicks either post a request through NetWork or broadcast a Messenger event. The public echo
 * methods let other code update the row in place after a reply, and ReceiveGiftEcho may rewrite
 * itemData so a later redraw shows the new state. Awake must run first, since every other method
 * uses the references it caches.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class EventNoticeCtrl : BaseListItem
    {

        /// <summary>
        /// The notice this row shows. It is replaced on every OnSetItemData, and ReceiveGiftEcho
        /// may change its type and iconType.
        /// </summary>
        public FriendsModel.EventNoticeData.EventNotice itemData;

        public FriendsCtrl mainCtrl;
        public UILabel nameLabel;
        public UILabel meesagLabel;
        public UI2DSprite roleSprite;
        public UISprite itemSprite;
        public UIButton button1;
        public UIButton button2;

        private void Awake()
        {
            // Takes the controller from CtrlBase's static field, so the friends controller must
            // already exist when this row wakes.
            mainCtrl = CtrlBase<FriendsModel, FriendsCtrl>.ctrl;

            // The child names passed here must match the prefab hierarchy.
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "NameLabel");
            meesagLabel = NGUIUtility.GetChildUILabel(gameObject, "MeesageLabel");
            roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "RoleSprite");
            itemSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "ItemSprite");
            button1 = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button1");
            button2 = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button2");
        }

        public override void OnSetItemData(int index, object obj)
        {
            // The base call runs first, then UpdateData must come before RefreshView, which reads
            // itemData.
            base.OnSetItemData(index, obj);

            UpdateData(obj);
            RefreshView();
        }

        private void Update()
        {
        }

        public void UpdateData(object notice)
        {
            // A direct cast, so an object that is not an EventNotice throws InvalidCastException.
            itemData = (FriendsModel.EventNoticeData.EventNotice)notice;
        }

        public void RefreshView()
        {
            // Both labels are overwritten on each redraw, so text appended in the PK case never
            // builds up across refreshes.
            nameLabel.text = itemData.sFriendName;
            meesagLabel.text = itemData.sDesc;

            FriendsModel.EventNoticeData eventNoticeData = mainCtrl.model.eventNoticeData;
            // Rows are reused, so both buttons are turned back on and the label width reset to 145
            // before each case hides what it does not need.
            button1.gameObject.SetActive(true);
            button2.gameObject.SetActive(true);
            meesagLabel.width = 145;
            switch (itemData.type)
            {
                case FriendsModel.EventNoticeData.EventType.ReceiveGift:
                case FriendsModel.EventNoticeData.EventType.ReturnGift:
                case FriendsModel.EventNoticeData.EventType.ReceiveGiftWithNoReturn:
                    // Gift notices show the item icon and only button2, whose sprite and handler
                    // depend on whether the gift is received or returned.
                    itemSprite.gameObject.SetActive(true);
                    roleSprite.gameObject.SetActive(false);
                    Statics.SetIconIdToUISprite(itemSprite, itemData.sIconId, true);
                    button1.gameObject.SetActive(false);
                    switch (itemData.type)
                    {
                        // Both receive types post ReceiveGift. ReceiveGiftEcho later tells them
                        // apart.
                        case FriendsModel.EventNoticeData.EventType.ReceiveGift:
                        case FriendsModel.EventNoticeData.EventType.ReceiveGiftWithNoReturn:
                            NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "lingqu";
                            UIEventListener.Get(button2.gameObject).onClick = OnReceiveGiftButtonClick;
                            break;
                        case FriendsModel.EventNoticeData.EventType.ReturnGift:
                            NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "huizeng";
                            UIEventListener.Get(button2.gameObject).onClick = OnReturnGiftButtonClick;
                            break;
                    }
                    break;
                case FriendsModel.EventNoticeData.EventType.AddFriend:
                    // Friend requests show both buttons with one shared handler. OnButtonClick
                    // uses the clicked object's name to tell accept from reject.
                    Statics.Set2DSpriteToUI2DSprite(roleSprite, itemData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                    NGUIUtility.GetChildComponent<UISprite>(button1.gameObject, "Sprite").spriteName = "jujue";
                    NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "jieshou";
                    UIEventListener.Get(button1.gameObject).onClick = OnButtonClick;
                    UIEventListener.Get(button2.gameObject).onClick = OnButtonClick;
                    break;
                case FriendsModel.EventNoticeData.EventType.None:
                    // Finished notices pick the icon kind from iconType and show no buttons.
                    if (itemData.iconType == FriendsModel.EventNoticeData.IconType.Item)
                    {
                        itemSprite.gameObject.SetActive(true);
                        roleSprite.gameObject.SetActive(false);
                        Statics.SetIconIdToUISprite(itemSprite, itemData.sIconId, true);
                    }
                    else
                    {
                        itemSprite.gameObject.SetActive(false);
                        roleSprite.gameObject.SetActive(true);
                        Statics.Set2DSpriteToUI2DSprite(roleSprite, itemData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                    }
                    button1.gameObject.SetActive(false);
                    button2.gameObject.SetActive(false);
                    // Dividing by 255 turns the 0 to 255 values into Unity's 0 to 1 range, giving
                    // grey (0.8, 0.8, 0.8) at full alpha. The echo methods use the same colour.
                    meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
                    break;
                case FriendsModel.EventNoticeData.EventType.PK:
                case FriendsModel.EventNoticeData.EventType.PKWithNoRevenge:
                    // The activeSelf checks call SetActive only when the state would actually
                    // change.
                    if (itemSprite.gameObject.gameObject.activeSelf)
                    { itemSprite.gameObject.SetActive(false); }
                    if (!roleSprite.gameObject.gameObject.activeSelf)
                    { roleSprite.gameObject.SetActive(true); }
                    // Widens the label from 145 to 220 for PK rows, which may have the opponent's
                    // words appended.
                    meesagLabel.width = 220;

                    // Appends only when there are PK words. For example, words "hi" add a space,
                    // the localized "duifang" text, a full-width colon, and "hi".
                    if (!string.IsNullOrEmpty(itemData.sPkWords)) { meesagLabel.text += " " + Localization.Get("duifang") + "：" + itemData.sPkWords; }
                    Statics.Set2DSpriteToUI2DSprite(roleSprite, itemData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                    button1.gameObject.SetActive(false);
                    // Only the sprite differs between the two PK types. OnButtonClick picks the
                    // action from itemData.type.
                    switch (itemData.type)
                    {
                        case FriendsModel.EventNoticeData.EventType.PKWithNoRevenge:
                            NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "goumaiqueding";
                            break;
                        case FriendsModel.EventNoticeData.EventType.PK:
                            NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "fanji";
                            break;
                    }
                    UIEventListener.Get(button2.gameObject).onClick = OnButtonClick;

                    break;
                // Reply notices show only the portrait, with no action.
                case FriendsModel.EventNoticeData.EventType.RequestFriendReply:
                     if (itemSprite.gameObject.gameObject.activeSelf)
                    { itemSprite.gameObject.SetActive(false); }
                    if (!roleSprite.gameObject.gameObject.activeSelf)
                    { roleSprite.gameObject.SetActive(true); }
                    Statics.Set2DSpriteToUI2DSprite(roleSprite, itemData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                    button1.gameObject.SetActive(false);
                    button2.gameObject.SetActive(false);
                    break;
                // A gift from the GM uses the same receive handler as player gifts, but with a
                // portrait instead of an item icon.
                case FriendsModel.EventNoticeData.EventType.GiftFromGM:
                    if (itemSprite.gameObject.gameObject.activeSelf)
                    { itemSprite.gameObject.SetActive(false); }
                    if (!roleSprite.gameObject.gameObject.activeSelf)
                    { roleSprite.gameObject.SetActive(true); }
                    Statics.Set2DSpriteToUI2DSprite(roleSprite, itemData.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                    button1.gameObject.SetActive(false);
                    NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "lingqu";
                    UIEventListener.Get(button2.gameObject).onClick = OnReceiveGiftButtonClick;
                    break;
            }
        }

        /// <summary>
        /// Shared by friend requests and PK notices. Any other type does nothing here.
        /// </summary>
        void OnButtonClick(GameObject go)
        {
            FriendsModel.EventNoticeData eventNoticeData = mainCtrl.model.eventNoticeData;
            switch (itemData.type)
            {
                case FriendsModel.EventNoticeData.EventType.AddFriend:
                    // Sends the message id and a flag that is true only when Button2 was clicked.
                    NetWork.Post(Modules.HandleFreindRequest, new JArray(itemData.iMessageId, go.name == "Button2"));
                    break;
                case FriendsModel.EventNoticeData.EventType.PKWithNoRevenge:
                    NetWork.Post(Modules.PKFreindRequest, new JArray(itemData.iMessageId));
                    break;
                case FriendsModel.EventNoticeData.EventType.PK:
                    // Opens the revenge window for this friend and message rather than posting
                    // directly.
                    Messenger.Broadcast<string, int>(NotifyTypes.OpenRevengePKBattleWindow, itemData.sFriendId, itemData.iMessageId);
                    break;
            }
        }

        /// <summary>
        /// Hides both buttons and greys the label without changing itemData, so a later RefreshView
        /// draws the row from its type again.
        /// </summary>
        public void HideButtonAndFadeLabel()
        {
            button1.gameObject.SetActive(false);
            button2.gameObject.SetActive(false);
            meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
        }

        void OnReceiveGiftButtonClick(GameObject go)
        {
            FriendsModel.EventNoticeData eventNoticeData = mainCtrl.model.eventNoticeData;
            // The only payload is the notice's message id.
            NetWork.Post(Modules.ReceiveGift, new JArray(itemData.iMessageId));
        }

        void OnReturnGiftButtonClick(GameObject go)
        {
            FriendsModel.EventNoticeData eventNoticeData = mainCtrl.model.eventNoticeData;
            // The message id is passed as a string because the event is typed with a string
            // argument.
            Messenger.Broadcast<string>(NotifyTypes.OpenGiftListWindow, itemData.iMessageId.ToString());
        }

        /// <summary>
        /// Updates the row after a receive reply. Only the two receive types react, and a null
        /// reply leaves a ReceiveGift row unchanged.
        /// </summary>
        public void ReceiveGiftEcho(JArray data)
        {
            if (itemData.type == FriendsModel.EventNoticeData.EventType.ReceiveGift)
            {
                if (data == null)
                {
                    return;
                }
                // data[1] must hold a boolean token, or this cast throws.
                bool canReturn = (bool)data[1];
                if (canReturn)
                {
                    // The gift can be returned, so button2 switches in place to the return action
                    // without a full redraw.
                    NGUIUtility.GetChildComponent<UISprite>(button2.gameObject, "Sprite").spriteName = "huizeng";
                    UIEventListener.Get(button2.gameObject).onClick = OnReturnGiftButtonClick;
                }
                else
                {
                    // The notice is rewritten as a finished item notice, so if the row is redrawn
                    // it takes the None path with an item icon and no buttons.
                    itemData.type = FriendsModel.EventNoticeData.EventType.None;
                    itemData.iconType = FriendsModel.EventNoticeData.IconType.Item;
                    UIEventListener.Get(button2.gameObject).onClick = null;
                    button2.gameObject.SetActive(false);
                    meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
                }
            }
            else if (itemData.type == FriendsModel.EventNoticeData.EventType.ReceiveGiftWithNoReturn)
            {
                // This type cannot be returned, so the button is hidden without reading data, even
                // when it is null.
                button2.gameObject.SetActive(false);
                meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
            }
        }

        public void ReceiveGMGiftEcho()
        {
            // Leaves itemData unchanged, so a full RefreshView would show the receive button
            // again.
            button2.gameObject.SetActive(false);
            meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
        }

        public void SendGiftEcho()
        {
            // Like ReceiveGMGiftEcho, this changes only the view: button1 and itemData are
            // untouched.
            button2.gameObject.SetActive(false);
            meesagLabel.color = new Color(204, 204, 204, 255) / 255f;
        }
    }
}
