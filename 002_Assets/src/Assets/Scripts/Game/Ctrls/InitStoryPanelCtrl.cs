/*
 * Opening panel with one start button. Clicking it hides this panel through HideInitStoryPanel and
 * then shows the choose-role panel. Show creates the view only when none exists.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 新角色的开场面板，点击后进入选择角色
	/// </summary>
	class InitStoryPanelCtrl : CtrlBase<ModelBase, InitStoryPanelCtrl>, ICtrlBase
	{
		private UIButton startBtn;

		protected override void InitLinks()
		{
			startBtn = GetChildUIButton("startBtn");
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get(startBtn.gameObject).onClick += OnClick;
		}

		private void OnClick(GameObject e)
		{
			// Both steps go through Messenger broadcasts rather than direct calls on the
			// controllers.
			Messenger.Broadcast(NotifyTypes.HideInitStoryPanel);
			Messenger.Broadcast(NotifyTypes.ShowChooseRolePanel);
		}

		public static void Show()
		{
			if (ctrl == null)
			{
				InstantiateView("Views/StoryView/InitStoryPanelView");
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
