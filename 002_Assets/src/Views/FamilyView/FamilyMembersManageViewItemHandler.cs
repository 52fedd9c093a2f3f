/*
 * Shows one member row in the management list. Its button asks for confirmation before posting
 * FireFamilyMember with that member's Id.
 */
namespace Game
{
    class FamilyMembersManageViewItemHandler : BaseListItem
    {
        private FamilyMembersViewItemModel model;

        private UILabel nameLabel;
        private UILabel scoreLabel;
        private UIButton toolBtn;

        void Awake()
        {
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "nameLabel");
            scoreLabel = NGUIUtility.GetChildUILabel(gameObject, "scoreLabel");
            toolBtn = NGUIUtility.GetChildUIButton(gameObject, "toolBtn");

            UIEventListener.Get(toolBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(UnityEngine.GameObject e)
        {
            // The member's nickname goes between the quotation marks after the localized prompt.
            // Nothing is posted unless the confirm callback runs.
            ConfirmCtrl.Show(string.Format(Localization.Get("zdkc") + "“{0}”？",model.NickName),
                () =>
                {
                    NetWork.Post(Modules.FireFamilyMember, new Newtonsoft.Json.Linq.JArray(model.Id));
                });
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        void updateData(int index, object obj)
        {
            model = (FamilyMembersViewItemModel)obj;
        }

        void refreshView()
        {
            // Shows the nickname with the seat in parentheses, read from the model stored by
            // OnSetItemData.
            nameLabel.text = string.Format("{0} ({1})", model.NickName, model.Seat);
            scoreLabel.text = string.Format(Localization.Get("qrgx") + ": {0}", model.Score);
        }
    }
}
