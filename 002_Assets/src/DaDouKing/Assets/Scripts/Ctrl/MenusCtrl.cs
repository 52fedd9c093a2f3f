/*
 * Runs a slide-in menu window whose grid of tab toggles each reveal a content panel of buttons.
 * Show creates the view once, then calls UpdateData, RefreshView and SlideIn in that order.
 * UpdateData stores team stats and rebuilds FunctionModel from the server array. RefreshView
 * selects the first tab and wires toggle events. After that, each toggle change goes OnTabChange,
 * SetTab, then SlideMenus, which staggers DOTween moves of the list items and slides an optional
 * bottom bar with NGUI TweenPosition. Panels are filled lazily behind bCreated flags on the model,
 * and content buttons are routed by GameObject name in OnButtonClick, mostly to Messenger
 * broadcasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using DG.Tweening;

namespace Game
{
	public class MenusCtrl : CtrlBase<MenusModel, MenusCtrl>, ICtrlBase
	{
		#region fields
		
		private UIButton backButton;
		private UIGrid tabsGrid;
		/// <summary>
		/// Counts every toggle onChange call; the first N calls, where N is the number of tabs in
		/// tabsGrid, are ignored by OnTabChange.
		/// </summary>
		private int tabCounter = 0;
		private TeamStates teamStates;

		/// <summary>
		/// currentTab is the tab shown now; previousTab is recorded when a toggle turns off and is
		/// the one SetTab and SlideMenus slide away.
		/// </summary>
		private TabButton currentTab;
		private TabButton previousTab;

		#endregion

		#region init

		private void Start () 
		{
		}

		private void Update () 
		{
		}

		/// <summary>
		/// Children are found by name, so renaming these objects in the prefab leaves the fields
		/// null.
		/// </summary>
		protected override void InitLinks () 
		{
			backButton = GetChildUIButton("BackButton");
			tabsGrid = GetChildComponent<UIGrid>("MenusGrid");
			teamStates = GetChildComponent<TeamStates>("TeamStates");
		}

		protected override void InitEventListeners () 
		{
			EventDelegate.Add(backButton.onClick, OnBack);
			// The ResourceChange listener is paired with the RemoveListener call in OnDestroy.
			Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if(Global.It != null)
			{
				Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
			}
		}

		private void OnResourceChange(PlayerModel mo)
		{
			teamStates.RefreshView(mo);
		}

		#endregion

		#region clicks

		/// <summary>
		/// Slides the window away, closing it when the slide ends, and broadcasts the back-button
		/// guide callback.
		/// </summary>
		private void OnBack()
		{
			SlideOut();
			Messenger.Broadcast (NotifyTypes.BackBtnGuideCallback);
		}

		#endregion

		#region tab events

		/// <summary>
		/// Fires for both the toggle turning off and the one turning on. SetTab expects previousTab
		/// to have been set by the off event before the on event arrives.
		/// </summary>
		private void OnTabChange()
		{
			UIToggle toggle = UIToggle.current;
			tabCounter++;
			
			// Prevent initial event because of setting toggle on start
			if(tabCounter <= tabsGrid.GetChildList().Count)
				return;
			
			if(toggle.value)
			{
				SetTab(toggle);
			} 
			else
			{
				previousTab = toggle.GetComponent<TabButton>();
			}
		}

		/// <summary>
		/// animate is false only from RefreshView's first-time setup, which shows the panel at once
		/// through UpdateContentView without sliding.
		/// </summary>
		private void SetTab(UIToggle tab, bool animate = true)
		{
			TabButton tabButton = tab.GetComponent<TabButton>();

			// Set current tab equal the tab which just changed
			currentTab = tabButton;

			// hide old content button
			if(previousTab != null && previousTab.Content != null)
			{
				SlideMenus(false, previousTab.Content);
			}

			// show content button
			if(tabButton.Content != null)
			{
				RefreshContentView(tabButton.Content);

				if (animate)
				{
					// A per-button flag: the first show goes through MenuSlideIn, which waits a
					// frame for layout, and later shows slide straight in after a 0.2 second
					// delay.
					if (tabButton.inited == false) 
					{
						// only for the first click on the button
						StartCoroutine (MenuSlideIn (tabButton.Content));
						tabButton.inited = true;
					} 
					else 
					{
						SlideMenus (true, tabButton.Content, 0.2f);
					}
				}
				else
				{
					StartCoroutine (UpdateContentView (tabButton.Content, tabButton.BottomInfoGameObject));
				}
			}
		}

		/// <summary>
		/// Dispatches on the content object's name. Each branch runs only while its model's
		/// bCreated flag is false, so a panel fills once until the flag is cleared again, as
		/// UpdateData does for the team.
		/// </summary>
		private void RefreshContentView(GameObject go)
		{
			if (go.name == "DuiWuContent" && !model.teamModel.bCreated) 
			{
				RefreshTeamView();
			} 
			else if (go.name == "SheZhiContent" && !model.settingModel.bCreated) 
			{
				RefreshSheZhiView();
			}
			else if (go.name == "ChengZhenContent" && !model.chengZhenModel.bCreated) 
			{
				RefreshChengZhenView(go);
			} 
			else if (go.name == "ChengZhangContent" && !model.chengZhenModel.bCreated) 
			{
				RefreshChengZhangView(go);
			}
		}
		
		/// <summary>
		/// Each button is locked, with its price, only when GetFunction returns an entry for it.
		/// The unlock callbacks in OnButtonClick call RemoveFunction for that type.
		/// </summary>
		private void RefreshChengZhangView(GameObject go)
		{
			FunctionModel.Function fun = FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.ZhuanSheng);
			FunctionModel.Function fun1 = FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.RongHe);
			
			if(fun != null)
			{
				MenuButton button = NGUIUtility.GetChildComponent<MenuButton>(go, "ZhuanShengButton");
				DisableButton(button, fun.iMoney);
			}
			
			if(fun1 != null)
			{
				MenuButton button = NGUIUtility.GetChildComponent<MenuButton>(go, "RongHeButton");
				DisableButton(button, fun1.iMoney);
			}
		}
		
		private void RefreshChengZhenView(GameObject go)
		{
			FunctionModel.Function fun = FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.Temple);
			FunctionModel.Function fun1 = FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.ShangHui);
			
			if(fun != null)
			{
				MenuButton button = NGUIUtility.GetChildComponent<MenuButton>(go, "ShenDianButton");
				DisableButton(button, fun.iMoney);
			}
			
			if(fun1 != null)
			{
				MenuButton button = NGUIUtility.GetChildComponent<MenuButton>(go, "ShangHuiButton");
				DisableButton(button, fun1.iMoney);
			}
			
			MenuButton tuJianButton = NGUIUtility.GetChildComponent<MenuButton>(go, "TuJianButton");
			if(tuJianButton != null)
			{
				// The codex button is hidden while PlayerModel reports review mode.
				tuJianButton.gameObject.SetActive(!PlayerModel.instance.isReview);
			}
		}

		/// <summary>
		/// Marks the button locked with its unlock price and shows its LockSprite child, which must
		/// exist.
		/// </summary>
		private void DisableButton(MenuButton button, int money)
		{
			button.isLocked = true;
			button.iPrice = money;
			UISprite lockSprite = NGUIUtility.GetChildComponent<UISprite>(button.gameObject, "LockSprite");
			lockSprite.gameObject.SetActive(true);
		}

		/// <summary>
		/// Shows a panel without animation. It waits one frame so the table or grid can lay out,
		/// then sets every item's x back to 0, since an earlier slide-out may have left items at
		/// the panel width. Finally it resets the scroll view.
		/// </summary>
		private IEnumerator UpdateContentView(GameObject go, GameObject bottomGameObject)
		{
			go.SetActive(true);

			if (bottomGameObject != null) 
			{
				bottomGameObject.gameObject.SetActive (true);
			}
			
			Transform p = GetListParent(go);

			yield return null;

			if(p.GetComponent<UITable>() != null)
			{
				List<Transform> transformList = GetChildren(go);
				transformList.ForEach(
					delegate(Transform n) 
					{
						n.localPosition = new Vector3(0, n.localPosition.y, 0);
					}
				);
			}

			UIScrollView scrollView = NGUIUtility.GetChildComponent<UIScrollView>(go, "Scroll View");
			scrollView.ResetPosition();
		}

		/// <summary>
		/// Parks the list parent at x = 500 for one frame while the panel lays out and the scroll
		/// view resets. It then restores the parent to 0 and slides the items in with a 0.2 second
		/// delay.
		/// </summary>
		private IEnumerator MenuSlideIn (GameObject go)
		{
			go.SetActive (true);
			Transform p = GetListParent (go);
			p.localPosition = new Vector3 (500, 0, 0);
			yield return null;
			
			UIScrollView scrollView = NGUIUtility.GetChildComponent<UIScrollView> (go, "Scroll View");
			scrollView.ResetPosition ();

			p.localPosition = new Vector3 (0, 0, 0);
			SlideMenus (true, go, 0.2f);
		}

		/// <summary>
		/// Prefers a child named Table and falls back to one named Grid, so every content panel
		/// needs one of the two.
		/// </summary>
		private Transform GetListParent(GameObject contnetGameObject)
		{
			UITable table = NGUIUtility.GetChildComponent<UITable>(contnetGameObject, "Table");
			Transform result;
			
			if(table == null)
			{
				UIGrid grid = NGUIUtility.GetChildComponent<UIGrid>(contnetGameObject, "Grid");
				result = grid.transform;
			}
			else
			{
				result = table.transform;
			}

			return result;
		}

		/// <summary>
		/// Uses the same Table-then-Grid lookup as GetListParent, returning the container's item
		/// transforms.
		/// </summary>
		private List<Transform> GetChildren(GameObject contnetGameObject)
		{
			List<Transform> transformList = null;
			UITable table = NGUIUtility.GetChildComponent<UITable>(contnetGameObject, "Table");
			
			if(table != null)
			{
				transformList = table.GetChildList();
			}
			else
			{
				UIGrid grid = NGUIUtility.GetChildComponent<UIGrid>(contnetGameObject, "Grid");
				transformList = grid.GetChildList();
			}

			return transformList;
		}

		#endregion

		/// <summary>
		/// Called only from RefreshView's first-time branch, after the toggle values are set, so
		/// each toggle gets one OnTabChange handler.
		/// </summary>
		private void InitTabsEvent()
		{
			List<Transform> tabs = tabsGrid.GetChildList();
			int tabsSize = tabs.Count;
			
			for(int i=0; i<tabsSize; i++)
			{
				UIToggle tab = tabs[i].GetComponent<UIToggle>();
				EventDelegate.Add(tab.onChange, OnTabChange);
			}
		}

		/// <summary>
		/// data[0][1] is the array handed to FunctionModel. data[1] holds the team stats at indices
		/// 2, 3 and 4, cast to long, int and int. Any other shape throws on these casts.
		/// </summary>
		public void UpdateData(JArray data)
		{
			JArray chengzhenData = (JArray)data[0][1];
			JArray singleData = (JArray)data[1];

			teamStates.RefreshView((long)singleData[2], (int)singleData[3], (int)singleData[4]);

			// Clearing the flag makes the team panel refresh the next time RefreshContentView sees
			// it.
			model.teamModel.bCreated = false;

			FunctionModel.instance = new FunctionModel (chengzhenData);
		}

		public void UpdateData()
		{
			
		}

		/// <summary>
		/// On the first call it hides every panel, turns on only the toggle at firstTabToShow,
		/// wires tab events and shows that tab without animation. Later calls only re-run the lazy
		/// refresh of the current tab.
		/// </summary>
		public void RefreshView()
		{
			List<Transform> tabs = tabsGrid.GetChildList();
			
			// for TabButton
			if (!model.inited) 
			{
				for(int i=0; i<tabs.Count; i++)
				{
					Transform tab = tabs[i];
					TabButton tabButton = tab.GetComponent<TabButton>();
					
					if(tabButton != null)
					{
						// Every child with a TabButton must have its Content assigned here.
						tabButton.Content.SetActive(false);
						UIToggle toggle = tab.GetComponent<UIToggle>();
						
						if( i == (int)MenusModel.firstTabToShow )
						{
							toggle.value = true;
						}
						else
						{
							toggle.value = false;
						}
					}
				}
				
				InitTabsEvent();
				model.inited = true;
				
				// set current tab equal the first tab
				currentTab = tabsGrid.GetChild((int)MenusModel.firstTabToShow).GetComponent<TabButton>();
				SetTab (currentTab.GetComponent<UIToggle>(), false);
			} 
			else
			{
				RefreshContentView (currentTab.Content);
			}
		}

		/// <summary>
		/// A non-null ctrl means the window is already open, so a second Show does nothing. Inside
		/// ready, UpdateData runs before RefreshView so FunctionModel is rebuilt before the lock
		/// states are read.
		/// </summary>
		public static void Show(JArray data)
		{
			if(ctrl != null)
				return;
			
			Action<GameObject> ready = delegate(GameObject window)
			{
				MenusCtrl c = window.GetComponent<MenusCtrl>();

				c.UpdateData(data);
				c.RefreshView();

				c.SlideIn();
			};

			InstantiateView("Views/MenusView/ManuesView", ready);
		}

		#region anims

		/// <summary>
		/// The depth is raised by 100 so this window stays on top of the windows that
		/// ShowAllVisibleWindow brings back during the slide. Close runs when the slide completes.
		/// </summary>
		public void SlideOut()
		{
			NGUITools.AdjustDepth(gameObject, 100);
			ShowAllVisibleWindow();

			Slide(false, Vector3.right, delegate() 
			                              {
				Close();
			                              });
		}

		/// <summary>
		/// The window is raised 100 for the slide and lowered by the same 100 afterwards. The other
		/// windows are hidden only once they are covered.
		/// </summary>
		public void SlideIn()
		{
			NGUITools.AdjustDepth(gameObject, 100);

			Slide(true, Vector3.left, delegate() 
			                              {
				NGUITools.AdjustDepth(gameObject, -100);
				HideAllVisibleWindow();
			                              });
		}

		/// <summary>
		/// Called from the last item's slide-out tween; it deactivates the panel and broadcasts
		/// TabChanged.
		/// </summary>
		private void OnOffScreen(GameObject containerGameObject)
		{
			containerGameObject.SetActive(false);
			Messenger.Broadcast(NotifyTypes.TabChanged);
		}

		#endregion
		
		/// <summary>
		/// Routes by the clicked object's name. button is null when the object has no MenuButton,
		/// and it is only read in the four lockable cases.
		/// </summary>
		public void OnButtonClick (GameObject obj)
		{
			string name = obj.name;
			MenuButton button = obj.GetComponent<MenuButton>();
			switch(name)
			{
			case "FightWordsButton":
				Messenger.Broadcast(NotifyTypes.OpenFightWordsWindow);
				break;
			case "BianJiButton":
				Messenger.Broadcast (NotifyTypes.OpenDuiWuEditWindow, false);
				break;
			case "YiLanButton":
				Messenger.Broadcast(NotifyTypes.OpenTeamMembersWindow);
				break;
			case "JieGuButton":
				Messenger.Broadcast(NotifyTypes.OpenFireWindow, true);
				break;
			case "ShengJiButton":
				Messenger.Broadcast(NotifyTypes.OpenWeaponMembers);
				break;
			case "JueXingButton":
				Messenger.Broadcast(NotifyTypes.OpenMembersAwakeWindow);
				break;
			case "ShenDianButton":
				// A locked button opens the unlock dialog under MenuContainer. On confirm,
				// EnableFunction is requested, and its response callback removes the function
				// entry, unlocks the button and hides its LockSprite. ZhuanSheng, RongHe and
				// ShangHui repeat this pattern.
				if(button.isLocked)
				{
					FunctionEnableCtrl.Show(FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.Temple), GetChild("MenuContainer"),  
						delegate (FunctionModel.FunctionEnum type) 
						{
						FunctionModel.instance.EnableFunction(type, 
								delegate (JObject jo) 
								{
								FunctionModel.instance.RemoveFunction(type);
								button.isLocked = false;
								NGUIUtility.GetChild(button.gameObject, "LockSprite", false).SetActive(false);
							}
							);
						}
					);
				}
				else
				{
					Messenger.Broadcast(NotifyTypes.OpenTempleWindow);
				}
				break;
			case "HuiZhangButton":
				Messenger.Broadcast (NotifyTypes.CallBadgePanelData);
				break;
			case "BattleButton":
				Messenger.Broadcast (NotifyTypes.OpenBattleInfoWindow);
				break;
			case "BattleEffectButton":
				Messenger.Broadcast (NotifyTypes.OpenBattleInfoEffectWindow);
				break;
			case "ChongZhiXueZuanButton":
				Messenger.Broadcast (NotifyTypes.CallRechargePanelData);
				break;
			case "ShangChengButton":
				Messenger.Broadcast (NotifyTypes.CallMallPanel);
				break;
			case "ZhuHunButton":
				Messenger.Broadcast (NotifyTypes.OpenZhuHunWindow);
				break;
			case "MusicButton":
				// The preference is read, not written, here. A value of 1 opens the background
				// music, and any other value closes it, including the 0 that GetInt returns when
				// the key is unset.
				if (PlayerPrefs.GetInt ("music") == 1) 
				{
					AudioManager.OpenBackgroundMusic();
				} 
				else 
				{
					AudioManager.CloseBackgroundMusic();
				}
				// Re-skins the button to match the same preference value.
				RefreshMusicButton (obj);
				break;
			case "SoundButton":
				if (PlayerPrefs.GetInt ("sound") == 1) 
				{
					AudioManager.OpenSounds();
				} 
				else 
				{
					AudioManager.CloseSounds();
				}
				RefreshSoundMusic (obj);
				break;
			case "LoginoutButton":
				LoginViewCtrl.Relogin();
				break;
			case "RenameButton":
				ChangeNameCtrl.Show(PlayerModel.instance.sNickName, GetChild("MenuContainer"));
				break;
			case "ZhuanShengButton":
				if(button.isLocked)
				{
					FunctionEnableCtrl.Show(FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.ZhuanSheng), GetChild("MenuContainer"),
					                        delegate (FunctionModel.FunctionEnum type) 
					                        {
						FunctionModel.instance.EnableFunction(type, 
						                                      delegate (JObject jo) 
						                                      {
							FunctionModel.instance.RemoveFunction(type);
							button.isLocked = false;
							NGUIUtility.GetChild(button.gameObject, "LockSprite", false).SetActive(false);
						}
						                                      );
					}
					                        );
				}
				else
				{
					Messenger.Broadcast (NotifyTypes.ShowHeroReincarnationPanel);
				}
				break;
			case "RongHeButton":
				if(button.isLocked)
				{
					FunctionEnableCtrl.Show(FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.RongHe), GetChild("MenuContainer"), 
					                        delegate (FunctionModel.FunctionEnum type) 
					                        {
						FunctionModel.instance.EnableFunction(type, 
						                                      delegate (JObject jo) 
						                                      {
							FunctionModel.instance.RemoveFunction(type);
							button.isLocked = false;
							NGUIUtility.GetChild(button.gameObject, "LockSprite", false).SetActive(false);
						}
						                                      );
					}
					                        );
				}
				else
				{
					Messenger.Broadcast (NotifyTypes.ShowHeroFusionPanel);
				}
				break;
			case "ShangHuiButton":
				if(button.isLocked)
				{
					FunctionEnableCtrl.Show(FunctionModel.instance.GetFunction(FunctionModel.FunctionEnum.ShangHui), GetChild("MenuContainer"), 
					                        delegate (FunctionModel.FunctionEnum type) 
					                        {
						FunctionModel.instance.EnableFunction(type, 
						                                      delegate (JObject jo) 
						                                      {
							FunctionModel.instance.RemoveFunction(type);
							button.isLocked = false;
							NGUIUtility.GetChild(button.gameObject, "LockSprite", false).SetActive(false);
						}
						                                      );
					}
					                        );
				}
				else
				{
					Messenger.Broadcast (NotifyTypes.CallCOfCpanel);
				}

				break;
			case "TuJianButton":
				Messenger.Broadcast<TuJianModel.Tabs>(NotifyTypes.OpenTuJianWindow, TuJianModel.Tabs.All);
				break;
			case "FireButton":
				Messenger.Broadcast(NotifyTypes.OpenBatchFireWindow);
				break;
			case "ShenQiButton":
				Messenger.Broadcast<int>(NotifyTypes.OpenArtifactHeroListWindow, 0);
				break;
			case "DuiHuanButton":
				Messenger.Broadcast(NotifyTypes.OpenExchangePlaceWindow);
				break;
			case "PaiHangBangButton":
				Messenger.Broadcast<RankModel.Tab>(NotifyTypes.OpenRankWindow, RankModel.Tab.Power);
				break;
			case "JingYanChiButton":
				Messenger.Broadcast(NotifyTypes.OpenExperiencePoolWindow);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Sets bCreated so RefreshContentView skips the team panel until UpdateData clears the
		/// flag.
		/// </summary>
		private void RefreshTeamView()
		{
			teamStates.RefreshView (PlayerModel.instance);
			model.teamModel.bCreated = true;
		}
		/// <summary>
		/// Reaches the settings panel through the SheZhiButton tab's Content. The server label
		/// reads latelyList[0], so the list must be non-empty. The musicButton variable is reused
		/// for the sound button.
		/// </summary>
		private void RefreshSheZhiView()
		{
			TabButton settingTable = NGUIUtility.GetChildComponent<TabButton>(tabsGrid.gameObject, "SheZhiButton");
			GameObject settingGameObject = settingTable.Content;
			UIButton musicButton = NGUIUtility.GetChildComponent<UIButton>(settingGameObject, "MusicButton");
			NGUIUtility.GetChildComponent<UILabel>(settingGameObject, "NameLabel").text = PlayerModel.instance.sUserCode;
			List<LoginModel.Server> latelyList = LoginModel.latelyList;
			NGUIUtility.GetChildComponent<UILabel>(settingGameObject, "ServerLabel").text = latelyList[0].servername;
			RefreshMusicButton (musicButton.gameObject);
			musicButton = NGUIUtility.GetChildComponent<UIButton>(settingGameObject, "SoundButton");
			RefreshSoundMusic (musicButton.gameObject);
		}

		/// <summary>
		/// A preference of 1 picks one sprite pair, and any other value picks the other. The
		/// button's normalSprite is set along with the background sprite so hover and press states
		/// return to the same image.
		/// </summary>
		private void RefreshMusicButton (GameObject btn)
		{
			UIButton button = btn.gameObject.GetComponent<UIButton>();
			UISprite bkSprite = btn.GetComponent<UISprite> ();
			UISprite sprite = NGUIUtility.GetChildComponent<UISprite> (btn.gameObject, "StateSprite");
			if (PlayerPrefs.GetInt ("music") == 1)
			{
				button.normalSprite = bkSprite.spriteName = "guanbianniu";
				sprite.spriteName = "guanbi";
			} 
			else 
			{
				button.normalSprite = bkSprite.spriteName = "kaiqianniu";
				sprite.spriteName = "kaiqi";
			}
		}
		/// <summary>
		/// Mirrors RefreshMusicButton, but for the "sound" preference.
		/// </summary>
		private void RefreshSoundMusic (GameObject btn)
		{
			UIButton button = btn.gameObject.GetComponent<UIButton>();
			UISprite bkSprite = btn.GetComponent<UISprite> ();
			UISprite sprite = NGUIUtility.GetChildComponent<UISprite> (btn.gameObject, "StateSprite");
			if (PlayerPrefs.GetInt ("sound") == 1) 
			{
				button.normalSprite = bkSprite.spriteName = "guanbianniu";
				sprite.spriteName = "guanbi";
			} 
			else 
			{
				button.normalSprite = bkSprite.spriteName = "kaiqianniu";
				sprite.spriteName = "kaiqi";
			}
		}

		/// <summary>
		/// Item i starts after i * fSlideTimeInterval + dTime seconds and moves for 0.18 seconds.
		/// For example, with an interval of 0.05 and a dTime of 0.2, item 0 starts at 0.2 seconds
		/// and item 3 at 0.35 seconds.
		/// </summary>
		private void SlideMenus(bool slideIn, GameObject contenGameObject, float dTime = 0f)
		{
			if(slideIn && !contenGameObject.activeInHierarchy)
				contenGameObject.SetActive(true);

			UIPanel scrollViewPanel = NGUIUtility.GetChildComponent<UIPanel>(contenGameObject, "Scroll View");
			List<Transform> transformList = GetChildren(contenGameObject);
			int transformListSize = transformList.Count;
			for(int i = 0; i < transformListSize; i++)
			{
				GameObject gameObject = transformList[i].gameObject;
				float fDelay = i * model.fSlideTimeInterval + dTime;
				// Killing any running tween first keeps a quick tab switch from leaving two moves
				// fighting over the same item.
				if(DOTween.IsTweening(gameObject.transform))
					DOTween.Kill(gameObject.transform);

				Vector3 vector3 = gameObject.transform.localPosition;
				if(slideIn)
				{
					// Sliding in puts the item at the panel's right edge and moves it to x = 0.
					gameObject.transform.localPosition = new Vector3(scrollViewPanel.width, vector3.y, 0f);
					gameObject.transform.DOLocalMoveX(0f, 0.18f).SetDelay(fDelay);
				} 
				else
				{
					Tweener tweener = gameObject.transform.DOLocalMoveX(scrollViewPanel.width, 0.18f).SetDelay(fDelay);

					// The last item has the longest delay, so its completion marks the end of the
					// slide-out and triggers OnOffScreen.
					if(i == transformListSize-1)
					{
						tweener.OnComplete(delegate ()
						                   {
							OnOffScreen(contenGameObject);
						}
						);
					}
				}
			}

			if(slideIn)
			{
				// This is skipped when the new tab has no bottom bar, or when it shares the
				// previous tab's bar, which then stays where it is.
				if (currentTab.BottomInfoGameObject == null || previousTab.BottomInfoGameObject == currentTab.BottomInfoGameObject)
					return;

				currentTab.BottomInfoGameObject.SetActive (true);
				UIWidget bottomInfo = currentTab.BottomInfoGameObject.GetComponent<UIWidget> ();
				// The bar starts 130 units below its rest position and rises to 0 over 0.2
				// seconds.
				bottomInfo.transform.localPosition = new Vector3 (0, -130, 0);
				TweenPosition tween = TweenPosition.Begin (bottomInfo.gameObject, 0.2f, new Vector3 (0, 0, 0));
				tween.SetOnFinished (delegate {
				});
				tween.PlayForward ();
			}
			else
			{
				// The previous tab's bar drops to -130 and is deactivated when the tween finishes,
				// unless the current tab shares it.
				if (previousTab.BottomInfoGameObject == null || previousTab.BottomInfoGameObject == currentTab.BottomInfoGameObject)
					return;

				UIWidget bottomInfo = previousTab.BottomInfoGameObject.GetComponent<UIWidget> ();
				TweenPosition tween = TweenPosition.Begin (bottomInfo.gameObject, 0.2f, new Vector3 (0, -130, 0));
				tween.SetOnFinished (delegate {
					bottomInfo.gameObject.SetActive(false);
				});
				tween.PlayForward ();
			}
		}
	}
}
