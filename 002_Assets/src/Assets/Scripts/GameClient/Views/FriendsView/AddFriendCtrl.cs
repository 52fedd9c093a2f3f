/*
 * One row in the add-friend list, built for each recommended or searched player. Awake looks up
 * the child widgets and wires the add button and the portrait. UpdateData must supply the row's
 * data before RefreshView shows the name, the power and the portrait.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    //添加好友界面中的一行（推荐或搜索结果）
    public class AddFriendCtrl : MonoBehaviour
    {
        public FriendsModel.AddFriendData.Friend data;
        public FriendsCtrl mainCtrl;
        private UILabel nameLabel;
        private UILabel powerLabel;
        private UI2DSprite roleSprite;
        private UIButton addButton;

        void Awake()
        {
            nameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
            powerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "PowerLabel");
            roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "RoleSprite");
            addButton = NGUIUtility.GetChildComponent<UIButton>(gameObject, "AddButton");

            EventDelegate.Set(addButton.onClick, OnAddClick);
            // Assignment replaces any earlier onClick handler on the portrait rather than adding
            // another.
            UIEventListener.Get(roleSprite.gameObject).onClick = OnRoleClick;
        }

        public void UpdateData(FriendsCtrl ctrl, FriendsModel.AddFriendData.Friend friend)
        {
            mainCtrl = ctrl;
            data = friend;
        }

        public void RefreshView()
        {
            nameLabel.text = data.sNickName;
            powerLabel.text = data.lFightingPOwer.ToString();
            // Every refresh re-enables the add button, even after an earlier add request.
            addButton.isEnabled = true;
            Statics.Set2DSpriteToUI2DSprite(roleSprite, data.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
        }

        void OnAddClick()
        {
            // Disabling the button first keeps repeated clicks from posting the same request
            // twice.
            addButton.isEnabled = false;
            NetWork.Post(Modules.AddFreind, new JArray(data.sFriendId));
        }

        void OnRoleClick(GameObject go)
        {
            // The power is sent as a string alongside the id.
            Messenger.Broadcast<string, string>(NotifyTypes.OpenStrangerFriendInfoWindow, data.sFriendId, data.lFightingPOwer.ToString());
        }
    }
}
