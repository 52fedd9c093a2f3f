/*
 * Drives the host hero's weapon panel, which has a horizontally scrolled strip of up to eleven
 * weapon items, a forging-level summary and a reward progress section. Show passes the server
 * array to UpdateData, which unpacks it into fields, and then RefreshView paints the items, the
 * level info and the reward state. On every LateUpdate the list action script calls Action. Action
 * detects when the scroll has come to rest, turns its offset into the selected index, and scales
 * and lowers items by their distance from the centre. Button clicks become Messenger broadcasts,
 * and SetWeaponEquiped lets outside code re-run the description and equip-button update for the
 * weapon in use.
 */
using UnityEngine;
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    class HostWeaponPanelCtrl : CtrlBase<WeaponModel, HostWeaponPanelCtrl>, ICtrlBase
    {
        private UILabel nameLbl;

        private UIPanel weaponListPanel;
        private UIGrid weaponListGrid;
        private UICenterOnChild centerOnChild;
        /// <summary>
        /// Fixed count of item slots, all created once in InitLinks; RefreshView hides slots beyond
        /// the data's length rather than creating or destroying items.
        /// </summary>
        private int weaponNum = 11;
        /// <summary>
        /// Horizontal spacing between items; InitLinks places items this far apart and Action
        /// divides the scroll offset by it to get the selected index, so both uses must stay in
        /// step.
        /// </summary>
        private readonly int weaponItemStepW = 110;

        
        private UIButton backBtn;

        private UISprite smallWeaponIcons;

        private UILabel weaponNameLbl;
        private UILabel descLbl;

        private UISprite infos;
        private UILabel info1ValueLbl;
        private UILabel info2ValueLbl;
        private UILabel info3ValueLbl;
        private UILabel info4ValueLbl;
        private UILabel info5ValueLbl;
        private UILabel info6ValueLbl;
        private UILabel info7ValueLbl;

        private UIButton forgingBtn;

        private UISprite infosEnd;
        private UILabel info8ValueLbl;
        private UILabel info9ValueLbl;
        private UILabel info10ValueLbl;

        private UISprite hostWeaponIcon;
        private UISlider hostWeaponProBar;
        private UILabel hostWeaponProBarValueLbl;
        private UILabel hostWeaponDescLbl;

        private UIButton acceptBtn;

        private UIButton equipBtn;
        private UILabel equipBtnLabel;

        private bool reloadFlag;
        /// <summary>
        /// Slot whose weapon is shown in the description; Action sets it when the scroll settles,
        /// and the equip button and CenterOn read it.
        /// </summary>
        private int curWeaponIndex;

        private bool canCheckWeaponScroll;
        
        /// <summary>
        /// Panel x from the previous sample; -1 means no sample yet, so the next frame only records
        /// a value before a settle comparison can happen.
        /// </summary>
        private float lastScrollPanelX = -1;

        private JArray weaponsListDta;
        private int heroId;
        public int weaponLevel;
        private int maxWeaponLevel;
        private int fightingPercent;
        private int power;

        private int addFightingPercent;
        private int addPower;

        private JArray forgingNeedData;

        /// <summary>
        /// Slot of the weapon flagged as in use, kept in step with the in-use marker on the grid
        /// items.
        /// </summary>
        private int weaponUsingIndex;

        private JArray rewardData;

        /// <summary>
        /// Resting y for every item, read from the panel clip region one frame after a refresh;
        /// Action lowers items relative to it.
        /// </summary>
        private float centerY;

        protected override void InitLinks()
        {
            nameLbl = GetChildUILabel("name");

            weaponListPanel = GetChildUIPanel("weaponsList");
            weaponListGrid = GetChildComponent<UIGrid>("weaponsGrid");

            centerOnChild = weaponListGrid.GetComponent<UICenterOnChild>();

            backBtn = GetChildUIButton("backBtn");

            smallWeaponIcons = GetChildUISprite("smallWeaponIcons");

            weaponNameLbl = GetChildUILabel("weaponName");

            descLbl = GetChildUILabel("desc");

            infos = GetChildUISprite("infos");
            info1ValueLbl = GetChildUILabel("info1Value");
            info2ValueLbl = GetChildUILabel("info2Value");
            info3ValueLbl = GetChildUILabel("info3Value");
            info4ValueLbl = GetChildUILabel("info4Value");
            info5ValueLbl = GetChildUILabel("info5Value");
            info6ValueLbl = GetChildUILabel("info6Value");
            info7ValueLbl = GetChildUILabel("info7Value");

            forgingBtn = GetChildUIButton("forgingBtn");

            info8ValueLbl = GetChildUILabel("info8Value");
            info9ValueLbl = GetChildUILabel("info9Value");
            info10ValueLbl = GetChildUILabel("info10Value");
            infosEnd = GetChildUISprite("infosEnd");
            infosEnd.gameObject.SetActive(false);

            hostWeaponIcon = GetChildUISprite("hostWeaponIcon");
            hostWeaponProBar = GetChildUISlider("hostWeaponProBar");
            hostWeaponProBarValueLbl = GetChildUILabel("hostWeaponProBarValue");
            hostWeaponDescLbl = GetChildUILabel("hostWeaponDesc");

            acceptBtn = GetChildUIButton("acceptBtn");

            equipBtn = GetChildUIButton("equipBtn");
            equipBtnLabel = GetChildUILabel("equipBtnLabel");

            // -1 means no weapon is in use yet; setWeaponDese treats it as slot 0 and InitCenterOn
            // then does nothing.
            weaponUsingIndex = -1;

            GameObject child;
            float x = -220;
            float y = -1.5f;

            // Builds every slot up front, weaponItemStepW apart from x = -220 (so -220, -110, 0
            // ... 880), at 0.6 scale, the same minimum scale that Action applies to far items.
            for (int i = 0; i < weaponNum; i++)
            {
                child = Statics.GetPrefabClone("Views/WeaponView/WeaponItemView");
                child.transform.parent = weaponListGrid.transform;
                child.transform.localPosition = new Vector3(x, y, 0);
                child.transform.localScale = new Vector3(0.6f, 0.6f, 1);

                x += weaponItemStepW;
            }

            weaponListPanel.GetComponent<UIScrollView>().ResetPosition();

            CheckWeaponScroll(false);
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += BtnClick;
            UIEventListener.Get(forgingBtn.gameObject).onClick += BtnClick;

            UIEventListener.Get(acceptBtn.gameObject).onClick += BtnClick;

            UIEventListener.Get(equipBtn.gameObject).onClick += BtnClick;
        }

        public void BtnClick(GameObject e)
        {
            // Returns early for a disabled button, so, for example, the equip button does nothing
            // for the weapon already in use.
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "forgingBtn":
                    // The payload order (heroId, needed materials, target level) matches what
                    // HostWeaponUpgradeConfirmCtrl.UpdateData reads as data[0], data[1] and
                    // data[2].
                    Messenger.Broadcast<JArray>(NotifyTypes.ShowHostWeaponUpgradeConfirm, new JArray(heroId, forgingNeedData, weaponLevel+1));
                    break;
                case "acceptBtn":
                    // Flag 11 is checked before flag 10, so when both are set only ReceiveGhost is
                    // sent; either way the payload is the reward id at index 0.
                    if ((bool)rewardData[11])
                    {
                        Messenger.Broadcast<int>(NotifyTypes.ReceiveGhost, (int)rewardData[0]);
                    }

                    else if ((bool)rewardData[10])
                    {
                        Messenger.Broadcast<int>(NotifyTypes.ReceiveWeapon, (int)rewardData[0]);
                    }

                    break;
                case "equipBtn":
                    // Equips the weapon the scroll last settled on, which is not necessarily the
                    // one in use.
                    switchWeapon(curWeaponIndex);

                    break;
            }
        }

        public int HeroId
        {
            get 
            {
                return heroId;
            }
        }

        public void UpdateData(JArray data)
        {
            // Expected layout: data[0][0] is the weapon list, data[1] the host info array, and
            // data[2][0] the reward array; any other shape throws on the casts.
            weaponsListDta = (JArray)data[0][0];

            JArray hostInfo = (JArray)data[1];
            // hostInfo slots 0 to 7 hold the hero id, the current and max weapon level, the
            // current fighting percent and power, the increases shown for the next level, and the
            // forging material list.
            heroId = (int)hostInfo[0];
            weaponLevel = (int)hostInfo[1];
            maxWeaponLevel = (int)hostInfo[2];
            fightingPercent = (int)hostInfo[3];
            power = (int)hostInfo[4];

            addFightingPercent = (int)hostInfo[5];
            addPower = (int)hostInfo[6];

            forgingNeedData = (JArray)hostInfo[7];

            rewardData = (JArray)data[2][0];
        }

        public void RefreshView()
        {
            CheckWeaponScroll(false);

            // The y reset runs on the next frame; see resetWeaponListItem.
            StartCoroutine(resetWeaponListItem());

            JArray weaponData;
            Transform child;
            bool isGet;
            bool isUsing;

            // For each slot with data, entry [1] is the icon id, [4] says whether the weapon is
            // owned and [5] whether it is in use; child 1 of the item shows for unowned weapons
            // and child 2 marks the one in use.
            for (int i = 0; i < weaponNum; i++)
            {
                child = weaponListGrid.GetChild(i);

                if (child == null)
                    continue;

                if (weaponsListDta.Count > i)
                {
                    child.gameObject.SetActive(true);

                    weaponData = (JArray)weaponsListDta[i];
                    isGet = (bool)weaponData[4];
                    isUsing = (bool)weaponData[5];

                    // The small icon row may have fewer children than there are weapons; this
                    // check skips missing icons instead of throwing.
                    if(smallWeaponIcons.transform.childCount>i)
                    {
                        Transform smallIcon = smallWeaponIcons.transform.GetChild(i);

                        smallIcon.gameObject.GetComponent<UISprite>().spriteName = isGet ? "wuqitubiao" : "wuqitubiaocao";
                    }
                    
                    Statics.SetIconIdToUISprite(child.GetChild(0).GetComponent<UISprite>(),weaponData[1].ToString());

                    child.GetChild(1).gameObject.SetActive(!isGet);
                    child.GetChild(2).gameObject.SetActive(isUsing);

                    // If several entries are flagged, the last one wins; if none are, the value
                    // from the previous refresh stays.
                    if (isUsing)
                    {
                        weaponUsingIndex = i;
                    }
                }

                else
                {
                    child.gameObject.SetActive(false);
                }
            }

            setWeaponDese(weaponUsingIndex);

            // Below the cap, both the current and the next-level values are shown; at the cap only
            // the current ones are shown, in infosEnd. For example, level 3 of 10 shows 3/10 now
            // and 4/10 next.
            if (weaponLevel < maxWeaponLevel)
            {
                infos.gameObject.SetActive(true);
                infosEnd.gameObject.SetActive(false);

                info1ValueLbl.text = string.Format("{0}/{1}", weaponLevel, maxWeaponLevel);
                info2ValueLbl.text = string.Format("{0}%", fightingPercent);
                info3ValueLbl.text = string.Format("{0}", power);
                // NGUI colour markup highlights the next-level values.
                info4ValueLbl.text = string.Format("[00FF00]{0}[-]/{1}", (weaponLevel + 1), maxWeaponLevel);
                info5ValueLbl.text = string.Format("[00FF00]+{0}%[-]", addFightingPercent);
                info6ValueLbl.text = string.Format("[00FF00]+{0}[-]", addPower);
                info7ValueLbl.text = string.Format(Localization.Get("dzyq2"), weaponLevel + 1);
            }

            else
            {
                infos.gameObject.SetActive(false);
                infosEnd.gameObject.SetActive(true);

                info8ValueLbl.text = string.Format("{0}/{1}", weaponLevel, maxWeaponLevel);
                info9ValueLbl.text = string.Format("{0}%", fightingPercent);
                info10ValueLbl.text = string.Format("{0}", power);
            }

            Statics.SetIconIdToUISprite(hostWeaponIcon, rewardData[2].ToString());

            // Either reward flag means something can be claimed, so the icon's child 0 is hidden
            // and the accept button appears; its handler checks the same two flags.
            if ((bool)rewardData[10] || (bool)rewardData[11])
            {
                hostWeaponIcon.transform.GetChild(0).gameObject.SetActive(false);
                acceptBtn.gameObject.SetActive(true);
            }

            else
            {
                hostWeaponIcon.transform.GetChild(0).gameObject.SetActive(true);
                acceptBtn.gameObject.SetActive(false);
            }

            // The cast to float keeps the fraction: 3 of 10 gives 0.3, where integer division
            // would give 0.
            hostWeaponProBar.value = (int)rewardData[6] / (float)(int)rewardData[7];
            hostWeaponProBarValueLbl.text = string.Format("{0}/{1}", rewardData[6].ToString(), rewardData[7].ToString());
            hostWeaponDescLbl.text = rewardData[3].ToString();
        }

        /// <summary>
        /// Yielding once defers the work to the next frame; the method then aligns every item,
        /// hidden ones included, to the clip region's y and stores that y as the baseline Action
        /// uses.
        /// </summary>
        IEnumerator resetWeaponListItem()
        {
            yield return null;

            centerY = weaponListPanel.baseClipRegion.y;

            foreach (Transform weaponChild in weaponListGrid.transform)
            {
                weaponChild.localPosition = new Vector3(weaponChild.localPosition.x, centerY, weaponChild.localPosition.z);
            }
        }

        public void CenterOn(int index, bool reload=true)
        {
            // Ignores out-of-range indices and the slot already selected, so a call with -1 or
            // with the current index does nothing.
            if (index >= 0 && weaponListGrid.transform.childCount > index && curWeaponIndex != index)
            {
                centerOnChild.CenterOn(weaponListGrid.GetChild(index));

                // CheckWeaponScroll sets reloadFlag too, so the assignment below must come after
                // it for the reload argument to take effect.
                CheckWeaponScroll(true);

                reloadFlag = reload;
            }
        }

        public void InitCenterOn()
        {
            // Opens the strip on the weapon in use, without reload.
            CenterOn(weaponUsingIndex, false);
        }

        public void CheckWeaponScroll(bool flag)
        {
            canCheckWeaponScroll = flag;

            reloadFlag = flag;
        }

        private void setWeaponDese(int index)
        {
            // A negative index, such as -1 when nothing is in use, becomes 0; an index past the
            // list leaves the labels unchanged.
            index = index < 0 ? 0 : index;

            if (index >= 0 && index < weaponsListDta.Count)
            {
                JArray weaponData = (JArray)weaponsListDta[index];
                weaponNameLbl.text = weaponData[2].ToString();
                descLbl.text = weaponData[3].ToString();

                // The equip button is disabled only for the in-use weapon, and BtnClick then
                // ignores its clicks.
                if (index == weaponUsingIndex)
                {
                    equipBtn.isEnabled = false;
                    equipBtnLabel.text = Localization.Get("zbz");
                }

                else
                {
                    equipBtn.isEnabled = true;
                    equipBtnLabel.text = Localization.Get("cd");
                }
            }
        }

        private void switchWeapon(int index)
        {
            if (index >= 0 && index < weaponsListDta.Count)
            {
                JArray weaponData = (JArray)weaponsListDta[index];

                // Only owned weapons (entry [4]) can be equipped; any other weapon shows an alert
                // instead.
                if ((bool)weaponData[4])
                {
                    // The in-use marker and weaponUsingIndex change right after the broadcast, but
                    // the description and equip button refresh only when WeaponEquiped is called.
                    Messenger.Broadcast<int>(NotifyTypes.SwitchHostWeapon,(int)weaponData[0]);

                    if (weaponUsingIndex >= 0)
                        weaponListGrid.GetChild(weaponUsingIndex).GetChild(2).gameObject.SetActive(false);
                    weaponListGrid.GetChild(index).GetChild(2).gameObject.SetActive(true);

                    weaponUsingIndex = index;
                }

                else
                {
                    AlertCtrl.Show(string.Empty, Localization.Get("mykf"), null, string.Empty, string.Empty);
                }
            }
        }

        public void WeaponEquiped()
        {
            setWeaponDese(weaponUsingIndex);
        }

        /// <summary>
        /// Called every LateUpdate. The scroll counts as settled when the panel x is the same on
        /// two samples in a row; the index is then |x| / 110 truncated, so x = -330 selects 3 and x
        /// = -385 (3.5) also selects 3.
        /// </summary>
        public void Action()
        {
            float scrollPanelX = weaponListPanel.transform.localPosition.x;

            if (lastScrollPanelX == scrollPanelX)
            {
                canCheckWeaponScroll = false;

                lastScrollPanelX = float.Parse(lastScrollPanelX.ToString("0.00"));

                int index = (int)Mathf.Abs(lastScrollPanelX / weaponItemStepW);

                if (index != curWeaponIndex)
                {
                    curWeaponIndex = index;

                    setWeaponDese(curWeaponIndex);
                }

                // Resetting to -1 makes the next frame take a fresh sample, so while the strip is
                // at rest the settle check repeats every other frame.
                lastScrollPanelX = -1;
            }

            else
            {
                lastScrollPanelX = scrollPanelX;
            }

            // Scale falls linearly from 1 at the centre to 0.6 at 220 units away, and items sink
            // 52 units per unit of shrink: an offset of 110 gives scale 0.8 and y = centerY -
            // 10.4, while 220 or more gives 0.6 and centerY - 20.8.
            float unitMax = weaponItemStepW * 2;

            float unit;
            float value;

            foreach (Transform child in weaponListGrid.transform)
            {
                // The item's horizontal offset once the panel's scroll position is added.
                unit = Mathf.Abs(scrollPanelX + child.localPosition.x);

                value = 1-0.4f*unit/unitMax;

                if (value < 0.6f)
                {
                    value = 0.6f;
                }

                Vector3 localPos = child.transform.localPosition;

                child.transform.localScale = new Vector3(value, value, 1);
                child.transform.localPosition = new Vector3(localPos.x,centerY- 52*(1-value), localPos.z);
            }
        }

        /// <summary>
        /// Creates the view on first use and slides it in, hiding other windows and centring only
        /// after the slide ends; when the panel is already open, it refreshes and re-centres in
        /// place.
        /// </summary>
        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                Action<GameObject> InitCallBack = (window) =>
                {
                    ctrl.UpdateData(data);

                    ctrl.RefreshView();

                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();

                        ctrl.InitCenterOn();
                    });
                };

                InstantiateView("Views/WeaponView/HostWeaponPanelView", InitCallBack);
            }

            else
            {
                ctrl.UpdateData(data);

                ctrl.RefreshView();

                ctrl.InitCenterOn();
            }
        }

        /// <summary>
        /// Restores other windows and broadcasts RefreshSelectedMember before sliding down; Close
        /// runs when the slide ends.
        /// </summary>
        public static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                Messenger.Broadcast(NotifyTypes.RefreshSelectedMember);

                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// These static handlers forward to the open instance and do nothing when none exists.
        /// </summary>
        public static void ActionHandler()
        {
            if (ctrl != null)
            {
                ctrl.Action();
            }
        }

        public static void CheckWeaponScrollHandler(bool flag)
        {
            if (ctrl != null)
            {
                ctrl.CheckWeaponScroll(flag);
            }
        }

        /// <summary>
        /// Returns 0 when the panel is not open.
        /// </summary>
        public static int GetHeroId()
        {
            if(ctrl != null)
            {
                return ctrl.HeroId;
            }

            return 0;
        }

        public static void SetWeaponEquiped()
        {
            if (ctrl != null)
            {
                ctrl.WeaponEquiped();
            }
        }
    }
}
