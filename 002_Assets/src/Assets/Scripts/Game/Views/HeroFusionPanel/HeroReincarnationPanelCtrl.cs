/*
 * Drives the hero reincarnation panel, with upHero in seat1 and downHero in seat2. The select
 * buttons broadcast OpenMetempsychosisList, and the chosen pair comes back through RefreshHeroes.
 * RefreshHeroes stores the pair, broadcasts GetHeroReincarnationParam once both seats are filled,
 * and redraws. RefreshCost then writes the gold cost. The start button asks for confirmation and
 * then broadcasts StartHeroReincarnation with both ids. Show and Hide slide the panel in and out,
 * hiding the other visible windows while it is open.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    //英雄转世：选传承者(Imparter)和转世者(Metempsychosis)，查询消耗后开始转世
    class HeroReincarnationPanelCtrl : CtrlBase<PromoteHeroesModel, HeroReincarnationPanelCtrl>, ICtrlBase
    {
        HeroModule upHero;
        HeroModule downHero;
        GameObject seat1;
        GameObject seat2;
        MemberContainer seat1Container;
        MemberContainer seat2Container;
        GameObject selectSeat1;
        GameObject selectSeat2;
        UILabel costLabel;

        protected override void InitLinks()
        {
            seat1 = GetChild("seat1");
            seat1Container = seat1.GetComponent<MemberContainer>();
            seat2 = GetChild("seat2");
            seat2Container = seat2.GetComponent<MemberContainer>();
            selectSeat1 = GetChild("selectSeat1");
            selectSeat2 = GetChild("selectSeat2");
            costLabel = GetChildUILabel("costLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Set(GetChildUIButton("backBtn").onClick, () => Hide());
            EventDelegate.Set(GetChildUIButton("selectBtn1").onClick, () => OpenList(MetempsychosisListModel.ListType.Imparter));
            EventDelegate.Set(GetChildUIButton("selectBtn2").onClick, () => OpenList(MetempsychosisListModel.ListType.Metempsychosis));
            EventDelegate.Set(GetChildUIButton("startBtn").onClick, OnStartClick);
        }

        private void OpenList(MetempsychosisListModel.ListType type)
        {
            // An empty seat is sent as id -1, so the list always receives the type and both seat
            // ids.
            Messenger.Broadcast(NotifyTypes.OpenMetempsychosisList, type, upHero != null ? upHero.iId : -1, downHero != null ? downHero.iId : -1);
        }

        private void OnStartClick()
        {
            if (upHero != null && downHero != null)
            {
                // The confirm callback reads upHero and downHero when it runs, so it sends the
                // seats as they are at confirmation time.
                ConfirmCtrl.Show(Localization.Get("qrjxzs"), delegate()
                {
                    Messenger.Broadcast<int, int>(NotifyTypes.StartHeroReincarnation, upHero.iId, downHero.iId);
                }, null);
            }
            else
            {
                // The first seat is checked first, so when both seats are empty the alert shows
                // the first seat's message.
                AlertCtrl.Show(upHero == null ? Localization.Get("xzcsz") : Localization.Get("xzzsz"), null, string.Empty);
            }
        }

        public void UpdateData(HeroModule hero1, HeroModule hero2)
        {
            upHero = hero1;
            downHero = hero2;
            // The cost request goes out only for a full pair. A partial selection leaves the cost
            // to RefreshView, which shows 0.
            if (upHero != null && downHero != null)
            {
                Messenger.Broadcast<int, int>(NotifyTypes.GetHeroReincarnationParam, upHero.iId, downHero.iId);
            }
        }

        public void RefreshView()
        {
            seat1.SetActive(upHero != null);
            selectSeat1.SetActive(upHero == null);
            seat2.SetActive(downHero != null);
            selectSeat2.SetActive(downHero == null);
            MemberContainer.ac = null;
            if (upHero != null)
            {
                seat1Container.RefreshView(upHero, -1);
            }
            if (downHero != null)
            {
                seat2Container.RefreshView(downHero, -1);
            }
            // With both seats filled the label is left alone, so it keeps whatever RefreshCost
            // last wrote.
            if (upHero == null || downHero == null)
            {
                costLabel.text = "0";
            }
        }

        public static void Show()
        {
            if (ctrl == null)
            {
                InstantiateView("Views/TeamMembersView/HeroReincarnationPanelView", delegate(GameObject window)
                {
                    NGUITools.BringForward(ctrl.gameObject);
                    ctrl.RefreshView();
                    // Other windows are hidden only after the slide-in completes.
                    ctrl.Slide(true, Vector3.up, () => { ctrl.HideAllVisibleWindow(); });
                });
            }
            else { ctrl.RefreshView(); }
        }

        public new static void Hide()
        {
            if (ctrl != null)
            {
                // ShowAllVisibleWindow runs before the slide-out, and Close runs only after the
                // slide-out ends.
                ctrl.ShowAllVisibleWindow();
                NGUITools.BringForward(ctrl.gameObject);
                ctrl.Slide(false, Vector3.down, () => { Close(string.Empty); });
            }
        }

        public static void RefreshHeroes(HeroModule hero1, HeroModule hero2)
        {
            if (ctrl != null) { ctrl.UpdateData(hero1, hero2); ctrl.RefreshView(); }
        }

        //0:所需金币
        public static void RefreshCost(JArray data)
        {
            if (ctrl != null)
            {
                long needGold = (long)data[0];
                // Gold equal to the cost counts as enough. With needGold 500, 500 gold gives
                // "[00FF00]500[-]" and 300 gold gives "[FF0000]500[-]".
                ctrl.costLabel.text = (needGold <= PlayerModel.instance.lGold ? "[00FF00]" : "[FF0000]") + needGold + "[-]";
            }
        }
    }
}
