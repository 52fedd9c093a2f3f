/*
 * Drives the store window: Show passes a setup callback to InstantiateView that parses the server
 * array into the model with UpdateData and then calls SlideIn. SlideIn starts a countdown and, in
 * its slide callback, hides other windows and draws the model with RefreshView. Buying an item or
 * the countdown ending both broadcast OpenTianTiStore. The refresh button posts a paid refresh
 * request only after confirmation. The timer name tStoreRefresh is shared by SlideIn and
 * HideWindow, so hiding the window also removes the pending countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Game
{
	public class TianTiStoreCtrl : CtrlBase<TianTiStoreModel,TianTiStoreCtrl>,ICtrlBase
	{
		private UILabel SilverLabel;
		private UILabel TimeLabel;

		protected override void InitLinks ()
		{
            SilverLabel = GetChildUILabel("SilverLabel");
            TimeLabel = GetChildUILabel("TimeLabel");
		}
		protected override void InitEventListeners ()
		{
            EventDelegate.Add(GetChildUIButton("BackButton").onClick,OnBackClick);
            EventDelegate.Add(GetChildUIButton("RefreshButton").onClick,OnRefreshClick);
		}


        void OnBackClick()
        {
            SlideOut();
        }

        void OnRefreshClick()
        {
            // The post is wrapped in a delegate so nothing is sent unless the confirm dialog
            // invokes it; the cost in the message comes from model.refreshCost.
            Action doRefresh = () => NetWork.Post(Modules.RefreshTianTiStore, new JArray { new JArray(Resource.TianTiCoin) });
            ConfirmCtrl.Show(string.Format(Localization.Get("sxjs"),model.refreshCost), doRefresh);
        }

		public void RefreshView()
		{
			SilverLabel.text = string.Format("{0}",model.silver);
			AdvenceListContent content = GetComponentInChildren<AdvenceListContent>();
			// Items are passed boxed as object; TianTiStoreItem.UpdateData casts each back to
			// TianTiStoreModel.TianTiStoreItem.
			content.SetData(model.list.Cast<object>().ToList());
            TimeLabel.text = string.Format(Localization.Get("xczdsx"),model.refreshTime);

		}

        public void UpdateData(JArray data)
        {
            // Expects slot 0 silver, 1 refresh cost, 2 the item arrays, 3 the value shown in
            // TimeLabel and 4 a duration in milliseconds.
            JArray store = (JArray)data[2];
			model.list = new List<TianTiStoreModel.TianTiStoreItem>();
			foreach(JToken item in store)
				model.list.Add(new TianTiStoreModel.TianTiStoreItem((JArray)item));
            model.silver = (int)data[0];
            model.refreshCost = (int)data[1];
			// Integer division truncates, so 90500 ms gives a 90 second timer.
			model.refreshSeconds = (int)data[4] / 1000;
			model.refreshTime = (int)data[3];
        }

		public void SlideOut()
		{
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
		}

       public override  void HideWindow()
       {
            base.HideWindow();
            Timer.RemoveTimer("tStoreRefresh");

       }
       void OnTimeEnd(TimerArgs args)
       {
            Messenger.Broadcast(NotifyTypes.OpenTianTiStore);
       }

		public void SlideIn()
		{
            NGUITools.BringForward(gameObject);
            
            // The named timer is removed before it is added again, so the countdown restarts from
            // model.refreshSeconds; UpdateData must therefore run before this.
            Timer.RemoveTimer("tStoreRefresh");
            Timer.AddTimer("tStoreRefresh", model.refreshSeconds, null, OnTimeEnd);
            Slide(true, Vector3.up, () => {
				HideAllVisibleWindow();
				RefreshView();
			});
		}

        public static void Show(JArray data)
        {
            Action<GameObject> initWindow = delegate(GameObject window){
                TianTiStoreCtrl ctrl = window.GetComponent<TianTiStoreCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            InstantiateView("Views/TianTiView/TianTiStoreView",initWindow);
        }

        internal void BuyTianTiStoreItemEcho()
        {
            Messenger.Broadcast(NotifyTypes.OpenTianTiStore);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
	}

}
