/*
 * Runs the temple window, which shows three groups of recruitable heroes, a fragment count and a
 * countdown. Show opens the window at most once, loads the server array into the model, fills up
 * to four slots per group by temple type, starts a per-second countdown and slides in. When the
 * countdown reaches zero, it broadcasts a request to open the temple window again. Clicked
 * TempleHeroScript cards store themselves as the selected hero, which RecruitTempleMemberEcho
 * later reads to clear that temple's recruit flag. The resource listener added at init is removed
 * in SlideOut.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 神殿
    /// </summary>
    public class TempleCtrl : CtrlBase<TempleModel, TempleCtrl>, ICtrlBase
    {
        private UIButton backButton;
        private UILabel fragmentLabel;
        private UILabel timeLabel;
        private UIWidget container1;
        private UIWidget container2;
        private UIWidget container3;

        private void Start()
        {

        }

        private void Update()
        {

        }

        protected override void InitLinks()
        {
            backButton = this.GetChildComponent<UIButton>("BackButton");
            fragmentLabel = this.GetChildComponent<UILabel>("FragmentLabel");
            timeLabel = this.GetChildComponent<UILabel>("TimeLabel");
            container1 = this.GetChildComponent<UIWidget>("Temple1");
            container2 = this.GetChildComponent<UIWidget>("Temple2");
            container3 = this.GetChildComponent<UIWidget>("Temple3");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Set(backButton.onClick, OnBackClick);
            Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
        }

        private void OnResourceChange(PlayerModel pm)
        {
            // The label is rewritten only when the fragment count changed; Convert.ToInt32 throws
            // if the long value is outside int range.
            if (pm.lHeroFragment != model.iFragmentsCount)
            {
                model.iFragmentsCount = Convert.ToInt32(pm.lHeroFragment);
                fragmentLabel.text = model.iFragmentsCount.ToString();
            }
        }

        private void OnBackClick()
        {
            SlideOut();
        }

        public void RefreshView()
        {
            fragmentLabel.text = model.iFragmentsCount.ToString();

            // Each container receives only the heroes of its own type, in list order.
            RefreshSingleTemple(container1, model.herList.Where(n => n.type == TempleModel.TempleType.ChuanShuo).ToList());
            RefreshSingleTemple(container2, model.herList.Where(n => n.type == TempleModel.TempleType.EMeng).ToList());
            RefreshSingleTemple(container3, model.herList.Where(n => n.type == TempleModel.TempleType.KongJu).ToList());
            StartCoroutine(StartTimer());
        }

        IEnumerator StartTimer()
        {
            // Set before the loop, so a remainTime of zero or less still shows a value before the
            // broadcast fires at once.
            timeLabel.text = Statics.GetTime(model.remainTime, ":");
            // Example: remainTime 3 shows 3, 2 and 1 a second apart, then reaches 0 and broadcasts
            // about three seconds after the start.
            while (model.remainTime > 0)
            {
                timeLabel.text = Statics.GetTime(model.remainTime, "：");
                yield return new WaitForSeconds(1);
                model.remainTime--;
            }
            Messenger.Broadcast(NotifyTypes.OpenTempleWindow);
        }

        private void RefreshSingleTemple(UIWidget con, List<TempleModel.heroData> list)
        {
            // The slot grid is expected to be the container's second child.
            Transform grid = con.transform.GetChild(1);
            for (int i = 0; i < list.Count; i++)
            {
                TempleModel.heroData he = list[i];
                // Only indices 0 to 3 are filled, so a temple shows at most four heroes and any
                // further entries are dropped.
                if (i > 3)
                {
                    break;
                }
                Transform tra = grid.transform.GetChild(i);
                TempleHeroScript ts = tra.GetComponent<TempleHeroScript>();
                ts.RefreshView(he);
            }
        }

        public void UpdateData(JArray data)
        {
            // Layout: [0] hero arrays, [1] remaining seconds, [2] fragment count, [3] hero count,
            // [4] to [6] recruit flags for the three temple types in the same order RefreshView
            // uses.
            model.herList = new List<TempleModel.heroData>();
            JArray allHero = (JArray)data[0];
            foreach (JArray raw in allHero)
            {
                model.herList.Add(new TempleModel.heroData(raw));
            }

            model.remainTime = (int)data[1];
            model.iFragmentsCount = (int)data[2];
            model.iHerosCount = (int)data[3];
            model.bChuanShuoRecruitFlag = (bool)data[4];
            model.bEMengRecruitFlag = (bool)data[5];
            model.bKongJuRecruitFlag = (bool)data[6];
        }

        public void SlideOut()
        {
            // Unsubscribing here stops resource updates from reaching a window that is closing.
            Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, delegate { HideAllVisibleWindow(); });
        }

        public static void Show(JArray data)
        {
            // A second Show while a temple controller is set is ignored, so only one instance is
            // built.
            if (ctrl != null)
            {
                return;
            }

            System.Action<GameObject> loaded = delegate (GameObject window)
            {
                TempleCtrl view = window.GetComponent<TempleCtrl>();
                view.UpdateData(data);
                view.RefreshView();
                view.SlideIn();
            };
            InstantiateView("Views/TempleView/TempleView", loaded);
        }

        /// <summary>
        /// 挖掘回访
        /// </summary>
        public void RecruitTempleMemberEcho()
        {
            // model.selectedHero is set by TempleHeroScript.OnRoleClick. The recruit flag for that
            // hero's temple type is cleared before the player state window is requested.
            TempleHeroScript tem = model.selectedHero;
            switch (tem.heroData.type)
            {
                case TempleModel.TempleType.ChuanShuo: model.bChuanShuoRecruitFlag = false; break;
                case TempleModel.TempleType.EMeng: model.bEMengRecruitFlag = false; break;
                case TempleModel.TempleType.KongJu: model.bKongJuRecruitFlag = false; break;
            }
            Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
    }
}
