/*
 * List cell for rated battle rankings. The list calls OnSetItemData with a
 * RatedBattleRankItemModel, which is stored and then drawn as rank number, name and badge count.
 * Clicking the block child opens the friend or the stranger info window for that row.
 */
namespace Game
{
    using UnityEngine;

    internal class RatedBattleRankItemHandler : BaseListItem
    {
        private UISprite baseSprite;
        private UISprite block;
        private UILabel NoLabel;
        private UISprite numBlock;
        private UILabel nameLabel;
        private UILabel numLabel;
        private RatedBattleRankItemModel model;

        private void Awake()
        {
            this.NoLabel = NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "NoLabel");
            this.nameLabel = NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "nameLabel");
            this.numLabel = NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "numLabel");
            this.block = NGUIUtility.GetChildComponent<UISprite>(base.gameObject, "block");
            this.numBlock = NGUIUtility.GetChildComponent<UISprite>(base.gameObject, "numBlock");
            this.baseSprite = base.gameObject.GetComponent<UISprite>();
            UIEventListener.Get(this.block.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
        }

        private void OnClick(GameObject e)
        {
            // The host's own row opens nothing. Friends and strangers get different notifications,
            // both carrying Id and TotalPower as strings.
            if (!this.model.IsHost)
            {
                if (this.model.IsFriend)
                {
                    Messenger.Broadcast<string, string>(NotifyTypes.OpenFriendInfoWindow, this.model.Id.ToString(), this.model.TotalPower.ToString());
                }
                else
                {
                    Messenger.Broadcast<string, string>(NotifyTypes.OpenStrangerFriendInfoWindow, this.model.Id.ToString(), this.model.TotalPower.ToString());
                }
            }
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            this.updateData(index, obj);
            this.refreshView();
        }

        private void refreshView()
        {
            this.NoLabel.text = string.Format("No.{0}", this.model.No);
            this.nameLabel.text = this.model.Name;
            this.numLabel.text = this.model.BadgeNum.ToString();
            // Cells are reused, so both branches set numBlock and the background. A host row would
            // otherwise leave its look on the next row drawn in that cell.
            if (this.model.IsHost)
            {
                this.numBlock.gameObject.SetActive(true);
                this.baseSprite.spriteName = "wanjiapaimingxianshiban";
            }
            else
            {
                this.numBlock.gameObject.SetActive(false);
                this.baseSprite.spriteName = "shijianwenzikuang";
            }
        }

        private void updateData(int index, object obj)
        {
            // Any object that is not a RatedBattleRankItemModel makes this cast throw.
            this.model = (RatedBattleRankItemModel) obj;
        }
    }
}
