/*
 * Shows the mall as a scrolling list of item rows built from a JArray of entries, and handles the
 * buy and view buttons on those rows. Show either instantiates the panel and slides it in, or
 * refills the panel that is already open; both paths call UpdateData and then RefreshView.
 * RefreshView builds or reuses one row object per entry, renames each row's buttons so their names
 * carry the row index, and starts a timer that runs once per second. timerHandler counts down each
 * entry's time field inside listData and rewrites the matching label. OnClick reads the row index
 * back out of the button name, and HideWindow calls Dispose to stop the timer.
 */
using UnityEngine;

using Newtonsoft.Json.Linq;
using System;
using Game;



namespace Game
{
    internal class MallPanelCtrl : CtrlBase<ModelBase, MallPanelCtrl>, ICtrlBase
    {
        #region Fields

        private UIButton backBtn;

        private UIPanel listPanel;

        /// <summary>
        /// Set by UpdateData. Each entry is a JArray read by position: 0 id, 2 name, 3 icon id, 5
        /// and 6 the two prices, 7 whether the second price shows, 8 buy limit, 10 remaining time
        /// counted down by timerHandler, 11 description.
        /// </summary>
        private JArray listData;


        #endregion Fields

        #region Methods

        protected override void InitLinks()
        {
            this.backBtn = GetChildUIButton("backBtn");
            this.listPanel = GetChildUIPanel("listPanel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(this.backBtn.gameObject).onClick += this.OnClick;
        }

        public void OnClick(GameObject e)
        {
            // Clicks on disabled buttons are ignored, so a greyed-out button does nothing.
            if (!e.GetComponent<UIButton>().isEnabled) return;
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                default:
                    // RefreshView renames row buttons to buyBtn_ or viewBtn_ followed by the row
                    // index, so the index is the text after the underscore; for example, buyBtn_3
                    // gives row 3.
                    if (e.name.IndexOf("buyBtn_") >= 0)
                    {
                        string[] arr = e.name.Split('_');
                        int i = int.Parse(arr[1]);
                        // Skips an index that is past the end of the current list, such as a
                        // button left over from a longer earlier list.
                        if (listData.Count > i)
                        {
                            JArray data = (JArray)listData[i];
                            int id = (int)data[0];
                            int max = (int)data[8];
                            // A limit of zero or below allows up to 99 in the quantity picker:
                            // data[8] of -1 or 0 gives 99, while 5 gives 5.
                            max = max <= 0 ? 99 : max;
                            // The purchase is posted only after the confirm dialog hands back a
                            // chosen quantity num; the request carries the item id and that
                            // quantity.
                            SellConfirmCtrl.Show(max, (num) =>
                            {
                                NetWork.Post(Modules.BuyItemInMall, new JArray { id, num }, 1, null, false);
                            }, Localization.Get("plgm"), string.Empty);
                        }
                    }
                    else if (e.name.IndexOf("viewBtn_") >= 0)
                    {
                        string[] arr = e.name.Split('_');
                        int i = int.Parse(arr[1]);
                        if (listData.Count > i)
                        {
                            JArray data = (JArray)listData[i];
                            // Opens the item info panel with a fixed quality of "5", plus the
                            // name, icon and description taken from the entry.
                            Messenger.Broadcast(NotifyTypes.CallItemInfoPanel, new JObject
                            {
                                {"quality","5"},
                                {"iconId",data[3].ToString()},
                                {"name",data[2].ToString()},
                                {"desc",data[11].ToString()}
                            });
                        }
                    }
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Only the first element of the payload is kept; it must itself be a JArray of
            // entries, or the cast throws.
            this.listData = (JArray)data[0];
        }

        public void RefreshView()
        {
            // Stopping the timer first keeps repeated refreshes from stacking several timerHandler
            // invokes, which would count down more than once per second.
            Dispose();

            GameObject view;

            Vector2 viewSize = listPanel.GetViewSize();
            // New rows start at half the view height, and each row sits 150 units lower; with a
            // view height of 600, rows go at 300, 150, 0 and so on.
            float y = viewSize.y * 0.5f;

            UIButton button1, button2;

            JArray data;
            // Records whether the current row was just created; a reused row keeps its existing
            // listeners and position.
            bool flag = true;
            for (int i = 0; i < listData.Count; i++)
            {
                data = (JArray)listData[i];
                flag = true;
                // Rows are found by a global name lookup, so a row made by an earlier refresh is
                // reused instead of duplicated.
                view = GameObject.Find("MallItemView_" + i);
                if (view == null)
                {
                    view = Statics.GetPrefabClone("Views/MallView/MallItemView");
                    view.name = "MallItemView_" + i;
                    view.transform.parent = listPanel.transform;
                    view.transform.localScale = Vector3.one;
                    view.transform.localPosition = new Vector3(0, y, 0);
                }
                else
                {
                    // Reused rows skip the listener wiring below; adding OnClick again would make
                    // one click run it twice.
                    flag = false;
                }

                NGUIUtility.GetChildUILabel(view, "nameLabel").text = data[2].ToString();
                Statics.SetIconIdToUISprite(NGUIUtility.GetChildUISprite(view, "icon"), data[3].ToString());

                // Field 7 chooses between showing both prices with the strike line, or only the
                // first price.
                if ((bool)data[7])
                {
                    NGUIUtility.GetChildUISprite(view, "price2").gameObject.SetActive(true);
                    NGUIUtility.GetChildUISprite(view, "priceLine").gameObject.SetActive(true);
                    NGUIUtility.GetChildUILabel(view, "price1Label").text = data[5].ToString();
                    NGUIUtility.GetChildUILabel(view, "price2Label").text = data[6].ToString();
                }
                else
                {
                    NGUIUtility.GetChildUISprite(view, "price2").gameObject.SetActive(false);
                    NGUIUtility.GetChildUISprite(view, "priceLine").gameObject.SetActive(false);
                    NGUIUtility.GetChildUILabel(view, "price1Label").text = data[5].ToString();
                }

                //if some outside have buy limit!
                if ((int)data[8] >= 0)
                {
                    // A non-negative field 8 shows the limit marker and its count; a negative
                    // value hides the marker.
                    NGUIUtility.GetChildUILabel(view, "numMark").gameObject.SetActive(true);
                    NGUIUtility.GetChildUILabel(view, "numLabel").text = data[8].ToString();
                }
                else
                {
                    NGUIUtility.GetChildUILabel(view, "numMark").gameObject.SetActive(false);
                }

                //Really have time limit
                if ((int)data[10] > 0)
                {
                    // A positive field 10 shows the time marker with the formatted remaining time;
                    // zero or below hides it.
                    NGUIUtility.GetChildUILabel(view, "timeMark").gameObject.SetActive(true);
                    // The label gets the row index in its name so timerHandler can find it; a
                    // reused row already has the indexed name, while a fresh row still has the
                    // prefab's plain timeLabel name.
                    UILabel timeLabel = NGUIUtility.GetChildUILabel(view, "timeLabel_" + i);
                    if (timeLabel == null) timeLabel = NGUIUtility.GetChildUILabel(view, "timeLabel");
                    timeLabel.text = Statics.GetFullTime((int)data[10]);
                    timeLabel.gameObject.name = "timeLabel_" + i;
                }
                else
                {
                    NGUIUtility.GetChildUILabel(view, "timeMark").gameObject.SetActive(false);
                }

                if (flag)
                {
                    button1 = NGUIUtility.GetChildUIButton(view, "buyBtn");
                    // OnClick parses this index suffix to find the entry.
                    button1.name = "buyBtn_" + i;
                    UIEventListener.Get(button1.gameObject).onClick += this.OnClick;

                    button2 = NGUIUtility.GetChildUIButton(view, "viewBtn");
                    button2.name = "viewBtn_" + i;
                    UIEventListener.Get(button2.gameObject).onClick += this.OnClick;
                }

                y -= 150f;
            }

            // Removes leftover rows from a longer earlier list, counting up from the new count
            // until a name is not found; going from 5 rows to 3 destroys MallItemView_3 and
            // MallItemView_4.
            for (int i = listData.Count; (view = GameObject.Find("MallItemView_" + i)) != null; i++)
            {
                Destroy(view);
            }

            // flag now reflects only the last row, so the scroll position is reset when that row
            // was newly built, or when the list was empty and flag kept its starting value of
            // true.
            if (flag)
            {
                UIScrollView scView = listPanel.GetComponent<UIScrollView>();
                scView.ResetPosition();
            }

            // Starts the countdown after one second and repeats it every second until Dispose
            // cancels it.
            InvokeRepeating("timerHandler", 1, 1);
        }

        /// <summary>
        /// Decrements each positive time field in place inside listData, so the count carries over
        /// when the same data is refreshed, and updates the label if its indexed name is found.
        /// </summary>
        private void timerHandler()
        {
            JArray data;
            GameObject timeLabel;
            for (int i = 0; i < listData.Count; i++)
            {
                data = (JArray)listData[i];
                if ((int)data[10] > 0)
                {
                    data[10] = (int)data[10] - 1;
                    timeLabel = GameObject.Find("timeLabel_" + i);
                    if (timeLabel != null)
                    {
                        timeLabel.GetComponent<UILabel>().text = Statics.GetFullTime((int)data[10]);
                    }
                }
            }
        }

        /// <summary>
        /// With no panel open, the view is instantiated and, once loaded, filled and slid in
        /// upward, hiding the other visible windows after the slide; an open panel is refilled in
        /// place without sliding.
        /// </summary>
        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                System.Action<GameObject> call = delegate (GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () => ctrl.HideAllVisibleWindow());
                };
                InstantiateView("Views/MallView/MallPanelView", call);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        /// <summary>
        /// Restores the other windows before sliding down, then closes the panel when the slide
        /// ends; nothing happens when no panel is open.
        /// </summary>
        public static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () => Close());
            }
        }

        /// <summary>
        /// Besides the base hide, this cancels the countdown so timerHandler stops running while
        /// the panel is hidden.
        /// </summary>
        public override void HideWindow()
        {
            base.HideWindow();

            Dispose();
        }

        public void Dispose()
        {
            CancelInvoke("timerHandler");
        }

        #endregion Methods

        /// <summary>
        /// The explicit interface members forward to the base class implementations.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        #region Properties

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }

        #endregion Properties
    }
}
