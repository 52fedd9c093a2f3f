/*
 * Shows a special event result whose icon depends on the effect type: an opened copy, a gained
 * weapon, or a plain sprite for any other type. Show creates the view under the event id. The open
 * callback then fetches the controller by that id and runs UpdateData, RefreshView and the pop-in
 * animation in that order. RefreshView parses the effect type as a 16-bit number, turns all three
 * icon containers off, and enables the matching one. Pressing ok calls hide, which closes by the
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
    class EventResultSpecialPanelCtrl : CtrlBase<EventsModel, EventResultSpecialPanelCtrl>, ICtrlBase
    {

        UILabel titleLbl;
        UILabel descTextLbl;
        UIButton okBtn;
        UISprite icon;
        UISprite copyIconFrame;
        UISprite copyIcon;
        UISprite weaponIconBg;
        UISprite weaponIcon;
        #region attr
        string id;
        /// <summary>
        /// Kept as text and parsed only in RefreshView, where it is compared against
        /// EventsModel.EventEffectTypes values.
        /// </summary>
        string eventType;
        /// <summary>
        /// Its meaning depends on eventType. It is a key into the CopyIcons mapping, an icon id for
        /// the weapon slot, or otherwise a raw sprite name.
        /// </summary>
        string spriteId;
        string title;
        string desc;
        #endregion


        /// <summary>
        /// Links UI
        /// </summary>
        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            descTextLbl = GetChildUILabel("descText");
            okBtn = GetChildUIButton("okBtn");
            icon = GetChildUISprite("icon");
            copyIconFrame = GetChildUISprite("copyIconFrame");
            copyIcon = GetChildUISprite("copyIcon");
            weaponIconBg = GetChildUISprite("weaponIconBg");
            weaponIcon = GetChildUISprite("weaponIcon");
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
        public void UpdateData(string dataId, string eventtype, string dataSpriteId, string dataTitle, string dataDesc)
        {
            this.id = dataId;
            this.eventType = eventtype;
            this.spriteId = dataSpriteId;
            this.title = dataTitle;
            this.desc = dataDesc;
        }
        /// <summary>
        /// refresh view
        /// </summary>
        public void RefreshView()
        {

            titleLbl.text = title;
            descTextLbl.text = desc;

            // Every refresh hides all three containers, so only the branch taken below shows one.
            icon.gameObject.SetActive(false);
            copyIconFrame.gameObject.SetActive(false);
            weaponIconBg.gameObject.SetActive(false);
            // Int16.Parse throws on null, on non-numeric text, and on values outside
            // -32768..32767, so eventType must be a short integer string such as "3".
            switch (Int16.Parse(eventType))
            {
                case (short)EventsModel.EventEffectTypes.CopyOpened:
                    copyIconFrame.gameObject.SetActive(true);
                    // spriteId is looked up in the CopyIcons mapping, and that entry's
                    // "spriteName" attribute names the sprite.
                    copyIcon.spriteName = Mapping.GetMapping(Mapping.XmlFile.CopyIcons, "icon", spriteId).Attributes["spriteName"].Value;
                    // Four specific copy ids also play the "voice06" sound, and every other copy
                    // id shows without it.
                    if (spriteId == "50002" || spriteId == "50003" || spriteId == "50004" || spriteId == "50005")
                    {
                        AudioManager.PlaySound("voice06");
                    }
                    break;
                case (short)EventsModel.EventEffectTypes.WeaponGeted:
                    weaponIconBg.gameObject.SetActive(true);
                    // Here spriteId is treated as an icon id and resolved by Statics rather than
                    // assigned as a sprite name.
                    Statics.SetIconIdToUISprite(weaponIcon, spriteId);
                    break;
                default:
                    icon.gameObject.SetActive(true);
                    // For any effect type not matched above, spriteId is used directly as the
                    // sprite name.
                    icon.spriteName = spriteId;
                    break;
            }

			StartCoroutine(_rf());
        }
		IEnumerator _rf()
		{
			// Waits one frame so the new text is in place before the description's parent scroll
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

        public static void Show(string dataId, string eventtype, string dataSpriteId, string dataTitle, string dataDesc)
        {
            Action<GameObject> openAction = window =>
            {
                //update data
                EventResultSpecialPanelCtrl ctrl = Global.It.WindowMgr.Get<EventResultSpecialPanelCtrl>(dataId);
                ctrl.UpdateData(dataId, eventtype, dataSpriteId, dataTitle, dataDesc);
                //refresh
                ctrl.RefreshView();
                //do anim
                ctrl.DoPopAnimate(true, null);

            };
            string viewName = dataId;
            InstantiateView("Views/EventsView/EventResultSpecialPanelView", openAction, null, viewName);


        }
        /// <summary>
        /// hide the view
        /// </summary>
        public void hide()
        {
            Close(id);

            Messenger.Broadcast(NotifyTypes.EventViewClosed);
            // Sent after the window is closed and after EventViewClosed.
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
