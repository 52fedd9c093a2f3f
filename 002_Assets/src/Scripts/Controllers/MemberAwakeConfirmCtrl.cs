/*
 * Drives a confirmation popup for awakening the hero held in the static
 * MemberAwakeConfirmModel.heroData. Show instantiates the view, and its callback loads the
 * requirements, colours the labels and pops the window up. OK posts the awake request and locks
 * the button until OnAwakeUpdate writes the reply into the hero. OnRaiseLevelEcho closes with the
 * model's CallbackAction run, while cancel and the mask close without it.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class MemberAwakeConfirmCtrl : CtrlBase<MemberAwakeConfirmModel, MemberAwakeConfirmCtrl>, ICtrlBase
    {
        private UIButton oKButton;
        private UIButton cancelButton;
        private UILabel levelLabel;
        private UILabel goldManLabel;
        private UILabel goldCoinLabel;

        private UIWidget container;
        private UISprite maskSprite;

        private void Start()
        {
            
        }

        private void Update()
        {
            
        }

        protected override void InitLinks()
        {
            container = GetChildComponent<UIWidget>("Container");
            maskSprite = GetChildComponent<UISprite>("MaskSprite");
            oKButton = GetChildComponent<UIButton>("OKButton");
            cancelButton = GetChildComponent<UIButton>("CancelButton");
            levelLabel = GetChildComponent<UILabel>("LevelLabel");
            goldManLabel = GetChildComponent<UILabel>("GoldManLabel");
            goldCoinLabel = GetChildComponent<UILabel>("GoldCoinLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(oKButton.onClick, OnOkClick);
            EventDelegate.Add(cancelButton.onClick, OnCancelClick);
           // Clicking the mask sprite closes the popup just as cancel does, without running the
           // callback.
           UIEventListener.Get(maskSprite.gameObject).onClick = OnMaskClick;
        }

        private void OnMaskClick(GameObject go)
        {
            PopDown(false);
        }

        private void OnOkClick()
        {
            // Sends the hero's id wrapped in its own array plus an empty second array. The button
            // stays disabled until OnAwakeUpdate re-enables it, so repeated clicks cannot post
            // again first.
            NetWork.Post(Modules.MembersAwakeMulti, new JArray() { new JArray(MemberAwakeConfirmModel.heroData.iId), new JArray() }, 1f, null, false);
            oKButton.isEnabled = false;
        }

        private void OnCancelClick()
        {
            PopDown(false);
        }

        /// <summary>
        /// The reply is positional: indexes 1 to 5 hold awake level, level, exp, exp needed and
        /// power, written straight into heroData.
        /// </summary>
        public void OnAwakeUpdate(JArray data)
        {
            oKButton.isEnabled = true;

            HeroModule hero = MemberAwakeConfirmModel.heroData; 
            hero.iAwakeLevel = (int)data[1];
            hero.iLevel = (int)data[2];
            hero.iExp = (int)data[3];
            hero.iNeedExp = (int)data[4];
            hero.iPower = (int)data[5];
        }

        public void OnRaiseLevelEcho()
        {
            PopDown(true);
        }

        /// <summary>
        /// The requirement array is positional: index 0 is the level needed, 1 the gold and 2 the
        /// GoldMan amount, each cast to int.
        /// </summary>
        public void UpdateData(JArray data)
        {
            model.iAwakeNeedLevel = (int)data[0];
            model.iNeedGold = (int)data[1];
            model.iNeedGoldMan = (int)data[2];
        }

        public void RefreshView()
        {
            HeroModule hero = MemberAwakeConfirmModel.heroData;
            // NGUI colour markup paints a shortfall red and otherwise white. For example, with
            // iLevel 30 and iAwakeNeedLevel 40 the label reads [FF0000]40[-].
            levelLabel.text = string.Format(hero.iLevel < model.iAwakeNeedLevel ? "[FF0000]{0}[-]" : "[FFFFFF]{0}[-]", model.iAwakeNeedLevel);
            goldCoinLabel.text = string.Format(PlayerModel.instance.lGold < model.iNeedGold ? "[FF0000]{0}[-]" : "[FFFFFF]{0}[-]", model.iNeedGold);
            goldManLabel.text = string.Format(PlayerModel.instance.lGoldMan < model.iNeedGoldMan ? "[FF0000]{0}[-]" : "[FFFFFF]{0}[-]", model.iNeedGoldMan);
            // The button is only ever disabled here: when the level or either currency falls
            // short, or the hero is already at iMaxAwakeLevel. Otherwise it keeps its current
            // state.
            if (hero.iLevel < model.iAwakeNeedLevel || hero.iAwakeLevel >= hero.iMaxAwakeLevel ||
                PlayerModel.instance.lGold < model.iNeedGold || PlayerModel.instance.lGoldMan < model.iNeedGoldMan)
                oKButton.isEnabled = false;
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> action = (window) => {
                var ctrl = window.GetComponent<MemberAwakeConfirmCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.PopUp();
            };
            InstantiateView("Views/MembersAwakeView/MemberAwakeConfirmView",
                action);
        }

        public void PopDown(bool flag)
        {
            // With flag true the callback runs first; then the container animates out and Close
            // runs when the animation finishes.
            if (flag && MemberAwakeConfirmModel.CallbackAction != null)
                MemberAwakeConfirmModel.CallbackAction();
            NGUIUtility.PopAnimate(container.gameObject, false, () => Close(), -1);
        }

        public void PopUp()
        {
            NGUITools.BringForward(gameObject);
            NGUIUtility.PopAnimate(container.gameObject, true);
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
