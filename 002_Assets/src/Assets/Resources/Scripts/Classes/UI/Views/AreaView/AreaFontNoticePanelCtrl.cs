/*
 * Shows a small text notice panel at a given local position, with a title, a key, a value and at
 * most one directional marker sprite. The static Show closes any open panel and clears the fade
 * flag. It then instantiates the view, and the callback fills the data with UpdateData and applies
 * it with RefreshView. FadeOut starts a single 0.2 second alpha tween that closes the panel when
 * it finishes. The static isFading flag is shared by every instance and stops a second fade from
 * starting while one is already running.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    /// <summary>
    /// 区域文字提示面板
    /// </summary>
    class AreaFontNoticePanelCtrl : CtrlBase<AreaModel, AreaFontNoticePanelCtrl>, ICtrlBase
    {
        public AreaFontNoticePanelCtrl()
            : base()
        {
        }

        #region 控件初始化事件监听
        UILabel titleLbl, keyLbl, valueLbl;
        UISprite markLeft, markLeftTop, markLeftBottom, markRight, markRightTop, markRightBottom, markUp, markDown;
        /// <summary>
        /// Static, so it outlives each panel instance: it is set when a fade starts and is reset
        /// only by Show, and FadeOut reads it to avoid stacking another TweenAlpha on a panel that
        /// is already fading.
        /// </summary>
        static bool isFading;
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            keyLbl = GetChildUILabel("key");
            valueLbl = GetChildUILabel("value");
            markLeft = GetChildUISprite("markLeft");
            markLeftTop = GetChildUISprite("markLeftTop");
            markLeftBottom = GetChildUISprite("markLeftBottom");
            markRight = GetChildUISprite("markRight");
            markRightTop = GetChildUISprite("markRightTop");
            markRightBottom = GetChildUISprite("markRightBottom");
            markUp = GetChildUISprite("markUp");
            markDown = GetChildUISprite("markDown");
        }
        #endregion

        #region 数据
        Vector3 position;
        string title, key, value, dir;

        /// <summary>
        /// Expects the array [x, y, title, key, value, dir]; for example [120, -40, "A", "B", "C",
        /// "left"] gives position (120, -40, 0), because the two-argument Vector3 leaves z at zero,
        /// and a non-numeric x or y throws on the float cast.
        /// </summary>
        public void UpdateData(JArray data)
        {
            position = new Vector3((float)data[0], (float)data[1]);
            title = data[2].ToString();
            key = data[3].ToString();
            value = data[4].ToString();
            dir = data[5].ToString();
        }

        public void RefreshView()
        {
            transform.localPosition = position;
            titleLbl.text = title;
            keyLbl.text = key;
            valueLbl.text = value;
            // Every marker is hidden first so that at most one is visible afterwards; a dir that
            // matches none of the cases below leaves all markers hidden.
            markLeft.transform.gameObject.SetActive(false);
            markLeftTop.transform.gameObject.SetActive(false);
            markLeftBottom.transform.gameObject.SetActive(false);
            markRight.transform.gameObject.SetActive(false);
            markRightTop.transform.gameObject.SetActive(false);
            markRight.transform.gameObject.SetActive(false);
            markRightBottom.transform.gameObject.SetActive(false);
            markDown.transform.gameObject.SetActive(false);
            markUp.transform.gameObject.SetActive(false);
            switch (dir)
            {
                case "left":
                    markLeft.transform.gameObject.SetActive(true);
                    break;
                case "leftTop":
                    markLeftTop.transform.gameObject.SetActive(true);
                    break;
                case "leftBottom":
                    markLeftBottom.transform.gameObject.SetActive(true);
                    break;
                case "right":
                    markRight.transform.gameObject.SetActive(true);
                    break;
                case "rightTop":
                    markRightTop.transform.gameObject.SetActive(true);
                    break;
                case "rightBottom":
                    markRightBottom.transform.gameObject.SetActive(true);
                    break;
                case "up":
                    markUp.transform.gameObject.SetActive(true);
                    break;
                case "down":
                    markDown.transform.gameObject.SetActive(true);
                    break;
            }

        }
        #endregion


        #region 静态方法
        #region 显示方式
        /// <summary>
        /// Closing first keeps only one notice open, and the data is applied inside the callback
        /// given to InstantiateView, after the view exists, rather than before.
        /// </summary>
        public static void Show(JArray data)
        {
            Close();
            isFading = false;
            Action<GameObject> action = window =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };

            CtrlBase<AreaModel, AreaFontNoticePanelCtrl>.InstantiateView("Views/AreaView/AreaFontNoticePanelView", action);
        }

        /// <summary>
        /// Adds a new TweenAlpha from 1 to 0, which is why FadeOut must not call this twice; the
        /// duration is set before PlayForward so the tween runs for 0.2 seconds.
        /// </summary>
        void fadeOut()
        {
            isFading = true;

            TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
            ta.from = 1f;
            ta.to = 0f;
            ta.AddOnFinished(new EventDelegate.Callback(() =>
            {
                Close();
            }));
            ta.duration = 0.2f;
            ta.PlayForward();

        }

        /// <summary>
        /// Does nothing when there is no controller or a fade is already in progress.
        /// </summary>
        public static void FadeOut()
        {
            if (ctrl != null && !isFading)
            {
                ctrl.fadeOut();
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Explicit ICtrlBase members that forward to the base class's own DestoryWindow and Id.
        /// </summary>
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
