/*
 * Controls the match menu window, which shows two counts from a JArray and sends its two entry
 * buttons and its back button to broadcasts or a slide-out. Show instantiates the view on every
 * call; once the view loads, UpdateData stores the counts in the model, RefreshView writes the
 * labels, and the window slides in.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class MatchMenuModel : ModelBase
    {
        public int keyCount;
        public int challengeCount;
    }

    public class MatchMenuCtrl : CtrlBase<MatchMenuModel, MatchMenuCtrl>, ICtrlBase
    {
        #region Fields

        private UIButton backButton;

        private UILabel KeyLabel;
        private UILabel ChallengeLabel;

        #endregion Fields

        #region Methods
        /// <summary>
        /// Skips the first OnEnable, which comes with instantiation; every later re-enable
        /// broadcasts OpenMatchMenuWindow instead.
        /// </summary>
        private bool firstIgnore = true;
        private void OnEnable()
        {
            if (firstIgnore)
            {
                firstIgnore = false;
                return;
            }
            Messenger.Broadcast(NotifyTypes.OpenMatchMenuWindow);
        }
        protected override void InitLinks()
        {
            KeyLabel = GetChildUILabel("JingJiButton/KeyLabel");
            ChallengeLabel = GetChildUILabel("TianTiButton/ChallengeLabel");
        }

        public void UpdateData(JArray data)
        {
            // Index 0 is the key count and index 1 the challenge count; both must convert to int.
            model.keyCount = (int)data[0];
            model.challengeCount = (int)data[1];
        }

        public void RefreshView()
        {
            // Each label is the localized text, a full-width colon and the count.
            KeyLabel.text = string.Format(Localization.Get("zfzy") + "：{0}", model.keyCount);
            ChallengeLabel.text = string.Format(Localization.Get("sytzcs") + "：{0}", model.challengeCount);
        }

        /// <summary>
        /// Restores the other windows and brings this one to the front before sliding down, then
        /// closes it when the slide ends.
        /// </summary>
        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => Close());
        }

        void OnJingJiClick()
        {
            Messenger.Broadcast(NotifyTypes.CallRatedBattleEntranceData);
        }

        void OnTianTiButtonClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, SlideOut);
            EventDelegate.Add(GetChildUIButton("JingJiButton").onClick, OnJingJiClick);
            EventDelegate.Add(GetChildUIButton("TianTiButton").onClick, OnTianTiButtonClick);
        }

        /// <summary>
        /// Brings the window forward and slides it up, hiding the other visible windows only after
        /// the slide finishes.
        /// </summary>
        private void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }

        public static void Show(JArray data)
        {
            // The controller is taken from the loaded window itself, not from a stored instance.
            System.Action<GameObject> call = delegate(GameObject window)
            {
                MatchMenuCtrl ctrl = window.GetComponent<MatchMenuCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            InstantiateView("Views/MatchMenuView/MatchMenuView", call);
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
