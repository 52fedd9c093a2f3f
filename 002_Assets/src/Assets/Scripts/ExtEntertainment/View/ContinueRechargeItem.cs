/*
 * Renders one day-count recharge row. OnSetItemData stores the item and redraws its day label, up
 * to six reward slots and the claim state, and Awake wires the claim button and slot clicks once.
 * A claim posts the row position that ContinueRechargeCtrl stored as the id. The row does not
 * change itself on the reply, because the controller reloads the whole panel.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class ContinueRechargeItem : BaseListItem
    {
        public ContinueRechargeModel.Item data;

        private UIButton button;
        private UILabel tipLabel;
        private UILabel dayLabel;

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            data = (ContinueRechargeModel.Item)obj;
            RefreshView();
        }

        private void RefreshView()
        {
            // At most six drops are drawn, so the Items object needs at least six children.
            int amount = Mathf.Min(data.list.Count, 6);
            GameObject gos = NGUIUtility.GetChild(gameObject, "Items");
            dayLabel.text = data.day;
            
            for (int i = 0; i < amount; i++)
            {
                DropModel dropModel = data.list[i];

                Transform t = gos.transform.GetChild(i);

                if (!t.gameObject.activeSelf)
                {
                    t.gameObject.SetActive(true);
                }

                UISprite sprite = NGUIUtility.GetChildComponent<UISprite>(t.gameObject, "item");
                UILabel label = NGUIUtility.GetChildComponent<UILabel>(t.gameObject, "Label");
                label.text = dropModel.iCount.ToString();
                sprite.spriteName = Singleton<ItemMapping>.It.Get(dropModel.sIconId).sprite;
            }

            // Deactivates slots a recycled row no longer needs; e.g. with 2 drops, slots 2 through
            // 5 are hidden.
            if (data.list.Count < 6)
            {
                for (int i = data.list.Count; i < 6; i++)
                {
                    Transform t = gos.transform.GetChild(i);

                    if (t.gameObject.activeSelf)
                    {
                        t.gameObject.SetActive(false);
                    }
                }
            }

            // Unclaimed rows show the button and claimed rows the tip; SetActive runs only on a
            // change.
            if (button.gameObject.activeSelf != !data.gotFlag)
            {
                button.gameObject.SetActive(!data.gotFlag);
            }
            if (tipLabel.gameObject.activeSelf != data.gotFlag)
            {
                tipLabel.gameObject.SetActive(data.gotFlag);
            }
        }

        private void OnItemClick(GameObject go)
        {
            // Maps a one-based slot name to a list index, e.g. "Item1" gives 0. Drop types other
            // than prop and resource are ignored.
            int index = System.Convert.ToInt32(go.name.Replace("Item", string.Empty)) - 1;
            DropModel dropModel = data.list[index];

            if (dropModel.dropType == DropType.Prop)
            {
                Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, dropModel.iRelationId);
            }
            else if (dropModel.dropType == DropType.Resource)
            {
                Messenger.Broadcast<int>(NotifyTypes.OpenResourceItemWindow, dropModel.iRelationId);
            }
        }

        void Awake()
        {
            button = NGUIUtility.GetChildComponent<UIButton>(gameObject, "Button");
            tipLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "TipLabel");
            dayLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Day/DayLabel");

            EventDelegate.Add(button.onClick, OnButtonClick);

            GameObject gos = NGUIUtility.GetChild(gameObject, "Items");
            for (int i = 0; i < gos.transform.childCount; i++)
            {
                Transform t = gos.transform.GetChild(i);
                UIEventListener.Get(t.gameObject).onClick += OnItemClick;
            }
        }

        private void OnButtonClick()
        {
            // Sends the row position assigned in ContinueRechargeCtrl.UpdateData as a one-element
            // array.
            NetWork.Post(Modules.GetContinueRechargePrize, new JArray() { data.id });
        }
    }
}
