/*
 * Popup that offers to unlock a function. Show ignores a null function and instantiates the view.
 * Once the view has loaded, it sets the model, anchor target and enable callback, and RefreshView
 * fills the icon, name, description and cost and pops the panel in. The OK button passes the
 * function type to the callback and then closes the popup; clicking the mask closes it without
 * calling the callback.
 */
using System;
using UnityEngine;

namespace Game
{
	// 功能解锁面板：显示功能说明和开启价格，确认后开启
	public class FunctionEnableCtrl : CtrlBase<FunctionModel.Function, FunctionEnableCtrl>, ICtrlBase
	{
		UISprite background;
		UISprite maskSprite;
		UISprite iconSprite;
		UILabel nameLabel;
		UILabel descLabel;
		UILabel costLabel;
		UIButton okBtn;
		GameObject target;
		Action<FunctionModel.FunctionEnum> onEnable;

		protected override void InitLinks()
		{
			background = GetChildUISprite("Background");
			maskSprite = GetChildUISprite("MaskSprite");
			// The content widgets are looked up under Background, so they move with it when it is
			// placed at the target.
			iconSprite = NGUIUtility.GetChildUISprite(background.gameObject, "IconSprite");
			nameLabel = NGUIUtility.GetChildUILabel(background.gameObject, "NameLabel");
			descLabel = NGUIUtility.GetChildUILabel(background.gameObject, "DescLabel");
			costLabel = NGUIUtility.GetChildUILabel(background.gameObject, "CostLabel");
			okBtn = NGUIUtility.GetChildUIButton(background.gameObject, "OkBtn");
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get(maskSprite.gameObject).onClick = (a) => PopDown();
			EventDelegate.Set(okBtn.onClick, OnOkClick);
		}

		void OnOkClick()
		{
			if (onEnable != null)
			{
				onEnable(model.type);
			}
			PopDown();
		}

		public void RefreshView()
		{
			Statics.SetIconIdToUISprite(iconSprite, model.sIconId);
			nameLabel.text = model.sName;
			descLabel.text = model.sDesc;
			costLabel.text = model.iMoney.ToString();
			if (target != null)
			{
				// The target's local origin is converted to world space and then into this
				// window's local space, so the panel appears at the target. With no target, the
				// panel keeps its prefab position.
				Vector3 wPos = target.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(0, 0, 0));
				background.transform.localPosition = transform.worldToLocalMatrix.MultiplyPoint(wPos);
			}
			NGUIUtility.PopAnimate(background.gameObject, true);
		}

		public static void Show(FunctionModel.Function fun, GameObject target, Action<FunctionModel.FunctionEnum> onEnable)
		{
			if (fun == null)
			{
				return;
			}
			InstantiateView("Views/FunctionEnableView/FunctionEnableView", (window) =>
			{
				FunctionEnableCtrl c = window.GetComponent<FunctionEnableCtrl>();
				c.model = fun;
				c.target = target;
				c.onEnable = onEnable;
				c.RefreshView();
			});
		}

		public void PopDown()
		{
			NGUIUtility.PopAnimate(background.gameObject, false, () =>
			{
				// Close runs only after the pop-out animation has finished.
				Close();
			});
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
