/*
 * Shows a window where the player views a stored text with a price for changing it, then edits and
 * submits it. Show creates the view, fills the model from the server array, sets the labels and
 * slides it in. The main button has two modes, tracked by labeState. In the first mode a click
 * plays the button tweens and copies the current text into the input. In the second mode a click
 * posts the input to the server. A later RefreshView plays the tweens back and returns to the
 * first mode.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
namespace Game{
	public class FightWordsModel : ModelBase
	{
		public  string content;
		public int cost;

		public FightWordsModel()
		{

		}
	}
	public class FightWordsCtrl : CtrlBase<FightWordsModel,FightWordsCtrl>,ICtrlBase
	{
		UIButton backButton;
		UIButton button;
		UIInput input;
		UILabel costLabel ,contentLabel;
		UILabel buttonLabel;
		/// <summary>
		/// True while the text is only being shown; false after the first click, when the input is
		/// open and the next click submits it.
		/// </summary>
		bool labeState=true;
		#region implement 

		protected override void InitLinks ()
		{
			backButton = this.GetChildComponent<UIButton>("BackButton");
			button = this.GetChildComponent<UIButton>("Button");
			buttonLabel = button.gameObject.GetChildComponent<UILabel>("Label");
			input  = this.GetChildComponent<UIInput>("Input Field");
			costLabel = this.GetChildComponent<UILabel>("CostLabel");
			contentLabel = this.GetChildComponent<UILabel>("CurrentLabel");
		}

		public void UpdateData (JArray data)
		{
			// Expects data[0] to be a pair of content then cost, for example ["hello", 20].
			model.content = (string)data[0][0];
			model.cost = (int)data[0][1];
			
		}

		public void RefreshView ()
		{
			buttonLabel.text = Localization.Get("bianji");
			if(!string.IsNullOrEmpty(model.content))
				contentLabel.text = model.content;
			else
				contentLabel.text = Localization.Get("kong");
            // A cost of zero or less shows the localized "scmf" text instead of a number; a cost
            // of 20 shows "20" inside the "xgfy" format.
            costLabel.text = string.Format(Localization.Get("xgfy"), model.cost <= 0 ? Localization.Get("scmf") : model.cost.ToString());
			// If the window was left in edit mode, the tweens are played with false to reverse
			// them, and the mode is set back to display.
			if(!labeState)
			{
			  var tws =	button.GetComponents<UIPlayTween>();
				tws[0].Play(labeState);
				tws[1].Play(labeState);
				labeState = true;
				
			}
		}

		#endregion

		#region implement EasyTouch.IWindowCtrlBase
		void Start()
		{
			
			
		}
		
		void Update()
		{
		}


		public void SlideOut ()
		{
			ShowAllVisibleWindow();
			NGUITools.BringForward(gameObject);
			Slide(false,Vector3.down,()=>{
				Close();
			});
		}

		#endregion

		protected override void InitEventListeners ()
		{
			EventDelegate.Add(backButton.onClick,SlideOut);
			EventDelegate.Add(button.onClick, OnButtonClick);
		}

		private void OnButtonClick()
		{

			var tws =	button.GetComponents<UIPlayTween>();
			if(labeState)
			{
				tws[0].Play(labeState);
				tws[1].Play(labeState);
				labeState = false;
				// The placeholder shown for empty content is not copied into the input, so the
				// player starts from an empty field.
				input.value =contentLabel.text==Localization.Get("kong")?string.Empty:contentLabel.text;
				buttonLabel.text = Localization.Get("queding");
			}
			else
			{
				// labeState stays false here, so every further click posts again until RefreshView
				// resets it.
				NetWork.Post(Modules.ChangeFightWords,new JArray(input.value),1,null);
			}

		}

		private void SlideIn()
		{

			NGUITools.BringForward(gameObject);
			Slide(true,Vector3.up,()=>{
				HideAllVisibleWindow();
			});
		}


		
		public static void Show(JArray data) {
			Action<GameObject> WindowBinding = (window) => {
				var ctrl = window.GetComponent<FightWordsCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				ctrl.SlideIn();
			};
			InstantiateView("Views/FightWordsView/FightWordsView",WindowBinding);
			
		}

		/// <summary>
		/// The echo payload is ignored; it only broadcasts the notification to open the window.
		/// </summary>
		public void ChangeFightWordsEcho( JArray data)
		{
			Messenger.Broadcast(NotifyTypes.OpenFightWordsWindow);
		}

		#region ICtrlBase implementation

		void ICtrlBase.DestoryWindow ()
		{
			DestoryWindow ();
		}

		string ICtrlBase.Id {
			get {
				return this.Id;
			}
        }
        #endregion
    }

}
