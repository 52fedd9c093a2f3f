/*
 * Controls the popup window around a MemberDetail component. Show instantiates the view only when
 * none is open, loads a hero into the model, and then calls RefreshView. RefreshView passes the
 * hero to MemberDetail together with the window type held in the static MemberDetailModel.wtype,
 * then pops the panel in. The single action button also acts on wtype, so wtype must hold the
 * right value before UpdateData and RefreshView run. A click on the mask, or a call to
 * OperationEcho, animates the panel out and closes the window.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;
using Game;
using DG.Tweening.Core;

namespace Game
{
    public class MemberDetailCtrl : CtrlBase<MemberDetailModel, MemberDetailCtrl>, ICtrlBase
    {
        #region Fields

        private UISprite MaskSprite;

        private UIButton button;

        private UITable table;

        private UIPanel panel;

        private UIScrollView scrolView;

        private MemberDetail memberDetailCon;

        #endregion Fields

        #region Methods

        void Start()
        {
	
        }

        // Update is called once per frame
        void Update()
        {
	
        }

        protected override void InitLinks()
        {
            button = this.GetChildComponent<UIButton>("OrangeButton");
            table = this.GetChildComponent<UITable>("Table");
            MaskSprite = GetChildUISprite("MaskSprite");
            panel = this.GetChildComponent<UIPanel>("Panel");
            scrolView = panel.GetComponent<UIScrollView>();
            memberDetailCon = this.GetChildComponent<MemberDetail>("MemberDetail");

        }

        protected override void InitEventListeners()
        {
            // Clicking the mask animates the panel out and closes the window once the animation
            // ends.
            UIEventListener.Get(this.MaskSprite.gameObject).onClick += (GameObject a) =>
            {
                PopUp(false, () => Close());
            };
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        private void OnButtonClick()
        {
            // The action depends on the static window type; any type not listed here does nothing.
            switch (MemberDetailModel.wtype)
            {
                case WindowType.Detail:
                    // The awake confirm window receives this callback, which refreshes the level,
                    // power, weapon and experience values on the panel.
                    System.Action cb = RefreshRoleAwakeView;
                    Messenger.Broadcast<HeroModule, System.Action>(NotifyTypes.OpenMembersAwakeConfirmWindow, model.heroData, cb);
                    break;
                case WindowType.TeamEdit:
                    // Uses the hero on the item currently selected in the team edit window;
                    // nothing is sent when that window or the selection is missing.
                    DuiWuEditCtrl ctrl = DuiWuEditCtrl.ctrl;
                    if (ctrl != null && ctrl.selectedItem != null)
                    {
                        HeroModule heroData = ctrl.selectedItem.GetComponent<DragDropCtrl>().data;
                        Messenger.Broadcast(NotifyTypes.XiaZhen, heroData.iId,heroData.iSite);
                    }
                    break;
                case WindowType.Temple:
                    // Recruiting first asks for confirmation, showing the price and hero name; the
                    // request then sends the hero id and the temple type stored by UpdateData.
                    ConfirmCtrl.Show(string.Format(Localization.Get("xfxysp"), MemberDetailModel.iPrice.ToString(),memberDetailCon.heroData.sName), () =>
                                {
                                    NetWork.Post(Modules.RecruitTempleMember, 
                                        new JArray{memberDetailCon.heroData.iId,
                                        MemberDetailCtrl.ctrl.model.templeType});
                                });
                    break;
                case WindowType.WeaponUpgrade:
                    // Host heroes open a different weapon panel from other heroes; this window
                    // closes right after the broadcast.
                    Messenger.Broadcast(memberDetailCon.heroData.isHost ? NotifyTypes.CallHostWeaponPanel : NotifyTypes.CallHeroWeaponPanel,memberDetailCon.heroData.iId);
                    
                    Close();
                    break;
            }
        }

        public void RefreshRoleAwakeView()
        {
            memberDetailCon.RefreshRoleAwakeView(model.heroData);
        }

        public void RefreshView()
        {
            HeroModule heroData = model.heroData;
            memberDetailCon.RefreshView(heroData, MemberDetailModel.wtype);
            StartCoroutine(RefreshAnchors());
        }

        public void UpdateData(JArray data)
        {
            // data[0] and data[1] go to the HeroModule constructor; data[2] is read as the temple
            // type only for the Temple window type.
            model.heroData = new HeroModule((JArray)data[0], (JArray)data[1]);
            if (MemberDetailModel.wtype == WindowType.Temple)
            {
                model.templeType = (TempleModel.TempleType)(int)data[2];
            }
        }
        public void UpdateData(HeroModule data)
        {
            model.heroData = data;
        }
        private void PopUp(bool direction,TweenCallback callback)
        {
            NGUIUtility.PopAnimate(memberDetailCon.gameObject, direction, callback);
        }


        public static void Show(JArray data)
        {
            // Only one detail window can be open at a time; a call while one is open is ignored.
            if (ctrl != null) return;
            System.Action<GameObject> call = delegate (GameObject window)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };
            InstantiateView("Views/MemberDetailView/MemberDetailView", call);
        }
        public static void Show(HeroModule data)
        {
            if (ctrl != null) return;
            System.Action<GameObject> call = delegate (GameObject window)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };
            InstantiateView("Views/MemberDetailView/MemberDetailView", call);
        }

        private IEnumerator RefreshAnchors()
        {
                // Starts the pop-in animation without a completion callback, then yields one
                // frame.
                ctrl.PopUp(true,null);
            yield return null;
        }
        public void OperationEcho()
        {
            // Animates the panel out, then closes the window when the animation is done.
            NGUIUtility.PopAnimate(memberDetailCon.gameObject, false, () => Close());
        }

        #endregion Methods
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        #region Properties

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }

        #endregion Properties
    }
}
