/*
 * Shows a login notice popup from a [title, content] array. Show instantiates a new view each
 * time, fills both labels and pops the container in. The OK button or a click on the mask pops it
 * out and closes the window.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    // 登录后的内嵌公告面板：[标题, 内容]
    public class InlineNoticePanelCtrl : CtrlBase<ModelBase, InlineNoticePanelCtrl>, ICtrlBase
    {
        UISprite container;
        UILabel titleLabel;
        UILabel contentLabel;
        UIButton okButton;
        string title, content;

        protected override void InitLinks()
        {
            container = GetChildUISprite("Container");
            titleLabel = NGUIUtility.GetChildUILabel(container.gameObject, "TitleLabel");
            contentLabel = NGUIUtility.GetChildUILabel(container.gameObject, "ContentLabel");
            okButton = NGUIUtility.GetChildUIButton(container.gameObject, "OkButton");
        }

        protected override void InitEventListeners()
        {
            // Set replaces any earlier OK handlers, so listeners do not pile up.
            EventDelegate.Set(okButton.onClick, PopDown);
            UIEventListener.Get(GetChild("Mask")).onClick = (go) => PopDown();
        }

        public void UpdateData(JArray data)
        {
            title = data[0].ToString();
            // Content is optional and defaults to empty; both values are taken as the tokens'
            // text.
            content = data.Count > 1 ? data[1].ToString() : string.Empty;
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            titleLabel.text = title;
            contentLabel.text = content;
            container.gameObject.PopAnimate();
        }

        public static void Show(JArray data)
        {
            Action<GameObject> cb = (window) =>
            {
                var c = window.GetComponent<InlineNoticePanelCtrl>();
                c.UpdateData(data);
                c.RefreshView();
            };

            InstantiateView("Views/BoardView/InlineNoticePanelView", cb);
        }

        public void PopDown()
        {
            container.gameObject.PopAnimate(false, () =>
            {
                Close();
            });
        }

        /// <summary>
        /// These explicit interface members forward to the base class's DestoryWindow and Id.
        /// </summary>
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
