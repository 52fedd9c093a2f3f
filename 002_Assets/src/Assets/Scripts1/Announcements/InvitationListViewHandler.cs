/*
 * Binds one invitation reward entry to a list row: the title, the description, a current/max
 * progress label and a claim button shown only when the entry's IsOver is true. The list content
 * calls OnSetItemData, which stores the model and then redraws the row from it.
 */
using Game;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class InvitationListViewHandler : BaseListItem
    {
        private InvitationListViewItemModel model;

        private UILabel titleLabel;

        private UILabel descLabel;

        private UILabel proLabel;

        private UIButton receivBtn;

        private UISprite markSprite;

        private void Awake()
        {
            titleLabel = NGUIUtility.GetChildUILabel(gameObject, "titleLabel");
            descLabel = NGUIUtility.GetChildUILabel(gameObject, "descLabel");
            proLabel = NGUIUtility.GetChildUILabel(gameObject, "proLabel");
            receivBtn = NGUIUtility.GetChildUIButton(gameObject, "receivBtn");
            UIEventListener.Get(receivBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject go)
        {
            // The same IsOver check that shows the button also guards the post, which sends the
            // entry's Id.
            if (model.IsOver)
            {
                NetWork.Post(Modules.ReceiveInvitationReward, new JArray(model.Id), 1f, null, false);
            }
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        private void updateData(int index, object obj)
        {

            this.model = (InvitationListViewItemModel)obj;
        }

        private void refreshView()
        {
            titleLabel.text = model.Title;
            descLabel.text = model.Desc;
            // Progress reads as current over max, for example 4/5.
            proLabel.text = string.Format("{0}/{1}", this.model.Current, this.model.Max);
            receivBtn.gameObject.SetActive(model.IsOver);

        }

    }
}
