/*
 * Pops up a titled list of prize drops. Both Show overloads instantiate the view and then, through
 * the static ctrl, copy the title and drops into the model with UpdateData and build the list with
 * RefreshView, which also plays the pop-up animation. The confirm button and the mask both run
 * OnButtonClick. It invokes the static PrizeListModel.onClose if set, then animates the panel out
 * and closes it.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    public class SimplePrizeListCtrl : CtrlBase<PrizeListModel, SimplePrizeListCtrl>, ICtrlBase
    {
        UILabel titleLbl;
        UISprite maskSprite;
        UIButton sureBtn;
        UIScrollView scrollView;
        UIGrid grid;

        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");
            grid = this.GetChildComponent<UIGrid>("Grid");
            sureBtn = GetChildUIButton("sureBtn");
            scrollView = this.GetChildComponent<UIScrollView>("itemList");
            maskSprite = this.GetChildComponent<UISprite>("MaskSprite");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(sureBtn.onClick, OnButtonClick);
            // The mask click ignores its GameObject argument and takes the same path as the
            // confirm button.
            UIEventListener.Get(maskSprite.gameObject).onClick += (a) => { OnButtonClick(); };
        }

        void OnButtonClick()
        {
            // onClose is static, so it holds whatever callback was last assigned. It runs before
            // the close animation starts.
            if (PrizeListModel.onClose != null) PrizeListModel.onClose();
			
			PopDown();
        }

        // Use this for initialization
        void Start()
        {
            
        }

        void Update()
        {

        }

        public void UpdateData(JArray data)
        {

        }

        /// <summary>
        /// Each token is read by position: 0 icon id, 1 name, 2 quality, 3 count, 5 drop type; slot
        /// 4 is not read. A fresh list replaces the previous one.
        /// </summary>
        public void UpdateData(string title, JArray data)
        {
            model.sTitle = title;
            model.list = new List<DropModel>();
            foreach (JToken token in data)
            {
                model.list.Add(new DropModel
                {
                    sIconId = (string)token[0],
                    sName = (string)token[1],
                    iQuality = (int)token[2],
                    iCount = (int)token[3],
                    dropType = (DropType)(int)token[5],
                });
            }
        }

        public void UpdateData(string title, List<DropModel> data)
        {
            model.sTitle = title;
            model.list = new List<DropModel>();
            foreach (var drop in data)
            {
                // Each drop is copied into a new DropModel, so later changes to the caller's items
                // don't reach the model.
                model.list.Add(
                    new DropModel
                    {
                        sIconId = drop.sIconId,
                        sName = drop.sName,
                        iCount = drop.iCount,
                        dropType = drop.dropType,
                        iQuality = drop.iQuality,
                    });
            }
        }

        public void RefreshView()
        {
            titleLbl.text = model.sTitle;
            GameObject go = (GameObject)Global.It.LoadPrefabs("Views/SimplePrizeListView/ItemView");
            foreach (var m in model.list)
            {
                var obj = NGUITools.AddChild(grid.gameObject, go);
                var icon = NGUIUtility.GetChildComponent<UISprite>(obj, "icon");
                var text = NGUIUtility.GetChildComponent<UILabel>(obj, "text");
                // Hero drops show the sprite mapped from their quality instead of their own icon
                // id.
                if (m.dropType == DropType.Hero)
                {
                    string iconId = Singleton<RechargeQualityMapping>.It.Get(m.iQuality.ToString()).sprite;
                    Statics.SetIconIdToUISprite(icon, iconId, false);
                }
                else {
                    Statics.SetIconIdToUISprite(icon, m.sIconId, false);
                }
                // Example: name "Coin" and count 5 give "Coin x 5".
                text.text = string.Format("{0} x {1}", m.sName, m.iCount);
            }
            grid.repositionNow = true;
            scrollView.ResetPosition();
            // The pop-up runs after the grid is filled and the scroll view reset.
            PopUp();
        }

        public static void Show(string title, JArray data)
        {
            var callback = new System.Action<GameObject>(window =>
            {
                ctrl.UpdateData(title, data);
                ctrl.RefreshView();
            });
            InstantiateView("Views/SimplePrizeListView/SimplePrizeListView", callback);
        }

        public static void Show(string title, List<DropModel> data)
        {
            var callback = new System.Action<GameObject>(window =>
            {
                ctrl.UpdateData(title, data);
                ctrl.RefreshView();
            });
            InstantiateView("Views/SimplePrizeListView/SimplePrizeListView", callback);
        }
		
		void PopDown () {
			// The window closes only after the "bg" child finishes its pop-down animation.
			NGUIUtility.PopAnimate(NGUIUtility.GetChild( gameObject, "bg" ), false, delegate { 
				Close();
			});
		}
		
		void PopUp () {
			NGUIUtility.PopAnimate(NGUIUtility.GetChild( gameObject, "bg" ), true, null);
		}

        #region ICtrlBase implementation

        void ICtrlBase.DestoryWindow () {
            DestoryWindow ();
        }

        string ICtrlBase.Id {
            get {
                return Id;
            }
        }

        #endregion
    }
}
