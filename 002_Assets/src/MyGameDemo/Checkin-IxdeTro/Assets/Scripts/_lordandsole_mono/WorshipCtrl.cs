/*
 * Shows a window with a gold amount, a count of remaining tries and a scrolling list of entries
 * built from a server array. Show parses the data and slides the window in. RefreshView runs only
 * after the slide finishes. The get-prize button posts a request, and its echo clears the gold
 * display. RefreshView keeps the list's scroll position across a refresh by reading the index
 * before SetData and writing it back shortly afterwards.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Game
{

	public class WorshipCtrl : CtrlBase<WorshipModel ,WorshipCtrl>,ICtrlBase
	{
		UILabel GoldLabel;
		UILabel TimesLabel;
		void Start()
		{
		}
		
		void Update()
		{
		}
		
	#region implementation abstract members of CtrlBase
		
		protected override void InitLinks ()
		{
			GoldLabel = GetChildUILabel("TopItem/GoldLabel");
			TimesLabel = GetChildUILabel("TimesLabel");
		}
		
		protected override void InitEventListeners ()
		{
			EventDelegate.Add(GetChildUIButton("BackButton").onClick,OnBackClick);
			EventDelegate.Add(GetChildUIButton("TopItem/GetPrizeButton").onClick,OnGetPrizeClick);
		}
		
		private void OnBackClick()
		{
			SlideOut();
		}

		private void OnGetPrizeClick()
		{
			NetWork.Post(Modules.GetWorshipPrize,new JArray(),1,null);
		}
		public void RefreshView()
		{

			AdvenceListContent advenceListContent = GetComponentInChildren<AdvenceListContent>() as AdvenceListContent;
			// The current index is read before SetData replaces the list contents, so the same
			// place can be restored afterwards.
			var idx = advenceListContent.index;
			advenceListContent.SetData(model.list.Cast<object>().ToList());
			GoldLabel.text = string.Format("{0}",model.gold);
			RefreshTimes();
			// The index is clamped to the new list length; for example, an index of 5 with 3 items
			// becomes 2.
			StartCoroutine(Index(Mathf.Clamp(idx,0,model.list.Count-1)));
		}

		IEnumerator Index(int index)
		{
			// The index is written 0.1 seconds after SetData rather than straight away.
			yield return new WaitForSeconds(0.1f);
			GetComponentInChildren<AdvenceListContent> ().index= index;
		}

		public void RefreshTimes()
		{
			TimesLabel.text = string.Format(Localization.Get("sycs")+"：{0}",model.lastTimes);
		}
		/// <summary>
		/// Expects the layout [gold, remainingTimes, [entry arrays...]]; each inner array becomes
		/// one WorshipItem.
		/// </summary>
		public void UpdateData(JArray data)
		{
			model.gold = ((int)data[0]);
			model.lastTimes = ((int)data[1]);
			JArray md = ((JArray)data[2]);
			model.list = new List<WorshipModel.WorshipItem>();
			foreach(var item in md)
			{
				model.list.Add(new WorshipModel.WorshipItem((JArray)item));
			}
		}
		public void SlideOut()
		{
			ShowAllVisibleWindow();
			NGUITools.BringForward(gameObject);
			Slide(false,Vector3.down,()=>{
				Close();
			});
		}
		public void SlideIn()
		{
			NGUITools.BringForward(gameObject);
			Slide(true,Vector3.up,()=>{
				// The list and labels are filled only after the slide-in animation completes.
				RefreshView();
				HideAllVisibleWindow();
			});
		}
		public static void Show(JArray data)
		{
			Action<GameObject> WindowBinding = (window) => {
				var ctrl = window.GetComponent<WorshipCtrl>();
				ctrl.UpdateData(data);
				ctrl.SlideIn();
			};
			InstantiateView("Views/FamilyView/WorshipView",WindowBinding);
		}

		internal void GetWorshipPrizeEcho(JArray jArray)
		{
			// The echo payload is not read; the gold display is simply reset to 0.
			model.gold = 0;
			GoldLabel.text = string.Format("{0}",model.gold);
		}

		#endregion

		#region ICtrlBase implementation

		void ICtrlBase.DestoryWindow ()
		{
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
