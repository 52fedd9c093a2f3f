/*
 * List item that renders one friend and relays its buttons. The list calls OnSetItemData, which
 * casts the item object to a friend record and redraws the row from it. Awake caches the child
 * widgets and the friends controller, so it must have run before RefreshView. Gift and detail
 * clicks store this row as the model's selected friend before broadcasting. That stored row lets
 * SendGiftEcho and AfterPKFriend later update the same row's flags and hide its buttons.
 */
using UnityEngine;
using System.Linq;

namespace Game
{
    public class MyFriendCtrl : BaseListItem
    {
        [HideInInspector]  public FriendsModel.MyFriendsData.Friend data;
        [HideInInspector]  public FriendsCtrl mainCtrl;
        private UIButton giftButton;
        private UI2DSprite roleSprite;
        private UILabel powerLabel;
        private UILabel rankLabel;
        private UIButton detailButton;
        private UILabel nameLabel;
        private UISprite jingJiSprite;
        private UILabel jingJiLabel;

        void Awake()
        {
            mainCtrl = CtrlBase<FriendsModel, FriendsCtrl>.ctrl;
            giftButton = NGUIUtility.GetChildComponent<UIButton>(gameObject, "GiftButton");
            detailButton = NGUIUtility.GetChildComponent<UIButton>(gameObject, "DetailButton");
            roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "RoleSprite");
            nameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
            powerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "PowerLabel");
            rankLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
            jingJiSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "JingJiSprite");
            // The label is looked up under the league sprite, not under the row root.
            jingJiLabel = NGUIUtility.GetChildComponent<UILabel>(jingJiSprite.gameObject, "JingJiLabel");

            EventDelegate.Set(giftButton.onClick, OnGiftClick);
            EventDelegate.Set(detailButton.onClick, OnDetailClick);
            UIEventListener.Get(roleSprite.gameObject).onClick = OnRoleClick;
        }

        public void UpdateData(object friend)
        {
            // A cast, not a conversion: an object that is not a friend record throws
            // InvalidCastException here.
            data = (FriendsModel.MyFriendsData.Friend)friend;
        }

        public void RefreshView()
        {
            nameLabel.text = data.sNickName;
            powerLabel.text = data.lFightingPOwer.ToString();

            // An earlier RefreshView for a friend with no league may have hidden the sprite, so it
            // is reactivated before the league check.
            if (!jingJiSprite.gameObject.activeSelf)
            {
                jingJiSprite.gameObject.SetActive(true);
            }

            if (data.leagueType != LeagueType.None)
            {
                // The league name and the icon sprite name both come from mapping entries keyed by
                // the league enum's integer value.
                rankLabel.text = Mapping.GetMapping(Mapping.XmlFile.Mapping, "Leagues/League", ((int)data.leagueType).ToString(), true).InnerText;

                jingJiSprite.spriteName = Mapping.GetMapping(
                    Mapping.XmlFile.Mapping,
                    "ratedbattleicon/icon",
                    ((int)data.leagueType).ToString(),
                    true).Attributes["spriteName"].Value;

                jingJiLabel.text = string.Empty;
                if (data.leagueType == LeagueType.Master)
                {
                    //为负时用"-"显示会有问题
                    int rank = Mathf.Abs(data.iLeagueRank);
                    // Each digit is prefixed with "r", so a rank of 12, or -12 after Abs, becomes
                    // "r1r2".
                    char[] texts = rank.ToString().ToCharArray();
                    var text = texts.Aggregate(string.Empty, (current, charText) => current + "r" + charText);
                    jingJiLabel.text = text;
                }
            }
            else
            {
                rankLabel.text = string.Empty;
                jingJiSprite.gameObject.SetActive(false);
            }

            // Both buttons are reset to visible before the flags are applied, so hidden state from
            // an earlier friend does not carry over.
            giftButton.gameObject.SetActive(true);
            detailButton.gameObject.SetActive(true);

            if (data.bSendGiftFlag)
            {
                giftButton.gameObject.SetActive(false);
            }

            if (data.bPKFlag)
            {
                detailButton.gameObject.SetActive(false);
            }
            Statics.Set2DSpriteToUI2DSprite(roleSprite, data.sIconId, new Vector3(2, 2, 1), 6);
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            UpdateData(obj);
            RefreshView();
        }



        private void OnRoleClick(GameObject go)
        {
            Messenger.Broadcast<string,string>(NotifyTypes.OpenFriendInfoWindow, data.sFriendId,string.Empty);
        }

        private void OnGiftClick()
        {
            mainCtrl.model.myFrinedsData.selectedFriend = this;
            Messenger.Broadcast<string>(NotifyTypes.OpenGiftListWindow,data.sFriendId);
        }

        private void OnDetailClick()
        {
            mainCtrl.model.myFrinedsData.selectedFriend = this;
            Messenger.Broadcast<string>(NotifyTypes.OpenPKBattleWindow, data.sFriendId);
        }

        public void SendGiftEcho()
        {
            // Updates the shared record and the model's sent-gift count, then refreshes the
            // controller's bottom info so the totals shown match.
            data.bSendGiftFlag = true;
            mainCtrl.model.myFrinedsData.iSendGiftCount += 1;
            mainCtrl.RefreshMyFriendBottomInfo();
            giftButton.gameObject.SetActive(false);

        }

        internal void AfterPKFriend()
        {
            data.bPKFlag = true;
            detailButton.gameObject.SetActive(false);
        }
    }
}
