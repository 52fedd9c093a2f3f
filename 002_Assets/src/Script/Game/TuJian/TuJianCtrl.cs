/*
 * Runs the tabbed hero collection window: Show puts the server array into the model, and
 * RefreshView selects the start tab and slides the window in. Each tab toggle's change event,
 * hooked in Start, goes to OnTabChange. OnTabChange reads the tab number from the toggle name and
 * fills the matching content panel with a filtered hero list through GetTabInfo. The bInited flag
 * and the panels' lists persist until SlideOut calls Clear, so each panel is filled at most once
 * per opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Game
{
	// 图鉴武将信息
	public class TuJianCtrl :CtrlBase<TuJianModel,TuJianCtrl>, ICtrlBase
	{
		private GameObject content1;
		private GameObject content2;
		private GameObject content3;

		private bool bInited;

		/// <summary>
		/// Resets the one-time setup and empties all three panels, so the next RefreshView selects
		/// the start tab again and GetTabInfo refills the panels.
		/// </summary>
		private void Clear()
        {
			bInited = false;
			content1.GetComponent<TuJianTabContent>().Clear();
			content2.GetComponent<TuJianTabContent>().Clear();
			content3.GetComponent<TuJianTabContent>().Clear();
        }  
		
		void Start ()
        {
			UIToggle[] tabs = NGUIUtility.GetChild(gameObject, "Tabs", false).GetComponentsInChildren<UIToggle>();
			foreach (UIToggle uiToggle in tabs)
            {
				EventDelegate.Add(uiToggle.onChange, OnTabChange);
			}
		}
		
		// Update is called once per frame
		void Update ()
        {
		
		}


		protected override void InitLinks()
        {
			content1 = GetChild("Content 1");
			content2 = GetChild("Content 2");
			content3 = GetChild("Content 3");

		}
		protected override void InitEventListeners()
		{
            EventDelegate.Add(GetChildComponent<UIButton>("BackButton").onClick, SlideOut);
            EventDelegate.Add(GetChildComponent<UIButton>("GetButton").onClick, OnGetButtonClick);
		}

		private void OnGetButtonClick ()
        {
			NetWork.Post(Modules.TuJianPrizeInfo, new JArray());
		}

		public void UpdateData(JArray data)
		{
			model.Update(data);
		}

		public void RefreshView()
		{
			// 启动时显示第一个Tab
			CheckInitedState();
			SliderIn();
		}

        private void CheckInitedState()
        {
            if (!bInited)
            {
                // Set first because the toggle changes below fire OnTabChange, which calls back
                // into this method through GetTabInfo; the flag stops the setup from running
                // twice.
                bInited = true;
                GameObject tabsObject = NGUIUtility.GetChild(gameObject, "Tabs", false);
                List<UIToggle> tab = NGUIUtility.GetChildComponents<UIToggle>(tabsObject, false);
                model.currenTab = TuJianModel.firstTabToShow;
                GameObject[] obj = new GameObject[] { content1, content2, content3 };
                // The panels are active while NGUITools.BringForward runs on the window, then
                // hidden again until a tab is chosen.
                foreach(var content in obj)
                {
                    content.SetActive(true);
                }
                NGUITools.BringForward(gameObject);
                foreach (var content in obj)
                {
                    content.SetActive(false);
                }
                foreach (UIToggle uiToggle in tab)
                {
                    // optionCanBeNone is opened briefly so every toggle can be switched off. Then
                    // only the toggle named after firstTabToShow is switched on; for ChuFa, value
                    // 2, that is Tab 2, and its change event loads that panel.
                    uiToggle.optionCanBeNone = true;
                    uiToggle.value = false;
                    uiToggle.optionCanBeNone = false;
                    uiToggle.value = uiToggle.name == "Tab " + ((int)TuJianModel.firstTabToShow);
                }
            }
        }
        void OnTabChange()
        {
            UIToggle now = UIToggle.current;
            if (now.value)
            {
                Regex re = new Regex(@"Tab (\d+)");
                // Takes the digits after Tab in the toggle name, so Tab 3 becomes 3 and maps to
                // Tabs.ZengYi.
                Int16 id = Convert.ToInt16( re.Match(now.name).Groups[1].ToString());
                model.currenTab = (TuJianModel.Tabs)id;
                GetTabInfo((TuJianModel.Tabs)id);
            }
        }

		private void SlideOut()
		{
			ShowAllVisibleWindow();
			Slide(false, Vector3.down, () =>
			{
				Clear();
				Close();
			});
		}

		public void SliderIn()
		{
			Slide(true, Vector3.up, () =>
			{
				HideAllVisibleWindow();
			});
		}
		 
		public static void Show(JArray data)
        {
            Action<GameObject> initWindow = delegate (GameObject window) 
            {
                TuJianCtrl ctrl = window.GetComponent<TuJianCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            };
            InstantiateView("Views/TuJianView/TuJianView", initWindow);
        }

		private void GetTabInfo(TuJianModel.Tabs tab)
		{
			TuJianTabContent tabContent = null;
			List<TuJianModel.Hero> heroes = null;
            CheckInitedState();
            switch (tab)
			{
				case TuJianModel.Tabs.All:
					tabContent = content1.GetComponent<TuJianTabContent>();
					// A panel whose list is already set keeps its contents, and heroes stays null,
					// so nothing is redrawn.
					if (tabContent.list == null)
					{
						heroes = model.list;
					}
				break;
				case TuJianModel.Tabs.ChuFa:
					tabContent = content2.GetComponent<TuJianTabContent>();
					if (tabContent.list == null)
					{
						// Heroes with the combined role ChuZhangZengYi appear under both ChuFa and
						// ZengYi.
						heroes = (from n in model.list where n.iFightingType == (int)FightRole.ChuZhan || n.iFightingType == (int)FightRole.ChuZhangZengYi select n).ToList();
					}
				break;
				case TuJianModel.Tabs.ZengYi:
					tabContent = content3.GetComponent<TuJianTabContent>();
					if (tabContent.list == null)
					{
						heroes = (from n in model.list where n.iFightingType == (int)FightRole.ZengYi || n.iFightingType == (int)FightRole.ChuZhangZengYi select n).ToList();
					}
				break;
			}
			if (heroes != null)
			{
				tabContent.UpdateDate(heroes);
				tabContent.RefreshView();
			}
		}  

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
    }
}
