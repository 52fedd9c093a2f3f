/*
 * Shows a text-only event result dialog with a title, a scrollable description, and the
 * originating event title in the step1FontValue label. Show creates the view under the event id.
 * Its open callback then fetches the controller by that id and calls UpdateData, RefreshView and
 * the pop-in animation in that order. The ok button leads to hide, which closes the window by the
 * stored id and broadcasts EventViewClosed and then PopEventResult.
 */
using DG.Tweening.Core;
using Game;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game
{
    class EventResultDialogPanelCtrl : CtrlBase<EventsModel, EventResultDialogPanelCtrl>, ICtrlBase
    {

        UILabel titleLbl;
        UILabel descTextLbl;
        UIButton okBtn;
        UILabel step1FontValueLbl;
        #region attr
        /// <summary>
        /// Used as the view name in Show and as the key that hide passes to Close.
        /// </summary>
        string id;
        string title;
        string desc;
        /// <summary>
        /// Shown in the step1FontValue label, separately from the dialog's own title.
        /// </summary>
        string eventTitle;
        #endregion


        /// <summary>
        /// Links UI
        /// </summary>
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            descTextLbl = GetChildUILabel("descText");
            okBtn = GetChildUIButton("okBtn");
            step1FontValueLbl = GetChildUILabel("step1FontValue");
        }
        /// <summary>
        /// Init EventListeners
        /// </summary>
        protected override void InitEventListeners()
        {
            UIEventListener.Get(okBtn.gameObject).onClick += OnClick;
        }
        /// <summary>
        /// event handler
        /// </summary>
        /// <param name="go"></param>
        public void OnClick(GameObject go)
        {
            string name = go.name;
            switch (name)
            {
                case "okBtn":
                    hide();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// update local data only for refresh view
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(JArray data)
        {
            
        }
        /// <summary>
        /// update the local data only for refresh view
        /// </summary>
        public void UpdateData(string dataId, string dataTitle, string dataDesc, string dataEventTitle)
        {
            this.id = dataId;
            this.title = dataTitle;
            this.desc = dataDesc;
            this.eventTitle = dataEventTitle;
        }
        /// <summary>
        /// refresh view
        /// </summary>
        public void RefreshView()
        {
            titleLbl.text = title;
            descTextLbl.text = desc;
            this.step1FontValueLbl.text = eventTitle;
			StartCoroutine(_rf());
        }

		IEnumerator _rf()
		{
			// Waits one frame so the new description text is in place before the surrounding
			// scroll view is reset. The label's parent must carry a UIScrollView, or the next line
			// throws a NullReferenceException.
			yield return null;
			this.descTextLbl.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}

        #region show hide view

        /// <summary>
        /// show the view with animation or not
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="during"></param>
        public void DoPopAnimate(bool flag, TweenCallback onComplete, float during = -1)
        {
            // Animates the child named "bg". A during value of -1 is passed through unchanged to
            // PopAnimate.
            NGUIUtility.PopAnimate(GetChild("bg"), flag, onComplete, during);
        }

        public static void Show(string dataId, string dataTitle, string dataDesc, string dataEventTitle)
        {
            // Runs once the view exists. It fetches the controller by id rather than using the
            // static ctrl, so the data goes to the instance created under this name.
            Action<GameObject> openAction = window =>
            {
                //update data
                EventResultDialogPanelCtrl ctrl = Global.It.WindowMgr.Get<EventResultDialogPanelCtrl>(dataId);
                ctrl.UpdateData(dataId, dataTitle, dataDesc, dataEventTitle);
                //refresh
                ctrl.RefreshView();
                //do anim
                ctrl.DoPopAnimate(true, null);
            };
            string viewName = dataId;
            InstantiateView("Views/EventsView/EventResultDialogPanelView", openAction, null, viewName);


        }
        /// <summary>
        /// hide the view
        /// </summary>
        public void hide()
        {
            Close(id);

            Messenger.Broadcast(NotifyTypes.EventViewClosed);
            // Broadcast after EventViewClosed, so listeners see the close notification first.
            Messenger.Broadcast(NotifyTypes.PopEventResult);
        }

        public static void Hide()
        {
            // Uses the shared static ctrl, not the per-id lookup that Show uses.
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }
        #endregion

    }
}
