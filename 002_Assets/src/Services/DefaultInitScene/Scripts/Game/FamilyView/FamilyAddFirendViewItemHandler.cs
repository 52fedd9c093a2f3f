/*
 * Renders one member row in the add-friend list. The row shows a button that posts a friend
 * request when the member is not yet a friend, and a message label when the member is one.
 * OnSetItemData stores the model and updates the labels and visibility.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class FamilyAddFirendViewItemHandler : BaseListItem
    {
        private FamilyMembersViewItemModel model;
        private UILabel nameLabel;
        private UILabel scoreLabel;
        private UIButton toolBtn;
        private UILabel msgLabel;

        void Awake()
        {
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "nameLabel");
            scoreLabel = NGUIUtility.GetChildUILabel(gameObject, "scoreLabel");
            toolBtn = NGUIUtility.GetChildUIButton(gameObject, "toolBtn");

            UIEventListener.Get(toolBtn.gameObject).onClick += OnClick;

            msgLabel = NGUIUtility.GetChildUILabel(gameObject, "msgLabel");
        }

        private void OnClick(GameObject e)
        {
            // Sends only the member id. The row itself does not change until the list is given new
            // data.
            NetWork.Post(Modules.AddFreind, new JArray(model.Id), 1);
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        private void updateData(int index, object obj)
        {
            model = (FamilyMembersViewItemModel)obj;
        }

        private void refreshView()
        {
            // Seat is formatted by its ToString.
            nameLabel.text = string.Format("{0} ({1})", model.NickName, model.Seat);
            scoreLabel.text = string.Format(Localization.Get("qrgx")+": {0}", model.Score);
            // Exactly one of the button and the message label is active, chosen by IsFirend.
            toolBtn.gameObject.SetActive(!model.IsFirend);
            msgLabel.gameObject.SetActive(model.IsFirend);
        }
    }
}
