/*
 * Plays a timed forging animation panel, then runs a callback. Show instantiates the view only
 * when no instance exists. After instantiation it stores the callback and timeout and sets the
 * background sprite, its size and the animation frame prefix and speed. Update closes the panel
 * once Time.fixedTime has moved timeout seconds past the time stamped in InitLinks. OnDestroy then
 * invokes the callback, so the caller's work runs after the window is gone.
 */
namespace Game
{
    using Newtonsoft.Json.Linq;
    using System;
    using UnityEngine;

    internal class ForgingAnimationPanelCtrl : CtrlBase<ModelBase, ForgingAnimationPanelCtrl>, ICtrlBase
    {
        private UISprite bg;
        private UISpriteAnimation uiAni;
        private float timeout;
        private float date;
        private Action completeCallback;

        protected override void InitLinks()
        {
            this.bg = base.GetChildUISprite("bg");
            this.uiAni = base.GetChildComponent<UISpriteAnimation>("animationSprite");
            // Start time of the display, in fixed time; the timeout is measured from here.
            this.date = Time.fixedTime;
        }

        public void UpdateData(JArray data)
        {
        }

        public void UpdateData(Action callback, float t)
        {
            this.completeCallback = callback;
            this.timeout = t;
        }

        public void RefreshView()
        {
        }

        public void RefreshView(string bgId, int bgWidth, int bgHeight, string aniId, int framesPerSecond)
        {
            // Raises the panel's depth so it draws above windows that are already open.
            NGUITools.BringForward(base.gameObject);
            this.bg.spriteName = bgId;
            this.bg.width = bgWidth;
            this.bg.height = bgHeight;
            this.uiAni.namePrefix = aniId;
            this.uiAni.framesPerSecond = framesPerSecond;
        }

        public static void Show(Action callback, float t = 1f, string bgId = "duanzaodonghuadiban", int bgWidth = 430, int bgHeight = 0x102, string aniId = "duanzaodonghua", int framesPerSecond = 10)
        {
            // If a panel already exists, this call does nothing and its callback is never stored
            // or run.
            if (CtrlBase<ModelBase, ForgingAnimationPanelCtrl>.ctrl == null)
            {
                Action<GameObject> onAfterInstantiated = delegate (GameObject window) {
                    CtrlBase<ModelBase, ForgingAnimationPanelCtrl>.ctrl.UpdateData(callback, t);
                    CtrlBase<ModelBase, ForgingAnimationPanelCtrl>.ctrl.RefreshView(bgId, bgWidth, bgHeight, aniId, framesPerSecond);
                };

                CtrlBase<ModelBase, ForgingAnimationPanelCtrl>.InstantiateView("Views/UIAnimationsView/ForgingAnimationPanelView", onAfterInstantiated, null, string.Empty, false, false);
            }
        }

        private void Update()
        {
            // With the default t = 1, the panel closes about one second of fixed time after
            // InitLinks ran.
            if (Time.fixedTime - this.date >= this.timeout)
            {
                this.date = Time.fixedTime;
                CtrlBase<ModelBase, ForgingAnimationPanelCtrl>.Close(string.Empty);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The callback is only set through UpdateData, so a panel created some other way
            // closes without calling anything.
            if (this.completeCallback != null)
            {
                this.completeCallback();
            }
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
