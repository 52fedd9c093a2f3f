/*
 * Shows the collection reward list: Show's setup callback runs UpdateData, which builds Prize
 * records from the first slot of the server array. It then runs RefreshView, which hands those
 * records to the list component and starts the slide-in coroutine. Claiming is shared with
 * TuJianPrizeItem: the row stores itself in model.itemToGet before posting, and GetTuJianPrizeEcho
 * passes the reply on to that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;

namespace Game
{
	public class TuJianPrizeCtrl :CtrlBase<TuJianPrizeModel,TuJianPrizeCtrl>, ICtrlBase
	{
		UIPanel panel;
		UIScrollView scrollView;
        UIButton backButton;
        UIButton addButton;
		
		void Start ()
        {
		
		}
		
		// Update is called once per frame
		void Update ()
        {
		
		}

        protected override void InitLinks()
        {
            panel = GetChildComponent<UIPanel>("Scroll View");
            backButton = GetChildComponent<UIButton>("BackButton");
        }
        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, OnBackClick);
        }

        private void OnBackClick()
        {
            SlideOut();
        }

		public void UpdateData(JArray data)
		{
			JArray prize = (JArray)data[0];

			model.list = new List <TuJianPrizeModel.Prize>();
			foreach (JToken item in prize)
			{
				TuJianPrizeModel.Prize aPrize = new TuJianPrizeModel.Prize((JArray)item);
                model.list.Add(aPrize);
			}			
		}

		public void RefreshView()
		{
			AdvenceListContent content = panel.GetComponentInChildren<AdvenceListContent> ();
			content.SetData (model.list.Cast<object> ().ToList ());
			// Started as a coroutine so the slide begins one frame after the list data is set.
			StartCoroutine (SliderIn ());
		}

        public static void Show(JArray data)
        {
            Action<GameObject> initWindow = delegate(GameObject window)
            {
                TuJianPrizeCtrl ctrl = window.GetComponent<TuJianPrizeCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };

            InstantiateView("Views/TuJianView/TuJianPrizeView", initWindow);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();

            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
      
		private IEnumerator SliderIn()
		{
			// Brought forward before the one-frame wait; the slide and the hiding of other windows
			// come after it.
			NGUITools.BringForward(gameObject);
			yield return null;
			Slide(true, Vector3.up, () =>
			{
				HideAllVisibleWindow();
			});
		}       

		internal void GetTuJianPrizeEcho()
		{
			// Relies on TuJianPrizeItem.OnGetButtonClick having set itemToGet to the clicked row
			// before the request was posted.
			model.itemToGet.GetTuJianPrizeEcho();
		}

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
    }
}
