/*
 * Runs the recruit window. Show instantiates it, UpdateData parses the server array into the
 * model, and SlideIn animates it in, then builds the buttons and starts the reset countdown.
 * AddItems reuses, adds or destroys RecruitButton children so the grid matches the model list. A
 * button click stores itself in selectedRecruitButton, which AfterRecruit uses to pass a new cost
 * back. SlideOut closes the window, and OnDestroy clears the shared request flag.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Game {
    public class RecruitCtrl : CtrlBase<RecruitModel, RecruitCtrl>, ICtrlBase {
        UIScrollView scrollView;
        UIGrid grid;
        UILabel resetTimeLabel;

        public RecruitButton selectedRecruitButton;
        UIButton backButton;

        [HideInInspector]
        public RecruitAnimation sceneAni;

        protected override void InitLinks() {
            scrollView = this.GetChildComponent<UIScrollView>("ScrollPanel");
            backButton = this.GetChildComponent<UIButton>("BackButton");
            grid = this.GetChildComponent<UIGrid>("Grid");
            sceneAni = this.GetChildComponent<RecruitAnimation>("SceneAni");
            resetTimeLabel = this.GetChildComponent<UILabel>("ResetTimeLabel");
        }
        protected override void InitEventListeners() {
            EventDelegate.Add(backButton.onClick, OnBackClick);
        }
        void OnBackClick() {
            SlideOut();
        }

        /// <summary>
        /// Expected layout: [0] recruit entries, [1] reset countdown, [2] and [3] free-recruit
        /// times in milliseconds for types 3 and 2, [4] free ten-chance count. Integer division
        /// truncates, so 90500 becomes 90 seconds.
        /// </summary>
        public void UpdateData(JArray data) {
            var menulist = data;
            var listdata = menulist[0];
            // The list is rebuilt on each call, so entries from an earlier response are dropped.
            model.list.Clear();
            foreach (JToken token in listdata) {
                var m = new RecruitModel.MenuList((JArray)token);
                if( m.iType == 3 ) {
                    m.iTimeSeconds = (int)menulist[2]/1000;
                } else if(m.iType == 2){
                    m.iTimeSeconds = (int)menulist[3] / 1000;
                } else {
                    m.iTimeSeconds = 0;
                }
                model.list.Add(m);
                
            }
            model.iRemainResetTime = (int)menulist[1];
            model.iLastTenChanceFreeTimes = (int)menulist[4];
        }
        public void RefreshView() {
            AddItems();
            // Stopping by name first keeps a single countdown running when RefreshView is called
            // again.
            StopCoroutine("StartRecruitRefreshTimer");
            StartCoroutine("StartRecruitRefreshTimer",resetTimeLabel);
        }
        void AddItems() {
            GameObject perfab = (GameObject)Global.It.LoadPrefabs("Views/RecruitView/RecruitButton");
            List<Transform> list = grid.GetChildList();
            for(int i = 0; i < model.list.Count; i ++) {
                var m = model.list[i];
                GameObject go;
                // Example: with 3 existing children and 5 entries, children 0–2 are reused and two
                // are added. With 5 children and 3 entries, children 3 and 4 are destroyed.
                if(list.Count > i) {
                    go = list[i].gameObject;
                } else {
                    go = NGUITools.AddChild(grid.gameObject,perfab);
                }
                RecruitButton script = go.GetComponent<RecruitButton>();
                script.UpdateData(m);
                script.RefreshView();
            }
            if(list.Count > model.list.Count) {
                for(int i = model.list.Count; i < list.Count; i ++) {
                    GameObject.Destroy(list[i].gameObject); 
                }
            }
            grid.Reposition();
            scrollView.ResetPosition();
        }

        internal void AfterRecruit(int p) {
            // Relies on OnClick having set selectedRecruitButton.
            selectedRecruitButton.RefreshRecruitButton(p);
        }

        IEnumerator StartRecruitRefreshTimer(UILabel lb) {
            // Decrements before display. From 3 it shows 2, 1 and 0 one second apart, then
            // broadcasts; from 0 it broadcasts at once.
            while(model.iRemainResetTime > 0) {
                model.iRemainResetTime--;
                lb.text = Statics.GetTime(model.iRemainResetTime,":");
                yield return new WaitForSeconds(1f);
            }
            Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
        }

        public static void Show(JArray data) {
            var callback = new System.Action<GameObject>(window => {
                RecruitCtrl ctrl = window.GetComponent<RecruitCtrl>();
                ctrl.UpdateData(data);
					ctrl.SlideIn();
            });
            InstantiateView("Views/RecruitView/RecruitView", callback);
        }

        public void SlideOut() {
            var tc = TenChanceActivityCtrl.ctrl;
            // Reopens the ten-chance activity window only when that controller exists.
            if (tc != null) {
                Messenger.Broadcast(NotifyTypes.OpenTenChanceActivityWindow);
            }
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, delegate {
                Close();
            });
        }
		
		protected override void OnDestroy() {
			base.OnDestroy ();
			// The shared request flag is reset only while Global.It still exists.
			if (Global.It != null) {
				RecruitModel.isRequesting = false;
			}
		}

        public void SlideIn() {
            NGUITools.BringForward(gameObject);
            // The model is rendered only after the slide finishes.
            Slide(true, Vector3.up, () => {
                HideAllVisibleWindow();
                RefreshView();
            });
        }

        #region ICtrlBase implementation

        void ICtrlBase.DestoryWindow () {
            DestoryWindow ();
        }

        string ICtrlBase.Id {
            get {
                return Id;
            }
        }

        #endregion
    }
}
