/*
 * Drives a full-screen badge list. Static Show passes a JArray to UpdateData and builds one list
 * item per badge in RefreshView, then slides the panel up over the windows that were visible. Each
 * item's receive button is named with its row index, so the shared OnClick can find the row and
 * broadcast a receive notification with the row's id. Hide restores the covered windows, slides
 * the panel down and closes it.
 */
using System;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class BadgePanelCtrl : CtrlBase<ModelBase, BadgePanelCtrl>, ICtrlBase
    {

        UIButton backBtn;
        UIPanel listPanel;
        UILabel badgeNumLabel;
        UILabel powerNumLabel;
        /// <summary>
        /// Rows from data[0]; each row is a JArray read by fixed index: 0 id, 1 name, 2 icon id, 3
        /// description, 4 unlocked, 5 level text, 6 and 7 progress current and max, 8 current gain,
        /// 9 next gain, 10 and 11 receive flags, 12 level-background switch.
        /// </summary>
        JArray listData;
        int badgeNum, maxBadgeNum;
        int power;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            listPanel = GetChildUIPanel("listPanel");
            badgeNumLabel = GetChildUILabel("badgeNumLabel");
            powerNumLabel = GetChildUILabel("powerNumLabel");
        }
        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }
        public void OnClick(GameObject e)
        {
            // Every listened object is expected to carry a UIButton; disabled buttons are ignored.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                default:
                    // E.g. receiveBtn_3 gives index 3; indexes outside listData do nothing, and
                    // when both flags are set the ReceiveGhost notification wins.
                    if (e.name.IndexOf("receiveBtn_") >= 0)
                    {
                        string[] arr = e.name.Split('_');
                        int index = int.Parse(arr[1]);
                        if (listData.Count > index)
                        {
                            JArray obj = (JArray)listData[index];
                            if ((bool)obj[11])
                                Messenger.Broadcast<int>(NotifyTypes.ReceiveGhost, (int)obj[0]);
                            else if ((bool)obj[10])
                                Messenger.Broadcast<int>(NotifyTypes.ReceiveWeapon, (int)obj[0]);
                        }
                    }
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Expects data as [rows, badge count, max badge count, power]; it only stores the
            // values, so RefreshView must follow to show them.
            listData = (JArray)data[0];
            badgeNum = (int)data[1];
            maxBadgeNum = (int)data[2];
            power = (int)data[3];
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            GameObject item;
            // Destroy is deferred, so old items remain until the frame ends; new items are placed
            // by position and named by index.
            foreach (Transform tran in listPanel.transform)
                Destroy(tran.gameObject);
            Vector2 viewSzie = listPanel.GetViewSize();
            // Items start at half the view height and each is placed 164 units lower; e.g. a 600
            // high view gives y 300, 136, -28.
            float initY = viewSzie.y * .5f;
            for (int i = 0; i < listData.Count; i++)
            {
                JArray obj = (JArray)listData[i];
                item = Statics.GetPrefabClone("Views/BadgeView/BadgeItemView");
                item.name = "BadgeItemView_" + i;
                item.transform.parent = listPanel.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = new Vector3(0f, initY, 0);

                UISprite icon = item.GetChildUISprite("iconSprite").GetComponent<UISprite>();
                Statics.SetIconIdToUISprite(icon, obj[2].ToString(),true);
                // Icon ids from 99001 up get the other frame sprite.
                if (int.Parse(obj[2].ToString()) >= 99001)//武器通缉令
                    item.GetChildUISprite("iconBg").spriteName = "wuqijinshukuangti";
                else
                    item.GetChildUISprite("iconBg").spriteName = "jinshukuangtijinse";

                item.GetChildUISprite("lock").gameObject.SetActive(!(bool)obj[4]);
                item.GetChildUILabel("itemNameLabel").text = obj[1].ToString();
                item.GetChildUILabel("itemDescLabel").text = obj[3].ToString();
                item.GetChildUILabel("badgeLVLabel").text = obj[5].ToString();
                // A negative gain shows as --.
                item.GetChildUILabel("badgeGainLabel").text = (int)obj[8] >= 0 ? obj[8].ToString() : "--";
                item.GetChildComponent<UISlider>("proBar").value = (float)obj[6] / (float)obj[7];

                // When current exceeds max the text becomes -/- while the slider still gets the
                // raw ratio.
                if ((int)obj[6] > (int)obj[7])
                {
                    item.GetChildUILabel("proBarValue").text = "-/-";
                }
                else
                {
                    item.GetChildUILabel("proBarValue").text = string.Format("{0}/{1}", obj[6].ToString(), obj[7].ToString());
                }
                item.GetChildUISprite("badgeLVBg").gameObject.SetActive(((int)obj[12]) == 0);
                if ((int)obj[9] >= 0)
                {
                    item.GetChildUISprite("nextBadgeGainValue1").gameObject.SetActive(true);
                    item.GetChildUILabel("nextBadgeGainValue2").gameObject.SetActive(false);
                    item.GetChildUILabel("nextBadgeGainLabel").text = obj[9].ToString();
                }
                else
                {
                    item.GetChildUISprite("nextBadgeGainValue1").gameObject.SetActive(false);
                    item.GetChildUILabel("nextBadgeGainValue2").gameObject.SetActive(true);
                }

                UIButton receiveBtn = item.GetChildUIButton("receiveBtn");
                receiveBtn.name = "receiveBtn_" + i;
                UIEventListener.Get(receiveBtn.gameObject).onClick += OnClick;
                // The button shows only when either receive flag is set; OnClick then picks the
                // notification.
                receiveBtn.gameObject.SetActive((bool)obj[10] ||(bool)obj[11]);

                initY -= 164;
            }

            ResetList();
            badgeNumLabel.text = string.Format("{0}/{1}", badgeNum, maxBadgeNum);
            powerNumLabel.text = power.ToString();
        }

        public void ResetList()
        {
            UIScrollView listView = listPanel.GetComponent<UIScrollView>();
            listView.ResetPosition();
            listView.Scroll(.4f);
        }

        public static void Show(JArray data)
        {
            // An existing instance is refreshed in place without sliding again; otherwise one is
            // created, and inside the handler ctrl already points to it.
            if(ctrl == null)
            {
                Action<GameObject> onCreated = (window) =>
                    {
                        ctrl.UpdateData(data);
                        ctrl.RefreshView();
                        // Covered windows are hidden only after the slide-in finishes.
                        ctrl.Slide(true, Vector3.up, () => { ctrl.HideAllVisibleWindow(); });
                    };
                InstantiateView("Views/BadgeView/BadgePanelView", onCreated);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }
        public static void Hide()
        {
            if (ctrl != null)
            {
                // Covered windows are shown before the slide-out so they appear behind it; Close
                // with no id then closes every BadgePanelCtrl.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () => { Close(); });
            }
        }

        /// <summary>
        /// The explicit ICtrlBase members forward to CtrlBase so the manager can close and look up
        /// this window.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }
    }
}
