/*
 * Rename popup. Show stores the current name and an anchor object in the shared ChangeNameModel
 * singleton and posts a RenameInfo request. ShowEcho handles the reply: it instantiates the view,
 * reads the cost and places the panel over the anchor. OK posts the typed name. RenameEcho then
 * updates the shown nickname, subtracts the cost from lBloodDiamond, refreshes the display and
 * closes.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using DG.Tweening;

namespace Game
{
	public class ChangeNameModel : ModelBase
	{
		public int cost;
		public string name;
		public GameObject target;
	}
	public class ChangeNameCtrl : CtrlBase<ChangeNameModel, ChangeNameCtrl>, ICtrlBase
	{
		UILabel title;
		UIButton okBtn;
		UILabel costLabel;
		UIInput input;
		UISprite maskSprite;
		UISprite background;
		
		protected override void InitLinks() {
			background = GetChildUISprite("Background");
			okBtn = NGUIUtility.GetChildUIButton(background.gameObject, "OkBtn");
			costLabel = NGUIUtility.GetChildUILabel(background.gameObject, "CostLabel");
			input = NGUIUtility.GetChildUIInput(background.gameObject, "Input Field");
			maskSprite = GetChildUISprite("MaskSprite");
		}
		
		protected override void InitEventListeners() {
			UIEventListener.Get(maskSprite.gameObject).onClick = (a) => {
				OnClose();	
			};
			EventDelegate.Set(okBtn.onClick, OnOkClick);
		}

		void OnOkClick() {
			model.name = input.value;
			NetWork.Post(Modules.Rename, new JArray(model.name));
		}
		
		void OnClose() {
			PopDown();
		}
		
		/// <summary>
		/// The cost is the first element of the RenameInfo reply.
		/// </summary>
		public void UpdateData(JArray data) {
			model.cost = (int)data[0];
		}
		
		public void RefreshView() {
			input.value = model.name;
			costLabel.text = string.Format(Localization.Get("gmxz"), model.cost);
			// The target's origin is taken to world space and then into this window's local space,
			// so the background sits where the target is.
			Vector3 wPos = model.target.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(0, 0, 0));
			background.transform.localPosition = transform.worldToLocalMatrix.MultiplyPoint(wPos);
			PopUp();
		}
		
		public static void Show(string name, GameObject target) {
			ChangeNameModel data = Singleton<ChangeNameModel>.It;
			data.name = name;
			data.target = target;
			NetWork.Post(Modules.RenameInfo, new JArray());
		}

		public static void ShowEcho(JArray data) {
			Action<GameObject> popUp = (window) => {
				// Uses the static ctrl rather than the window argument; the model is the singleton
				// that Show filled.
				ctrl.model = Singleton<ChangeNameModel>.It;
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				
			};			
			InstantiateView("Views/ChangeNameView/ChangeNameView", popUp);
		}

		public void PopDown() {
			NGUIUtility.PopAnimate(background.gameObject, false, () => {
				Close();
			});
		}

		public void PopUp() {
			NGUIUtility.PopAnimate(background.gameObject, true);
		}

		/// <summary>
		/// The amount deducted is the cost stored from the RenameInfo reply.
		/// </summary>
		internal void RenameEcho() {
			PlayerStateCtrl.ctrl.RefreshNickName(model.name);
			PlayerModel.instance.lBloodDiamond -= model.cost;
			PlayerStateCtrl.ctrl.RefreshDiamond();
			PopDown();
		}
		
		void ICtrlBase.DestoryWindow()
		{
			DestoryWindow();
		}          
		
		string ICtrlBase.Id
		{
			get { return Id; }
		}
	}
}
