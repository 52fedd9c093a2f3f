/*
 * Hosts the hidden mine game in a web view and turns its "gameover" message into a result post and
 * a follow-up prompt. On gameover with a seconds value it stores the time in MiningModel,
 * decrements HiddenMineTimes, subscribes a handler to CallHiddenMineGamePanelEcho and posts the
 * mine id with the time in milliseconds. It then hides the web view and closes itself. The handler
 * unsubscribes itself and offers another game, worded by free count or diamond cost from values
 * the panel left in MiningModel.
 */
using System;
using UnityEngine;

namespace Game
{
	class HiddenMineGamePlayViewCtrl:CtrlBase<ModelBase, HiddenMineGamePlayViewCtrl>,ICtrlBase
	{
		public WebViewHandler webview;
		private int index;

		public HiddenMineGamePlayViewCtrl()
		{
		}

		protected override void InitLinks()
		{
			
		}

		/// <summary>
		/// Static, so the same delegate instance is both added and removed; removing it first makes
		/// it run once per registration.
		/// </summary>
		private static Callback<Newtonsoft.Json.Linq.JObject> noticeHandler = (Newtonsoft.Json.Linq.JObject obj)=>{
			Messenger.RemoveListener<Newtonsoft.Json.Linq.JObject>( NotifyTypes.CallHiddenMineGamePanelEcho , noticeHandler );
			// Uses the count after the gameover decrement: HiddenMineTimes 1 becomes 0, so the
			// diamond-cost prompt is shown.
			if( MiningModel.HiddenMineTimes > 0 ){
				ConfirmCtrl.Show( "提示",string.Format(Localization.Get("yckddesc14"), MiningModel.HiddenMineSecond, MiningModel.HiddenMineTimes), ()=>{
					Messenger.Broadcast<int>(NotifyTypes.StartHiddenMineGame,MiningModel.HiddenMineIndex);
				},null,string.Empty,"yckdkaishi");
			}else{
				ConfirmCtrl.Show( "提示", string.Format(Localization.Get("yckddesc15"), MiningModel.HiddenMineSecond, MiningModel.HiddenMineNeedDiamond), ()=>{
					Messenger.Broadcast<int>(NotifyTypes.StartHiddenMineGame,MiningModel.HiddenMineIndex);
				},null,string.Empty,"yckdkaishi");
			}
		};

		protected override void InitEventListeners()
		{
			// If webview is not assigned when listeners are initialised, no gameover handling is
			// wired.
			if(webview != null ){
				webview.OnReceivedMessageCallBack = message =>{
					if( string.Equals(message.path,"gameover") ){
						if( !string.IsNullOrEmpty(message.args["seconds"]) ){
							MiningModel.HiddenMineSecond = float.Parse(message.args["seconds"].ToString());
							MiningModel.HiddenMineTimes --;
							Messenger.AddListener<Newtonsoft.Json.Linq.JObject>( NotifyTypes.CallHiddenMineGamePanelEcho , noticeHandler );
							// Time goes to the server in milliseconds: 12.5 seconds gives 12500.
							NetWork.Post( Modules.HiddenMineGameOver,new Newtonsoft.Json.Linq.JArray{ MiningModel.HiddenMineId, (long)(MiningModel.HiddenMineSecond*1000) });
						}
						// Every gameover message closes the view, even one without a seconds
						// value.
						if( webview != null ){
							webview.Hide();
						}
						Hide();
					}
				};
			}
		}

		public void UpdateData(Newtonsoft.Json.Linq.JArray data)
		{
			index = (int)data[0];
		}

		public void RefreshView()
		{
			NGUITools.BringForward(base.gameObject);
		}

		public static void Show(Newtonsoft.Json.Linq.JArray data)
		{
			if (ctrl == null) {
				Action<GameObject> initAction = window =>{
					ctrl.UpdateData(data);
					ctrl.RefreshView();
					// Other windows are hidden while the game runs; Hide shows them again before
					// closing.
					ctrl.HideAllVisibleWindow();
				};
				InstantiateView("Views/MiningView/HiddenMineGamePlayView",initAction);
			} else {
				ctrl.UpdateData(data);
				ctrl.RefreshView();
			}
		}

		public static void Hide()
		{
			if (ctrl != null) {
				ctrl.ShowAllVisibleWindow();
				CtrlBase<ModelBase,HiddenMineGamePlayViewCtrl>.Close();
			}
		}
	}
}
