/*
 * Modal alert with an optional title, a message, an optional custom OK sprite and a callback. Show
 * with a non-empty id returns early when a window with that id is already open, allowing one alert
 * per id. Otherwise it instantiates the view, fills the model and pops it up. The OK button and
 * the mask both close it. Without an id the callback runs before the close animation; with an id
 * it runs after Close.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using Game;


public class AlertCtrl : CtrlBase<AlertModel, AlertCtrl>, ICtrlBase
{
	UILabel titleLabel;
	UILabel contentLabel;
	UIButton okButton;

	void Start () {
	}

	protected override void InitLinks() {
		titleLabel = GetChildUILabel("Title");
		contentLabel = GetChildUILabel("Content");
		okButton = GetChildUIButton("OK");
	}
	
	protected override void InitEventListeners() {
		EventDelegate.Add(okButton.onClick, OnButtonClick);
		UIEventListener.Get(GetChild("Mask")).onClick += (a) => {
			OnButtonClick();
		};
	}

	void Update () {
	}
	
	public void UpdateData (JArray data)
	{
	}
	
	public void RefreshView ()
	{
		// An empty or null title hides the label through alpha 0 instead of deactivating it.
		if (!string.IsNullOrEmpty(model.sOkButtonSprite)) {
			UISprite okSprite = NGUIUtility.GetChildComponent<UISprite>(okButton.gameObject, "Sprite");
			okSprite.spriteName = model.sOkButtonSprite;
			okSprite.MakePixelPerfect();
		}
		if (!string.IsNullOrEmpty(model.sTitle)) {
			titleLabel.alpha = 1;
			titleLabel.text = model.sTitle;
		} else {
			titleLabel.alpha = 0;
		}
		contentLabel.text = model.sMsg;
		NGUIUtility.PopAnimate(GetChild("BG"));
	}
	
	public void UpdateData(string title, string msg, Action callback, string okSprite) {
		model.sTitle = title;
		model.sMsg = msg;
		model.dCallback = callback;
		model.sOkButtonSprite = okSprite;
	}
	
	public static void Show (string title, string msg, Action callback = null, string id = "", string okSprite = "")
	{
		if (!string.IsNullOrEmpty (id)) {
			AlertCtrl ctrl = Global.It.WindowMgr.Get<AlertCtrl>(id);
			if (ctrl != null) {
				return;
			}
		}

		Action<GameObject> popUp = (window) => {
			var ctrl = window.GetComponent<AlertCtrl> ();
			
			ctrl.UpdateData (title, msg, callback, okSprite);
			ctrl.RefreshView ();
			
		};
		InstantiateView("Views/Common/AlertView", popUp, null, id);
	}

	/// <summary>
	/// Passes an empty id, so this alert is never deduplicated.
	/// </summary>
	public static void Show (string msg, Action callback = null, string okSprite = "")
	{
		Show(string.Empty, msg, callback, string.Empty, okSprite);
	}
	

	public static void ShowWidthId (string id, string msg, Action callback = null, string okSprite = "")
	{
		Show(string.Empty, msg, callback, id, okSprite);
	}
	
	/// <summary>
	/// The callback runs exactly once in either case.
	/// </summary>
	public void OnButtonClick ()
	{
		if (string.IsNullOrEmpty (Id)) {
			if (model.dCallback != null) {
				model.dCallback ();
			}
		}
		NGUIUtility.PopAnimate(GetChild("BG"), false, () => {
			Close();				
			if (!string.IsNullOrEmpty(Id) && model.dCallback != null) {
				model.dCallback();
			}
		});
	}

	void ICtrlBase.DestoryWindow() {
		DestoryWindow();
	}

	string ICtrlBase.Id {
		get { return Id; }
	}
}
