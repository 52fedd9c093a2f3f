/*
 * Lets a family leader pick up to two vice leaders from the member list and submit the choice.
 * UpdateData turns each server member entry into a row model and hands the list to the scroll list
 * content. Row toggles reach SetViceLeader through the static MakeSetViceLeader, which enforces
 * the cap and refreshes the "current / max" label. Confirming builds a name string and an id array
 * from the rows marked as vice leader and posts them after a confirmation dialog. Show and Hide
 * create, slide in and close the single panel instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
namespace Game
{
    class FamilySetSeatPanelCtrl : CtrlBase<ModelBase, FamilySetSeatPanelCtrl>, ICtrlBase
    {

        #region UI字段
        UIButton backBtn;
        UIButton sureBtn;
        UIButton setSeatBtn;
        AdvenceListContent content;
        UILabel memberNumLabel;
        #endregion

        #region 数据字段

        /// <summary>
        /// Row models passed to the list content; the SeatType of each entry records whether that
        /// member is chosen as vice leader, and every count is derived from it.
        /// </summary>
        List<FamilyMembersViewItemModel> list;
        /// <summary>
        /// Recomputed from the list on each RefreshView rather than tracked step by step.
        /// </summary>
        int currentNum;
        /// <summary>
        /// Cap on vice leaders, set to 2 in UpdateData.
        /// </summary>
        int maxNum;

        #endregion

        #region 继承的方法

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            sureBtn = GetChildUIButton("sureBtn");
            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");
            list = new List<FamilyMembersViewItemModel>();
            memberNumLabel = GetChildUILabel("memberNumLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(sureBtn.gameObject).onClick += OnClick;
        }

        #endregion

        #region 界面事件

        void OnClick(GameObject e)
        {
            // Clicks on a disabled button are ignored.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "sureBtn":
                    var modifys = getViceLeaderList();
                    string messageText = Localization.Get("rmjg");
                    JArray ids = new JArray();
                    string viceLeaders;
                    if (modifys.Count > 0)
                    {
                        viceLeaders = string.Empty;
                        foreach (var item in modifys)
                        {
                            // Each name is followed by "、" and the last separator is trimmed
                            // below; e.g. "A" and "B" give "A、B、", then "A、B".
                            viceLeaders += item.NickName + "、";
                            ids.Add(item.Id);
                        }
                        viceLeaders = viceLeaders.Remove(viceLeaders.Length - 1, 1);
                    }
                    else
                    {
                        // With no vice leaders the message shows a localized placeholder, and
                        // confirming still posts, with an empty id array.
                        viceLeaders = Localization.Get("wu");
                    }
                   
                    ConfirmCtrl.Show(string.Format(messageText, viceLeaders), () =>
                    {
                        // Posts only when the player confirms the dialog.
                        NetWork.Post(Modules.SetFamilyViceLeaders, ids);
                    });
                    break;
            }
        }

        #endregion

        #region 数据操作

        public void UpdateData(JArray data)
        {
            // Element 0 holds the member list; each member entry supplies three strings, an int
            // and a bool at positions 0–4, and the bool picks ViceLeader or Member as the starting
            // seat.
            JArray memberList = (JArray)data[0];
            // Cleared rather than replaced, so the same list object is kept across reloads.
            list.Clear();
            foreach (JArray item in memberList)
            {
                list.Add(new FamilyMembersViewItemModel(item[0].ToString(), item[1].ToString(), item[2].ToString(), (int)item[3], string.Empty, string.Empty, (bool)item[4] ? FamilySeatType.ViceLeader : FamilySeatType.Member,false));
            }
            content.SetData(list.Cast<object>().ToList());
            currentNum = 0;
            maxNum = 2;
        }
        #endregion

        #region 界面操作
        public void RefreshView()
        {
            NGUITools.BringForward(this.gameObject);
            currentNum = getViceLeaderList().Count;
            // E.g. one vice leader chosen shows ": 1 / 2" after the localized prefix.
            memberNumLabel.text = string.Format(Localization.Get("fzz") + ": {0} / {1}", currentNum, maxNum);
        }

        /// <summary>
        /// Returns whether the row ends up as vice leader. It is true only when a check succeeds
        /// under the cap; unchecking, a full cap and an out-of-range index all return false.
        /// </summary>
        public bool SetViceLeader(int index, bool isChecked)
        {
            if (index < 0 || index >= list.Count)
            {
                return false;
            }
            if (isChecked)
            {
                // Counted before the change, so with 2 already chosen a third check is refused
                // with a popup and the row keeps its seat.
                if (getViceLeaderList().Count < maxNum)
                {
                    list[index].SeatType = FamilySeatType.ViceLeader;
                    RefreshView();
                    return true;
                }
                else
                {
                    PopMessageCtrl.Show(Localization.Get("fzzym"));
                }
            }
            else
            {
                list[index].SeatType = FamilySeatType.Member;
                RefreshView();
            }
            return false;
        }
        #endregion

        #region 控制器共有方法
        List<FamilyMembersViewItemModel> getViceLeaderList()
        {
            // Builds a new filtered list on each call.
            return list.Where(item => item.SeatType == FamilySeatType.ViceLeader).ToList();
        }
        public static void Show(JArray data)
        {
            // On first open the view is loaded and filled in the load callback, which relies on
            // the static ctrl being set by then; when the panel is already open it is refilled in
            // place without sliding.
            if (ctrl == null)
            {
                System.Action<GameObject> loadCallback = (GameObject window) =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/FamilyView/FamilySetSeatPanelView", loadCallback);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// Static entry point for row handlers; with no open panel it returns false, so nothing is
        /// selected.
        /// </summary>
        public static bool MakeSetViceLeader(int index, bool isChecked)
        {
            if (ctrl != null)
            {
                return ctrl.SetViceLeader(index, isChecked);
            }
            return false;
        }

        #endregion

        #region ICtrlBase 成员

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
