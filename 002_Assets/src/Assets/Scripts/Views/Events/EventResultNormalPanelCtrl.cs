/*
 * Shows an event result with a title, a description, an event title, and one icon over a quality
 * frame. The icon is either an atlas sprite or a UI2DSprite. Show creates the view under the event
 * id, and the open callback fetches the controller by that id and runs UpdateData, RefreshView and
 * the pop-in animation in that order. RefreshView hides both icon widgets and re-enables exactly
 * one of them according to iconType, then resets the description scroll view a frame later. The ok
 * button calls hide, which closes by the stored id and broadcasts EventViewClosed and then
 * PopEventResult.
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
    class EventResultNormalPanelCtrl : CtrlBase<EventsModel, EventResultNormalPanelCtrl>, ICtrlBase
    {

        UILabel titleLbl;
        UILabel descTextLbl;
        UIButton okBtn;
        UILabel step1FontValueLbl;
        UISprite iconBg;
        /// <summary>
        /// Used for every iconType except "role".
        /// </summary>
        UISprite iconSprite1;
        /// <summary>
        /// Used only when iconType is "role". It draws a single sprite asset rather than an atlas
        /// entry.
        /// </summary>
        UI2DSprite iconSprite2;
        #region attr
        string id;
		/// <summary>
		/// Compared exactly against "role", case-sensitive. Any other value, including null,
		/// selects the atlas icon.
		/// </summary>
		string iconType;
		string quality;
		string spriteId;
        string title;
        string desc;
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
            iconBg = GetChildUISprite("iconBg");
            iconSprite1 = GetChildUISprite("iconSprite1");
            iconSprite2 = GetChildComponent<UI2DSprite>("iconSprite2");
            // Fixes the UI2DSprite's draw depth at 70 among the panel's widgets.
            iconSprite2.depth = 70;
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
        public void UpdateData(string dataId, string dataIconType, string dataQuality, string dataSpriteId, string dataTitle, string dataDesc, string dataEventTitle)
        {
            this.id = dataId;
            this.iconType = dataIconType;
            this.quality = dataQuality;
            this.spriteId = dataSpriteId;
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
            step1FontValueLbl.text = eventTitle;

            // Both icons are turned off first, so a refresh that changes iconType never leaves the
            // previous icon visible.
            iconSprite1.gameObject.SetActive(false);
            iconSprite2.gameObject.SetActive(false);
            if (iconType == "role")
            {
                iconSprite2.gameObject.SetActive(true);
                // spriteId, the scale (2, 2, 1) and the three numbers are passed unchanged to
                // Statics.Set2DSpriteToUI2DSprite.
                Statics.Set2DSpriteToUI2DSprite(iconSprite2, spriteId, new Vector3(2, 2, 1), 6, -0, 32);

            }
            else
            {
                iconSprite1.gameObject.SetActive(true);
                // In this branch spriteId is an atlas sprite name and is assigned directly.
                iconSprite1.GetComponent<UISprite>().spriteName = spriteId;
            }
            // The frame comes from the "sprite" attribute of the "quality" mapping entry, and this
            // lookup is the same for both icon kinds.
            iconBg.GetComponent<UISprite>().spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", quality).Attributes["sprite"].Value;

			StartCoroutine(_rf());
        }
		IEnumerator _rf()
		{
			// Waits one frame so the new text is laid out before the description's parent scroll
			// view returns to its start position.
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
            NGUIUtility.PopAnimate(GetChild("bg"), flag, onComplete, during);
        }

        public static void Show(string dataId, string dataIconType, string dataQuality, string dataSpriteId, string dataTitle, string dataDesc, string dataEventTitle)
        {
            Action<GameObject> openAction = window =>
            {
                //update data
                EventResultNormalPanelCtrl ctrl = Global.It.WindowMgr.Get<EventResultNormalPanelCtrl>(dataId);
                ctrl.UpdateData(dataId, dataIconType, dataQuality, dataSpriteId, dataTitle, dataDesc, dataEventTitle);
                //refresh
                ctrl.RefreshView();
                //do anim
                ctrl.DoPopAnimate(true, null);
            };
            string viewName = dataId;
            InstantiateView("Views/EventsView/EventResultNormalPanelView", openAction, null, viewName);


        }
        /// <summary>
        /// hide the view
        /// </summary>
        public void hide()
        {
            Close(id);

            // EventViewClosed goes out before PopEventResult, and both are sent after the window
            // is closed.
            Messenger.Broadcast(NotifyTypes.EventViewClosed);
            Messenger.Broadcast(NotifyTypes.PopEventResult);
        }

        public static void Hide()
        {
            // Uses the shared static ctrl, not the per-id instance that Show fetches.
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }
        #endregion

    }
}
