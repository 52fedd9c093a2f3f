/*
 * Fills a hero detail panel from a HeroModule: header labels, experience bar, portrait, awake
 * banner, a background chosen by quality, and a table of rows for normal skills, cooperation
 * skills and the description, plus an extra stats row for one window type. Awake caches the child
 * components and loads the four row prefabs that RefreshView later clones into the table.
 * RefreshView clears the table, adds the rows, and sets the action button's sprite, visibility and
 * enabled state by WindowType. It then waits one frame before laying out the table and resetting
 * the scroll view. RefreshRoleAwakeView updates only the level, power, weapon and experience
 * values.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Game;

using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class MemberDetail : UIMerthodExtension
    {
        #region Fields

        private UILabel nameLabel;
        private UILabel huoBanDengJiLabel;
        private UILabel huoBanZhanLiLabel;
        private UILabel wuQiDengJiLabel;

        private UIButton button;

        private UISlider expSlider;

        private UI2DSprite roleSprite;
        [HideInInspector]
        public UITable table;

        private UISprite roleBGSprite;

        private AwakeLevelBannerCtrl awakeLevelBanner;

        private UIPanel panel;
        [HideInInspector]
        public UIScrollView scrolView;

        /// <summary>
        /// Set by RefreshView and read by MemberDetailCtrl when its button is pressed.
        /// </summary>
        public HeroModule heroData;

        private GameObject heZuoPrefab;
        private GameObject jiNengPrefab;
        private GameObject miaoShuPrefab;
        private GameObject zhuHunPrefab;
        private UIButton recruitButton;

        private GameObject tpSprite;
        private UILabel tpLabel;

        #endregion Fields

        #region Methods

        private void Awake()
        {
            nameLabel = this.GetChildComponent<UILabel>("NameLabel");
            huoBanDengJiLabel = this.GetChildComponent<UILabel>("HuoBanDengJiLabel");
            huoBanZhanLiLabel = this.GetChildComponent<UILabel>("HuoBanZhanLiLabel");
            wuQiDengJiLabel = this.GetChildComponent<UILabel>("WuQiDengJiLabel");
            button = this.GetChildComponent<UIButton>("OrangeButton");
            expSlider = this.GetChildComponent<UISlider>("ExpSlider");
            roleSprite = this.GetChildComponent<UI2DSprite>("RoleSprite");
            table = this.GetChildComponent<UITable>("Table");
            roleBGSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "RoleBGSprite");
            awakeLevelBanner = NGUIUtility.GetChildComponent<AwakeLevelBannerCtrl>(gameObject, "AwakeLevelBanner");
            panel = this.GetChildComponent<UIPanel>("Panel");

            // TPSprite is optional; tpLabel is looked up, and later written, only when it exists.
            tpSprite = NGUIUtility.GetChild(gameObject, "TPSprite", false);
            if (tpSprite != null)
            {
                tpLabel = NGUIUtility.GetChildComponent<UILabel>(tpSprite.gameObject, "TPLabel");
            }
            scrolView = panel.GetComponent<UIScrollView>();

            // The four prefabs are loaded once here and cloned for each row in RefreshView.
            jiNengPrefab =Global.It.LoadPrefabs("Views/MemberDetailView/Component1") as GameObject;
            heZuoPrefab = Global.It.LoadPrefabs("Views/MemberDetailView/Component2") as GameObject;
            miaoShuPrefab = Global.It.LoadPrefabs("Views/MemberDetailView/Component3") as GameObject;
            zhuHunPrefab = Global.It.LoadPrefabs("Views/MemberDetailView/Component4") as GameObject;
        }

        public void RefreshRoleAwakeView(HeroModule heroData)
        {
            huoBanDengJiLabel.text = heroData.iLevel.ToString();
            huoBanZhanLiLabel.text = heroData.iPower.ToString();
            wuQiDengJiLabel.text = heroData.iWeaponLevel + "/" + heroData.iMaxWeaponLevel;
            // The bar shows the ratio computed as floats; for example, 30 of 120 gives 0.25.
            expSlider.value = (float)heroData.iExp / (float)heroData.iNeedExp;
        }

        private void Update()
        {

        }

        public void RefreshView(HeroModule heroData)
        {
            // Uses WindowType.Detail, which keeps the button visible with its default sprite.
            RefreshView(heroData, WindowType.Detail);
        }
        private void ClearTable(UITable table)
        {
            // Destroys every row from the previous refresh. The removals from the list happen in a
            // second pass so the list is not changed while it is being enumerated.
            var list = table.GetChildList();
            List<Transform> deslist = new List<Transform>();
            foreach (var d in list)
            {
                NGUITools.Destroy(d.gameObject);
                deslist.Add(d);
            }
            foreach (var d in deslist)
            {
                list.Remove(d);
            }

        }
        public void RefreshView(HeroModule hero, WindowType type)
        {
            heroData = hero;

            nameLabel.text = heroData.sName;
            huoBanDengJiLabel.text = heroData.iLevel.ToString();
            huoBanZhanLiLabel.text = heroData.iPower.ToString();
            wuQiDengJiLabel.text = heroData.iWeaponLevel + "/" + heroData.iMaxWeaponLevel;
            expSlider.value = (float)heroData.iExp / (float)heroData.iNeedExp;
            Statics.Set2DSpriteToUI2DSprite(roleSprite, heroData.sIconId, new Vector3(2, 2, 1),6, 0, 32);
            
            awakeLevelBanner.RefreshView(heroData.iAwakeLevel, heroData.iMaxAwakeLevel);

            // The background sprite name is looked up by the hero's quality in the QualityMapping
            // singleton.
            roleBGSprite.spriteName = Singleton<QualityMapping>.It.Get(heroData.iQuality.ToString()).sprite;

            if(tpSprite != null)
            {
                // The marker shows only when both breakthroughLevel and perfectMix are non-zero,
                // and its label is written only in that case.
                tpSprite.SetActive(!(heroData.breakthroughLevel == 0 || heroData.perfectMix == 0));
                if (heroData.breakthroughLevel != 0 && heroData.perfectMix != 0)
                {
                    tpLabel.text = heroData.breakthroughPer;
                }
            }
            // After clearing, rows are added in a fixed order: one per Normal skill at depth 20,
            // one per Cooperation skill at depth 21, then the description at depth 22.
            ClearTable(table);
            var normalSkills = heroData.skillList.Where(n => n.type == HeroModule.SkillType.Normal);
            foreach (var skill in normalSkills)
            {
                GameObject component1 = NGUITools.AddChild(this.table.gameObject, jiNengPrefab);
                component1.GetComponent<UIPanel>().depth = 20;
                UILabel descLabel1 = NGUIUtility.GetChildUILabel(component1, "JiNengDescLabel");
                UILabel titleLabel1 = NGUIUtility.GetChildUILabel(component1, "JiNengTitleLabel");
                descLabel1.text = skill.sDesc;
                titleLabel1.text = skill.sName;
            }
            var coopSkills = heroData.skillList.Where(n => n.type == HeroModule.SkillType.Cooperation);
            foreach (var skill in coopSkills)
            {
                GameObject component2 = NGUITools.AddChild(this.table.gameObject, heZuoPrefab);
                component2.GetComponent<UIPanel>().depth = 21;
                UILabel descLabel2 = NGUIUtility.GetChildUILabel(component2, "HeZuoJiDescLabel");
                UILabel tiaojian2 = NGUIUtility.GetChildUILabel(component2, "TiaoJianDescLabel");
                UILabel titleLabel2 = NGUIUtility.GetChildUILabel(component2, "HeZuoJiTitleLabel");
                titleLabel2.text = skill.sName;
                descLabel2.text = skill.sDesc;
                tiaojian2.text = skill.sCooperationDesc;
            }

            GameObject component3 = NGUITools.AddChild(this.table.gameObject, miaoShuPrefab);
            component3.GetComponent<UIPanel>().depth = 22;
            UILabel descLabel3 = NGUIUtility.GetChildUILabel(component3, "RoleDescLabel");
            descLabel3.text = heroData.sDesc;

            // Each refresh resets the button to visible, enabled and the default sprite, so a
            // state set for one window type does not carry over to the next.
            button.gameObject.SetActive(true);
            button.isEnabled = true;
            UISprite Sprite = NGUIUtility.GetChildComponent<UISprite>(button.gameObject, "Sprite");
            Sprite.spriteName = "juexing";

            switch (type)
            {
                case WindowType.Temple:
                    // Only when a temple controller exists is the sprite switched and the recruit
                    // flag checked for the selected hero's temple type; a false flag disables the
                    // button.
                    if (TempleCtrl.ctrl != null)
                    {
                        TempleModel model = TempleCtrl.ctrl.model;
                        TempleHeroScript hero1 = model.selectedHero;
                        Sprite.spriteName = "zhaomu";
                        switch (hero1.heroData.type)
                        {
                            case TempleModel.TempleType.ChuanShuo:
                                if (!model.bChuanShuoRecruitFlag)
                                {
                                    button.isEnabled = false;
                                }
                                break;
                            case TempleModel.TempleType.EMeng:
                                if (!model.bEMengRecruitFlag)
                                {
                                    button.isEnabled = false;
                                }
                                break;
                            case TempleModel.TempleType.KongJu:
                                if (!model.bKongJuRecruitFlag)
                                {
                                    button.isEnabled = false;
                                }
                                break;
                        }
                    }
                    break;
                case WindowType.TeamEdit:
                    Sprite.spriteName = "xiazhen";
                    break;
                case WindowType.Detail:
                    break;
                // These window types hide the action button entirely.
                case WindowType.SignIn:
                case WindowType.FriendMemberDetail:
                case WindowType.Recruit:
                    button.gameObject.SetActive(false);
                    break;
                case WindowType.TuJian:
                    button.gameObject.SetActive(false);
                    // TuJian also adds a stats row after the description. When NoZhuHun is set,
                    // that row shows only its description label; otherwise it shows the icon
                    // background and four values.
                    GameObject component = NGUITools.AddChild(this.table.gameObject, zhuHunPrefab);
                    component.GetComponent<UIPanel>().depth = 22;
                    UISprite bg = NGUIUtility.GetChildUISprite(component, "iconBg");
                    UILabel desc = NGUIUtility.GetChildUILabel(component, "DescLabel");
                    if (heroData.NoZhuHun)
                    {
                        bg.gameObject.SetActive(false);
                        desc.gameObject.SetActive(true);
                    }
                    else
                    {
                        bg.gameObject.SetActive(true);
                        desc.gameObject.SetActive(false);
                        UILabel XGLabel = NGUIUtility.GetChildUILabel(component, "XGLabel");
                        XGLabel.text = heroData.Attr.ToString();
                        UILabel FYLabel = NGUIUtility.GetChildUILabel(component, "FYLabel");
                        FYLabel.text = heroData.Defense.ToString();
                        UILabel SBLabel = NGUIUtility.GetChildUILabel(component, "SBLabel");
                        SBLabel.text = heroData.Dodge.ToString();
                        UILabel WZLabel = NGUIUtility.GetChildUILabel(component, "WZLabel");
                        WZLabel.text = heroData.King.ToString();
                    }

                    break;
                case WindowType.WeaponUpgrade:
                    Sprite.spriteName = "wuqishengji";
                    break;
            }
            // Resizes the sprite to fit its new image after the name change.
            Sprite.MakePixelPerfect();

            StartCoroutine(_refresh());
        }
        private IEnumerator _refresh()
        {
            // Waiting one frame lets the rows destroyed in ClearTable disappear, since Unity
            // destroys objects at the end of the frame, so Reposition lays out only the new rows;
            // the scroll view is then reset to its start position.
            yield return null;
            table.Reposition();
            scrolView.ResetPosition();
        }
        #endregion Methods
    }
}
