/*
 * Drives one row of the vice-leader list: the member's name and seat, a score, and one of two
 * buttons depending on whether the member is currently vice leader. Either button broadcasts the
 * row index and the wanted state, along with a callback that sets the row's seat from the bool it
 * receives and swaps the visible button. The list calls OnSetItemData to bind each row to its
 * index and model.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class FamilySetSeatViewItemHandler : BaseListItem
    {

        #region UI字段
        UILabel nameLabel;
        UILabel scoreLabel;
        UIButton toolBtn1;
        UIButton toolBtn2;
        #endregion

        #region 数据字段
        FamilyMembersViewItemModel model;
        int _index;
        #endregion

        #region 内部方法
        // Use this for initialization
        void Awake()
        {
            nameLabel = NGUIUtility.GetChildUILabel(gameObject, "nameLabel");
            scoreLabel = NGUIUtility.GetChildUILabel(gameObject, "scoreLabel");
            toolBtn1 = NGUIUtility.GetChildUIButton(gameObject, "toolBtn1");
            toolBtn2 = NGUIUtility.GetChildUIButton(gameObject, "toolBtn2");
            UIEventListener.Get(toolBtn1.gameObject).onClick += OnClick;
            UIEventListener.Get(toolBtn2.gameObject).onClick += OnClick;
        }

        #endregion

        #region 界面事件
        void OnClick(GameObject e)
        {
            // The second value is the requested new state, true when the row is not yet vice
            // leader; e.g. a member at index 4 sends [4, true].
            Messenger.Broadcast<JArray, System.Action<bool>>(NotifyTypes.FamilySetSeatItemCheckAction,
                new JArray(_index, model.SeatType != FamilySeatType.ViceLeader),
                (result) =>
            {
                // A false result sets the row to Member, so a refused check keeps the member
                // button visible.
                model.SeatType = result ? FamilySeatType.ViceLeader : FamilySeatType.Member;
                refreshBtn();
            });
        }
        #endregion

        #region 继承的方法

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        #endregion

        #region 数据操作
        void updateData(int index, object obj)
        {
            model = (FamilyMembersViewItemModel)obj;
            _index = index;
        }
        #endregion

        #region 界面操作
        void refreshView()
        {
            nameLabel.text = string.Format("{0} ({1})", model.NickName, model.Seat);
            scoreLabel.text = string.Format(Localization.Get("qrgx") + ": {0}", model.Score);
            refreshBtn();
        }

        void refreshBtn()
        {
            // toolBtn1 shows for a vice leader and toolBtn2 for anyone else, so exactly one of
            // them is visible.
            if (model.SeatType == FamilySeatType.ViceLeader)
            {
                toolBtn1.gameObject.SetActive(true);
                toolBtn2.gameObject.SetActive(false);
            }
            else
            {
                toolBtn1.gameObject.SetActive(false);
                toolBtn2.gameObject.SetActive(true);
            }
        }
        #endregion
    }
}
