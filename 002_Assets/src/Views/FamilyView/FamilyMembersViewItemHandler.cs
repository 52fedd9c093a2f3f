/*
 * Shows one row of the family members window. It fills the name with the seat, the score, the join
 * date and the last login date from the model stored by OnSetItemData.
 */
namespace Game
{
    class FamilyMembersViewItemHandler : BaseListItem
    {
        private FamilyMembersViewItemModel model;

        private UILabel nameLabel;
        private UILabel scoreLabel;
        private UILabel loginDateLabel;
        private UILabel joinDateLabel;

        private UISprite block;

        void Awake()
        {
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "nameLabel");
            scoreLabel = NGUIUtility.GetChildUILabel(gameObject, "scoreLabel");
            loginDateLabel = NGUIUtility.GetChildUILabel(gameObject, "loginDateLabel");
            joinDateLabel = NGUIUtility.GetChildUILabel(gameObject, "joinDateLabel");
        }

        /// <summary>
        /// The model is stored before refreshView runs, and the labels it writes are looked up in
        /// Awake.
        /// </summary>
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
            // The seat follows the nickname in parentheses. The dates are inserted as the model
            // holds them, with no date format applied.
            nameLabel.text = string.Format("{0} ({1})", model.NickName, model.Seat);
            scoreLabel.text = string.Format(Localization.Get("qrgx") + ": {0}", model.Score);
            joinDateLabel.text = string.Format(Localization.Get("jrsj") + ": {0}", model.JoinDate);
            loginDateLabel.text = string.Format(Localization.Get("dlsj") + ": {0}", model.LoginDate);
        }
    }
}
