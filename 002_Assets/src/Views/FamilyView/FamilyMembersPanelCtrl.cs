/*
 * Drives the family members window. Show builds or refills the view. UpdateData splits the server
 * array into member rows for the scroll list, member and activity counts, and the viewer's own
 * row. RefreshView writes these into the labels and the icon sprite. The manage button is visible
 * only when the viewer's own row carries the leader flag. The other buttons broadcast messages,
 * confirm and post leaving the family, or call Hide.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class FamilyMembersPanelCtrl : CtrlBase<ModelBase, FamilyMembersPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private UIButton addFirendBtn;
        private UIButton leaveBtn;
        private UIButton manageBtn;

        private AdvenceListContent content;
        private List<FamilyMembersViewItemModel> list;
        private UILabel memberNumLabel;

        private UI2DSprite iconSprite;
        private UILabel myNickNameLabel;
        private UILabel mySeatLabel;
        private UILabel myScoreLabel;
        private UILabel myActiveLabel;

        private int currentNum;
        private int maxNum;

        private string spriteId;
        private string myNickName;
        private string mySeat;
        private int myScore;
        private int curActive;
        private int maxActive;
        private bool isLeader;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            addFirendBtn = GetChildUIButton("addFirendBtn");
            leaveBtn = GetChildUIButton("leaveBtn");
            manageBtn = GetChildUIButton("manageBtn");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");
            list = new List<FamilyMembersViewItemModel>();
            memberNumLabel = GetChildUILabel("memberNumLabel");

            iconSprite = this.GetChildComponent<UI2DSprite>("iconSprite");
            iconSprite.depth = 70;
            myNickNameLabel = GetChildUILabel("myNickNameLabel");
            mySeatLabel = GetChildUILabel("mySeatLabel");
            myScoreLabel = GetChildUILabel("myScoreLabel");
            myActiveLabel = GetChildUILabel("myActiveLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(addFirendBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(leaveBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(manageBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "addFirendBtn":
                    Messenger.Broadcast(NotifyTypes.CallFamilyAddFirendData);
                    break;
                case "leaveBtn":
                    // LeaveFamily is posted only from the confirm callback, so cancelling sends
                    // nothing.
                    ConfirmCtrl.Show(Localization.Get("lkjz"),Localization.Get("tcjz"),delegate()
                    {
                        NetWork.Post(Modules.LeaveFamily, new JArray());
                    });
                    break;
                case "manageBtn":
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersManageData);
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Layout: 0 member rows, 1 the viewer's own row, 2 and 3 the current and maximum
            // member count, 4 the maximum activity. A missing index or a wrong type throws on its
            // cast.
            JArray alist = (JArray)data[0];
            JArray iOwn = (JArray)data[1];

            list.Clear();
            foreach (JArray item in alist)
            {
                // Rows are read as 0, 2, 1, 5, 3, 4 into the constructor, unlike
                // FamilyMembersManagePanelCtrl, which reads 0 to 3 and passes empty strings. The
                // seat type here is always Member.
                list.Add(new FamilyMembersViewItemModel(item[0].ToString(), item[2].ToString(), item[1].ToString(), (int)item[5], item[3].ToString(), item[4].ToString(), FamilySeatType.Member));
            }
            content.SetData(list.Cast<object>().ToList());

            currentNum = (int)data[2];
            maxNum = (int)data[3];

            // Own row: index 0 is not read; 1 is the icon id, 2 the nickname, 3 the seat, 4 the
            // score, 5 the current activity and 6 the leader flag.
            spriteId = iOwn[1].ToString();
            myNickName = iOwn[2].ToString();
            mySeat = iOwn[3].ToString();
            myScore = (int)iOwn[4];
            curActive = (int)iOwn[5];
            // The activity maximum comes from the outer array, not from the own row.
            maxActive = (int)data[4];
            isLeader = (bool)iOwn[6];
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            memberNumLabel.text = string.Format(Localization.Get("renshu") + ": {0} / {1}", currentNum, maxNum);
            Statics.Set2DSpriteToUI2DSprite(iconSprite, spriteId, new Vector3(2,2,1), 6, 0, 32);
            myNickNameLabel.text = myNickName;
            mySeatLabel.text = string.Format(Localization.Get("shenfen") + ": {0}", mySeat);
            // The localized "huoyue" text is appended after the number, so a score of 120 reads
            // prefix, ": 120", then that text.
            myScoreLabel.text = string.Format(Localization.Get("qrgx") + ": {0}" + Localization.Get("huoyue"), myScore);
            myActiveLabel.text = string.Format(Localization.Get("jrhy") + ": {0} / {1}", curActive, maxActive);
            // Re-applied on every refresh, so the button hides again if the leader flag turns
            // false.
            manageBtn.gameObject.SetActive(isLeader);
        }

        public static void Show(JArray data)
        {
            // With no instance, the view is created and the callback fills it, slides it up and
            // calls HideAllVisibleWindow after the slide. Otherwise the open window is refilled
            // without sliding.
            if (ctrl == null)
            {
                System.Action<GameObject> action = window =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/FamilyView/FamilyMembersPanelView", action);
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
                // The other windows are restored before the slide down, and Close waits for the
                // slide to finish.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
