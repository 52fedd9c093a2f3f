/*
 * Controller for the hero awakening list. Show fills it from a server array, either reusing the
 * open view or loading the prefab and sliding it in. A click on a hero button inside this view
 * opens the confirm window through Messenger, with a callback that refreshes that row afterwards.
 * Resource changes redraw the team status bar.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //英雄觉醒列表：点英雄的觉醒按钮打开觉醒确认窗口，觉醒后刷新该行
    public class MembersAwakeCtrl : CtrlBase<MemberAwakeModel, MembersAwakeCtrl>, ICtrlBase
    {
        private UIPanel panel;
        private UIButton backButton;
        private TeamStates teamStates;

        /// <summary>
        /// Each row's button shows the awaken sprite and is disabled once the hero's awake level
        /// reaches its max; RefreshView stores this in the static MemberContainer.ac ahead of
        /// SetData.
        /// </summary>
        private Action<MemberContainer> conAction = (MemberContainer con) =>
        {
            UISprite sprite = NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
            sprite.spriteName = "juexing";
            con.button.isEnabled = con.heroData.iAwakeLevel < con.heroData.iMaxAwakeLevel;
        };

        protected override void InitLinks()
        {
            panel = GetChildComponent<UIPanel>("ScrollPanel");
            backButton = GetChildComponent<UIButton>("BackButton");
            teamStates = GetChildComponent<TeamStates>("TeamStates");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, SlideOut);
            Messenger.AddListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
            Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners are removed only while Global.It still exists.
            if (Global.It != null)
            {
                Messenger.RemoveListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
                Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
            }
        }

        private void OnResourceChange(PlayerModel mo)
        {
            teamStates.RefreshView(mo);
        }

        private void OnHeroButtonClick(MemberContainer heroCom)
        {
            // The click message is global, so buttons belonging to other views are ignored.
            if (!heroCom.transform.IsChildOf(transform)) return;
            model.selectedHero = heroCom;
            Action callback = () => model.selectedHero.RefreshAwakeView();
            Messenger.Broadcast<HeroModule, Action>(NotifyTypes.OpenMembersAwakeConfirmWindow, heroCom.heroData, callback);
        }

        //0:英雄列表
        public void UpdateData(JArray data)
        {
            model.list.Clear();
            // data[0] holds one array per hero, each turned into a HeroModule. The list is cleared
            // first, so a call replaces rather than appends.
            foreach (JArray rawData in data[0])
            {
                model.list.Add(new HeroModule(rawData));
            }
        }

        public void RefreshView()
        {
            MemberContainer.ac = conAction;
            panel.GetComponentInChildren<AdvenceListContent>().SetData(model.list.Cast<object>().ToList());
            teamStates.RefreshView(PlayerModel.instance);
        }

        public static void Show(JArray data)
        {
            // An open view is refilled in place without sliding in again.
            if (ctrl != null)
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                return;
            }
            Action<GameObject> loaded = delegate (GameObject window)
            {
                MembersAwakeCtrl view = window.GetComponent<MembersAwakeCtrl>();
                view.UpdateData(data);
                view.RefreshView();
                view.SlideIn();
            };
            InstantiateView("Views/MembersAwakeView/MembersAwakeView", loaded);
        }

        public void SlideOut()
        {
            // Other windows are restored before the slide, and this one closes when the slide
            // ends; SlideIn hides them only after its own slide finishes.
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, delegate { HideAllVisibleWindow(); });
        }
    }
}
