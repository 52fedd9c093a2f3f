/*
 * Drives a two-seat hero fusion panel. The first seat holds a main hero and the second a material
 * hero, and confirming starts fusion. Button clicks broadcast Messenger notifications to open hero
 * lists, request the fusion cost or start fusion. Replies come back through the static
 * RefreshHeroes, RefreshCost and FusionComplete methods, which act only while the panel instance
 * exists. UpdateData reconciles upHero and downHero, and RefreshView redraws seats, the
 * description label and the cost from those two fields.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class HeroFusionPanelCtrl : CtrlBase<PromoteHeroesModel, HeroFusionPanelCtrl>, ICtrlBase
    {
        /// <summary>
        /// Hero in the first seat; the fusion target and the gate for choosing a material hero.
        /// </summary>
        HeroModule upHero;
        /// <summary>
        /// Material hero in the second seat; its id is sent to request the fusion cost.
        /// </summary>
        HeroModule downHero;
        UIButton backBtn;
        UIButton selectBtn1;
        UIButton selectBtn2;
        GameObject seat1;
        GameObject seat2;
        MemberContainer seat1Container;
        MemberContainer seat2Container;
        GameObject selectSeat1;
        GameObject selectSeat2;
        GameObject OrangeButton1;
        GameObject OrangeButton2;
        UILabel costLabel;
        UIButton startBtn;
        /// <summary>
        /// Third payload element when opening the first-seat list; taken from upHero, else
        /// downHero, else 0.
        /// </summary>
        int quality;
        string msg;
        UILabel seatDescLabel;

        protected override void InitLinks()
        {
            upHero = null;
            downHero = null;
            backBtn = GetChildUIButton("backBtn");
            selectBtn1 = GetChildUIButton("selectBtn1");
            selectBtn2 = GetChildUIButton("selectBtn2");
            // Starts disabled and greyed state is set in RefreshView; it is re-enabled only once a
            // first-seat hero exists.
            selectBtn2.enabled = false;
            // GameObject.Find searches the whole scene by name, not just this panel's children.
            seat1 = GameObject.Find("seat1");
            seat1Container = seat1.GetComponent<MemberContainer>();
            seat2 = GameObject.Find("seat2");
            seat2Container = seat2.GetComponent<MemberContainer>();
            selectSeat1 = GameObject.Find("selectSeat1");
            selectSeat2 = GameObject.Find("selectSeat2");
            // Path-form Find reaches the button under each seat's member sprite, so a filled seat
            // can be tapped to reselect.
            OrangeButton1 = GameObject.Find("seat1/MemberSprite/OrangeButton");
            OrangeButton2 = GameObject.Find("seat2/MemberSprite/OrangeButton");
            costLabel = GetChildUILabel("costLabel");
            startBtn = GetChildUIButton("startBtn");
            seatDescLabel = GetChildUILabel("content/seats/seat1Sprite/Label");
            quality = 0;
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(selectBtn1.gameObject).onClick += OnClick;
            UIEventListener.Get(selectBtn2.gameObject).onClick += OnClick;
            // The orange buttons reuse the same list broadcasts as selectBtn1 and selectBtn2
            // through separate handlers, skipping the isEnabled check in OnClick.
            UIEventListener.Get(OrangeButton1).onClick += OnBtn1Click;
            UIEventListener.Get(OrangeButton2).onClick += OnBtn2Click;
            UIEventListener.Get(startBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(GetChild("ruleBtn").gameObject).onClick += OnClick;
        }

        public void OnClick(GameObject e)
        {
            // Every sender wired to OnClick must carry a UIButton; clicks on buttons whose
            // isEnabled is false are ignored.
            if(!e.GetComponent<UIButton>().isEnabled) return;
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "ruleBtn":
                    // The rule text comes from a language-specific Resources path; if the asset is
                    // missing, nothing is shown.
                    var ruleText = UnityEngine.Resources.Load(Mapping.folderPath + ConfigMapping.It.dataLanguagePath + "HeroFusionDescription", typeof(TextAsset)) as TextAsset;
                    if (ruleText != null)
                    {
                        DescriptionCtrl.Show(Localization.Get("tupoguize"), ruleText.text);
                    }
                    break;
                case "selectBtn1":
                    // Payload is [first-seat id or -1, second-seat id or -1, quality].
                    Messenger.Broadcast(NotifyTypes.OpenFusionHeroList, MetempsychosisListModel.ListType.ZhuTi, new int[] { upHero != null ? upHero.iId : -1, downHero != null ? downHero.iId : -1, quality });
                    break;
                case "selectBtn2":
                    if (upHero != null)
                    {
                        // Here the third element is the main hero's id rather than quality; the
                        // broadcast happens only once a main hero is seated.
                        Messenger.Broadcast(NotifyTypes.OpenFusionHeroList, MetempsychosisListModel.ListType.BeiRongHe, new int[] { upHero != null ? upHero.iId : -1, downHero != null ? downHero.iId : -1, upHero.iId });
                    }
                    break;
                case "startBtn":
                    if (upHero != null && downHero != null)
                    {
                        // StartHeroFusion is broadcast only from the confirm callback, after the
                        // player accepts.
                        ConfirmCtrl.Show(Localization.Get("qrjxtp"), delegate()
                        {
                            Messenger.Broadcast<int, int>(NotifyTypes.StartHeroFusion, upHero.iId, downHero.iId);
                        }, null);
                    }
                    else
                    {
                        // The alert names the first empty seat, checking the main seat before the
                        // material seat.
                        AlertCtrl.Show(upHero == null ? Localization.Get("xztpzt") : Localization.Get("xzbtpz"), null, string.Empty);
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnBtn1Click(GameObject e)
        {
            Messenger.Broadcast(NotifyTypes.OpenFusionHeroList, MetempsychosisListModel.ListType.ZhuTi, new int[] { upHero != null ? upHero.iId : -1, downHero != null ? downHero.iId : -1, quality });
        }

        public void OnBtn2Click(GameObject e)
        {
            if (upHero != null)
            {
                Messenger.Broadcast(NotifyTypes.OpenFusionHeroList, MetempsychosisListModel.ListType.BeiRongHe, new int[] { upHero != null ? upHero.iId : -1, downHero != null ? downHero.iId : -1, upHero.iId });
            }
        }

        public void UpdateData(JArray data)
        {
            
        }

        /// <summary>
        /// Example: upHero has quality 3, and hero1 arrives with quality 4 plus some hero2. subFlag
        /// becomes true, so both seats are set and then downHero is cleared. With both arguments
        /// null, both seats empty; with only hero2, just the second seat changes.
        /// </summary>
        public void UpdateData(HeroModule hero1 , HeroModule hero2)
        {
            quality = 0;
            var subFlag = false;
            if (hero1 == null && hero2 == null)
            {
                upHero = null;
                downHero = null;
            }
            else
            {
                if (hero1 != null)
                {
                    if (upHero != null)
                    {
                        if (upHero.iQuality != hero1.iQuality || upHero.iMaxAwakeLevel != hero1.iMaxAwakeLevel)
                        {
                            subFlag = true;
                        }
                    }
                    upHero = hero1;
                    // When hero1 is given, hero2 replaces downHero even if hero2 is null.
                    downHero = hero2;
                }
                else if (hero2 != null)
                {
                    downHero = hero2;
                }
                // Drops the material hero whenever the main hero's quality or max awake level
                // differs from the previously seated one.
                if (subFlag) downHero = null;
            }
            if (upHero != null)
            {
                quality = upHero.iQuality;
            }
            else if (downHero != null)
            {
                quality = downHero.iQuality;
            }

            // The cost is requested only with both seats filled; the reply arrives through the
            // static RefreshCost.
            if (upHero != null && downHero != null)
            {
                Messenger.Broadcast(NotifyTypes.GetHeroFusionParam, downHero.iId);
            }
        }

        public void RefreshView()
        {
            if(upHero == null)
            {
                seat1.SetActive(false);
                selectSeat1.SetActive(true);
                selectBtn2.enabled = false;
                selectBtn2.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                seatDescLabel.text = Localization.Get("awake1");
            }
            else
            {
                seat1.SetActive(true);
                selectSeat1.SetActive(false);
                // The static MemberContainer.ac is cleared before each seat refresh.
                MemberContainer.ac = null;
                seat1Container.RefreshView(upHero, -1);
                selectBtn2.enabled = true;
                selectBtn2.defaultColor = new Color(1, 1, 1, 1);
                // A breakthroughPower of -1 shows the "awakefull" text; any other value is
                // formatted into the "awake2" text.
                if(upHero.breakthroughPower == -1)
                {
                    seatDescLabel.text = Localization.Get("awakefull");
                }
                else
                {
                    seatDescLabel.text = string.Format(Localization.Get("awake2"), upHero.breakthroughPower);
                }
                
            }
            if(downHero == null)
            {
                seat2.SetActive(false);
                selectSeat2.SetActive(true);
            }
            else
            {
                seat2.SetActive(true);
                selectSeat2.SetActive(false);
                MemberContainer.ac = null;
                seat2Container.RefreshView(downHero, -1);
            }

            // The cost resets only when a seat is empty; with both filled, the label keeps its
            // value until RefreshCost updates it.
            if(upHero == null || downHero == null)
            {
                costLabel.text = "0";
            }
        }

        public void RefreshCost(long needCold)
        {
            // NGUI colour markup: needCold 500 with lGold 800 gives "[00FF00]500[-]" in green;
            // needCold 900 gives red.
            costLabel.text = (needCold <= PlayerModel.instance.lGold ? "[00FF00]" : "[FF0000]") + needCold.ToString() + "[-]";
        }
        

        /// <summary>
        /// data[0] is the resulting hero's array and data[1] a message; the main seat takes the new
        /// hero and the material seat empties.
        /// </summary>
        public void MakeHeroUpgrade(JArray data)
        {
            upHero = new HeroModule((JArray)data[0]);
            msg = data[1].ToString();
            downHero = null;
            RefreshView();
            PopMessageCtrl.Show(msg);
        }

        public static void Show()
        {
            if (ctrl == null)
            {
                Action<GameObject> open_callback = delegate(GameObject window)
                {
                    NGUITools.BringForward(ctrl.gameObject);
                    ctrl.RefreshView();
                    // After the slide-in finishes, other visible windows are hidden; Hide shows
                    // them again before sliding out.
                    ctrl.Slide(true, Vector3.up, () => { CtrlBase<PromoteHeroesModel, HeroFusionPanelCtrl>.ctrl.HideAllVisibleWindow(); });
                };
                InstantiateView("Views/TeamMembersView/HeroFusionPanelView", open_callback);
            }
            else { ctrl.RefreshView(); }
        }

        public new static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                NGUITools.BringForward(ctrl.gameObject);
                // The view is closed only after the slide-out completes.
                ctrl.Slide(false, Vector3.down, () => { Close(string.Empty); });
            }
        }

        public static void RefreshHeroes(HeroModule hero1 , HeroModule hero2)
        {
            // Like RefreshCost and FusionComplete below, this does nothing when the panel is not
            // open.
            if (ctrl != null) { ctrl.UpdateData(hero1, hero2); ctrl.RefreshView(); }
        }

        public static void RefreshCost(JArray data)
        {
            // The first array element is cast to long for the gold comparison.
            if (ctrl != null) { ctrl.RefreshCost((long)data[0]); }
        }

        public static void FusionComplete(JArray data)
        {
            if (ctrl != null) { ctrl.MakeHeroUpgrade(data); }
        }

        /// <summary>
        /// Explicit interface members forward to the base implementations.
        /// </summary>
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
