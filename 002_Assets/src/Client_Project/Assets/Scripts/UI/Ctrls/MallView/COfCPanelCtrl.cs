/*
 * Runs an order panel driven by server data: a countdown, a list of orders that each need up to
 * two resources and give a reward, a bonus hero-fragment reward, and a refresh that costs
 * diamonds. UpdateData parses the server array and RefreshView redraws everything, restarting the
 * "COfCTimer" countdown. Every button only posts a request through NetWork.Post and changes
 * nothing locally; new state comes back through Show. The timer is removed before each restart, on
 * HideWindow and on OnDestroy. When the countdown ends it broadcasts CallCOfCpanel.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Game
{
    class COfCPanelCtrl : CtrlBase<ModelBase, COfCPanelCtrl>, ICtrlBase
    {
        UIButton backBtn;

        UILabel timerLabel;

        UIButton refreshBtn;

        UIPanel listPanel;

        UILabel moreReardNumLabel;
        UIButton receiveBtn;
        UILabel receivedLabel;

        /// <summary>
        /// Seconds left, counted down by the timer callbacks.
        /// </summary>
        int timeout;
        int needDiamond;
        JArray listData;
        int heroFragments;
        int heroFragmentsFlag;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            timerLabel = GetChildUILabel("timerLabel");
            refreshBtn = GetChildUIButton("refreshBtn");
            listPanel = GetChildUIPanel("listPanel");
            moreReardNumLabel = GetChildUILabel("moreReardNumLabel");
            receiveBtn = GetChildUIButton("receiveBtn");
            receivedLabel = GetChildUILabel("receivedLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(receiveBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(refreshBtn.gameObject).onClick += OnClick;
        }

        void OnClick(GameObject e)
        {
            // Clicks on buttons whose UIButton reports not enabled are dropped. RefreshView clears
            // receiveBtn.enabled while the bonus reward can't be claimed.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "receiveBtn":
                    NetWork.Post(Modules.ReceiveCOfCReward, new JArray(), 1f);
                    break;
                case "refreshBtn":
                    // The request is posted only if the player confirms. The message includes the
                    // diamond cost taken from the last UpdateData.
                    ConfirmCtrl.Show(string.Format(Localization.Get("xfsxdd"), needDiamond.ToString()), () => { NetWork.Post(Modules.ResetCOfCData, new JArray(), 1f); });
                    break;
                default:
                    // RefreshView renames each open order's button to "completeBtn_" plus its row
                    // index. For example, "completeBtn_2" parses to 2 and posts the id at
                    // listData[2][0]. Indexes past the end of the list are ignored.
                    if (e.name.IndexOf("completeBtn_") >= 0)
                    {
                        string[] strs = e.name.Split('_');
                        int index = int.Parse(strs[1]);
                        if (listData.Count > index)
                        {
                            JArray data = (JArray)listData[index];
                            int id = (int)data[0];
                            NetWork.Post(Modules.ReceiveCOfCItemReward, new JArray(id), 1f);
                        }
                    }
                    break;
            }
        }

        public  void UpdateData(JArray data)
        {
            // data[0] is milliseconds read as a long and turned into whole seconds; for example,
            // 90500 gives 90. data[4] selects the bonus button state in RefreshView: -1, 1 or
            // anything else.
            timeout = (int)((long)data[0] / 1000);
            needDiamond = (int)data[1];
            listData = (JArray)data[2];
            heroFragments = (int)data[3];
            heroFragmentsFlag = (int)data[4];
        }

        public  void RefreshView()
        {
            timerLabel.text = Statics.GetTime(timeout, ":");

            // Removes any earlier timer of the same name first, so each refresh restarts the
            // countdown from the newly parsed timeout.
            Dispose();
            Timer.AddTimer("COfCTimer", timeout, (TimerArgs timer) =>
            {
                // Each tick stores the remaining seconds, so a later RefreshView without new data
                // continues from here.
                timeout = timer.Second;
                timerLabel.text = Statics.GetTime(timeout, ":");
            }, (TimerArgs timer) =>
            {
                // At expiry the count is zeroed and the panel asks, through the broadcast, to be
                // called again.
                timeout = 0;
                Messenger.Broadcast(NotifyTypes.CallCOfCpanel);
            });

            // Old order rows are destroyed before new clones are added under the same parent.
            foreach (Transform item in listPanel.transform)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }

            // The first row sits at half the view height and each further row 210 units lower; for
            // example, with a view height of 600 the rows go to y 300, 90 and -120.
            Vector2 viewSize = listPanel.GetViewSize();
            float posY = viewSize.y / 2;
            for (int i = 0; i < listData.Count; i++)
            {
                // Each order is laid out as [0] id, [1] required items, [2] reward items and [3]
                // finished flag.
                JArray listItemData = (JArray)listData[i];
                JArray needItemArray = (JArray)listItemData[1];
                JArray rewardItemArray = (JArray)listItemData[2];

                GameObject listItem = Statics.GetPrefabClone("Views/MallView/COfCListItemView");
                listItem.name = "COfCListItemView_" + i;
                listItem.transform.parent = listPanel.transform;
                listItem.transform.localScale = Vector3.one;
                listItem.transform.localPosition = new Vector3(0, posY);


                NGUIUtility.GetChildUILabel(listItem, "orderNumLabel").text = string.Format(Localization.Get("dingdan") + " {0}", (i + 1).ToString());

                // Each required item supplies [0] icon id, [3] needed and [4] owned. The owned
                // count is green when it reaches the need and red otherwise; for example, 5 owned
                // of 3 needed shows "[00FF00]5[-]/3".
                if (needItemArray.Count > 0)
                {
                    JArray needItem0 = (JArray)needItemArray[0];
                    NGUIUtility.GetChildUISprite(listItem, "resource1").gameObject.SetActive(true);
                    Statics.SetIconIdToUISprite(NGUIUtility.GetChildUISprite(listItem, "resource1Icon"), needItem0[0].ToString(), false);
                    NGUIUtility.GetChildUILabel(listItem, "resource1NeedLabel").text = string.Format("{0}/{1}", (long)needItem0[4] >= (long)needItem0[3] ? "[00FF00]" + needItem0[4] + "[-]" : "[FF0000]" + needItem0[4] + "[-]", needItem0[3]);
                }
                else
                {
                    NGUIUtility.GetChildUISprite(listItem, "resource1").gameObject.SetActive(false);
                }

                // There are only two resource slots; any further required items are not shown.
                if (needItemArray.Count > 1)
                {
                    JArray needItem1 = (JArray)needItemArray[1];
                    NGUIUtility.GetChildUISprite(listItem, "resource2").gameObject.SetActive(true);
                    Statics.SetIconIdToUISprite(NGUIUtility.GetChildUISprite(listItem, "resource2Icon"), needItem1[0].ToString(), false);
                    NGUIUtility.GetChildUILabel(listItem, "resource2NeedLabel").text = string.Format("{0}/{1}", (int)needItem1[4] >= (int)needItem1[3] ? "[00FF00]" + needItem1[4] + "[-]" : "[FF0000]" + needItem1[4] + "[-]", needItem1[3]);
                }
                else
                {
                    NGUIUtility.GetChildUISprite(listItem, "resource2").gameObject.SetActive(false);
                }

                // Only the first reward is drawn, with [3] as its count. When the order has no
                // reward, the prefab's defaults stay.
                if (rewardItemArray.Count > 0)
                {
                    JArray rewardItem = (JArray)rewardItemArray[0];

                    Statics.SetIconIdToUISprite(NGUIUtility.GetChildUISprite(listItem, "itemRewardIcon"), rewardItem[0].ToString(), false);
                    NGUIUtility.GetChildUILabel(listItem, "itemRewardNumLabel").text = rewardItem[3].ToString();
                }

                UIButton completeBtn = NGUIUtility.GetChildUIButton(listItem, "completeBtn");
                // Unfinished orders get an index-named complete button wired to OnClick; finished
                // ones show finishMark instead.
                if (!(bool)listItemData[3])
                {
                    completeBtn.gameObject.SetActive(true);
                    NGUIUtility.GetChildUISprite(listItem, "finishMark").gameObject.SetActive(false);
                    completeBtn.name = "completeBtn_" + i;
                    UIEventListener.Get(completeBtn.gameObject).onClick += OnClick;
                }
                else
                {
                    completeBtn.gameObject.SetActive(false);
                    NGUIUtility.GetChildUISprite(listItem, "finishMark").gameObject.SetActive(true);
                }

                posY -= 210;
            }

            UIScrollView sv = listPanel.GetComponent<UIScrollView>();
            sv.ResetPosition();

            // Whatever the flag, the fragment count is always written.
            moreReardNumLabel.text = heroFragments.ToString();

            switch (heroFragmentsFlag)
            {
                case -1:
                    receiveBtn.gameObject.SetActive(false);
                    receivedLabel.gameObject.SetActive(true);
                    break;
                default:
                    receiveBtn.gameObject.SetActive(true);
                    // Any flag other than -1 or 1 leaves the button visible but disabled, greyed
                    // both on the button and on its first child sprite.
                    receiveBtn.enabled = false;
                    receiveBtn.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);
                    receiveBtn.transform.GetChild(0).GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    receivedLabel.gameObject.SetActive(false);
                    break;
                case 1:
                    receiveBtn.gameObject.SetActive(true);
                    receiveBtn.enabled = true;
                    receiveBtn.defaultColor = new Color(1f, 1f, 1f, 1f);
                    receiveBtn.transform.GetChild(0).GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
                    receivedLabel.gameObject.SetActive(false);
                    break;
            }
        }

        public new static void Show(JArray data)
        {
            if (ctrl == null)
            {
                InstantiateView("Views/MallView/COfCPanelView", window =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();

                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                });
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public new static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// Hiding also stops the countdown, so the timer does not keep updating a hidden label.
        /// </summary>
        public override void HideWindow()
        {
            base.HideWindow();
            Dispose();
        }

        public void Dispose()
        {
            Timer.RemoveTimer("COfCTimer");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }
    }
}
