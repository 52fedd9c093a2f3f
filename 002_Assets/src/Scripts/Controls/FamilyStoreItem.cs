/*
 * Shows one store entry: name, icon, description, purchase count and a price, with a sold-out
 * marker in place of the buy button when needed. The price appears either as a single cost or,
 * when the discounted price differs, as the original and discounted amounts together. The list
 * binds each entry through OnSetItemData, and the buy button posts the item id to the server.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class FamilyStoreItem : BaseListItem
    {

        private FamilyStoreModel.FamilyStoreItem data;

        private UILabel NameLabel;
        private UILabel DescLabel;
        private UILabel CostLabel;
        private UISprite IconSprite;
        private UISprite OutSprite;
        private UIButton button;
        private UISprite ResourceSprite;
        private UILabel numberLabel;

        /// <summary>
        /// Container for the plain price; its ResourceSprite and CostLabel are looked up inside it.
        /// </summary>
        private GameObject cost;
        /// <summary>
        /// Container for the original-and-discounted price pair; it has its own ResourceSprite,
        /// looked up inside it, so the two blocks don't share a sprite.
        /// </summary>
        private GameObject zheCost;
        private UILabel yuanCostLabel;
        private UILabel zheCostLabel;
        private UISprite zheResourceSprite;

        void Awake()
        {
            NameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
            IconSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "IconSprite");
            OutSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "OutSprite");
            DescLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "DescLabel");
            button = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
            numberLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NumberLabel");
            cost = NGUIUtility.GetChild(gameObject, "Cost");
            zheCost = NGUIUtility.GetChild(gameObject, "ZheCost");
            yuanCostLabel = NGUIUtility.GetChildComponent<UILabel>(zheCost, "yuanCostLabel");
            zheCostLabel = NGUIUtility.GetChildComponent<UILabel>(zheCost, "zheCostLabel");
            zheResourceSprite = NGUIUtility.GetChildComponent<UISprite>(zheCost, "ResourceSprite");
            ResourceSprite = NGUIUtility.GetChildComponent<UISprite>(cost, "ResourceSprite");
            CostLabel = NGUIUtility.GetChildComponent<UILabel>(cost, "CostLabel");
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        void OnButtonClick()
        {
            // Only the item id is sent.
            NetWork.Post(Modules.BuyFamilyStoreItem, new JArray(data.id));
        }
        public void UpdateData(object item)
        {
            this.data = (FamilyStoreModel.FamilyStoreItem)item;
        }

        public void RefreshView()
        {
            // Equal prices mean no discount: cost 100 with zheCost 100 shows just "100", while
            // cost 100 with zheCost 80 shows both figures in the discount block.
            if (data.zheCost == data.cost)
            {
                zheCost.SetActive(false);
                cost.SetActive(true);
                CostLabel.text = data.cost.ToString();
                // The resource icon is looked up with costIconId as a string key.
                ResourceSprite.spriteName = Singleton<ResourceMapping>.It.Get(data.costIconId.ToString()).sprite;
            }else
            {
                zheCost.SetActive(true);
                cost.SetActive(false);
                yuanCostLabel.text = data.cost.ToString();
                zheCostLabel.text = data.zheCost.ToString();
                zheResourceSprite.spriteName = Singleton<ResourceMapping>.It.Get(data.costIconId.ToString()).sprite;
            }
            NameLabel.text = data.name;
            Statics.SetIconIdToUISprite(IconSprite, data.iconId);
            DescLabel.text = data.desc;
            // isOut shows the marker and hides the button together, so a sold-out entry has no buy
            // button.
            OutSprite.gameObject.SetActive(data.isOut);
            button.gameObject.SetActive(!data.isOut);
            numberLabel.text = data.count.ToString();
        }

        /// <summary>
        /// Called by the list for each entry; it stores the data and then repaints.
        /// </summary>
        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            UpdateData(obj);
            RefreshView();
        }
    }
}
