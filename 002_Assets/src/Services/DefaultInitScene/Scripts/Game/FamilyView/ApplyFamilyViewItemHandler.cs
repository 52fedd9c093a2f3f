/*
 * Renders one row of the family application list from an ApplyFamilyViewItemModel and opens the
 * join popup when the row is clicked. Awake caches the four labels and hooks the block sprite's
 * click. OnSetItemData stores the model and writes the labels. The click handler reads the same
 * model, so it only works after a row has been given data.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class ApplyFamilyViewItemHandler : BaseListItem
    {
        private ApplyFamilyViewItemModel model;
        private UILabel nameLabel;
        private UILabel nickNameLabel;
        private UILabel numLabel;
        private UILabel statusLabel;
        private UISprite block;

        void Awake()
        {
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "nameLabel");
            nickNameLabel = NGUIUtility.GetChildUILabel(gameObject, "nickNameLabel");
            numLabel = NGUIUtility.GetChildUILabel(gameObject, "numLabel");
            statusLabel = NGUIUtility.GetChildUILabel(gameObject, "statusLabel");

            block = NGUIUtility.GetChildUISprite(gameObject, "block");

            UIEventListener.Get(block.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            // The popup opens only when the family has room and Status is 0. For example 20/20
            // members, or any nonzero Status, does nothing.
            if(model.MemberCurrentNum < model.MemberMaxNum && model.Status == 0)
            {
                // The array order matches the indices 0 to 6 that
                // ApplyJoinFamilyPanelCtrl.UpdateData reads.
                ApplyJoinFamilyPanelCtrl.Show(new JArray(model.Id, model.FamilyName, model.LV, model.LeaderName, model.MemberCurrentNum, model.MemberMaxNum, model.Msg));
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
            model = (ApplyFamilyViewItemModel)obj;
        }

        /// <summary>
        /// Public pair for callers outside the list: UpdateData only stores the model, so
        /// RefreshView must follow it to change the labels.
        /// </summary>
        public void UpdateData(ApplyFamilyViewItemModel m)
        {
            this.model = m;
        }

        private void refreshView()
        {
            nameLabel.text = string.Format("{0} LV{1}", model.FamilyName, model.LV);
            nickNameLabel.text = string.Format(Localization.Get("zuzhang") + ": {0}", model.LeaderName);
            numLabel.text = string.Format(Localization.Get("renshu")+": {0}/{1}", model.MemberCurrentNum, model.MemberMaxNum);
            // A full family shows the "ym" text whatever its Status. Otherwise Status 0 shows
            // nothing, and any other Status shows the "ysq" text wrapped in NGUI red color tags.
            statusLabel.text = model.MemberCurrentNum >= model.MemberMaxNum ? Localization.Get("ym") : model.Status == 0 ? string.Empty : "[FF0000]" + Localization.Get("ysq") + "[-]";
        }

        public void RefreshView()
        {
            refreshView();
        }
    }
}
