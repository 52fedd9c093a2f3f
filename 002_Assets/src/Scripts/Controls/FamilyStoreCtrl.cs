/*
 * Runs the family store window: the silver balance, a list of store items and a countdown to the
 * next store refresh. Show loads the view and fills the model, but the list is only painted by
 * RefreshView once the slide-in ends. When the countdown runs out, a named timer broadcasts the
 * open-store notice, and a purchase reply broadcasts the same notice. The refresh button posts a
 * paid refresh after the player confirms the cost.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class FamilyStoreCtrl : CtrlBase<FamilyStoreModel, FamilyStoreCtrl>, ICtrlBase
    {
        private UILabel SilverLabel;
        private UILabel TimeLabel;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

		protected override void InitLinks() 
	    {
            SilverLabel = GetChildUILabel("SilverLabel");
            TimeLabel = GetChildUILabel("TimeLabel");
	    }
	
	    protected override void InitEventListeners() 
		{
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
            EventDelegate.Add(GetChildUIButton("RefreshButton").onClick, OnRefreshClick);
	    }

        private void OnBackClick()
        {
            SlideOut();
        }

        private void OnRefreshClick()
        {
            // The confirmation text shows model.refreshCost; the post names the family coin
            // resource and is sent only on confirm.
            ConfirmCtrl.Show(string.Format(Localization.Get("xhby"), model.refreshCost), ()=>{
                NetWork.Post(Modules.RefreshFamilyStore, new JArray(Resource.FamilyCoin));
            }, null);
        }

        public void RefreshView()
        {
            SilverLabel.text = string.Format("{0}", model.silver);

            // Searched on each refresh, so an AdvenceListContent must sit somewhere under this
            // window.
            AdvenceListContent content = this.GetComponentInChildren<AdvenceListContent>();
            content.SetData(model.list.Cast<object>().ToList());
            TimeLabel.text = string.Format(Localization.Get("xcsx"), model.refreshTime);
            // Removing before adding clears any countdown left under the same key by an earlier
            // refresh.
            Timer.RemoveTimer("fStoreRefresh");
            Timer.AddTimer("fStoreRefresh", model.refreshSeconds, null, OnTimeEnd);
        }

        public void UpdateData(JArray data)
        {
            // Server array layout: 0 silver, 1 refresh cost, 2 item list, 3 refresh time for
            // display, 4 milliseconds until the refresh.
            JArray list = (JArray)data[2];
            model.list = new List<FamilyStoreModel.FamilyStoreItem>();
            foreach (var item in list)
            {
                model.list.Add(new FamilyStoreModel.FamilyStoreItem((JArray)item));
            }
            model.silver = (int)data[0];
            model.refreshCost = (int)data[1];
            // Integer division truncates to whole seconds, e.g. 90500 ms becomes 90.
            model.refreshSeconds = (int)data[4]/1000;
            model.refreshTime = (int)data[3];
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(this.gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        public override void HideWindow()
        {
            base.HideWindow();
            // Drops the named countdown when the window is hidden.
            Timer.RemoveTimer("fStoreRefresh");
        }

        void OnTimeEnd(TimerArgs args)
        {
            // Sends the same open-store notice as a purchase reply.
            Messenger.Broadcast(NotifyTypes.OpenFamilyStore);
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            }); 
        }

        public static void Show(JArray data)
        {
            InstantiateView("Views/FamilyView/FamilyStore/FamilyStoreView", (GameObject window) =>
            {
                FamilyStoreCtrl ctrl = window.GetComponent<FamilyStoreCtrl>();
                ctrl.UpdateData(data);
                // RefreshView is not called here, because SlideIn calls it after the slide.
                ctrl.SlideIn();
            });
        }


        internal void BuyFamilyStoreItemEcho(JArray jArray)
        {
            Messenger.Broadcast(NotifyTypes.OpenFamilyStore);
        }

        #region ICtrlBase 成员

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
        #endregion
	}
}
