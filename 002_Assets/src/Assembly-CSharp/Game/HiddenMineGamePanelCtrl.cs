/*
 * Drives the hidden-mine selection panel. Show either builds the view and runs UpdateData,
 * RefreshView and a slide-in, or reuses the open instance with only UpdateData and RefreshView.
 * UpdateData unpacks a server array into fields and copies the free count, diamond cost and best
 * time into MiningModel, where the play view reads them later. RefreshView restarts a named
 * countdown, whose expiry broadcasts CallHiddenMineGamePanel, and sets the button and sprites of
 * each of three mine slots from state and selectedIndex. Clicking a slot stores its index and id
 * in MiningModel and then, by state, confirms a start, offers the inventory, starts directly or
 * claims rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
	class HiddenMineGamePanelCtrl : CtrlBase<ModelBase, HiddenMineGamePanelCtrl>,ICtrlBase
	{
		private UIButton backBtn;
		private UILabel descLabel;
		private UILabel freeNumLabel;
		private UILabel bestRecordLabel;
		private List<UIButton> buttons;
		private UILabel timerLabel;
		private List<UISprite> ores;
		private List<UISprite> clicps;
		private List<UISprite> boxes;
		private List<UI2DSprite> hoeSprites;
		private UILabel stateMsgLabel;
		private UIPanel listPanel;
		/// <summary>
		/// Mine ids from data[0], indexed by slot; OnClick reads ids[index], so it needs an entry
		/// for every clickable slot.
		/// </summary>
		private Newtonsoft.Json.Linq.JArray ids;
		private int curPhysical;
		private int needPhysical;
		private int seconds;
		private string desc;
		private float bestScore;
		private int freeTimes;
		/// <summary>
		/// RefreshView and OnClick handle -1, 0 and 1; any other value gets the -1 layout and does
		/// nothing on click.
		/// </summary>
		private int state;
		private int needDiamond;
		/// <summary>
		/// Slot whose id equals data[9], or -1 when none matches, in which case states 0 and 1
		/// disable every slot.
		/// </summary>
		private int selectedIndex;
		private int duringHours;

		public HiddenMineGamePanelCtrl()
		{
		}

		protected override void InitLinks()
		{
			backBtn = GetChildUIButton("BackButton");
			descLabel = GetChildUILabel("descLabel");
			freeNumLabel = GetChildUILabel("freeNumLabel");
			bestRecordLabel = GetChildUILabel("bestRecordLabel");
			// Slot order here matches the numeric suffix OnClick parses from the button name and
			// the order of ids.
			buttons = new List<UIButton> { GetChildUIButton("button0"), GetChildUIButton("button1"), GetChildUIButton("button2") };
			timerLabel = GetChildUILabel("timerLabel");
			ores = new List<UISprite> { GetChildUISprite("ores0"), GetChildUISprite("ores1"), GetChildUISprite("ores2") };
			clicps = new List<UISprite> { GetChildUISprite("clicp0"), GetChildUISprite("clicp1"), GetChildUISprite("clicp2") };
			boxes = new List<UISprite> { GetChildUISprite("box0"), GetChildUISprite("box1"), GetChildUISprite("box2") };
			hoeSprites = new List<UI2DSprite> { this.GetChildComponent<UI2DSprite>("hoeSprite0"), this.GetChildComponent<UI2DSprite>("hoeSprite1"), this.GetChildComponent<UI2DSprite>("hoeSprite2") };
			stateMsgLabel = GetChildUILabel("stateMsgLabel");
			listPanel  = GetChildUIPanel("listPanel");
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get((this.backBtn).gameObject).onClick += new UIEventListener.VoidDelegate(OnClick);
			foreach(UIButton b in buttons){
				UIEventListener.Get((b).gameObject).onClick += new UIEventListener.VoidDelegate(OnClick);
			}
		}

		void OnClick(GameObject e)
		{
			// Ignores clicks from a button whose isEnabled is false, which covers the slots
			// RefreshView switches off.
			if (!e.GetComponent<UIButton>().isEnabled) {
				return;
			}
			switch (e.name) {
				case "BackButton":
					Hide();
					break;
				default:
					if( e.name.IndexOf("button") == 0 ){
						// The slot index is the name suffix, e.g. "button2" gives 2; only names
						// starting with "button" reach this point.
						var index = int.Parse( e.name.Replace("button",string.Empty) );
						MiningModel.HiddenMineIndex = index;
						MiningModel.HiddenMineId = (int)ids[index];
						switch( state ){
							// State -1 confirms a new game when the pickaxe count covers
							// needPhysical; otherwise it reports the shortfall and offers the
							// inventory, e.g. needPhysical 5 and 3 pickaxes gives 2.
							case -1:
								//如果 体力足够
								if( PlayerModel.instance.iPickaxeNumber >= needPhysical ){
									ConfirmCtrl.Show( "提示",  string.Format( Localization.Get("yckddesc9"),duringHours,needPhysical ),()=>{
										Messenger.Broadcast<int>( NotifyTypes.StartHiddenMineGame,index );
									},null,string.Empty,"yckdkaishi" );
								}else{
									ConfirmCtrl.Show( string.Empty,string.Format( Localization.Get("yckddesc10"),needPhysical - PlayerModel.instance.iPickaxeNumber ), ()=>{
										Messenger.Broadcast( NotifyTypes.OpenInventoryWindow,PropType.All );
									},null,string.Empty,"yckdbeibao" );
								}
								break;
							// State 0 starts the game for the clicked slot without a confirm.
							case 0:
								Messenger.Broadcast<int>( NotifyTypes.StartHiddenMineGame,index );
								break;
							case 1:
								// State 1 claims rewards with an empty argument array; the clicked
								// index is only recorded in MiningModel.
								NetWork.Post( Modules.ReceiveHiddenMineGameRewards,new Newtonsoft.Json.Linq.JArray(),1f );
								break;
							default :
								break;
						}
					}
					break;
			}
		}

		public void UpdateData(Newtonsoft.Json.Linq.JArray data)
		{
			// Expected layout: [0] ids, [2] needed pickaxes, [3] remaining milliseconds, [4]
			// description, [5] best time in milliseconds, [6] free times, [7] state, [8] diamond
			// cost, [9] selected mine id, [10] duration hours; [1] is not read.
			ids = (Newtonsoft.Json.Linq.JArray)data[0];
			needPhysical = (int)data[2];
			// Milliseconds become whole seconds, truncated: 90500 gives 90.
			seconds = (int)( (long)data[3] / 1000L );
			desc = data[4].ToString();
			// Best time goes from milliseconds to seconds rounded to two decimals through a
			// format-and-parse round trip: 12340 gives 12.34.
			bestScore = float.Parse(((float)data[5]/1000.00f).ToString("0.00"));
			freeTimes = (int)data[6];
			state = (int)data[7];
			needDiamond = (int)data[8];
			selectedIndex = -1;
			for(var i=0;i<ids.Count;i++){
				if( (int)ids[i] == (int)data[9] ){
					selectedIndex = i;
					break;
				}
			}
			duringHours	= (int)data[10];

			// These MiningModel values are what the play view's game-over prompt reads.
			MiningModel.HiddenMineTimes = freeTimes;
			MiningModel.HiddenMineNeedDiamond = needDiamond;
			MiningModel.HiddenMineBestSecond = bestScore;
		}

		public void RefreshView()
		{
			NGUITools.BringForward(base.gameObject);
			// Removes any countdown from an earlier refresh before a new one is added under the
			// same name.
			Dispose();
			timerLabel.text = Statics.GetTime( seconds, ":" );
			// No timer is added when seconds is 0 or less, so the label keeps the static value.
			if( seconds > 0 ){
				Timer.AddTimer( "HiddenMineGamePanelCtrlTimer",seconds,(timer)=>{
					timerLabel.text = Statics.GetTime( timer.Second, ":" );
				},(timer)=>{
					Messenger.Broadcast( NotifyTypes.CallHiddenMineGamePanel );
				});
			}
			var viewSize = listPanel.GetViewSize();
			var halfY = viewSize.y * 0.5f;
			descLabel.text = desc;
			// Places the description at half the list panel's view height, then resets the scroll
			// view position.
			descLabel.transform.localPosition = new Vector3( 0,halfY,0 );
			UIScrollView scrollView = (listPanel).GetComponent<UIScrollView>();
			scrollView.ResetPosition();
			freeNumLabel.text = string.Format( Localization.Get("yckddesc1"),freeTimes );
			bestRecordLabel.text = string.Format(Localization.Get("yckddesc2"),bestScore );
			// In states 0 and 1 only the selected slot stays enabled; the others are disabled and
			// show the clip sprite.
			for( var i=0;i<3;i++ ){
				switch( state ){
					// Unknown states fall here: every slot enabled, showing its ore only.
					case -1:
					default:
						(buttons[i]).enabled = true;
						(ores[i]).gameObject.SetActive(true);
						(clicps[i]).gameObject.SetActive(false);
						(boxes[i]).gameObject.SetActive(false);
						(hoeSprites[i]).gameObject.SetActive(false);
						break;
					case 0:
						if( i == selectedIndex ){
							(buttons[i]).enabled = true;
							(clicps[i]).gameObject.SetActive(false);
							(hoeSprites[i]).gameObject.SetActive(true);
						}else{
							(buttons[i]).enabled = false;
							(clicps[i]).gameObject.SetActive(true);
							(hoeSprites[i]).gameObject.SetActive(false);
						}
						(ores[i]).gameObject.SetActive(true);
						(boxes[i]).gameObject.SetActive(false);
						break;
					case 1:
						// In state 1 the selected slot shows its box in place of the ore.
						if( i == selectedIndex ){
							(buttons[i]).enabled = true;
							(ores[i]).gameObject.SetActive(false);
							(clicps[i]).gameObject.SetActive(false);
							(boxes[i]).gameObject.SetActive(true);
						}else{
							(buttons[i]).enabled = false;
							(ores[i]).gameObject.SetActive(true);
							(clicps[i]).gameObject.SetActive(true);
							(boxes[i]).gameObject.SetActive(false);
						}
						(hoeSprites[i]).gameObject.SetActive(false);
						break;

				}
			}
			switch( state ){
				case -1:
					default:
					stateMsgLabel.text = Localization.Get("yckddesc4");
					break;
				case 0:
					stateMsgLabel.text = Localization.Get("yckddesc16");
					break;
				case 1:
					stateMsgLabel.text = Localization.Get("yckddesc17");
					break;
			}
		}

		/// <summary>
		/// The first call instantiates the prefab and initialises it in the callback, which uses
		/// the static ctrl; later calls refresh in place without sliding.
		/// </summary>
		public static void Show(Newtonsoft.Json.Linq.JArray data)
		{
			if (ctrl == null) {
				Action<GameObject> initAction = window =>{
					ctrl.UpdateData(data);
					ctrl.RefreshView();
					ctrl.Slide(true,Vector3.up,()=>{
						// Other visible windows are hidden only after the slide-in; Hide shows
						// them again before sliding out.
						ctrl.HideAllVisibleWindow();
					});
				};
				InstantiateView("Views/MiningView/HiddenMineGamePanelView",initAction);
			} else {
				ctrl.UpdateData(data);
				ctrl.RefreshView();
			}
		}

		public static void Hide()
		{
			if (ctrl != null) {
				ctrl.ShowAllVisibleWindow();
				ctrl.Slide( false,Vector3.down,()=>{
					// Close runs only after the slide-out completes.
					CtrlBase<ModelBase,HiddenMineGamePanelCtrl>.Close();
				});
			}
		}

		public override void HideWindow ()
		{
			base.HideWindow ();
			// Stops the countdown so its expiry broadcast cannot fire while the window is hidden.
			Dispose();
		}

		public void Dispose()
		{
			Timer.RemoveTimer("HiddenMineGamePanelCtrlTimer");
		}
	}
}
