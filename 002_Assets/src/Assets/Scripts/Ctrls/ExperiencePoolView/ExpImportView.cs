/*
 * Lists heroes that can receive imported experience. Show parses data[0] rows, installs conAction
 * as the shared item action, binds the list and slides in. A hero click arrives as the global
 * "OnHeroButtonClick" message. This window stores the clicked container and broadcasts
 * OpenExpImpConfirmWindow with its hero. The listener is added when events are wired and removed
 * in OnDestroy.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class ExpImporterCtrl : CtrlBase<ExpImporterModel, ExpImporterCtrl>, ICtrlBase
    {
        private UIPanel panel;
        private UIButton backButton;
        [HideInInspector] public MemberContainer selectedHero; 

        public ExpImporterCtrl()
        {
        }

        void Start()
        {

        }

        void Update()
        {
        }

        protected override void InitLinks()
        {
            panel = this.GetChildComponent<UIPanel>("ScrollPanel");
            backButton = this.GetChildComponent<UIButton>("BackButton");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, OnBackClick);
            Messenger.AddListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Without this removal, the global message would still call into a destroyed window.
            Messenger.RemoveListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
        }

        private void OnHeroButtonClick(MemberContainer heroCom)
        {
            // The message is global, so clicks from containers in other windows arrive here too.
            // Containers outside this window's hierarchy are ignored.
            if (!heroCom.transform.IsChildOf(transform)) return;
            HeroModule hero = heroCom.heroData;
            selectedHero = heroCom;
            Messenger.Broadcast<HeroModule>(NotifyTypes.OpenExpImpConfirmWindow, hero);
        }

        void OnBackClick()
        {
            SlideOut();
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(JArray data)
        {
            model.list.Clear();
            // Expects data[0] to be an array of row arrays. Any other shape makes the cast throw.
            foreach (JArray item in (JArray)data[0])
            {
                HeroModule info = new HeroModule(item);
                info.belongWindowType = WindowType.ExpImpoter;
                model.list.Add(info);
            }
        }

        public void RefreshView()
        {
            // Sets the static action that every MemberContainer shares. The export list clears it
            // again in its own RefreshView.
            MemberContainer.ac = conAction;
            var ctl = panel.GetComponentInChildren<AdvenceListContent>();
            ctl.SetData(model.list.Cast<object>().ToList());
        }

        void OnChooseClick()
        {
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                var ctl = window.GetComponent<ExpImporterCtrl>();

                ctl.UpdateData(data);
                ctl.RefreshView();
                ctl.SlideIn();
            };

            InstantiateView("Views/ExperiencePoolView/ExpImporterView", onLoad);
        }

        /// <summary>
        /// Sets the sprite name on the child "Sprite" under the container's button.
        /// </summary>
        public static Action<MemberContainer> conAction = delegate (MemberContainer con)
        {
            UISprite choose = NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
            choose.spriteName = "xuanze";
        };

        public void SlideOut()
        {
            // Restores the windows that SlideIn hid before this one slides away.
            ShowAllVisibleWindow();

            NGUITools.BringForward(this.gameObject);

            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);

            Slide(true, Vector3.up, delegate
            {
                // Other windows are hidden only after the slide-in finishes, so they stay visible
                // while it plays.
                HideAllVisibleWindow();
            });
        }

        
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
