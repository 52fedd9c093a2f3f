/*
 * Controller for a mail window that either shows a received mail or lets the user write one.
 * Static Show creates the view on first use and feeds it the JArray through UpdateData and
 * RefreshView; if an instance already exists, it only refreshes it. Hide slides the window out and
 * closes it. SetTool switches every widget between the read layout and the edit layout. The friend
 * picker hands the chosen recipient back through SetValues. The fields filled by UpdateData are
 * shared by RefreshView and the send handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
namespace Game
{
	internal class ReadWriteMailPanelCtrl : CtrlBase<ModelBase, ReadWriteMailPanelCtrl>, ICtrlBase
	{
		private bool _canEdit;

		private UIButton backBtn;

		private UIButton replayBtn;

		private UIButton deleteBtn;

		private UIButton sendBtn;

		private UIButton firendsBtn;

		private UIButton cancelBtn;

		private UILabel windowTitleLabel;

		private UIPanel listPanel;

		private UISprite ScrollBar;

		private UILabel textLabel;

		private UIInput textInput;

		private UISprite bg0Sprite;

		private UISprite bg1Sprite;

		private UILabel mailTitleLabel;

		private UILabel nickNameLabel;

		private UILabel dateLabel;

		private UIInput nickNameInput;

		private UIInput mailTitleInput;

		private int mId;

		private string nickName;

		private string mailTitle;

		private string date;

		private string mailContext;

		private string friendId;

		/// <summary>
		/// Looks up each widget by its child name. InitEventListeners uses these references, and
		/// OnClick dispatches on the same names.
		/// </summary>
		protected override void InitLinks()
		{
			this.backBtn = this.GetChildUIButton("backBtn");
			this.replayBtn = this.GetChildUIButton("replayBtn");
			this.deleteBtn = this.GetChildUIButton("deleteBtn");
			this.sendBtn = this.GetChildUIButton("sendBtn");
			this.firendsBtn = this.GetChildUIButton("firendsBtn");
			this.cancelBtn = this.GetChildUIButton("cancelBtn");
			this.windowTitleLabel = this.GetChildUILabel("windowTitleLabel");
			this.listPanel = this.GetChildUIPanel("listPanel");
			this.ScrollBar = this.GetChildUISprite("ScrollBar");
			this.textLabel = this.GetChildUILabel("textLabel");
			this.textInput = base.GetChildComponent<UIInput>("textInput");
			this.bg0Sprite = this.GetChildUISprite("bg0Sprite");
			this.bg1Sprite = this.GetChildUISprite("bg1Sprite");
			this.mailTitleLabel = this.GetChildUILabel("mailTitleLabel");
			this.nickNameLabel = this.GetChildUILabel("nickNameLabel");
			this.dateLabel = this.GetChildUILabel("dateLabel");
			this.nickNameInput = base.GetChildComponent<UIInput>("nickNameInput");
			this.mailTitleInput = base.GetChildComponent<UIInput>("mailTitleInput");
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get(this.backBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.replayBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.deleteBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.sendBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.firendsBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.cancelBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
			UIEventListener.Get(this.nickNameInput.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}

		/// <summary>
		/// One handler serves every button and switches on the clicked object's name, so renaming a
		/// child in the view silently removes its case.
		/// </summary>
		private void OnClick(GameObject e)
		{
			string name = e.name;
			switch (name)
			{
			case "backBtn":
				ReadWriteMailPanelCtrl.Hide();
				break;
			case "replayBtn":
				this.SetTool(true);
				break;
			case "deleteBtn":
                // Deletion is only broadcast here, carrying the mail id; a listener of DeleteMails
                // does the actual work.
                Messenger.Broadcast<JArray>(NotifyTypes.DeleteMails, new JArray(new object[]
				{
					this.mId
				}));
				break;
			case "sendBtn":
                {
                    // Checks run in order and stop at the first failure: recipient, title present,
                    // title at most 30 characters, body present, body at most 300 characters. A
                    // 31-character title is refused before the body is even looked at.
                    if (this.nickNameInput.value == string.Empty)
                    {
                        PopMessageCtrl.Show(Localization.Get("srsxrnc"));
                        return;
                    }
                    if (this.mailTitleInput.value == string.Empty)
                    {
                        PopMessageCtrl.Show(Localization.Get("rsyjbt"));
                        return;
                    }
                    if (this.mailTitleInput.value.Length > 30)
                    {
                        PopMessageCtrl.Show(Localization.Get("btbc30"));
                        return;
                    }
                    if (this.textInput.value == string.Empty)
                    {
                        PopMessageCtrl.Show(Localization.Get("sryjnr"));
                        return;
                    }
                    if (this.textInput.value.Length > 300)
                    {
                        PopMessageCtrl.Show(Localization.Get("yjnrbc300"));
                        return;
                    }
                    // The recipient is sent as friendId, not the visible nickname, so whatever id
                    // UpdateData or SetNickName last stored is what counts.
                    Game.NetWork.Post(Modules.SendMail, new JArray(new object[]
                    {
                        this.mailTitleInput.value,
                        this.textInput.value,
                        this.friendId
                    }), 1f, null, false);
                    break;
                }
			// Clicking the recipient field opens the friend chooser just as the button does.
			// RefreshView disables the input's editing, so the recipient changes only through
			// SetNickName.
			case "nickNameInput":
			case "firendsBtn":
                {
                    Messenger.Broadcast<FriendChooseModel.Tabs>(NotifyTypes.OpenChoosePlayerWin, FriendChooseModel.Tabs.Friend);
                    break;
                }
			case "cancelBtn":
				this.SetTool(false);
				break;
			}
		}

		/// <summary>
		/// Reads fixed positions: 0 edit flag, 1 mail id, 2 title, 3 nickname, 5 date, 6 body, 7
		/// friend id; index 4 is not read. The casts on 0 and 1 throw if those slots hold other
		/// types.
		/// </summary>
		public void UpdateData(JArray data)
		{
			this._canEdit = (bool)data[0];
			this.mId = (int)data[1];
			this.nickName = data[3].ToString();
			this.mailTitle = data[2].ToString();
			this.date = data[5].ToString();
			this.mailContext = data[6].ToString();
			this.friendId = data[7].ToString();
		}

		public void RefreshView()
		{
			NGUITools.BringForward(base.gameObject);
            mailTitleLabel.text      = string.Format(Localization.Get("zhuti") + ":{0}", mailTitle);
            nickNameLabel.text       = string.Format(Localization.Get("fajianren") + ":{0}", nickName);
			this.dateLabel.text         = this.date;
			this.textLabel.text         = this.mailContext;
			this.nickNameInput.value    = this.nickName;
            // Prefixes the existing title with the localized reply marker, and leaves the field
            // empty when there is no original title.
            this.mailTitleInput.value   = this.mailTitle != string.Empty ? Localization.Get("huifu") + ":" + this.mailTitle : string.Empty;
			Vector2 viewSize = this.listPanel.GetViewSize();
			float y = viewSize.y / 2f;
			// Moves the body label to half the panel's view height, keeping its x and z.
			this.textLabel.transform.localPosition = new Vector3(this.textLabel.transform.localPosition.x, y, this.textLabel.transform.localPosition.z);
			// _rf resets the enclosing scroll view one frame later, after the new text and
			// position have been applied.
			base.StartCoroutine(this._rf());
			this.SetTool(this._canEdit);
			this.nickNameInput.enabled = false;
			// With no sender nickname, cancel is hidden and back is shown, overriding what SetTool
			// chose for edit mode.
			if (this.nickName == string.Empty)
			{
				this.cancelBtn.gameObject.SetActive(false);
				this.backBtn.gameObject.SetActive(true);
			}
		}

		private IEnumerator _rf()
		{
			yield return null;
            this.textLabel.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}

		/// <summary>
		/// Each branch sets the full set of buttons, backgrounds and text widgets, so calling it
		/// again with the same flag is harmless.
		/// </summary>
		public void SetTool(bool canEdit)
		{
			this._canEdit = canEdit;
			if (this._canEdit)
			{
				this.windowTitleLabel.text = Localization.Get("xiexin");
				this.listPanel.gameObject.SetActive(false);
				this.ScrollBar.gameObject.SetActive(false);
				this.textInput.gameObject.SetActive(true);
				this.bg0Sprite.gameObject.SetActive(false);
				this.bg1Sprite.gameObject.SetActive(true);
				this.backBtn.gameObject.SetActive(false);
				this.cancelBtn.gameObject.SetActive(true);
				this.replayBtn.gameObject.SetActive(false);
				this.deleteBtn.gameObject.SetActive(false);
				this.sendBtn.gameObject.SetActive(true);
			}
			else
			{
				this.windowTitleLabel.text = Localization.Get("shouxin");
				this.listPanel.gameObject.SetActive(true);
				this.ScrollBar.gameObject.SetActive(true);
				this.textInput.gameObject.SetActive(false);
				this.bg0Sprite.gameObject.SetActive(true);
				this.bg1Sprite.gameObject.SetActive(false);
				this.backBtn.gameObject.SetActive(true);
				this.cancelBtn.gameObject.SetActive(false);
				this.replayBtn.gameObject.SetActive(true);
				this.deleteBtn.gameObject.SetActive(true);
				this.sendBtn.gameObject.SetActive(false);
			}
		}

		public void SetNickName(string frinedid, string nickname)
		{
			this.friendId = frinedid;
			this.nickNameInput.value = nickname;
		}

		public static void Show(JArray data)
		{
			if (CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl == null)
			{
				// Runs once the view has been instantiated. It fills and draws the window, slides
				// it in along (0,1,0), and hides all other visible windows after the slide
				// finishes.
				Action<GameObject> action = delegate(GameObject window)
				{
					CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.UpdateData(data);
					CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.RefreshView();
					CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.Slide(true, new Vector3(0f, 1f, 0f), delegate
					{
						CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.HideAllVisibleWindow();
					}, 0f);
				};
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.InstantiateView("Views/MailView/ReadWriteMailPanelView", action, null, string.Empty, false, false);
			}
			else
			{
				// An already open window is only refreshed, without sliding it in again.
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.UpdateData(data);
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.RefreshView();
			}
		}

		/// <summary>
		/// Other windows are shown again immediately. Close and the ReadWriteMailPanelHided
		/// broadcast wait until the slide-out completes, and nothing happens if no instance exists.
		/// </summary>
		public static void Hide()
		{
			if (CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl != null)
			{
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.ShowAllVisibleWindow();
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.Slide(false, new Vector3(0f, -1f, 0f), delegate
				{
					CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.Close(string.Empty);
                    Messenger.Broadcast(NotifyTypes.ReadWriteMailPanelHided);
				}, 0f);
			}
		}

		/// <summary>
		/// Does nothing when no window is open, so a recipient picked after the window has closed
		/// is dropped.
		/// </summary>
		public static void SetValues(string frinedid, string nickname)
		{
			if (CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl != null)
			{
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.SetNickName(frinedid, nickname);
			}
		}

		public static void DealSetTool(bool canEdit)
		{
			if (CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl != null)
			{
				CtrlBase<ModelBase, ReadWriteMailPanelCtrl>.ctrl.SetTool(canEdit);
			}
		}

		void ICtrlBase.DestoryWindow()
		{
			base.DestoryWindow();
		}

		string ICtrlBase.Id
		{
			get
			{
                return this.Id;
			}
		}
	}
}
