/*
 * Shows a tabbed picker of friends and union members. Each tab's list is cached in model.lists by
 * tab index. The first time a tab turns on, its list is requested, and the matching echo method
 * parses the reply, fills the cache and feeds the scroll list. Later activations reuse the cache.
 * Show opens the view, slides it in and turns on FriendChooseModel.tabToShow.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class FriendChooseCtrl : CtrlBase<FriendChooseModel, FriendChooseCtrl>, ICtrlBase
	{

		AdvenceListContent listView;

		UIToggle[] tabs;

		private void Awake()
		{
			base.Awake();
			listView = this.GetChildComponent<AdvenceListContent>("Scroll View/ScrollViewContent");
			EventDelegate.Add(this.GetChildComponent<UIButton>("BackButton").onClick, OnBack);
			InitTab();
		}

		void OnBack()
		{
			SlideOut();
		}

		void InitTab()
		{
			GameObject tabWraper = GetChild("Tabs");
			// Every toggle under Tabs shares OnTabChange, which tells them apart by name.
			tabs = tabWraper.GetComponentsInChildren<UIToggle>();
			foreach(UIToggle tab in tabs) {
				EventDelegate.Add(tab.onChange, OnTabChange);
			}
		}

		void OnTabChange()
		{
            Debug.Log(UIToggle.current);
            Debug.Log(UIToggle.current.value);
			// Changes fire for the tab turning off as well; only the one turning on is handled.
			if(UIToggle.current.value) {
				// The index comes from the toggle name, e.g. Tab1 gives 1; names must hold Tab
				// plus digits, and the index must be 0 or 1 to fit model.lists.
				System.Text.RegularExpressions.Regex regTabNum = new System.Text.RegularExpressions.Regex("Tab(\\d+)");
				short tabNum = System.Convert.ToInt16(regTabNum.Match(UIToggle.current.name).Groups[1].ToString());
				if(model.lists[tabNum] != null) {
					//本地的
					listView.SetData(model.lists[tabNum].Cast<object>().ToList());
				}else {
					//没请求过
					switch((FriendChooseModel.Tabs) tabNum) {
					case FriendChooseModel.Tabs.Friend:
						NetWork.Post(Modules.ChooseFriendList, new JArray());
						break;
					case FriendChooseModel.Tabs.Union:
						NetWork.Post(Modules.ChooseUnionFriend, new JArray());
						break;
					}
				}
			}
		}

        public void UpdateData(JArray data)
        {
        }

        public void RefreshView()
        {
        }

		void SlideIn()
		{
			NGUITools.BringForward(gameObject);
			Slide(true, Vector3.up, () => {
				HideAllVisibleWindow();
			});
		}

		public void SlideOut(System.Action callback = null)
		{
			ShowAllVisibleWindow();
			// The caller's callback runs after the slide finishes and before Close.
			NGUITools.BringForward(gameObject);
			Slide(false, Vector3.down, () => {
				if(callback != null) {
					callback();
				}
				Close();
			});
		}

		public static void Show()
		{
			var call = new System.Action<GameObject>(window => {
				var ctrl = window.GetComponent<FriendChooseCtrl>();
				ctrl.SlideIn();
				// Turning the toggle on goes through OnTabChange, which shows the cached list or
				// requests it.
				ctrl.tabs[(int)FriendChooseModel.tabToShow].value = true;
			});
			InstantiateView("Views/FriendChooseView/FriendChooseView", call);
		}

		//请求好友列表回应
		public void ChooseFriendListEcho(JObject js)
		{
			// This reply nests the friend array one level deeper than the union reply: data[0][0]
			// rather than data[0].
			JArray data = (JArray)js["data"][0];
			JArray friendsArray = (JArray)data[0];
			model.lists[0] = new List<FriendChooseModel.Friend>();
			foreach(JArray fri in friendsArray) {
				model.lists[0].Add(new FriendChooseModel.Friend(fri));
			}

			listView.SetData(model.lists[0].Cast<object>().ToList());
		}

		//工会列表
		public void ChooseUnionListEcho(JObject js)
		{
			JArray data = (JArray)js["data"];
			JArray friendsArray = (JArray)data[0];
			model.lists[1] = new List<FriendChooseModel.Friend>();
			foreach(JArray fri in friendsArray) {
				// Union entries use a shorter layout: id, name, icon, power, league, league rank;
				// other fields keep their defaults.
				FriendChooseModel.Friend f = new FriendChooseModel.Friend();
				f.sFriendId = (string)fri[0];
				f.sNickName = (string)fri[1];
				f.sIconId = (string)fri[2];
				f.lFightingPOwer = (long)fri[3];
				f.leagueType = (LeagueType)(int)fri[4];
				f.iLeagueRank = (int)fri[5];
				model.lists[1].Add(f);
			}

			listView.SetData(model.lists[1].Cast<object>().ToList());
		}

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
	}

}
