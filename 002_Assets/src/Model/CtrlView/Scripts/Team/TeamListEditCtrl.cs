/*
 * Runs the hero list window opened from the team-edit window, in a mode chosen by the caller:
 * replace, multi up, single up or multi down. A click on a hero's button broadcasts the matching
 * lineup request, and a lock holds back a second request until UpEcho or DownEcho arrives. The
 * echoes record handled heroes and relabel their buttons, or slide the window out in the replace
 * and single-up modes. RefreshView installs a shared per-item callback that styles each button
 * from the mode and the handled list, then feeds the heroes to the scrolling list content.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class TeamListEditCtrl : CtrlBase<TeamListEditModel, TeamListEditCtrl>, ICtrlBase
	{
		UIPanel panel;
		UIButton backButton;

		TeamStates teamStates;
        HeroExpAnimationHandler expHandler;

		/// <summary>
		/// Set when a lineup request is sent and cleared by the echoes, so a second click cannot
		/// send another request before the echo arrives.
		/// </summary>
		bool locked;

		public TeamListEditCtrl() {}

		void Start()
		{

		}

		void Update()
		{

		}

		protected override void InitLinks()
		{
			panel = this.GetChildComponent<UIPanel>("ScrollPanel");
			backButton = this.GetChildComponent<UIButton>("BackButton");
			teamStates = this.GetChildComponent<TeamStates>("TeamStates");
		}

		protected override void InitEventListeners()
		{
			EventDelegate.Set(backButton.onClick, OnBackClick);
			Messenger.AddListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
            Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The listeners and the experience handler are removed only while Global.It is
			// non-null; expHandler is created in RefreshView.
			if(Global.It != null)
			{
				Messenger.RemoveListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
                Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
                expHandler.RemoveListener();
            }
		}

		private void OnResourceChange(PlayerModel mo)
		{
			teamStates.RefreshView(mo);
		}

		private void OnHeroButtonClick(MemberContainer heroCom)
		{
			// The click message reaches every listener, so clicks from containers outside this
			// window are ignored.
			if (!heroCom.transform.IsChildOf(transform)) return;
			HeroModule roleData = heroCom.heroData;
			UIButton button = heroCom.button;
			switch(model.type)
			{
				case TeamListEditModel.Type.Replace:
					DuiWuEditCtrl mainCtrl = DuiWuEditCtrl.ctrl;
					// In replace mode the list starts with the selected lineup hero. Clicking that
					// hero sends a take-off request, and clicking any other hero sends a site edit
					// naming the outgoing hero, its site and the incoming hero.
					HeroModule targetHero = mainCtrl.selectedItem.GetComponent<DragDropCtrl>().data;
					if(targetHero == roleData)
					{
						Messenger.Broadcast<int, int>(NotifyTypes.XiaZhen, roleData.iId, roleData.iSite);
					}
					else
					{
						Messenger.Broadcast<int, int, int>(NotifyTypes.SiteEdit, targetHero.iId, targetHero.iSite, roleData.iId);
					}
					break;
				case TeamListEditModel.Type.MutiUp:
				case TeamListEditModel.Type.SingleUP:
					DuiWuEditCtrl ctrl = DuiWuEditCtrl.ctrl;
					// Refused with an alert once the lineup has reached the player's member limit.
					if(ctrl.model.shangZhenList.Count >= PlayerModel.instance.iMemberMax)
					{
						AlertCtrl.Show(Localization.Get("rssx"));
						return;
					}
					if(!locked)
					{
						locked = true;
						button.isEnabled = false;
						Messenger.Broadcast<int>(NotifyTypes.ShangZhen, roleData.iId);
					}
					break;
				case TeamListEditModel.Type.MutiDown:
					Debug.Log("send");
					DuiWuEditCtrl ctrl1 = DuiWuEditCtrl.ctrl;
					// Refused when one hero or fewer remains on the lineup, so the last hero is
					// not taken off.
					if(ctrl1.model.shangZhenList.Count <= 1)
					{
						AlertCtrl.Show(Localization.Get("zszz"));
						return;
					}
					if(!locked)
					{
						locked = true;
						button.isEnabled = false;
						Messenger.Broadcast<int, int>(NotifyTypes.XiaZhen, roleData.iId, roleData.iSite);
					}
					break;
			}
		}

		//0:好友id 1:军衔等级 2:英雄id
		public void DownEcho(JArray data)
		{
			// Replace mode closes the window on the echo. Multi-down clears the lock, records the
			// hero found by the id at data[0][2] and marks that hero's button as done.
			switch(model.type)
			{
				case TeamListEditModel.Type.Replace:
					SlideOut();
					break;
				case TeamListEditModel.Type.MutiDown:
					locked = false;
					HeroModule target = model.list.FirstOrDefault(n => n.iId == (int)data[0][2]);
					if(target != null)
					{
						Debug.Log(11);
						model.handledList.Add(target);
						MemberContainer child = GetChildById(target.iId);
						if(child != null)
						{
							child.button.isEnabled = false;
							child.button.GetComponentInChildren<UILabel>().text = Localization.Get("yixiazhen");
						}
					}
					break;
			}
		}

		public void UpEcho(JArray data)
		{
			// The lock is cleared in every mode. In multi-up the hero found by the id at
			// data[0][4] is recorded and its button marked; single-up closes the window instead.
			locked = false;
			if(model.type == TeamListEditModel.Type.MutiUp)
			{
				HeroModule target = model.list.FirstOrDefault(n => n.iId == (int)data[0][4]);
				if(target != null)
				{
					model.handledList.Add(target);
					MemberContainer child = GetChildById(target.iId);
					if(child != null)
					{
						child.button.isEnabled = false;
						child.button.GetComponentInChildren<UILabel>().text = Localization.Get("yishangzhen");
					}
				}
			}
			else if(model.type == TeamListEditModel.Type.SingleUP)
			{
				SlideOut();
			}
		}

		private MemberContainer GetChildById(int id)
		{
			// Searches the list content's items for the first container whose hero id matches, and
			// returns null when none does.
			AdvenceListContent listContent = panel.GetComponentInChildren<AdvenceListContent>();
			BaseListItem[] items = listContent.getItemList();
 			return items.Select(baseListItem => baseListItem.GetComponent<MemberContainer>()).FirstOrDefault(m => m.heroData.iId == id);
		}

		private void OnBackClick()
		{
			SlideOut();
		}

		public void UpdateData(JArray data)
		{
			// Appends to the current list rather than replacing it, tagging each hero with the
			// list window type.
			foreach(JArray obj in (JArray)data[0])
			{
				HeroModule roleData = new HeroModule(obj);
				roleData.belongWindowType = WindowType.TeamEditList;
				model.list.Add(roleData);
			}
		}

		public void UpdateData(List<HeroModule> data, TeamListEditModel.Type type)
		{
			// Stores the caller's list itself, so the heroes here are the same objects the caller
			// passed in.
			model.list = data;
			model.type = type;
		}

		public void RefreshView()
		{
			// MemberContainer.ac is static, so all containers share one callback at a time; this
			// one styles each item from this window's mode and handled list, and handled heroes
			// keep a disabled button with the done label.
			MemberContainer.ac = delegate (MemberContainer con)
			{
				UISprite sprite = NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
				UIButton button = con.button;
				UILabel label = con.button.GetComponentInChildren<UILabel>();
				HeroModule data = con.heroData;
				sprite.gameObject.SetActive(false);
				switch(model.type)
				{
					case TeamListEditModel.Type.MutiUp:
					case TeamListEditModel.Type.SingleUP:
						if(model.handledList.IndexOf(data) != -1)
						{
							button.isEnabled = false;
							label.text = Localization.Get("yishangzhen");
						}
						else
						{
							button.isEnabled = true;
							label.text = Localization.Get("shangzhen");
						}
						break;
					case TeamListEditModel.Type.MutiDown:
						if(model.handledList.IndexOf(data) != -1)
						{
							button.isEnabled = false;
							label.text = Localization.Get("yixiazhen");
						}
						else
						{
							button.isEnabled = true;
							label.text = Localization.Get("xiazhen");
						}
						break;
				}
			};
			AdvenceListContent listContent = panel.GetComponentInChildren<AdvenceListContent>();
			listContent.SetData(model.list.Cast<object>().ToList());
            //显示队员状态
            teamStates.RefreshView(PlayerModel.instance);
			//英雄经验变化 动画处理
            expHandler = new HeroExpAnimationHandler(model.list, "teamListEditCtrlExpAnimation", listContent);
        }

		public static new void Show(List<HeroModule> data, TeamListEditModel.Type type)
		{
			Action<GameObject> ready = delegate (GameObject window)
			{
				TeamListEditCtrl ctrl = window.GetComponent<TeamListEditCtrl>();
				ctrl.UpdateData(data, type);
				ctrl.RefreshView();
				ctrl.SlideIn();
			};
			InstantiateView("Views/DuiWuEditView/TeamListEditView", ready, null);
		}

		/// <summary>
		/// Other windows are shown again and a heartbeat is posted before the slide-down, and the
		/// window closes when the slide ends.
		/// </summary>
		public void SlideOut()
		{
			ShowAllVisibleWindow();
			NGUITools.BringForward(gameObject);
			NetWork.Post(Modules.HeartBeatModule, new JArray());
			Slide(false, Vector3.down, delegate
			{
				Close();
			});
		}

		public void SlideIn()
		{
			NGUITools.BringForward(gameObject);
			// When the slide-up ends, the other windows are hidden, and single-up mode also
			// broadcasts OnSingleUpShow.
			Slide(true, Vector3.up, delegate
			{
				HideAllVisibleWindow();
				switch(model.type)
				{
					case TeamListEditModel.Type.SingleUP:
						Messenger.Broadcast(NotifyTypes.OnSingleUpShow);
						break;
					default:
						break;
				}
			});
		}

		public void ReplaceEcho()
		{
			SlideOut();
		}
	}
}
