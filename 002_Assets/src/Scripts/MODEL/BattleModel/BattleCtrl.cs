/*
 * Runs the battle screen's UI: the static Show entry loads the view, fills the BattleModel from a
 * nested JSON array, spawns the battle scene and effect prefabs, and hands itself to the scene
 * controller. The rest are hooks that the scene controller and animations are expected to call
 * while rounds play out. UpdateSizeData changes a team's stats, RefreshSideUI redraws them, the
 * buffer methods add, count down and remove status icons per side, and ShowSkillNameLabel and
 * ShowSplashSprite show skill feedback. The fight starts through CheckFightWords, which may show
 * pre-battle speech bubbles before calling the scene's StartFight. ShowExit reveals the close
 * button, and CloseWinodw tears everything down and reports the result through the stored
 * callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;
using Game;
using System.Linq;
using System.Xml;
using Newtonsoft.Json.Linq;
namespace Game.Battle
{
    public class BattleCtrl : CtrlBase<BattleModel, BattleCtrl>, ICtrlBase
    {
        /// <summary>
        /// Holds the widgets of one side's panel; one instance exists per side, both filled by
        /// InitiContainerLinks from identically named children under AttackerUI and DefencerUI.
        /// </summary>
        private class UIContainer
        {
            public UILabel skillNameLabel;
            public UILabel zhanLiLabel;
            public UILabel nameLabel;
            public UILabel firstAttackLabel;
            public UILabel defenseLabel;
            public UILabel dodgeLabel;
            public UILabel kingLabel;
            /// <summary>
            /// zhanLiSilder jumps straight to the new power ratio, while zhanLiSilder2 is animated
            /// toward it by iTween through the On*SliderUpdate callbacks.
            /// </summary>
            public UISlider zhanLiSilder;
            public UISlider zhanLiSilder2;
            public GameObject skillNameSprite;
            public UISprite jingJiSprite;
            public UILabel jingJiLabel;
            public GameObject bufferContainer;
            public UILabel fightWords;
        }

        private BattleSceneCtrl battleSceneCtrl;
        public BattleEffectCtrl battleEffectCtrl;       
        private UIContainer attackerContainer = new UIContainer();
        private UIContainer defencerContainer = new UIContainer();
        private UIWidgetContainer attackerUI;
        private UIButton pauseButton;
        private UIWidgetContainer defencerUI;
        private UILabel attackerSkillNameLabel;
        private UILabel defencerSkillNameLabel;
        private StartAnimation startAniGameObject;
        private UIButton button;
        private UIPanel panel;
        private UISprite splashBackground;
        private UISprite borderSprite;
        private BattleSplash splashTexture;
        private string previousBackgroundAudio;
        /// <summary>
        /// Buffer icon objects keyed by sBufferIconId, so one icon exists per icon id per side;
        /// iteration order of Values sets the on-screen slot order when icons are repositioned.
        /// </summary>
        private Dictionary<string, GameObject> attackerBufferUIList = new Dictionary<string, GameObject>();
        private Dictionary<string, GameObject> defencerBufferUIList = new Dictionary<string, GameObject>();
        private JArray da;
        private GameObject tipSrpite;
        private GameObject border;
        //--------------------BaseController虚方法-------------------------
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Resolves child widgets by name, so renaming children in the prefab breaks these lookups;
        /// the tip popup and splash start hidden.
        /// </summary>
        protected override void InitLinks()
        {
            attackerUI = GetChildComponent<UIWidgetContainer>("AttackerUI");
            defencerUI = GetChildComponent<UIWidgetContainer>("DefencerUI");
            button = GetChildComponent<UIButton>("Button");
            InitiContainerLinks(attackerUI.gameObject, attackerContainer);
            InitiContainerLinks(defencerUI.gameObject, defencerContainer);
            startAniGameObject = GetChildComponent<StartAnimation>("StartAnimation");
            panel = GetComponent<UIPanel>();
            splashTexture = GetChildComponent<BattleSplash>("SplashTexture");
            borderSprite = GetChildComponent<UISprite>("BorderSprite");
            pauseButton = GetChildComponent<UIButton>("Pause");
            tipSrpite = GetChild("TipSprite");
            border= GetChild("BorderSprite");
            tipSrpite.gameObject.SetActive(false);
            splashTexture.Hide();
        }

        /// <summary>
        /// Each stat label is the first UILabel found inside its named container widget rather than
        /// a direct child lookup.
        /// </summary>
        private void InitiContainerLinks(GameObject conObj,UIContainer con)
        {
            con.skillNameLabel= NGUIUtility.GetChildUILabel(conObj.gameObject, "SkillNameLabel");
            con.zhanLiLabel = NGUIUtility.GetChildUILabel(conObj.gameObject, "ZhanLiLabel");
            con.nameLabel = NGUIUtility.GetChildUILabel(conObj.gameObject, "NameLabel");
            con.firstAttackLabel = NGUIUtility.GetChildComponent<UIWidget>(conObj.gameObject, "FirstAttackContainer").GetComponentInChildren<UILabel>();
            con.defenseLabel = NGUIUtility.GetChildComponent<UIWidget>(conObj.gameObject, "DefenseContainer").GetComponentInChildren<UILabel>();
            con.dodgeLabel = NGUIUtility.GetChildComponent<UIWidget>(conObj.gameObject, "DodgeContainer").GetComponentInChildren<UILabel>();
            con.kingLabel = NGUIUtility.GetChildComponent<UIWidget>(conObj.gameObject, "KingContainer").GetComponentInChildren<UILabel>();
            con.zhanLiSilder = NGUIUtility.GetChildComponent<UISlider>(conObj.gameObject, "ZhanLiSlider");
            con.zhanLiSilder2 = NGUIUtility.GetChildComponent<UISlider>(conObj.gameObject, "ZhanLiSlider2");
            con.skillNameSprite = NGUIUtility.GetChild(conObj.gameObject, "SkillNameSprite");
            // The skill name badge stays hidden until ShowSkillNameLabel turns it on.
            con.skillNameSprite.gameObject.SetActive(false);
            con.jingJiSprite = NGUIUtility.GetChildUISprite(conObj.gameObject, "JingJiSprite");
            con.jingJiLabel = NGUIUtility.GetChildUILabel(con.jingJiSprite.gameObject, "JingJiLabel");
            con.bufferContainer = NGUIUtility.GetChild(conObj.gameObject, "BufferContainer");
            con.fightWords = NGUIUtility.GetChildComponent<UILabel>(conObj.gameObject, "FightWords/Label");
            // The fight words label's parent is the bubble that ShowFightWords scales in and Fight
            // scales out, so it starts inactive.
            con.fightWords.transform.parent.gameObject.SetActive(false);
        }
        /// <summary>
        /// Both property containers share one toggle handler, and the border collider catches the
        /// click that closes the tip.
        /// </summary>
        protected override void InitEventListeners()
        {
            EventDelegate.Add(button.onClick, OnButtonClick);
            EventDelegate.Add(pauseButton.onClick, OnPause);
            UIEventListener.Get(NGUIUtility.GetChild(attackerUI.gameObject, "APropsContainer")).onClick += OnPropertyClick;
            UIEventListener.Get(NGUIUtility.GetChild(defencerUI.gameObject, "DPropsContainer")).onClick += OnPropertyClick;
            UIEventListener.Get(border).onClick += OnBorderClick;
            EventDelegate.Add(pauseButton.onClick, OnPause);
        }

        /// <summary>
        /// Closes the tip with a pop-out animation and only deactivates it when that animation
        /// finishes; disabling the border collider stops it swallowing clicks while no tip is
        /// shown.
        /// </summary>
        private void OnBorderClick(GameObject go)
        {
            if (tipSrpite.activeSelf)
            {
                NGUIUtility.PopAnimate(tipSrpite.gameObject, false, delegate () { tipSrpite.SetActive(false); });
                border.GetComponent<BoxCollider>().enabled = false;
            }            
        }
        /// <summary>
        /// Toggles the tip: opens it and enables the border collider so a click anywhere on the
        /// border can close it, or closes it if already open.
        /// </summary>
        private void OnPropertyClick(GameObject go)
        {
            if (!tipSrpite.activeSelf)
            {
                tipSrpite.SetActive(true);
                border.GetComponent<BoxCollider>().enabled = true;
                NGUIUtility.PopAnimate(tipSrpite.gameObject, true);
            }
            else
            {
                OnBorderClick(null);
            }
        }
        /// <summary>
        /// Decides the state from the button's own label text, pausing or resuming by setting
        /// Time.timeScale to 0 or 1, which also stops scaled-time tweens and Invoke delays.
        /// </summary>
        private void OnPause()
        {
            var label= pauseButton.transform.GetChild(0).GetComponent<UILabel>();
            if (label.text == "开始")
            {
                Time.timeScale = 1;
                label.text = "暂停";
            }
            else
            {
                Time.timeScale = 0;
                label.text = "开始";
            }
        }
        /// <summary>
        /// Restores the music that was playing before the battle, then closes all battle windows.
        /// </summary>
        private void OnButtonClick()
        {
            AudioManager.PlayBackgroundMusic(previousBackgroundAudio, true);
            CloseWinodw();
        }

        /// <summary>
        /// Applies one side's motion to the team totals; effects are truncated to int separately,
        /// so fPowerEffect -50.7 with fHurt -20 lowers iCurrentPower by 70.
        /// </summary>
        public void UpdateSizeData(BattleModel.SideMotion motion, BattleModel.RoleBattleType type)
        {
            var team = type == BattleModel.RoleBattleType.BattleAttacker ? (BattleModel.Team)model.battleAttackerTeam : model.battleDefencerTeam;
            team.iCurrentPower += (int)motion.fPowerEffect+(int)motion.fHurt;
            team.iDefense += (int)motion.fDefenseEffect;
            team.iDodge += (int)motion.fDodgeEffect;
            team.iFirstAttack += (int)motion.fFirstAttackEffect;
            team.iKing += (int)motion.fKingEffect;
        }

        /// <summary>
        /// Writes the team stats into the side's labels and updates both power sliders; it clamps
        /// power at zero and writes the clamp back into the team.
        /// </summary>
        public void RefreshSideUI(BattleModel.RoleBattleType type)
        {
            var con = type==BattleModel.RoleBattleType.BattleAttacker? attackerContainer : defencerContainer;
            var team = type == BattleModel.RoleBattleType.BattleAttacker ? (BattleModel.Team)model.battleAttackerTeam : model.battleDefencerTeam;
            var sliderCallback = type == BattleModel.RoleBattleType.BattleAttacker ? "OnAttackerSliderUpdate" : "OnDefencerSliderUpdate";

            con.defenseLabel.text = team.iDefense.ToString();
            con.firstAttackLabel.text = team.iFirstAttack.ToString();
            con.dodgeLabel.text = team.iDodge.ToString();
            con.kingLabel.text = team.iKing.ToString();
            if (team.iCurrentPower < 0)
                team.iCurrentPower = 0;
            con.zhanLiLabel.text = team.iCurrentPower.ToString();
            // Ratio of current to max power, clamped to 0..1; e.g. 300 of 1200 gives 0.25, and
            // 1500 of 1200 is capped at 1.
            float targetValue = Mathf.Min(team.iCurrentPower / (float)team.iMaxPower, 1f);
            targetValue = Math.Max(targetValue, 0f);
            // Skipping equal values avoids starting an iTween when nothing changed; the tween
            // animates from the main slider's old value before that slider is set.
            if (targetValue != con.zhanLiSilder.value)
            {
                var param = iTween.Hash("from", con.zhanLiSilder.value, "to", targetValue, "time", 1.0f, "onupdate", sliderCallback);
                iTween.ValueTo(gameObject, param);
                con.zhanLiSilder.value = targetValue;
            }
        }

        /// <summary>
        /// iTween onupdate target named in RefreshSideUI; renaming either handler breaks the
        /// animated slider silently since it is looked up by string.
        /// </summary>
        void OnDefencerSliderUpdate(float value)
        {
            defencerContainer.zhanLiSilder2.value = value;
        }
        void OnAttackerSliderUpdate(float value)
        {
            attackerContainer.zhanLiSilder2.value = value;
        }



        /// <summary>
        /// Sets the skill name and shows its badge on the chosen side; HideSkillNameLabel hides it
        /// again.
        /// </summary>
        public void ShowSkillNameLabel(BattleModel.RoleBattleType type,string name)
        {
            var con = type == BattleModel.RoleBattleType.BattleAttacker ? attackerContainer : defencerContainer;
            con.skillNameLabel.text = name;
            con.skillNameSprite.gameObject.SetActive(true);
        }

        public void HideSkillNameLabel(BattleModel.RoleBattleType type)
        {
            var con = type == BattleModel.RoleBattleType.BattleAttacker ? attackerContainer : defencerContainer;
            con.skillNameSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides other open windows, remembers the current music for OnButtonClick, spawns the
        /// scene and effect prefabs, fills both panels and starts the intro animation.
        /// </summary>
        public void RefreshView()
        {
            HideAllVisibleWindow();
            previousBackgroundAudio = AudioManager.GetCurrentBackgroundMusic();
            UnityEngine.Object battleScene = Global.It.LoadPrefabs("Views/BattleView/BattleScene");
            GameObject battleSceneGameObject = UnityEngine.Object.Instantiate(battleScene) as GameObject;

            UnityEngine.Object battleEffect = Global.It.LoadPrefabs("Views/BattleView/BattleEffect");
            GameObject battleEffectGameObject = UnityEngine.Object.Instantiate(battleEffect) as GameObject;
            battleEffectCtrl = battleEffectGameObject.GetComponent<BattleEffectCtrl>();
            battleSceneCtrl = battleSceneGameObject.GetComponent<BattleSceneCtrl>();

            //面板刷新
            RefreshSideUI(BattleModel.RoleBattleType.BattleAttacker);
            RefreshSideUI(BattleModel.RoleBattleType.BattleDefencer);
            RefreshJingJiSprite(BattleModel.RoleBattleType.BattleAttacker);
            RefreshJingJiSprite(BattleModel.RoleBattleType.BattleDefencer);

            attackerContainer.nameLabel.text = model.battleAttackerTeam.sName;
            defencerContainer.nameLabel.text = model.battleDefencerTeam.sName;
            // The exit button stays hidden until ShowExit reveals it at battle end.
            button.gameObject.SetActive(false);
            startAniGameObject.StartAniamtion(this);
            // Through Show, UpdateData sets sceneSize to 1 just before this runs, so that path
            // plays the BossFight track.
            if (model.sceneSize < 2)
                AudioManager.PlayBackgroundMusic("BossFight", true);
            else
                AudioManager.PlayBackgroundMusic("NormalFight", true);
        }

        /// <summary>
        /// Destroys the icon for this effect's buffer id if present and closes the gap by
        /// repositioning the rest.
        /// </summary>
        public void RemoveAttackerBuffer(BattleModel.SideMotion.Skill.Effect effect)
        {
            if (attackerBufferUIList.ContainsKey(effect.sBufferIconId))
            {
                UnityEngine.Object.Destroy(attackerBufferUIList[effect.sBufferIconId]);
                attackerBufferUIList.Remove(effect.sBufferIconId);
                RePositionAttackerBuffer();
            }
        }
        /// <summary>
        /// Creates the icon for a new buffer id or reuses the existing one, then shows the
        /// remaining rounds on it; zero rounds removes it instead.
        /// </summary>
        public void UpdateAttackerBuffer(BattleModel.SideMotion.Skill.Effect effect,int remainRoundTimes)
        {
            if (remainRoundTimes == 0)
            {
                RemoveAttackerBuffer(effect);
                return;
            }
            float size = 44;
            GameObject BufferUI = null;
            if (!attackerBufferUIList.ContainsKey(effect.sBufferIconId))
            {
                var bufferChild = Statics.GetUIView("Views/BattleView/Buffer") as GameObject;
                BufferUI = NGUITools.AddChild(attackerContainer.bufferContainer, bufferChild);
                BufferUI.GetComponent<UISprite>().spriteName = effect.sBufferIconId;
                attackerBufferUIList.Add(effect.sBufferIconId, BufferUI);
                // Zero-based slot of the new icon, taken after Add so the first icon gets slot 0.
                int count = attackerBufferUIList.Count - 1;
                var offset = count == 0 ? 0 : 5;
                // Icons fill columns of four going up from the corner, then a new column; e.g.
                // slot 5 with size 44 and offset 5 lands at (22 + 1*49, 22 + 1*49) = (71, 71), and
                // slot 0 at (22, 22).
                BufferUI.transform.localPosition = new Vector3(size, size, 0) / 2 + new Vector3(Mathf.Floor(count / 4) * (size + offset), count % 4 * (size + offset));
            }
            else
            {
                BufferUI = attackerBufferUIList[effect.sBufferIconId];
            }
            NGUIUtility.GetChildUILabel(BufferUI, "Label").text = remainRoundTimes.ToString();
        }
        /// <summary>
        /// Lays out every remaining attacker icon again with the same slot formula as
        /// UpdateAttackerBuffer, in dictionary order.
        /// </summary>
        public void RePositionAttackerBuffer()
        {
            if (attackerBufferUIList.Count == 0)
                return;
            float size = 44;
            int i = 0;
            foreach (var BufferUI in attackerBufferUIList.Values)
            {
                var offset = i == 0 ? 0 : 5;
                BufferUI.transform.localPosition = new Vector3(size, size, 0) / 2 + new Vector3(Mathf.Floor(i / 4) * (size + offset), i % 4 * (size + offset));
                i++;
            }
        }
        /// <summary>
        /// Defender icons use the same grid but grow downward, mirroring the attacker layout.
        /// </summary>
        public void RePositionDefencerBuffer()
        {
            if (defencerBufferUIList.Count == 0)
                return;
            float size = 44;
            int i = 0;
            foreach (var BufferUI in defencerBufferUIList.Values)
            {
                var offset = i == 0 ? 0 : 5;
                // Negative y mirrors the attacker grid; e.g. slot 1 sits at (22, -22 - 49) = (22,
                // -71).
                BufferUI.transform.localPosition = new Vector3(size, -size, 0) / 2 + new Vector3(Mathf.Floor(i / 4) * (size + offset), -(i % 4) * (size + offset), 0);
                i++;
            }
        }

        public void RemoveDefencerBuffer(BattleModel.SideMotion.Skill.Effect effect)
        {
            if (defencerBufferUIList.ContainsKey(effect.sBufferIconId))
            {
                UnityEngine.Object.Destroy(defencerBufferUIList[effect.sBufferIconId]);
                defencerBufferUIList.Remove(effect.sBufferIconId);
                RePositionDefencerBuffer();
            }
        }
        /// <summary>
        /// Defender counterpart of UpdateAttackerBuffer; zero remaining rounds removes the icon,
        /// otherwise it is created or reused and its count label updated.
        /// </summary>
        public void UpdateDefencerBuffer(BattleModel.SideMotion.Skill.Effect effect, int remainRoundTimes)
        {
            float size = 44;
            GameObject BufferUI = null;
            if (remainRoundTimes == 0)
            {
                RemoveDefencerBuffer(effect);
                return;
            }
            if (!defencerBufferUIList.ContainsKey(effect.sBufferIconId))
            {
                var bufferChild = Statics.GetUIView("Views/BattleView/Buffer") as GameObject;
                BufferUI = NGUITools.AddChild(defencerContainer.bufferContainer, bufferChild);
                BufferUI.GetComponent<UISprite>().spriteName = effect.sBufferIconId;
                defencerBufferUIList.Add(effect.sBufferIconId, BufferUI);
                int count = defencerBufferUIList.Count - 1;
                var offset = count == 0 ? 0 : 5;
                BufferUI.transform.localPosition = new Vector3(size, -size, 0) / 2 + new Vector3(Mathf.Floor(count / 4) * (size + offset), -(count % 4) * (size + offset), 0);
            }
            else
            {
                BufferUI = defencerBufferUIList[effect.sBufferIconId];
            }
            NGUIUtility.GetChildUILabel(BufferUI, "Label").text = remainRoundTimes.ToString();
        }

        /// <summary>
        /// Shows the league badge for a side, or hides it when the team has no league; the sprite
        /// name comes from the Mapping XML keyed by the league type number.
        /// </summary>
        public void RefreshJingJiSprite(BattleModel.RoleBattleType type)
        {
            var con = type == BattleModel.RoleBattleType.BattleAttacker ? attackerContainer : defencerContainer;
            var team = type == BattleModel.RoleBattleType.BattleAttacker ? (BattleModel.Team)model.battleAttackerTeam : model.battleDefencerTeam;
            // Re-activated first so a side hidden in an earlier call shows again when its team now
            // has a league.
            if (!con.jingJiSprite.gameObject.activeSelf)
                con.jingJiSprite.gameObject.SetActive(true);
            if (team.leagueType == LeagueType.None)
            {
                con.jingJiSprite.gameObject.SetActive(false);
                return;
            }
            con.jingJiSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon"
                , ((int)team.leagueType).ToString(), true).Attributes["spriteName"].Value;
            // Only Master teams get a rank label, built from the absolute rank with "r" before
            // each digit; e.g. rank -12 gives "r1r2".
            if (team.leagueType == LeagueType.Master)
            {
                int rank = Mathf.Abs(team.iLeagueRank);
                char[] arr = rank.ToString().ToCharArray();
                string rankStr = arr.Aggregate<char, string>(string.Empty, (current, charText) => current + "r" + charText);
                con.jingJiLabel.text = rankStr;
            }
        }

        /// <summary>
        /// Starts the fight at once when neither side has fight words; otherwise shows the bubbles
        /// and delays Fight by 1.5 s, or 2 s when both sides speak.
        /// </summary>
        public void CheckFightWords()
        {
            if (string.IsNullOrEmpty(model.battleAttackerTeam.sFightWords) && string.IsNullOrEmpty(model.battleDefencerTeam.sFightWords))
            {
                Fight();
                return;
            }
            ShowFightWords(attackerContainer.fightWords, model.battleAttackerTeam.sFightWords);
            ShowFightWords(defencerContainer.fightWords, model.battleDefencerTeam.sFightWords);
            float delay = 1.5f;
            if (!string.IsNullOrEmpty(model.battleAttackerTeam.sFightWords) && !string.IsNullOrEmpty(model.battleDefencerTeam.sFightWords))
                delay = 2f;
            Invoke("Fight", delay);
        }
        /// <summary>
        /// Empty words leave that side's bubble hidden; otherwise the bubble is activated and
        /// scaled in by its TweenScale.
        /// </summary>
        private void ShowFightWords(UILabel go, string words)
        {
            if (string.IsNullOrEmpty(words))
                return;
            var lableTran = go.transform.parent;
            lableTran.gameObject.SetActive(true);
            go.text = words;
            var tween = lableTran.GetComponent<TweenScale>();
            tween.PlayForward();
        }
        /// <summary>
        /// Reverses each visible bubble's scale tween, deactivating it once the reverse finishes,
        /// then tells the scene controller to begin the rounds.
        /// </summary>
        private void Fight()
        {
            if (!string.IsNullOrEmpty(model.battleDefencerTeam.sFightWords))
            {
                var twScale = defencerContainer.fightWords.transform.parent.GetComponent<TweenScale>();
                twScale.SetOnFinished(delegate () { defencerContainer.fightWords.transform.parent.gameObject.SetActive(false); });
                twScale.PlayReverse();
            }
                

            if (!string.IsNullOrEmpty(model.battleAttackerTeam.sFightWords))
            {
                var twScale = attackerContainer.fightWords.transform.parent.GetComponent<TweenScale>();
                twScale.SetOnFinished(delegate () { attackerContainer.fightWords.transform.parent.gameObject.SetActive(false); });
                twScale.PlayReverse();
            }
            battleSceneCtrl.StartFight();
        }

        /// <summary>
        /// Plays the sound mapped to this sprite name in the Connection XML when an entry exists,
        /// then returns the splash's coroutine so callers can wait for it.
        /// </summary>
        public Coroutine ShowSplashSprite(string spriteName)
        {
            XmlNode sound = Mapping.GetMapping(Mapping.XmlFile.Connection, "connections/connection", spriteName, true);
            if (sound != null)
            {
                string PlaySound = sound.Attributes["sound"].Value;
                AudioManager.PlaySound(PlaySound, 1, string.Empty,0.0f);
            }
            return splashTexture.Play(spriteName);
        }


        public void UpdateData(JArray data)
        {

        }
        /// <summary>
        /// Expects data as [attacker team, defender team, rounds, attacker wins, background sprite,
        /// boss flag]; the boss flag is true only when it equals 1.
        /// </summary>
        public void UpdateData(JArray data, Action<bool> battleEndCallback)
        {
            da = data;
            UpdateTeamData(model.battleAttackerTeam, (JArray)data[0]);
            UpdateTeamData(model.battleDefencerTeam, (JArray)data[1]);
            UpdateRoundData((JArray)data[2]);
            model.isAttackerWin = (bool)data[3];
            model.backgroundSprite = (string)data[4];
            // Forced to 1 here, which makes RefreshView pick the BossFight music.
            model.sceneSize = 1;
            model.isBoss = (int)data[5] == 1 ? true : false;
            model.battleEndCallback = battleEndCallback;
        }
 
        /// <summary>
        /// Team array layout: 0 id, 2 name, 3 power, 4 first attack, 5 defense, 6 dodge, 7 king, 8
        /// members, then optional league type, rank and fight words; index 1 is not read.
        /// </summary>
        private void UpdateTeamData(BattleModel.Team team, JArray data)
        {
            team.sId = (string)data[0];
            team.sName = (string)data[2];
            // Current power starts equal to max, so the power slider starts full.
            team.iMaxPower = team.iCurrentPower = (int)data[3];
            team.iFirstAttack = (int)data[4];
            team.iDefense = (int)data[5];
            team.iDodge = (int)data[6];
            team.iKing = (int)data[7];
            // Each member becomes an Attacker or Defencer depending on the team's runtime type and
            // is appended to that team's dataList, so calling this twice duplicates members.
            foreach (JArray member in (JArray)data[8])
            {
                BattleModel.Role role = null;
                if (team is BattleModel.BattleAttackerTeam)
                {
                    var t = team as BattleModel.BattleAttackerTeam;
                    role = new BattleModel.Attacker();
                    UpdateRoleData(role, member);
                    t.dataList.Add(role as BattleModel.Attacker);
                }
                else if (team is BattleModel.BattleDefencerTeam)
                {
                    var t = team as BattleModel.BattleDefencerTeam;
                    role = new BattleModel.Defencer();
                    UpdateRoleData(role, member);
                    t.dataList.Add(role as BattleModel.Defencer);
                }
            }
            // League type, rank and fight words are read only when the array has more than ten
            // entries.
            if (data.Count > 10)
            {
                team.leagueType = (LeagueType)(int)data[9];
                team.iLeagueRank = (int)data[10];
                team.sFightWords = (string)data[11];
            }
        }
        /// <summary>
        /// Member array layout: 0 role id, 1 name, 2 sprite id, 3 quality, 4 breakthrough level.
        /// </summary>
        private void UpdateRoleData(BattleModel.Role role, JArray member)
        {
            role.sSpriteId = (string)member[2];
            role.iRoleId = (int)member[0];
            role.iQuality = (int)member[3];
            role.sName = (string)member[1];
            role.iBreakthroughLevel = (int)member[4];
        }

        /// <summary>
        /// Each round is a list of motions, and each motion is a pair of [attacker side, defender
        /// side] arrays; rounds are appended to model.rounds in order.
        /// </summary>
        private void UpdateRoundData(JArray data)
        {
            foreach (JArray round in data)
            {
                var r = new BattleModel.Round();
                foreach (JArray motion in (JArray)round)
                {
                    var m = new BattleModel.Motion();
                    UpdateSideMotionData((JArray)motion[0], m.motionAttackerData);
                    UpdateSideMotionData((JArray)motion[1], m.motionDefencerData);
                    r.motionList.Add(m);
                }
                model.rounds.Add(r);
            }
        }

        /// <summary>
        /// Side motion layout: 0 team id, 1 role id, 2 power effect, 3–6 first attack, defense,
        /// dodge and king effects, 7 hurt, 8 dodge flag, 9 skill array.
        /// </summary>
        private void UpdateSideMotionData(JArray data, BattleModel.SideMotion motion)
        {
            motion.sTeamId = (string)data[0];
            motion.iRoleId = (int)data[1];
            // Power effect and hurt are read as whole numbers before being stored.
            motion.fPowerEffect = (long)data[2];
            motion.fFirstAttackEffect = (float)data[3];
            motion.fDefenseEffect = (float)data[4];
            motion.fDodgeEffect = (float)data[5];
            motion.fKingEffect = (float)data[6];
            motion.fHurt = (long)data[7];
            motion.bDodgeFlag = (bool)data[8];
            JArray sk = (JArray)data[9];
            // An empty skill array leaves motion.skill unset; otherwise the skill gets id, name,
            // sprite, remaining rounds and its effects from sk[4].
            if (sk.Count > 0)
            {
                motion.skill = new BattleModel.SideMotion.Skill
                {
                    iSkillId = (int)sk[0],
                    sName = (string)sk[1],
                    sSpriteId = (string)sk[2],
                    remainRoundTimes =(int)sk[3]
                };
                foreach (JArray effect in (JArray)sk[4])
                {
                    motion.skill.effectList.Add(
                        new BattleModel.SideMotion.Skill.Effect
                        {
                            iId = (int)effect[0],
                            effectTarget = (BattleModel.SideMotion.Skill.Target)(int)effect[1],
                            spriteId = (string)effect[2],
                            sBufferIconId = (string)effect[3]
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Shakes the UI panel for 0.2 s with strength 5 on x and y, moving the battle camera by
        /// the same offset, and restores both start positions when done.
        /// </summary>
        public void ShakeUI()
        {
            GameObject pinnedObject=null;
            // Clears the panel's anchor so its position is not pulled back to the anchor while the
            // shake moves it.
            panel.SetAnchor(pinnedObject);
            Vector3 pos = transform.localPosition;
            Vector3 camPos = battleSceneCtrl.battleCamera.transform.localPosition;

            // The setter moves the panel and shifts the camera by the same delta from its saved
            // start, keeping scene and UI in step.
            DOTween.Shake(() => this.transform.localPosition, vec =>
            {
                this.transform.localPosition = vec;
                battleSceneCtrl.battleCamera.ShakeMove(camPos, vec- pos);
            }, 0.2f, new Vector3(5, 5, 0), 50, 90).OnComplete(() => {
                this.transform.localPosition = pos;
                battleSceneCtrl.battleCamera.transform.localPosition = camPos;
            });

        }
        //--------------------CtrlBase屬性方法-------------------------
        public  static void Show(JArray data, Action<bool> battleEndCallback)
        {
            // Only one battle view can exist at a time; a Show call while one is open does
            // nothing.
            if (ctrl != null)
            {
                return;
            }

            // After the view loads, the model is filled before RefreshView spawns the scene, and
            // the scene controller reads this controller only after that.
            Action<GameObject> callback = (window) =>
            {
                var ctrl = window.GetComponent<BattleCtrl>();
                ctrl.UpdateData(data, battleEndCallback);
                ctrl.RefreshView();
                ctrl.battleSceneCtrl.UpdateData(ctrl);
                ctrl.battleSceneCtrl.RefreshView();
            };

            InstantiateView("Views/BattleView/BattleView", callback);
        }

        private void SlideUp()
        {
            Slide(true, Vector3.up, delegate () { HideAllVisibleWindow();startAniGameObject.StartAniamtion(this);},0);
        }

        /// <summary>
        /// Shows hidden windows again, closes scene, effects and this window, then reports whether
        /// the attacker won.
        /// </summary>
        private void CloseWinodw()
        {
            // The callback is read before the windows close and is called last with the win flag.
            var backCallback = model.battleEndCallback;

            ShowAllVisibleWindow();
            battleSceneCtrl.Close();
            battleEffectCtrl.Close();
            Close();
            if (backCallback != null)
                backCallback(model.isAttackerWin);
        }

        /// <summary>
        /// Closes any open tip, plays the end animation for the result and reveals the exit button.
        /// </summary>
        public void ShowExit()
        {
            OnBorderClick(null);
            startAniGameObject.EndAnimation(model.isAttackerWin);
            button.gameObject.SetActive(true);
        }

        /// <summary>
        /// Explicit ICtrlBase members forward to the inherited DestoryWindow and Id.
        /// </summary>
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

        

    /// <summary>
    /// Effect object that destroys itself once its animator's base layer is no longer in the
    /// "Animation" state, setting isEnd first.
    /// </summary>
    public class BattleEffect : MonoBehaviour
    {
        Animator animator;
        public bool isEnd = false;

        // Use this for initialization
        void Start()
        {
            animator = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
            // Checked each frame, so the object is removed in the first frame after the state
            // named "Animation" ends or if it never starts in it.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Animation"))
            {
                isEnd = true;
                Destroy(gameObject);
            }
        }
    }
}
