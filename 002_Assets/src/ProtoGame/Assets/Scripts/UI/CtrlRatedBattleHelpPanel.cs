/*
 * Shows a rated battle help panel with a reward list, a rules notice and a countdown. Show passes
 * a three-part JArray to UpdateData, and RefreshView then rebuilds the list children and restarts
 * the timer named RatedBattleHelpTimer. The first Show also loads the view and slides it in, while
 * later calls reuse the open panel. Each timer tick writes the remaining seconds back to timeout,
 * and completion broadcasts ResetRateBattle. Dispose, called on every refresh and on destroy,
 * removes the timer.
 */
namespace Game
{
    using Newtonsoft.Json.Linq;
    using System;
    using UnityEngine;

    internal class RatedBattleHelpPanelCtrl : CtrlBase<ModelBase, RatedBattleHelpPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private JArray listData;
        private UIPanel listPanel;
        private string notice;
        private int timeout;
        private UILabel timeLabel;

        protected override void InitEventListeners()
        {
            UIEventListener.Get(this.backBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
        }

        protected override void InitLinks()
        {
            this.backBtn = base.GetChildUIButton("backBtn");
            this.listPanel = base.GetChildUIPanel("listPanel");
            this.timeLabel = base.GetChildUILabel("timeLabel");
        }

        private void OnClick(GameObject e)
        {
            string name = e.name;
            if (name != null)
            {
                // Only the back button is wired to this handler, and any other name returns
                // without action.
                if (!(name == "backBtn"))
                {
                    return;
                }
                Hide();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Dispose();
        }

        public void Dispose()
        {
            Timer.RemoveTimer("RatedBattleHelpTimer");
        }

        public void RefreshView()
        {
            // Removing the timer first keeps a refresh from starting a second timer under the same
            // name.
            this.Dispose();
            NGUITools.BringForward(base.gameObject);
            // Clears the clones from an earlier refresh. Unity defers Destroy to the end of the
            // frame, so the old children still exist for the rest of this call.
            foreach (Transform transform in this.listPanel.transform)
            {
                UnityEngine.Object.Destroy(transform.gameObject);
            }
            // Half the view height places the first item at the top edge of the panel's centred
            // view.
            float y = this.listPanel.GetViewSize().y * 0.5f;
            GameObject prefabClone = Statics.GetPrefabClone("Views/RatedBattleView/RatedBattleHelpRewardsBgItem");
            prefabClone.transform.parent = this.listPanel.transform;
            prefabClone.transform.localScale = Vector3.one;
            prefabClone.transform.localPosition = new Vector3(0f, y);
            for (int i = 0; i < this.listData.Count; i++)
            {
                // Reward rows beyond the prefab's number of children are skipped.
                if (prefabClone.transform.childCount > i)
                {
                    // Each reward row holds [0] the name, [1] the key looked up for the icon
                    // sprite, and [2] the description.
                    JArray newjson = (JArray) this.listData[i];
                    Transform child = prefabClone.transform.GetChild(i);
                    UISprite childUISprite = child.gameObject.GetChildUISprite("iconSprite");
                    childUISprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", newjson[1].ToString(), true).Attributes["spriteName"].Value;
                    childUISprite.MakePixelPerfect();
                    childUISprite.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
                    child.gameObject.GetChildUILabel("nameLabel").text = newjson[0].ToString();
                    child.gameObject.GetChildUILabel("descLabel").text = newjson[2].ToString();
                }
            }
            // The rules item always sits a fixed 630 units below the rewards item.
            y -= 630f;
            GameObject rulesItem = Statics.GetPrefabClone("Views/RatedBattleView/RatedBattleHelpRulesBgItem");
            rulesItem.transform.parent = this.listPanel.transform;
            rulesItem.transform.localScale = Vector3.one;
            rulesItem.transform.localPosition = new Vector3(0f, y);
            rulesItem.GetChildUILabel("Label").text = this.notice;
            UIScrollView scrollView = this.listPanel.GetComponent<UIScrollView>();
            scrollView.ResetPosition();
            this.timeLabel.text = Statics.GetFullTime(this.timeout, "{0}:{1}:{2}", true);
            TimerCallBack onTimer = delegate (TimerArgs timer) {
                this.timeout = timer.Second;
                this.timeLabel.text = Statics.GetFullTime(this.timeout, "{0}:{1}:{2}", true);
            };
            TimerCallBack complete = delegate (TimerArgs timer) {
                this.timeout = 0;
                Messenger.Broadcast(NotifyTypes.ResetRateBattle);
            };
            // The countdown starts from timeout, which is in whole seconds.
            Timer.AddTimer("RatedBattleHelpTimer", timeout, onTimer, complete);
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                InstantiateView("Views/RatedBattleView/RatedBattleHelpPanelView", delegate (GameObject window) {
                    // ctrl is read inside the load callback, after the view has been instantiated.
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, delegate () {
                        ctrl.HideAllVisibleWindow();
                    }, 0f);
                }, null, string.Empty, false, false);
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
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, delegate () {
                    RatedBattleHelpPanelCtrl.Close(string.Empty);
                }, 0f);
            }
        }

        public void UpdateData(JArray data)
        {
            this.listData = (JArray) data[0];
            this.notice = data[1].ToString();
            // data[2] is in milliseconds, and integer division drops the remainder, so 90500
            // becomes 90 seconds.
            this.timeout = (int) (((long) data[2]) / 1000L);
        }

        void ICtrlBase.DestoryWindow()
        {
            base.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
