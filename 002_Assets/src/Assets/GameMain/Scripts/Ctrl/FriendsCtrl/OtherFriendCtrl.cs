/*
 * Window that shows another player's heroes and fighting power. Show instantiates the view, fills
 * the model from the JSON and calls SliderIn. SliderIn slides the window up, and only after the
 * slide does it hide the other visible windows and call RefreshView, which hands the hero list to
 * the scroll view's list content. The back button, or AddFriendEcho after an add request, calls
 * SlideOut, which restores the other windows and closes after sliding down. Static
 * OtherFriendModel fields decide whether the add button works and whether the power label shows.
 */
using UnityEngine;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class OtherFriendCtrl : CtrlBase<OtherFriendModel, OtherFriendCtrl>, ICtrlBase
    {
        private UIPanel panel;
        private UIScrollView scrollView;
        private UIButton backButton;
        private UIButton addButton;
        private UILabel fightLabel;

        void Start()
        {

        }

        void Update()
        {

        }

        protected override void InitLinks()
        {
            panel = GetChildComponent<UIPanel>("Scroll View");
            backButton = GetChildComponent<UIButton>("BackButton");
            addButton = GetChildComponent<UIButton>("AddButton");
            fightLabel = GetChildComponent<UILabel>("FightLabel");
            // When the static flag is true, the add button is hidden here and InitEventListeners
            // attaches no handler to it.
            if (OtherFriendModel.showAddFriendButton)
            {
                addButton.gameObject.SetActive(false);
            }

        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, OnBackClick);
            if (!OtherFriendModel.showAddFriendButton)
            {
                EventDelegate.Set(addButton.onClick, AddButtonClick);
            }
        }

        private void AddButtonClick()
        {
            // Sends the id held in the static model field, wrapped in a one-element JSON array.
            NetWork.Post(Modules.AddFreind, new JArray(OtherFriendModel.sFriendId));
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

        }

        private void OnBackClick()
        {
            SlideOut();
        }

        public void UpdateData(JArray data)
        {

        }
        /// <summary>
        /// Expects data[0] to be a JArray of hero arrays. Each one becomes a HeroModule marked as
        /// not the player's own and given the passed clickability. The model list is cleared first,
        /// so repeated calls replace the list instead of appending to it.
        /// </summary>
        public void UpdateData(JArray data, bool heroClickable = true)
        {
            model.list.Clear();
            foreach (var i in (JArray)data[0])
            {
                HeroModule hero = new HeroModule((JArray)i);
                hero.bIsMine = false;
                hero.heroClickable = heroClickable;
                model.list.Add(hero);
            }
        }

        public void RefreshView()
        {
            // Stored in a static field on MemberContainer; the action hides a container's button.
            System.Action<MemberContainer> action = (MemberContainer con) =>
            {
                con.button.gameObject.SetActive(false);
            };
            MemberContainer.ac = action;

            // The list content takes objects, so each HeroModule is cast to object before the list
            // is built.
            var lists = new System.Collections.Generic.List<object>();
            var ls = model.list.Cast<object>();
            lists = ls.ToList();
            AdvenceListContent content = panel.GetComponentInChildren<AdvenceListContent>();
            content.SetData(lists);
            // The label shows only when the static power string has text; a null or empty string
            // hides it.
            if (!string.IsNullOrEmpty(OtherFriendModel.fightPower))
            {
                fightLabel.gameObject.SetActive(true);
                fightLabel.text = Localization.Get("wjzl") + "：" + OtherFriendModel.fightPower;
            }
            else
            {
                fightLabel.gameObject.SetActive(false);
            }
        }

        public static new void Show(JArray data, bool heroClickable = true)
        {
            System.Action<GameObject> ac = window =>
            {
                OtherFriendCtrl ctrl = window.GetComponent<OtherFriendCtrl>();
                ctrl.UpdateData(data, heroClickable);
                ctrl.SliderIn();
            };
            InstantiateView("Views/FriendsView/OtherFriendView", ac);
        }

        public void SlideOut()
        {
            // Other windows are shown again before the slide out, undoing what SliderIn hid.
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, () => { Close(); });
        }

        public void SliderIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up,
            () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }

        internal void AddFriendEcho(JArray jArray)
        {
            SlideOut();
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
