/*
 * One row of the store list. The list calls OnSetItemData with a boxed store item, UpdateData
 * keeps it, and RefreshView draws it into the labels and sprites found once in Awake. The row's
 * button posts a purchase request carrying the item id.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Game
{
    public class TianTiStoreItem : BaseListItem
    {
        TianTiStoreModel.TianTiStoreItem data;
        UILabel NameLabel;
        UILabel DescLabel;
        UILabel CostLabel;
        UISprite IconSprite;
        UISprite OutSprite;
        UIButton button;
        UISprite ResourceSprite;
        UILabel numberLabel;
        private void Awake()
        {
            NameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
            IconSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "IconSprite");
            OutSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "OutSprite");
            DescLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "DescLabel");
            CostLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "CostLabel");
            button = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
            numberLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NumberLabel");
            ResourceSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "ResourceSprite");
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        private void OnButtonClick()
        {
            // Sends only data.id, so UpdateData must have run before the button can be clicked.
            NetWork.Post(Modules.BuyTianTiStoreItem, new JArray{new JArray(data.id)});
        }

        public void UpdateData(object item)
        {
            data = (TianTiStoreModel.TianTiStoreItem)item;
        }

		public void RefreshView()
		{
			NameLabel.text = data.name;
			Statics.SetIconIdToUISprite(IconSprite,Singleton<ItemMapping>.It.Get(data.iconId).sprite);
			DescLabel.text = data.desc;
			CostLabel.text = data.cost.ToString();
            // isOut shows the out marker and hides the buy button, so an item marked out cannot be
            // bought from this row.
            OutSprite.gameObject.SetActive(data.isOut);
			// Cost icons are looked up by costIconId converted to a string, while item icons use
			// the string iconId directly.
			ResourceSprite.spriteName = Singleton<ResourceMapping>.It.Get(data.costIconId.ToString()).sprite;
			button.gameObject.SetActive(!data.isOut);
			numberLabel.text = data.count.ToString();
		}

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            UpdateData(obj);
            RefreshView();
        }
	}

}
