/*
 * Draws one row of the mail list from the ReceiveMailViewItemModel handed over by OnSetItemData.
 * Ticking the checkbox writes Selected back to the model. Clicking the row's block broadcasts
 * CallReadWriteMailPanel with the mail id. In selection mode only the checkbox is shown and the
 * block is hidden, so a mail can only be opened outside selection mode.
 */
using UnityEngine;

namespace Game
{
    class ReceiveMailViewItemHandler : BaseListItem
    {
        private ReceiveMailViewItemModel model;

        UILabel titleLabel;
        UILabel nickNameLabel;
        UILabel dateLabel;
        UIToggle selectBox;
        UISprite block;
        UISprite markSprite;

        void Awake()
        {
            titleLabel = NGUIUtility.GetChildUILabel(gameObject, "titleLabel");
            nickNameLabel = NGUIUtility.GetChildUILabel(gameObject, "nickNameLabel");
            dateLabel = NGUIUtility.GetChildUILabel(gameObject, "dateLabel");
            selectBox = NGUIUtility.GetChildComponent<UIToggle>(gameObject, "selectBox");
            EventDelegate.Add(selectBox.onChange, OnToggleChange);
            block = NGUIUtility.GetChildUISprite(gameObject, "block");
            markSprite = NGUIUtility.GetChildUISprite(gameObject, "markSprite");
            UIEventListener.Get(block.gameObject).onClick += OnClick;
        }

        void OnClick(GameObject e)
        {
            // Sends only the id; whichever listener handles CallReadWriteMailPanel opens the mail.
            Messenger.Broadcast<int>(NotifyTypes.CallReadWriteMailPanel, model.Id);
        }

        void OnToggleChange()
        {
            model.Selected = selectBox.value;
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            // The model is stored before redrawing because refreshView reads every field from it.
            updateData(index, obj);
            refreshView();
        }

        void updateData(int index, object obj)
        {
            model = (ReceiveMailViewItemModel)obj;
        }

        void refreshView()
        {
            titleLabel.text = string.Format(Localization.Get("zhuti") + ":{0}", model.Name);
            nickNameLabel.text = string.Format(Localization.Get("fajianren") + ":{0}", model.NickName);
            dateLabel.text = model.DateStr;
            // The envelope sprite is picked from the Readed flag alone.
            markSprite.spriteName = model.Readed ? "xinfengtubiao2" : "xinfengtubiao1";
            selectBox.value = model.Selected;
            // The checkbox and the clickable block are shown in turn, never both, according to
            // CanSelect.
            selectBox.gameObject.SetActive(model.CanSelect);
            block.gameObject.SetActive(!model.CanSelect);
        }

    }
}
