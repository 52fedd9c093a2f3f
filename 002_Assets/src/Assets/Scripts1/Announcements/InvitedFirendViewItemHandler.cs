/*
 * Fills one invited-friend list row from its model by putting NickName, Desc and ServerName into
 * three labels. The list content calls OnSetItemData, which stores the model before refreshView
 * reads it, so the labels show the latest item.
 */
using Game;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class InvitedFirendViewItemHandler : BaseListItem
    {

        private InvitedFirendViewItemModel model;

        private UILabel titleLabel;

        private UILabel descLabel;

        private UILabel serverNameLabel;

        private void Awake()
        {
            titleLabel = NGUIUtility.GetChildUILabel(gameObject, "titleLabel");
            descLabel = NGUIUtility.GetChildUILabel(gameObject, "descLabel");
            serverNameLabel = NGUIUtility.GetChildUILabel(gameObject, "serverNameLabel");
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        private void updateData(int index, object obj)
        {

            // The cast throws if the list content passes any other model type.
            this.model = (InvitedFirendViewItemModel)obj;
        }

        private void refreshView()
        {
            titleLabel.text = model.NickName;
            descLabel.text = model.Desc;
            serverNameLabel.text = model.ServerName;
        }

    }
}
