/*
 * Panel listing the roles to choose from. A click on any direct child of roles broadcasts
 * ShowConfirmChosedRolePanel, passing that child's name as the sprite id.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 选择角色面板：roles下的每个按钮以其角色的形象Id命名
	/// </summary>
	class ChooseRolePanelCtrl : CtrlBase<ModelBase, ChooseRolePanelCtrl>, ICtrlBase
	{
		private GameObject roles;

		protected override void InitLinks()
		{
			roles = GetChild("roles");
		}

		protected override void InitEventListeners()
		{
			foreach (Transform role in roles.transform)
			{
				// Handlers attach only to the children that exist when this runs.
				UIEventListener.Get(role.gameObject).onClick += OnClick;
			}
		}

		private void OnClick(GameObject e)
		{
			Messenger.Broadcast<string>(NotifyTypes.ShowConfirmChosedRolePanel, e.name);
		}

		public static void Show()
		{
			// Instantiation is skipped when the panel already exists, so repeated calls keep one
			// panel.
			if (ctrl == null)
			{
				InstantiateView("Views/StoryView/ChooseRolePanelView");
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
