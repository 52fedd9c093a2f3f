/*
 * Runs the inventory window: it shows the player's props in an infinite list and applies the
 * results of sell and use requests to that list. Show creates the view. Its callback runs
 * UpdateData, which keeps only props with a count above zero, and then SlideIn, which hides the
 * other windows and calls RefreshView once the slide ends. Changing the category popup posts a new
 * InventoryInfo request with a type code. ItemContainer rows set selectedItemContainer before they
 * post a request. SellPropUpdate, BatchSellPropUpdate, SellAllPropUpdate and UsePropUpdate then
 * change model.list and redraw the list and the total label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class InventoryCtrl : CtrlBase<InventoryModel, InventoryCtrl>, ICtrlBase
    {

        int preIndex = -1;
        private UIGrid grid;
        private UIScrollView scrollView;
        private UIPanel panel;
        /// <summary>
        /// ItemContainer.OnButtonClick sets this to the clicked row; SellPropUpdate then changes
        /// that row's propData.
        /// </summary>
        public ItemContainer selectedItemContainer;
        private UIPopupList categoryPopup;
        private UIButton sellAllButton;
        private UIButton backButton;
        /// <summary>
        /// Counts popup changes so that OnCategoryChange can skip the first one.
        /// </summary>
        int counter;
        private UILabel totalLabel;
        private AdvenceListContent infiniteList;
        /// <summary>
        /// Public so that ItemContainer can open the description tooltip for long texts.
        /// </summary>
        public PackDesc packDesc;

        protected override void InitLinks()
        {
            grid = this.GetChildComponent<UIGrid>("Grid");
            panel = this.GetChildComponent<UIPanel>("Scroll View");
            scrollView = panel.GetComponent<UIScrollView>();

            categoryPopup = this.GetChildComponent<UIPopupList>("CategoryPopup");
            sellAllButton = this.GetChildComponent<UIButton>("SellAllButton");
            backButton = this.GetChildComponent<UIButton>("BackButton");

            totalLabel = this.GetChildComponent<UILabel>("PriceInfoLabel");
            packDesc = this.GetChildComponent<PackDesc>("DescTip");
            // The infinite list lives inside the scroll panel and draws one row per object handed
            // to SetData.
            infiniteList = panel.GetComponentInChildren<AdvenceListContent>();
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(categoryPopup.onChange, OnCategoryChange);
            EventDelegate.Add(sellAllButton.onClick, OnSellAllButtonClick);
            EventDelegate.Add(backButton.onClick, OnBackClick);
        }

        private void OnBackClick()
        {
            SlideOut();
        }

        private void OnSellAllButtonClick()
        {
            // When no prop is both sellable and in stock, an alert is shown and no confirmation is
            // asked.
            if (model.list.Where(n => n.bSellFlag && n.iCount > 0).Count() == 0)
            {
                AlertCtrl.Show(Localization.Get("mycs"));
                return;
            }

            ConfirmCtrl.Show(Localization.Get("csm"), () =>
            {
                // The request is posted only after the user confirms; the list is not changed
                // here.
                NetWork.Post(Modules.SellAllProp, new JArray());
            });
        }

        void OnCategoryChange()
        {
            // counter is incremented before the test, so the first change returns early and each
            // later change posts a request.
            if (++counter <= 1) return;
            // The three popup values map to codes 1, 2 and 3, and any other value maps to -1; the
            // code is posted as the only element.
            int bigType = -1;
            switch (categoryPopup.value)
            {
                case "shoumaipin":
                    bigType = 1;
                    break;
                case "wajuedaoju":
                    bigType = 2;
                    break;
                case "qita":
                    bigType = 3;
                    break;
                default:
                    bigType = -1;
                    break;
            }
            NetWork.Post(Modules.InventoryInfo, new JArray(bigType));
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void UpdateData(JArray data)
        {
            // The prop list is at index 1. Clear keeps the same list object, and any entry whose
            // iCount is 0 or less is left out.
            JArray list = (JArray)data[1];
            model.list.Clear();
            foreach (JArray item in list)
            {
                InventoryModel.PropModel prop = new InventoryModel.PropModel(item);
                if (prop.iCount > 0)
                {
                    model.list.Add(prop);
                }
            }
        }

        public void RefreshView()
        {
            // Cast and ToList build a new List<object> holding the same PropModel objects, which
            // is the element type SetData takes.
            infiniteList.SetData(model.list.Cast<object>().ToList());
            totalLabel.text = model.totalPrice.ToString();
        }

        /// <summary>
        /// Subtracts the sold amount from the selected row's prop. With a count of 5, selling 2
        /// leaves 3 and only redraws that row's number; selling 5 leaves 0, which removes the prop
        /// and resets the whole list.
        /// </summary>
        public void SellPropUpdate(int itemNumber)
        {
            selectedItemContainer.propData.iCount -= itemNumber;
            if (selectedItemContainer.propData.iCount > 0)
            {
                selectedItemContainer.RefreshNumberView();
            }
            else
            {
                // Removal is by reference and works because the row holds the same PropModel
                // object as model.list.
                model.list.Remove(selectedItemContainer.propData);
                infiniteList.SetData(model.list.Cast<object>().ToList());
            }
            // The total label is updated in both branches.
            totalLabel.text = model.totalPrice.ToString();
        }

        public void SellAllPropUpdate()
        {
            // Leaves only the props that are not sellable, so the list matches a completed
            // sell-all.
            model.list = model.list.Where(n => !n.bSellFlag).ToList();
            RefreshView();
        }

        public void UsePropUpdate(JArray data)
        {
            // Shows the server message at data[1], or a localized default when it is null or
            // empty.
            string message = (string)data[1];
            if (!string.IsNullOrEmpty(message))
            {
                PopMessageCtrl.Show(message);
            }
            else
            {
                PopMessageCtrl.Show(Localization.Get("sycg"));
            }
            // Broadcasting OpenInventoryWindow with PropType.All asks for the inventory window
            // again, showing all categories.
            Messenger.Broadcast<PropType>(NotifyTypes.OpenInventoryWindow, PropType.All);
        }


        public void SlideOut()
        {
            // Restores the windows that SlideIn hid, before this window slides away; Close runs
            // only once the slide has finished.
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);
            // The description tooltip starts hidden, and the list is filled only after the
            // slide-in ends.
            packDesc.gameObject.SetActive(false);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }

        public static void Show(JArray data)
        {
            Action<GameObject> cb = (window) =>
            {
                var c = window.GetComponent<InventoryCtrl>();
                c.UpdateData(data);
                c.SlideIn();
            };

            InstantiateView("Views/InventoryView/InventoryView", cb);
        }

        /// <summary>
        /// Applies the amount stored in model.iBatchNumberToSell to the selected row through
        /// SellPropUpdate.
        /// </summary>
        public void BatchSellPropUpdate()
        {
            SellPropUpdate(model.iBatchNumberToSell);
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
