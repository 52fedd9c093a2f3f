/*
 * Shows the role picked on the choose panel and waits for a decision. Show either instantiates the
 * view and calls UpdateData once it loads, or updates the existing panel. UpdateData stores the
 * sprite id and draws it. OnClick later sends that stored id with CallFirstStory.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 确认所选角色：确定后开始第一段剧情，取消回到选择
	/// </summary>
	class ConfirmChosedRolePanelCtrl : CtrlBase<ModelBase, ConfirmChosedRolePanelCtrl>, ICtrlBase
	{
		private UI2DSprite roleSprite;
		private UIButton sureBtn;
		private UIButton cancelBtn;

		private string spriteId;

		protected override void InitLinks()
		{
			roleSprite = GetChildUI2DSprite("roleSprite");
			sureBtn = GetChildUIButton("sureBtn");
			cancelBtn = GetChildUIButton("cancelBtn");
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get(sureBtn.gameObject).onClick += OnClick;
			UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick;
		}

		private void OnClick(GameObject e)
		{
			Messenger.Broadcast(NotifyTypes.HideConfirmChosedRolePanel);
			// Both buttons share OnClick and are told apart by object name. Every click hides this
			// panel, and only the object named sureBtn also closes the choose panel and starts the
			// story.
			if (e.name == "sureBtn")
			{
				Messenger.Broadcast(NotifyTypes.HideChooseRolePanel);
				Messenger.Broadcast<string>(NotifyTypes.CallFirstStory, spriteId);
			}
		}

		public void UpdateData(string spriteid)
		{
			spriteId = spriteid;
			Statics.Set2DSpriteToUI2DSprite(roleSprite, spriteId, new Vector3(2, 2, 1), 6, 3);
		}

		public static void Show(string spriteid)
		{
			if (ctrl == null)
			{
				InstantiateView("Views/StoryView/ConfirmChosedRolePanelView", window => ctrl.UpdateData(spriteid));
			}
			else
			{
				ctrl.UpdateData(spriteid);
			}
		}

		public static void Hide()
		{
			Close();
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
