/*
 * Drives a hero's weapon forging panel. UpdateData unpacks the data array: data[0] holds stats and
 * the resource list, and data[1][0] holds a reward record. RefreshView turns those into awakening
 * pips, a forging or max-level stat block, resource rows and reward progress. It also sets
 * WeaponModel.LackResource, which normal forging reads. Buttons broadcast Messenger notifications
 * carrying heroId, a diamond flag and useLuck. Toggling luck only changes target values, and
 * LateUpdate eases the success bar and luck label toward them each frame. Show creates the view or
 * refreshes an existing one, and Hide slides it out and closes it.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    ///     Controller of 英雄装备信息界面.
    /// </summary>
    internal class HeroWeaponPanelCtrl : CtrlBase<WeaponModel, HeroWeaponPanelCtrl>, ICtrlBase
    {
        #region UI Widgets
        private UIButton backBtn;
        private UILabel nameLbl;
        private UILabel heroLVLbl;
        private UISprite awakeLVSprite;
        private UISprite infos;
        private UILabel info1ValueLbl;
        private UILabel info2ValueLbl;
        private UILabel info3ValueLbl;
        private UILabel info4ValueLbl;
        private UILabel info5ValueLbl;
        private UILabel info6ValueLbl;
        private UISprite infosEnd;
        private UILabel info7ValueLbl;
        private UILabel info8ValueLbl;
        private UILabel info9ValueLbl;
        private UIPanel resourceListPanel;
        private UISlider successProBarSlider;
        private UILabel successProBarValueLbl;
        private UILabel luckValueLbl;
        private UIButton userLuckBtn;
        private UIButton cancelLuckBtn;
        private UIButton diamondForgingBtn;
        private UIButton normalForgingBtn;
        private UISprite rewardIcon;
        private UISlider rewardProBarSlider;
        private UILabel rewardProBarValueLbl;
        private UISprite heroWeaponIcon;
        private UISlider heroWeaponProBar;
        private UILabel heroWeaponProBarValueLbl;
        private UILabel heroWeaponDescLbl;
        private UIButton acceptBtn;
        #endregion

        /// <summary>
        /// Read by the static GetHeroId while a panel instance exists.
        /// </summary>
        public int HeroId
        {
            get
            {
                return heroId;
            }
        }

        #region Data
        private int heroId;
        private string heroName;
        private int heroLv;
        private int awakeLVL;
        private int maxAwakeLVL;
        public int weaponLV;
        private int maxWeaponLV;
        private int fightingPercent;
        private int power;
        private int addFightingPercent;
        private int addPower;
        private int successRate;
        /// <summary>
        /// successFrom is the value currently displayed, from 0 to 1, and successTo is its target;
        /// LateUpdate moves From toward To.
        /// </summary>
        private float successFrom;
        private float successTo;
        private int luck;
        /// <summary>
        /// Same From/To pair for the luck label.
        /// </summary>
        private float luckFrom;
        private float luckTo;
        /// <summary>
        /// Each entry is a JArray: index 0 is the icon id, index 2 the amount needed and index 3
        /// the amount held, as compared in RefreshView.
        /// </summary>
        private JArray forgingNeedData;
        /// <summary>
        /// Sent with both forging requests, and reflected in which luck button is visible.
        /// </summary>
        private bool useLuck;
        private bool initedSuccess;
        /// <summary>
        /// Index 0 is the id sent when claiming, 2 the icon, 3 the description, 6 and 7 the
        /// progress pair, and 10 and 11 the claim flags.
        /// </summary>
        private JArray rewardData;
        #endregion

        #region Methods
        protected override void InitLinks()
        {
            this.backBtn = base.GetChildUIButton("backBtn");
            this.nameLbl = base.GetChildUILabel("name");
            this.heroLVLbl = base.GetChildUILabel("heroLV");
            this.awakeLVSprite = base.GetChildUISprite("AwakeLevelSprite");
            this.infos = base.GetChildUISprite("infos");
            this.info1ValueLbl = base.GetChildUILabel("info1Value");
            this.info2ValueLbl = base.GetChildUILabel("info2Value");
            this.info3ValueLbl = base.GetChildUILabel("info3Value");
            this.info4ValueLbl = base.GetChildUILabel("info4Value");
            this.info5ValueLbl = base.GetChildUILabel("info5Value");
            this.info6ValueLbl = base.GetChildUILabel("info6Value");
            this.infosEnd = base.GetChildUISprite("infosEnd");
            this.info7ValueLbl = base.GetChildUILabel("info7Value");
            this.info8ValueLbl = base.GetChildUILabel("info8Value");
            this.info9ValueLbl = base.GetChildUILabel("info9Value");
            this.resourceListPanel = base.GetChildUIPanel("resourceList");
            this.successProBarSlider = base.GetChildUISlider("successProBar");
            this.successProBarValueLbl = base.GetChildUILabel("successProBarValue");
            this.luckValueLbl = base.GetChildUILabel("luckValue");
            this.userLuckBtn = base.GetChildUIButton("userLuckBtn");
            this.cancelLuckBtn = base.GetChildUIButton("cancelLuckBtn");
            this.diamondForgingBtn = base.GetChildUIButton("diamondForgingBtn");
            this.normalForgingBtn = base.GetChildUIButton("normalForgingBtn");
            this.rewardIcon = base.GetChildUISprite("rewardIcon");
            this.rewardProBarSlider = base.GetChildUISlider("rewardProBar");
            this.rewardProBarValueLbl = base.GetChildUILabel("rewardProBarValue");
            this.acceptBtn = base.GetChildUIButton("acceptBtn");
            this.heroWeaponIcon = base.GetChildUISprite("heroWeaponIcon");
            this.heroWeaponProBar = base.GetChildUISlider("heroWeaponProBar");
            this.heroWeaponProBarValueLbl = base.GetChildUILabel("heroWeaponProBarValue");
            this.heroWeaponDescLbl = base.GetChildUILabel("heroWeaponDesc");

            this.initedSuccess = false;
        }

        protected override void InitEventListeners()
        {
            // Every button routes to BtnClick, which switches on GameObject names, so renaming a
            // button in the prefab makes its click fall to the default case.
            UIEventListener.Get(this.backBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(this.userLuckBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(this.cancelLuckBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(this.diamondForgingBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(this.normalForgingBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(this.acceptBtn.gameObject).onClick += BtnClick;
        }

        public void BtnClick(GameObject e)
        {
            switch (e.name)
            {
                case "backBtn":
                    {
                        Hide();
                        break;
                    }

                case "userLuckBtn":
                    {
                        userLuck();
                        break;
                    }

                case "cancelLuckBtn":
                    {
                        cancelUseLuck();
                        break;
                    }

                case "diamondForgingBtn":
                    {
                        // Diamond forging does not check LackResource; the payload is heroId, true
                        // and useLuck.
                        Messenger.Broadcast<JArray>(NotifyTypes.GetHeroWeaponUpgradeNeedDiamond, new JArray { heroId, true, useLuck });
                        break;
                    }

                case "normalForgingBtn":
                    {
                        // The value comes from the last RefreshView. When resources are short, the
                        // request goes out at once with no animation. Otherwise the animation
                        // plays, and the same request is broadcast from its callback after the
                        // animation panel is destroyed.
                        if (WeaponModel.LackResource)
                        {
                            Messenger.Broadcast<JArray>(NotifyTypes.UpgradeHeroWeapon, new JArray { heroId, false, useLuck });
                        }
                        else
                        {
                            ForgingAnimationPanelCtrl.Show(delegate()
                                {
                                    Messenger.Broadcast<JArray>(NotifyTypes.UpgradeHeroWeapon, new JArray { heroId, false, useLuck });
                                });

                            // The sound starts together with the animation, not when it ends.
                            AudioManager.PlaySound("Mine", 1, "ForgingAnimationSound", 0f);
                        }

                        break;
                    }

                case "acceptBtn":
                    {
                        // Flag 11 is checked before flag 10. If neither is set nothing is sent,
                        // which matches RefreshView hiding acceptBtn in that case.
                        if ((bool)rewardData[11])
                        {
                            Messenger.Broadcast<int>(NotifyTypes.ReceiveGhost, (int)rewardData[0]);
                        }
                        else if ((bool)rewardData[10])
                        {
                            Messenger.Broadcast<int>(NotifyTypes.ReceiveWeapon, (int)rewardData[0]);
                        }

                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        public void UpdateData(JArray data)
        {
            // Layout: 0 id, 1 name, 2 hero level, 3 awake level, 4 and 5 weapon level and max, 6
            // and 7 current stats, 8 and 9 increments, 10 success rate and 11 luck in percent, 12
            // the resource list, 13 max awake level, 14 and 15 the diamond cost pair.
            JArray base_data = (JArray)data[0];
            this.heroId = (int)base_data[0];
            this.heroName = base_data[1].ToString();
            this.heroLv = (int)base_data[2];
            this.awakeLVL = (int)base_data[3];
            this.weaponLV = (int)base_data[4];
            this.maxWeaponLV = (int)base_data[5];
            this.fightingPercent = (int)base_data[6];
            this.power = (int)base_data[7];
            this.addFightingPercent = (int)base_data[8];
            this.addPower = (int)base_data[9];
            this.successRate = (int)base_data[10];
            this.luck = (int)base_data[11];
            // Converts percents to the 0 to 1 slider range, so 60 becomes 0.6. From equals To, so
            // nothing animates on open.
            this.successFrom = (float)this.successRate / 100f;
            this.successTo = this.successFrom;
            this.luckFrom = (float)this.luck / 100f;
            this.luckTo = this.luckFrom;
            this.forgingNeedData = (JArray)base_data[12];
            int cost_diamondnum = (int)base_data[14];
            int cost_diamondnum_percent = (int)base_data[15];

            // The diamond row is appended only for a positive cost. It is added to the JArray
            // taken from data, so the caller's array gains the row too.
            if (cost_diamondnum > 0)
            {
                this.forgingNeedData.Add(new JArray { "9007", string.Empty, cost_diamondnum, cost_diamondnum_percent });
            }

            this.rewardData = (JArray)data[1][0];

            // Resets useLuck and sets the targets back to the base values. It touches buttons, so
            // InitLinks must have run first.
            this.cancelUseLuck();
            this.maxAwakeLVL = (int)base_data[13];
        }

        public void RefreshView()
        {
            this.nameLbl.text = this.heroName;
            this.heroLVLbl.text = $"{heroLv}";

            // Hides every pip first; the loop below turns back on the ones within maxAwakeLVL.
            for (int i = 0; i < this.awakeLVSprite.transform.childCount; i++)
            {
                this.awakeLVSprite.transform.GetChild(i).gameObject.SetActive(false);
            }

            int childNum = this.awakeLVSprite.transform.childCount;

            for (int i = childNum - 1; i >= 0; i--)
            {
                GameObject awake_point = this.awakeLVSprite.transform.GetChild(i).gameObject;

                // Pips past maxAwakeLVL stay hidden, and child 0 of each pip is its filled mark.
                // With 5 pips, maxAwakeLVL 3 and awakeLVL 1, pips 4 and 5 are hidden, pip 1 is
                // filled, and pips 2 and 3 are shown empty.
                if (this.maxAwakeLVL < (i + 1))
                {
                    awake_point.SetActive(false);
                    continue;
                }

                awake_point.SetActive(true);
                awake_point.transform.GetChild(0).gameObject.SetActive(this.awakeLVL >= (i + 1));
            }

            // Below max level, the current and next stats are shown, with the next ones in green
            // using NGUI [00FF00]...[-] color markup. At max level only the end block shows, and
            // all forge and luck buttons are hidden.
            if (this.weaponLV < this.maxWeaponLV)
            {
                this.infos.gameObject.SetActive(true);
                this.infosEnd.gameObject.SetActive(false);
                this.info1ValueLbl.text = $"{this.weaponLV}/{this.maxWeaponLV}";
                this.info2ValueLbl.text = $"{this.fightingPercent}%";
                this.info3ValueLbl.text = $"{this.power}";
                this.info4ValueLbl.text = $"[00FF00]{this.weaponLV + 1}[-]/{this.maxWeaponLV}";
                this.info5ValueLbl.text = $"[00FF00]+{this.addFightingPercent}%[-]";
                this.info6ValueLbl.text = $"[00FF00]+{this.addPower}[-]";

                // Button visibility follows useLuck so a refresh keeps the luck choice, though
                // UpdateData always clears it first.
                if (!this.useLuck)
                {
                    this.userLuckBtn.gameObject.SetActive(true);
                    this.cancelLuckBtn.gameObject.SetActive(false);
                }
                else
                {
                    this.userLuckBtn.gameObject.SetActive(false);
                    this.cancelLuckBtn.gameObject.SetActive(true);
                }

                this.diamondForgingBtn.gameObject.SetActive(true);
                this.normalForgingBtn.gameObject.SetActive(true);
            }
            else
            {
                this.infos.gameObject.SetActive(false);
                this.infosEnd.gameObject.SetActive(true);
                this.info7ValueLbl.text = $"{this.weaponLV}/{this.maxWeaponLV}";
                this.info8ValueLbl.text = $"{this.fightingPercent}%";
                this.info9ValueLbl.text = $"{this.power}";
                this.userLuckBtn.gameObject.SetActive(false);
                this.cancelLuckBtn.gameObject.SetActive(false);
                this.diamondForgingBtn.gameObject.SetActive(false);
                this.normalForgingBtn.gameObject.SetActive(false);
            }

            // Destroy is deferred to the end of the frame; the new rows are named ResourceItemView
            // plus their index.
            foreach (Transform child in this.resourceListPanel.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            JArray resource_base_data;
            GameObject resourceItemView;
            Vector2 view_size = this.resourceListPanel.GetViewSize();
            float pos_x = 0f;
            // Rows start at half the panel height and step up 38 per row, so a view height of 200
            // gives y = 100, 138 and 176.
            float pos_y = view_size.y / 2;
            UISprite icon;
            bool lackResource = false;
            // Reset here, then set true if any row holds less than it needs; normal forging reads
            // this static flag.
            WeaponModel.LackResource = false;

            for (int i = 0; i < this.forgingNeedData.Count; i++)
            {
                resource_base_data = (JArray)this.forgingNeedData[i];
                resourceItemView = Statics.GetPrefabClone("Views/WeaponView/ResourceItemView");
                resourceItemView.name = "ResourceItemView" + i;
                resourceItemView.transform.parent = this.resourceListPanel.transform;
                resourceItemView.transform.localPosition = new Vector3(pos_x, pos_y + (i * 38));
                resourceItemView.transform.localScale = Vector3.one;
                icon = resourceItemView.transform.GetChild(0).GetComponent<UISprite>();
                Statics.SetIconIdToUISprite(icon, resource_base_data[0].ToString());
                lackResource = (int)resource_base_data[3] < (int)resource_base_data[2];
                // Shows held/needed, red when short and green otherwise.
                resourceItemView.transform.GetChild(1).GetComponent<UILabel>().text = string.Format("[" + (lackResource ? "FF0000" : "00FF00") + "]{0}[-]/{1}", resource_base_data[3], resource_base_data[2]);

                if (WeaponModel.LackResource == false && lackResource)
                {
                    WeaponModel.LackResource = true;
                }
            }

            this.resourceListPanel.GetComponent<UIScrollView>().ResetPosition();
            // Snaps the slider to the current value; LateUpdate rewrites the label from the slider
            // on the next frame.
            this.successProBarSlider.value = this.successFrom;
            this.successProBarValueLbl.text = $"{this.successRate}%";
            this.luckValueLbl.text = $"[FF0000]{this.luck}%[-]";
            Statics.SetIconIdToUISprite(this.heroWeaponIcon, this.rewardData[2].ToString());

            // Either claim flag shows acceptBtn and hides the icon's child 0 overlay.
            if ((bool)this.rewardData[10] || (bool)this.rewardData[11])
            {
                this.heroWeaponIcon.transform.GetChild(0).gameObject.SetActive(false);
                this.acceptBtn.gameObject.SetActive(true);
            }
            else
            {
                this.heroWeaponIcon.transform.GetChild(0).gameObject.SetActive(true);
                this.acceptBtn.gameObject.SetActive(false);
            }

            // Reward progress as a ratio, so 3 of 10 sets the bar to 0.3.
            this.heroWeaponProBar.value = (float)(int)this.rewardData[6] / (float)(int)this.rewardData[7];
            this.heroWeaponProBarValueLbl.text = $"{this.rewardData[6]}/{this.rewardData[7]}";
            this.heroWeaponDescLbl.text = this.rewardData[3].ToString();
        }

        private void userLuck()
        {
            // With no luck, an alert shows and the state is left unchanged.
            if (this.luck <= 0)
            {
                AlertCtrl.Show(string.Empty, Localization.Get("myxy"));
                return;
            }

            this.useLuck = true;
            this.userLuckBtn.gameObject.SetActive(false);
            this.cancelLuckBtn.gameObject.SetActive(true);
            // Luck fills the gap to 100 and any leftover stays as luck. With a success rate of 60
            // and luck of 30, the targets are 0.9 and -0.1 clamped to 0. With luck of 50, they are
            // 1.1 and 0.1.
            this.successTo = (float)(this.successRate + this.luck) / 100f;
            this.luckTo = (float)(this.luck - (100 - this.successRate)) / 100f;
            this.luckTo = this.luckTo < 0f ? 0f : this.luckTo;
        }

        private void cancelUseLuck()
        {
            this.useLuck = false;
            this.userLuckBtn.gameObject.SetActive(true);
            this.cancelLuckBtn.gameObject.SetActive(false);
            this.successTo = (float)this.successRate / 100f;
            this.luckTo = (float)this.luck / 100f;
        }

        private void LateUpdate()
        {
            // SpringLerp with strength 4 eases toward the target. It uses NGUI's
            // RealTime.deltaTime, which does not depend on time scale.
            this.successFrom = NGUIMath.SpringLerp(this.successFrom, this.successTo, 4f, RealTime.deltaTime);
            this.successProBarSlider.value = this.successFrom;
            // Adding 0.005 before truncating rounds to the nearest percent: 0.599 gives 60.4,
            // shown as 60.
            this.successProBarValueLbl.text = (int)((this.successProBarSlider.value + 0.005f) * 100f) + "%";
            this.luckFrom = NGUIMath.SpringLerp(this.luckFrom, this.luckTo, 4f, RealTime.deltaTime);
            this.luckValueLbl.text = $"[FF0000]{(int)((this.luckFrom + 0.005f) * 100f)}%[-]";
        }

        public static void Show(JArray data)
        {
            // An existing instance is only refreshed; it does not slide or hide other windows
            // again.
            if (CtrlBase<WeaponModel, HeroWeaponPanelCtrl>.ctrl == null)
            {
                Action<GameObject> onAfterInstantiated = delegate (GameObject window)
                    {
                        ctrl.UpdateData(data);
                        ctrl.RefreshView();
                        // Slides in upward, and hides the other visible windows only after the
                        // slide completes.
                        ctrl.Slide(true, Vector3.up, delegate
                            {
                                ctrl.HideAllVisibleWindow();
                            });
                    };

                CtrlBase<WeaponModel, HeroWeaponPanelCtrl>.InstantiateView("Views/WeaponView/HeroWeaponPanelView", onAfterInstantiated);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            // Other windows are restored before the slide-out starts, and Close runs only in the
            // slide's completion callback.
            if (CtrlBase<WeaponModel, HeroWeaponPanelCtrl>.ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                Messenger.Broadcast(NotifyTypes.RefreshSelectedMember);
                ctrl.Slide(false, Vector3.down, delegate
                    {
                        CtrlBase<WeaponModel, HeroWeaponPanelCtrl>.Close();
                    });

                Messenger.Broadcast(NotifyTypes.BackBtnGuideCallback);
            }
        }

        /// <summary>
        /// Returns 0 when no panel is open.
        /// </summary>
        public static int GetHeroId()
        {
            if (CtrlBase<WeaponModel, HeroWeaponPanelCtrl>.ctrl != null)
            {
                return ctrl.HeroId;
            }

            return 0;
        }

        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
        #endregion
    }
}
