/*
 * Lists the player's heroes so that heroes not in the team can be dismissed one at a time.
 * Clicking a hero shows confirm and cancel controls, and confirming posts SingleFire. The echo
 * removes that hero from the model list and rebinds the list. Show appends the heroes, installs a
 * per-row layout callback, binds the list, and creates a HeroExpAnimationHandler. While the
 * production flag is on, that handler grows in-team heroes' experience on a timer. Messenger
 * listeners are added in InitEventListeners and removed in OnDestroy. Closing the window asks the
 * team-edit window, if open, to reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
using System.Linq;
using DG.Tweening;
using Game;

namespace Game
{
	public class FireCtrl : CtrlBase<FireModel, FireCtrl>, ICtrlBase
	{
		UIPanel panel;
		UIButton fireButton;
		UIButton backButton;
		MemberContainer   heroToDeFired;
		TeamStates teamStates;
		/// <summary>
		/// The list scroll index, saved before a single or batch dismissal and written back by
		/// SetIndexLater.
		/// </summary>
		int previousIndex = 0;
		/// <summary>
		/// Assigned in RefreshView, so RefreshList only works after RefreshView has run.
		/// </summary>
		AdvenceListContent infiniteList;

		HeroExpAnimationHandler expHandler;
		
		void Start()
		{
		}
		
		void Update()
		{
		}      

		protected override void InitLinks()
		{
			panel = this.GetChildComponent<UIPanel> ("ScrollPanel");
			fireButton = this.GetChildComponent<UIButton> ("EditButton");
			backButton = this.GetChildComponent<UIButton> ("BackButton");
			teamStates = this.GetChildComponent<TeamStates> ("TeamStates");
		}

        public void RefreshList()
        {
            infiniteList.SetData(model.list.Cast<object>().ToList());
        }

        /// <summary>
        /// Rebinds the list after a 0.5 second delay instead of immediately.
        /// </summary>
        public void RefreshListLater()
        {
			StartCoroutine (_RefreshListLater ());
        }

        private IEnumerator _RefreshListLater()
        {
			yield return new WaitForSeconds (0.5f);
            RefreshList();
        }

        protected override void InitEventListeners()          
		{
			EventDelegate.Set (this.fireButton.onClick,OnFireClick);
			EventDelegate.Set (this.backButton.onClick,OnBackClick);
			Messenger.AddListener<MemberContainer> ("OnHeroButtonClick", OnHeroButtonClick);
			Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners are removed only while Global.It exists; expHandler is assumed to have
            // been created by RefreshView.
            if (Global.It != null)
            {
				Messenger.RemoveListener<MemberContainer> ("OnHeroButtonClick", OnHeroButtonClick);
				Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
				expHandler.RemoveListener ();
			}
        }

		private void OnResourceChange(PlayerModel mo)
		{
			teamStates.RefreshView (mo);
		}

		private void OnHeroButtonClick(MemberContainer heroCom)
		{
			// OnHeroButtonClick is broadcast to all listeners, so clicks from containers outside
			// this window are ignored.
			if (!heroCom.transform.IsChildOf(transform)) return;
			HeroModule _heroData = heroCom.heroData;
			// Heroes marked isUp cannot be selected for dismissal.
			if(!_heroData.isUp)
			{
				// Only one confirm panel is open at a time; the previously selected hero's panel
				// is closed and its button restored.
				if(heroToDeFired != null)
				{
					MemberContainer oldContainer = heroToDeFired;
					oldContainer.confirmContainer.gameObject.SetActive(false);
					oldContainer.button.gameObject.SetActive(true);
				}
				heroToDeFired = heroCom;
				heroCom.confirmContainer.gameObject.SetActive(true);
				heroCom.button.gameObject.SetActive(false);
				UIButton cancelButton =  heroCom.gameObject.GetChildUIButton("CancelButton");
				UIButton okButton =  heroCom.gameObject.GetChildUIButton("OKButton");
				// Plain assignment and EventDelegate.Set replace any earlier handlers, so
				// reselecting a hero does not stack callbacks.
				UIEventListener.Get(cancelButton.gameObject).onClick = (GameObject boj)=>
				{
					heroCom.confirmContainer.gameObject.SetActive(false);
					heroCom.button.gameObject.SetActive(true);
				};
				EventDelegate.Set(okButton.onClick,()=>
				                  {
					// isUp is checked again when confirming, because it may have changed since the
					// hero was selected.
					if(!_heroData.isUp) 
					{
						// The scroll position is saved before the request, so it can be restored
						// after the list is rebuilt.
						previousIndex = panel.GetComponentInChildren<AdvenceListContent>().index;
						NetWork.Post(Modules.SingleFire,new JArray{new JArray(_heroData.iId)},1,null);
					} else {
						AlertCtrl.Show(Localization.Get("bnjg"));
					}
				}
				);
				
			}

		}

		public void RefreshSelectedMember()
		{
			if(model.selectedMember != null)
			{
				NetWork.Post(Modules.RequestMemberData,new JArray{new JArray(model.selectedMember.heroData.iId)},1,null);
			}
		}

		public void OnDuanZaoClick(MemberContainer heroCom)
		{
			// The chosen container is kept so RefreshSelectedMember and RefreshSelectedRoleView
			// can update it later.
			model.selectedMember = heroCom;
			var data = heroCom.heroData;
			if(data.isHost)
			{
				Messenger.Broadcast<int>(NotifyTypes.CallHostWeaponPanel,data.iId);
			}else{
				Messenger.Broadcast<int>(NotifyTypes.CallHeroWeaponPanel,data.iId);
			}
		}

		public void OnAwakeButtonClick(MemberContainer heroCom)
		{
			model.selectedMember = heroCom;
			Action act = RefreshSelectedRoleView;
			Messenger.Broadcast<HeroModule, Action>(NotifyTypes.OpenMembersAwakeConfirmWindow,heroCom.heroData,act);
		}

		public void RefreshSelectedRoleView()
		{
			model.selectedMember.RefreshAwakeView();
		}

		public void SingleFireEcho()
		{
			// Relies on heroToDeFired still pointing at the confirmed hero; the field is not
			// cleared afterwards.
			MemberContainer heroComponent = heroToDeFired;
            if (heroComponent != null)
            {
				model.list.Remove(heroComponent.heroData);
                RefreshList();
            }
		}

		IEnumerator SetIndexLater()
		{
			yield return null;
			panel.GetComponentInChildren<AdvenceListContent> ().index = previousIndex;
		}
		private void OnFireClick()
		{
			previousIndex = panel.GetComponentInChildren<AdvenceListContent> ().index;
			Messenger.Broadcast(NotifyTypes.OpenBatchFireWindow);
		}

		private void OnBackClick()
		{
			SlideOut ();
		}
		
		public void UpdateData (JArray data)
		{

			// Heroes are read from data[0][0] and appended to the existing list, which is not
			// cleared first.
			var heroArr = (JArray)data[0][0];
			foreach(JToken item in heroArr)
			{
				var hero = new HeroModule((JArray)item);
				model.list.Add(hero);
			}

		}

		public void RefreshView ()
		{
			// Runs for each row: in-team heroes show button1 and button2, and other heroes show
			// the single dismiss button with its sprite.
			Action <MemberContainer> CallBack = (con)=>
			{
				UISprite  sprite = con.button.gameObject.GetChildComponent<UISprite>("Sprite");
				if(con.heroData.isUp)
				{
					con.button1.gameObject.SetActive(true);
					con.button2.gameObject.SetActive(true);
					con.button.gameObject.SetActive(false);

				}
				else
				{
					con.button1.gameObject.SetActive(false);
					con.button2.gameObject.SetActive(false);
					con.button.gameObject.SetActive(true);
					sprite.spriteName = "text_jiegu2";
				}

				// Disables button1 at maximum awake level; for example, level 5 with a maximum of
				// 5 is disabled.
				if(con.heroData.iAwakeLevel >= con.heroData.iMaxAwakeLevel)
				{
					con.button1.isEnabled = false;
				}
				else
				{
					con.button1.isEnabled = true;
				}
			};
			// The callback is static, so it applies to every MemberContainer, not only those in
			// this window.
			MemberContainer.ac = CallBack;

			infiniteList = panel.GetComponentInChildren<AdvenceListContent>() as AdvenceListContent;
            infiniteList.SetData(model.list.Cast<object>().ToList());

			teamStates.RefreshView (PlayerModel.instance);
			// The handler registers its listener and applies the current production flag as soon
			// as it is created.
			expHandler = new HeroExpAnimationHandler (model.list, "fireCtrlExpAnimation", infiniteList);
		}



		
		public static void Show(JArray data, bool animate)
		{
			Action<GameObject> WindowBinding = (window) => {
				FireCtrl ctrl = window.GetComponent<FireCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				// With animate false the window is not slid in and other windows are not hidden.
				if(animate)
					ctrl.SlideIn();
				
			};
			InstantiateView ("Views/FireView/FireView", WindowBinding);	
		}

		public void SlideOut()
		{
			ShowAllVisibleWindow ();
			NGUITools.BringForward (gameObject);
			Slide(false,Vector3.down,()=>{
				Close();
				// After the window closes, an open team-edit window is asked to request its data
				// again.
				if(CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl != null)
				{
					CtrlBase<DuiWuEditModel, DuiWuEditCtrl>.ctrl.RequestDataLater();
				}
			});
		}
		
		public void SlideIn()
		{
			NGUITools.BringForward (gameObject);
			
			Slide(true,Vector3.up,()=>{
				HideAllVisibleWindow();
			});
		}

		#region ICtrlBase implementation

		void ICtrlBase.DestoryWindow ()
		{
			DestoryWindow();
		}

		string ICtrlBase.Id {
			get {
				return base.Id;
			}
        }
        #endregion
    }

	public class HeroExpAnimationHandler{
		AdvenceListContent infiniteList;
		string Id;
		bool  addListenserFlag;
		List<HeroModule> heroList = new List<HeroModule>();
		/// <summary>
		/// The handler shares the controller's hero list, so level updates it writes show up in the
		/// same objects the list displays.
		/// </summary>
		public HeroExpAnimationHandler(List<HeroModule> list, string id, AdvenceListContent listContent)
		{
			heroList = list;
			Id = id;
			infiniteList = listContent;
			if (addListenserFlag==false) {
				AddListener();
			}
			Init ();
		}

		void Init()
		{
			OnProductStateChange (PlayerModel.instance.bProductFlag);
		}
		void LevelUpEcho(JObject jo)
		{
			
			// The hero array is taken from jo["data"][0][0], and its first element is the hero id.
			var data = (JArray)jo["data"][0][0];
			int heroId = (int)data [0];
			HeroModule heroModule = heroList.FirstOrDefault (n=>n.iId == heroId);
			if(heroModule != null)
			{
				// The reply is parsed, but only level, experience, required experience and power
				// are copied onto the existing instance, which keeps list references valid.
				var heroMData = new HeroModule(data);
				heroModule.iLevel = heroMData.iLevel;
				heroModule.iExp = heroMData.iExp;
				heroModule.iNeedExp = heroMData.iNeedExp;
				heroModule.iPower = heroMData.iPower;
				var itemList =infiniteList.getItemList();
				// The row is refreshed only if it is currently among the list's created items.
				BaseListItem uiItemComponent = (BaseListItem)itemList.FirstOrDefault(n=>n.GetComponent<MemberContainer>().heroData.iId == heroModule.iId);
				if(uiItemComponent != null)
				{
					var container = uiItemComponent.GetComponent<MemberContainer>();
					container.RefreshBasicInfo();
				}
			}
			
		}
		public void SetHeroExpAnimation(bool flag)
		{
			if(flag)
			{
				Timer.AddTimer(Id,100000,(sec)=>{
					// On each tick, the floored product of rate and speed is added to the shared
					// pool. Then the pool is split across team members; for example, a pool of 7
					// with 3 members gives each hero 2 and leaves 1.
					PlayerModel.instance.expPool += Mathf.FloorToInt(PlayerModel.instance.expPerSecond *PlayerModel.instance.expSpeed);
					int temlvl = 0;
					while(PlayerModel.instance.expPool >= PlayerModel.instance.iMemberInTeam  )
					{
						temlvl ++;
						PlayerModel.instance.expPool -= PlayerModel.instance.iMemberInTeam;
					}
					for(int i=0;i<heroList.Count;i++)
					{
						HeroModule heroModuel = heroList[i];
						if(heroModuel.isUp && heroModuel.bIsMine)
						{
							// A hero whose experience has reached the requirement triggers a
							// LevelUpInfo request on each tick until LevelUpEcho updates it; the
							// increment is added either way.
							if(heroModuel.iExp >= heroModuel.iNeedExp)
							{
								Action<JObject> CallBack = LevelUpEcho;
								NetWork.Post(Modules.LevelUpInfo,new JArray{new JArray( heroModuel.iId)},1.0f,CallBack);
							}
							
							heroModuel.iExp += temlvl;
						}
					}
				});
			}else
			{
				// Turning the flag off stops the timer under this handler's Id.
				Timer.RemoveTimer(Id);
			}		
		}
		public void AddListener()
		{
			Messenger.AddListener<bool>(NotifyTypes.ProductStateChange,OnProductStateChange);
		}
		/// <summary>
		/// Also stops the timer, so the controller's OnDestroy ends both the listener and the
		/// ticking.
		/// </summary>
		public void RemoveListener()
		{
			Messenger.RemoveListener<bool>(NotifyTypes.ProductStateChange,OnProductStateChange);
			Timer.RemoveTimer(Id);
		}
		private void OnProductStateChange(bool flag)
		{
			SetHeroExpAnimation(flag);
		}
	}
}
