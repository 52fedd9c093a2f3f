/*
 * Handles one tile of the family main window. It shows the tool name and shows the lock sprite
 * when the entry is not opened. On click it either alerts the entry's message or broadcasts the
 * window matching its Status. Data arrives through OnSetItemData from a list, or through
 * UpdateData and RefreshView when FamilyMainPanelCtrl calls them directly.
 */
namespace Game
{
    class FamilyMainToolItemHandler : BaseListItem
    {
        private FamilyMainToolItemModel model;

        private UIButton bgBtn;
        private UILabel bgBtnValeLabel;
        private UISprite lockSprite;

        void Awake()
        {
            bgBtn = NGUIUtility.GetChildUIButton(gameObject, "bgBtn");
            bgBtnValeLabel = NGUIUtility.GetChildUILabel(gameObject, "bgBtnValeLabel");
            lockSprite = NGUIUtility.GetChildUISprite(gameObject, "locked");
            UIEventListener.Get(bgBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(UnityEngine.GameObject e)
        {
            // A locked entry only shows its message and stops before the Status switch.
            if (!model.Opened)
            {
                AlertCtrl.Show(model.Msg);
                return;
            }
            switch (model.Status)
            {
                // Status 0 only logs a warning; values outside 0 to 4 do nothing.
                case 0:
                    UnityEngine.Debug.LogWarning(Localization.Get("jzkd"));
                    break;
                case 1:
                    Messenger.Broadcast(NotifyTypes.OpenFamilyBattleFieldWindow);
                    break;
                case 2:
                    Messenger.Broadcast(NotifyTypes.OpenWorshipWindow);
                    break;
                case 3:
                    Messenger.Broadcast(NotifyTypes.OpenFamilyStore);
                    break;
                case 4:
                    Messenger.Broadcast(NotifyTypes.OpenFamilyTechnologyList);
                    break;
            }
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        void updateData(int index, object obj)
        {
            model = (FamilyMainToolItemModel)obj;
        }

        /// <summary>
        /// FamilyMainPanelCtrl uses this path and must call RefreshView afterwards.
        /// </summary>
        public void UpdateData(FamilyMainToolItemModel m)
        {
            model = m;
        }

        void refreshView()
        {
            bgBtnValeLabel.text = model.ToolName;
            lockSprite.gameObject.SetActive(!model.Opened);
        }

        public void RefreshView()
        {
            refreshView();
        }
    }
}
