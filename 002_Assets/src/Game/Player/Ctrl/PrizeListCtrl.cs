/*
 * Shows a modal prize list: a title, a description and a quality-framed icon above a scrolling
 * grid of prize rows built from model.list. Show loads the view, copies the caller's
 * PrizeListModel into this controller's model and calls RefreshView. RefreshView builds the rows
 * and starts PopUp, which brings the window forward and animates its bg child in. The sure button
 * and the mask sprite both call OnButtonClick, which runs the static PrizeListModel.onClose
 * callback if one is set. It then animates bg out and closes the window once that animation ends.
 */
using DG.Tweening.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class PrizeListCtrl : CtrlBase<PrizeListModel, PrizeListCtrl>, ICtrlBase
    {

        private UILabel titleLbl;
        private UISprite iconBg;
        private UI2DSprite iconSprite;
        private UILabel descTextLbl;
        private UIButton sureBtn;
        private UIScrollView scrollView;
        private UIGrid grid;
        private UISprite maskSprite;

        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            iconBg = GetChildUISprite("iconBg");
            iconSprite = GetChildComponent<UI2DSprite>("iconSprite");

            grid = GetChildComponent<UIGrid>("Grid");

            descTextLbl = GetChildUILabel("descText");

            sureBtn = GetChildUIButton("sureBtn");
            maskSprite = GetChildComponent<UISprite>("MaskSprite");

            scrollView = GetChildComponent<UIScrollView>("itemList");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(sureBtn.onClick, OnButtonClick);
            // Tapping the mask sprite behaves exactly like pressing the sure button.
            UIEventListener.Get(maskSprite.gameObject).onClick += (a) => 
            {
                OnButtonClick();
            };
        }

        void OnButtonClick()
        {   
            if(PrizeListModel.onClose != null)
            {
                PrizeListModel.onClose();
            }
            PopDown();
        }

        public void UpdateData(JArray data)
        {
            
        }

        public void UpdateData(PrizeListModel md)
        {
            // Copies the display fields that RefreshView reads from the caller's model.
            model.iQuality = md.iQuality;
            model.sIconId = md.sIconId;
            model.list = md.list;

            model.sDesc = md.sDesc;
            model.sName = md.sName;
            model.sTitle = md.sTitle;
        }

        public void RefreshView()
        {
            descTextLbl.text = model.sDesc;
            titleLbl.text = model.sTitle;
            // The frame sprite comes from the qualities/quality Mapping node keyed by iQuality.
            XmlNode qualityData = Mapping.GetMapping(Mapping.XmlFile.Mapping,"qualities/quality", model.iQuality.ToString(), true);
            iconBg.spriteName = qualityData.Attributes["sprite"].Value;

            Statics.Set2DSpriteToUI2DSprite(iconSprite, model.sIconId,new Vector3(2,2,1),6);

            Vector3 boundSize = iconSprite.sprite2D.bounds.size;
            // Width is fixed at 64 and height follows the sprite's aspect ratio, e.g. bounds 2 by
            // 3 give 64 * 3 / 2 = 96. Convert.ToInt16 rounds the float and throws
            // OverflowException if the result leaves the short range, as a zero-width sprite
            // would.
            iconSprite.width = 64;
            iconSprite.height = Convert.ToInt16(64 * boundSize.y / boundSize.x);

            GameObject itemPrefab = Game.Global.It.LoadPrefabs("Views/EventsView/EventItemView") as GameObject;
            // Adds one EventItemView row per prize. Hero drops show a sprite picked by quality
            // from RechargeQualityMapping instead of their own icon id, and every row's text reads
            // name × count.
            foreach (var item in model.list)
            {
                GameObject obj = NGUITools.AddChild(grid.gameObject, itemPrefab);
                UISprite sp = NGUIUtility.GetChildComponent<UISprite>(obj, "icon");
                UILabel lbl = NGUIUtility.GetChildComponent<UILabel>(obj, "text");
				if (item.dropType == DropType.Hero)
					{
						string icon = RechargeQualityMapping.It.Get(item.iQuality.ToString(), true).sprite;
						Statics.SetIconIdToUISprite(sp, icon);
					}
					else
					{
						Statics.SetIconIdToUISprite(sp, item.sIconId);
					}

				lbl.text = string.Format("{0} × {1}", item.sName, item.iCount);
            }
            // The grid and scroll view are reset only after all rows are added, so every new row
            // is laid out and the list starts from its beginning.
            grid.repositionNow = true;
            scrollView.ResetPosition();
            StartCoroutine(PopUp());
        }

        public static void Show(PrizeListModel data)
        {
            Action<GameObject> onWindowLoadedHandler = window =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };
            InstantiateView("Views/PrizeListView", onWindowLoadedHandler, null, String.Empty, true);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }

        void PopDown()
        {
            // Close runs in the animation's completion callback, so the window stays on screen
            // until the pop-out finishes.
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(gameObject, "bg"), false, () =>
            {
                Close();
            });
        }
    
        private IEnumerator PopUp()
        {
            // Brings the window to the front, waits one frame, then calls OnSceen and plays the
            // pop-in on bg.
            NGUITools.BringForward(gameObject);
            yield return null;
            OnSceen();
            NGUIUtility.PopAnimate(NGUIUtility.GetChild(gameObject, "bg"), true);
        }
    }
}
