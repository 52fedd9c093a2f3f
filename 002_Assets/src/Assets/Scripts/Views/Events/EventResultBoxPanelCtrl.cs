/*
 * Shows an event result popup with a title, an icon over a quality frame, a scrollable description
 * and a scrollable list of reward rows. The static Show creates the view under the event id. Its
 * open callback then looks the controller up by that id and runs UpdateData, RefreshView and the
 * pop-in animation in that order. RefreshView reads only the fields that UpdateData stored.
 * Pressing okBtn calls hide, which closes the window by the stored id and broadcasts two
 * notifications.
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
    class EventResultBoxPanelCtrl : CtrlBase<EventsModel, EventResultBoxPanelCtrl>, ICtrlBase
    {

        UILabel titleLbl;
        UISprite iconBg;
        UISprite iconSprite;
        UILabel descTextLbl;
        UIButton okBtn;
        UIButton sureBtn;
        UIPanel itemListPanel;
        #region attr
        /// <summary>
        /// Serves as the view name in Show and as the key that hide passes to Close, so UpdateData
        /// must have set it before hide runs.
        /// </summary>
        string id;
        string title;
        string quality;
        string spriteId;
        string desc;
        /// <summary>
        /// Each element is read as a JArray: index 0 is the icon id, and indices 1 and 3 fill the
        /// row text.
        /// </summary>
        JArray itemsData;
        #endregion


        /// <summary>
        /// Links UI
        /// </summary>
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            iconBg = GetChildUISprite("iconBg");
            iconSprite = GetChildUISprite("iconSprite");
            descTextLbl = GetChildUILabel("descText");
            okBtn = GetChildUIButton("okBtn");
            itemListPanel = GetChildUIPanel("itemList");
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
        public void UpdateData(string dataId, string dataTitle, string dataQuality, 
            string dataSpriteId, string dataDesc,
            JArray dataItemsData)
        {
            this.id = dataId;
            this.title = dataTitle;
            this.quality = dataQuality;
            this.spriteId = dataSpriteId;
            this.desc = dataDesc;
            this.itemsData = dataItemsData;
        }
        /// <summary>
        /// refresh view
        /// </summary>
        public void RefreshView()
        {
            titleLbl.text = title;
            iconSprite.GetComponent<UISprite>().spriteName = spriteId;
            // The quality value is looked up under "quality" in the mapping XML, and that node's
            // "sprite" attribute becomes the frame sprite.
            iconBg.GetComponent<UISprite>().spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", quality).Attributes["sprite"].Value;
            descTextLbl.text = desc;
            // Clears the rows left by a previous refresh. Destroy is deferred to the end of the
            // frame, so these children still exist while the new rows are added below.
            foreach (Transform item in itemListPanel.transform)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            Vector2 viewSize = itemListPanel.GetViewSize();
            // Rows start at the top edge of the panel and step down 35 units each. For example, a
            // view height of 200 puts rows at y = 100, 65, 30, and so on.
            float topY = viewSize.y / 2.0f;
            GameObject itemGo;
            // The foreach casts each element to JArray, so an element that is not an array throws
            // InvalidCastException, and a null itemsData throws NullReferenceException.
            foreach (JArray itemData in itemsData)
            {
                itemGo = Statics.GetPrefabClone("Views/EventsView/EventItemView");
                itemGo.transform.parent = itemListPanel.transform;
                itemGo.transform.localPosition = new Vector3(5, topY, 0);
                itemGo.transform.localScale = Vector3.one;
                Statics.SetIconIdToUISprite(itemGo.GetChildUISprite("icon").GetComponent<UISprite>(), itemData[0].ToString());
                // The text is elements 1 and 3 of the row joined by " × ". For example, a row
                // ["7","Herb","x","3"] shows "Herb × 3".
                itemGo.GetChildUILabel("text").text = string.Format("{0} × {1}", itemData[1].ToString(), itemData[3].ToString());
                topY -= 35;
            }
            StartCoroutine(_rf());
        }

        IEnumerator _rf()
        {
            // Waits one frame so the deferred destroys, the new rows and the new text are in place
            // before both scroll views return to their start position.
            yield return null;
            itemListPanel.GetComponent<UIScrollView>().ResetPosition();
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

        public static void Show(string dataId, string dataTitle, string dataQuality, string dataSpriteId, string dataDesc, JArray dataItemsData)
        {
            Action<GameObject> openAction = window =>
            {
                //update data
                EventResultBoxPanelCtrl ctrl = Global.It.WindowMgr.Get<EventResultBoxPanelCtrl>(dataId);
                ctrl.UpdateData(dataId, dataTitle, dataQuality, dataSpriteId, dataDesc, dataItemsData);
                //refresh
                ctrl.RefreshView();
                //do anim
                ctrl.DoPopAnimate(true, null);
            };
            string viewName = dataId;
            InstantiateView("Views/EventsView/EventResultBoxPanelView", openAction, null, viewName);


        }
        /// <summary>
        /// hide the view
        /// </summary>
        public void hide()
        {
            Close(id);

            // EventViewClosed is broadcast before PopEventResult, so listeners receive them in
            // that order after the window is closed.
            Messenger.Broadcast(NotifyTypes.EventViewClosed);
            Messenger.Broadcast(NotifyTypes.PopEventResult);
        }

        public static void Hide()
        {
            // Acts on the shared static ctrl from the base class, not on an instance looked up by
            // id as Show does.
            if (ctrl != null)
            {
                ctrl.hide();
            }
        }
        #endregion

    }
}
