/*
 * Lays out and plays a turn-based battle between two teams on screen. UpdateData takes the model
 * from a BattleCtrl and places each team's members on a five-column grid. It also works out
 * leader, centre and pop-number positions and stores them in the model. RefreshView then creates a
 * sprite with a shadow and a balloon for every member. StartFight runs a coroutine that replays
 * each round's motions (skill names, effects, hit reactions, damage numbers, buffers) and then the
 * defeat and victory sequence. The calls must come in that order, and during each motion the
 * coroutine waits on a model state that OnAttackerForwardEnd switches.
 */
namespace Game.Battle {
    using DG.Tweening;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class BattleSceneCtrl : MonoBehaviour {
        /// <summary>
        /// Grid spacing and sprite size in layout units. GetPosition divides its results by 100, so
        /// one column step of 48 + 5 = 53 units becomes 0.53.
        /// </summary>
        private const int intervalX = 5;
        private const int intervalY = 5;
        private const int spriteWidth = 48;
        private const int spreitHeight = 48;
        /// <summary>
        /// startX sets the left edge of column 0. startY (48) is the vertical gap from the camera
        /// centre to the first row, upward for defencers and downward for attackers.
        /// </summary>
        private const int startX = -130;
        private const int startY = 0x30;
        /// <summary>
        /// Counts OnAttackerForwardEnd calls within the current motion; InitMotion resets it.
        /// </summary>
        private int attackerForwardCounter;
        private GameObject attackerObject;
        private GameObject attackerPopNumberGameObject;
        public BattleModel bModel;
        public BattleBackground battleBackground;
        public BattleCamera battleCamera;
        private BattleCtrl battleCtrl;
        /// <summary>
        /// Camera position read in Init. Every position from GetPosition and both team centres are
        /// offsets from it.
        /// </summary>
        private Vector3 centerPos;
        private GameObject defencerObject;
        private GameObject defencerPopNumberGameObject;
        private int hurtCounter;

        /// <summary>
        /// GameObject.Find searches the whole scene by name, so AttackerObject and DefencerObject
        /// must exist when this component wakes. The pop-number objects are their PosNumber
        /// children.
        /// </summary>
        private void Awake() {
            this.battleBackground = NGUIUtility.GetChildComponent<BattleBackground>(base.gameObject, "Background");
            this.battleCamera = NGUIUtility.GetChildComponent<BattleCamera>(base.gameObject, "BattleCamera");
            this.attackerObject = GameObject.Find("AttackerObject");
            this.defencerObject = GameObject.Find("DefencerObject");
            this.attackerPopNumberGameObject = NGUIUtility.GetChild(this.attackerObject, "PosNumber", false);
            this.defencerPopNumberGameObject = NGUIUtility.GetChild(this.defencerObject, "PosNumber", false);
        }

        private void Update() {
        }

        /// <summary>
        /// Needs bModel, so it runs from UpdateData. The camera is sized from the model before
        /// centerPos is read, so all later layout is relative to the sized camera.
        /// </summary>
        private void Init() {
            this.battleCamera.InitCamera(this.bModel.backgroundSprite, this.battleBackground);
            this.battleCamera.SetSize(this.bModel.sceneSize);
            this.centerPos = this.battleCamera.GetCameraPos();
            this.InitEventListeners();
        }

        private void InitEventListeners() {
        }

        private void OnDestroy() {
        }

        /// <summary>
        /// Must run before RefreshView and StartFight, which read the vPostion, leaderPos,
        /// centerPos and popNumberPos values stored here.
        /// </summary>
        public void UpdateData(BattleCtrl bc) {
            this.battleCtrl = bc;
            this.bModel = this.battleCtrl.model;
            this.Init();
            int count = this.bModel.battleAttackerTeam.dataList.Count;
            // lastRow is the index of a partial final row. When count is a multiple of 5 it equals
            // the row count and matches no index, so no row is shifted. With 7 members, lastRow is
            // 1 and yu is 2.
            int lastRow = Mathf.FloorToInt(count / 5f);
            int yu = count % 5;
            Vector3 vector = new Vector3();
            // Drops the camera's z so the laid-out positions sit at z = 0.
            this.centerPos = new Vector3(this.centerPos.x, this.centerPos.y, 0f);
            // Members fill rows of five in list order: index i goes to column i % 5 and row i / 5.
            for (int i = 0; i < count; i++) {
                vector = new Vector3();
                BattleModel.Attacker attacker = this.bModel.battleAttackerTeam.dataList[i];
                int indexX = i % 5;
                int indexY = Mathf.FloorToInt(i / 5f);
                // Only the partial last row gets the offset; with fewer than 5 members that row is
                // row 0.
                if (lastRow == indexY) {
                    vector = this.GetAdjustVector(yu);
                }
                attacker.vPostion = this.GetPosition(indexX, indexY, BattleModel.RoleBattleType.BattleAttacker, vector);
            }
            // Leader slot is column 2 on row -1: x = -130 + 106 + 24 = 0 and y = 48 - 53 = -5. For
            // attackers it lands at (0, -0.43) from centerPos, one step nearer the middle than the
            // first row.
            this.bModel.battleAttackerTeam.leaderPos = this.GetPosition(2, -1, BattleModel.RoleBattleType.BattleAttacker, new Vector3());
            // Team centre halfway through the occupied rows. For 7 members there are 2 rows, so
            // (53 + 48) / 2 = 50 in integer division, giving y = (-48 - 50) / 100 = -0.98.
            this.bModel.battleAttackerTeam.centerPos = new Vector3(0f, ((-startY - ((((Mathf.CeilToInt(count / 5f) - 1) * (spreitHeight + intervalY)) + spreitHeight) / 2)) / 100f), 0f) + this.centerPos;
            // Pop numbers go to column 4, row 0, which is (1.06, -0.96) for attackers.
            this.bModel.battleAttackerTeam.popNumberPos = this.GetPosition(4, 0, BattleModel.RoleBattleType.BattleAttacker, new Vector3());
            count = this.bModel.battleDefencerTeam.dataList.Count;
            lastRow = Mathf.FloorToInt(count / 5f);
            yu = count % 5;
            // Same grid for defencers; GetPosition mirrors it to grow upward.
            for (int j = 0; j < count; j++) {
                vector = new Vector3();
                BattleModel.Defencer defencer = this.bModel.battleDefencerTeam.dataList[j];
                int indexX = j % 5;
                int indexY = Mathf.FloorToInt(j / 5f);
                if (lastRow == indexY) {
                    vector = this.GetAdjustVector(yu);
                }
                defencer.vPostion = this.GetPosition(indexX, indexY, BattleModel.RoleBattleType.BattleDefencer, vector);
            }
            this.bModel.battleDefencerTeam.leaderPos = this.GetPosition(2, -1, BattleModel.RoleBattleType.BattleDefencer, new Vector3());
            // Mirror of the attacker centre above the camera centre; for 7 members y = 0.98.
            this.bModel.battleDefencerTeam.centerPos = new Vector3(0f, ((startY + ((((Mathf.CeilToInt(count / 5f) - 1) * (spreitHeight + intervalY)) + spreitHeight) / 2)) / 100f), 0f) + this.centerPos;
            this.bModel.battleDefencerTeam.popNumberPos = this.GetPosition(4, 0, BattleModel.RoleBattleType.BattleDefencer, new Vector3());
            // The effect controller gets world-space centres, converted from each container's
            // local space, plus the battle camera.
            this.battleCtrl.battleEffectCtrl.UpdateData(this.attackerObject.transform.TransformPoint(this.bModel.battleAttackerTeam.centerPos), this.defencerObject.transform.TransformPoint(this.bModel.battleDefencerTeam.centerPos), this.battleCamera.cam);
        }

        /// <summary>
        /// Right shift for a partial last row of yu members. For yu = 2: (3 * 53 - 5) / 2 = 77
        /// units, which is 0.77 after GetPosition's scaling.
        /// </summary>
        private Vector3 GetAdjustVector(int yu) {
            return new Vector3(((5 - yu) * (spriteWidth + intervalX) - intervalX) / 2f, 0f, 0f);
        }

        /// <summary>
        /// Column centres step by 53 from x = -130 + 24. Attacker rows grow downward from y = -96;
        /// defencer rows grow upward from y = 48. Example: an attacker at column 1, row 0 gives
        /// (-53, -96), which is scaled to (-0.53, -0.96) and added to centerPos.
        /// </summary>
        private Vector3 GetPosition(int indexX, int indexY, BattleModel.RoleBattleType type, Vector3 adjustVector3) {
            Vector3 position = new Vector3();
            int x = startX + indexX * (spriteWidth + intervalX) + spriteWidth / 2;
            int y = startY + (spreitHeight + intervalY) * indexY;
            // Any other RoleBattleType leaves position at zero, so only the adjust vector and
            // centerPos apply.
            switch (type) {
                case BattleModel.RoleBattleType.BattleAttacker:
                    position = new Vector3((float)x, (float)(-y - spreitHeight), 0f);
                    break;

                case BattleModel.RoleBattleType.BattleDefencer:
                    position = new Vector3((float)x, (float)y, 0f);
                    break;
            }
            return this.centerPos + (adjustVector3 + position) / 100f;
        }

        /// <summary>
        /// Roles are placed at the vPostion values computed by UpdateData, and pop-number objects
        /// at popNumberPos. Each new BattleRole is appended to its team's roleList, which the fight
        /// coroutine iterates.
        /// </summary>
        public void RefreshView() {
            this.bModel.battleAttackerTeam.popNumberGameObject = this.attackerPopNumberGameObject;
            this.bModel.battleDefencerTeam.popNumberGameObject = this.defencerPopNumberGameObject;
            // Both prefabs are loaded once here and cloned for each role by CreateRole.
            GameObject shadow = Resources.Load("Roles/renwuyinying") as GameObject;
            GameObject balloon = Resources.Load("Animations/balloons/balloons") as GameObject;
            foreach (BattleModel.Attacker current in this.bModel.battleAttackerTeam.dataList) {
                HeroMapping.Hero roleMapping = Mapping.GetRoleMapping(current.sSpriteId);
                string sprite = roleMapping.sprite;
                BattleRole battleRole;
                GameObject roleObject = this.CreateRole(sprite, current, shadow, balloon, out battleRole);
                this.bModel.battleAttackerTeam.roleList.Add(battleRole);
                // A transition time of 0 starts the walk clip at once. Attackers use walk_forward
                // and defencers walk_down.
                roleObject.GetComponent<Animator>().CrossFade("walk_forward", 0f);
            }
            this.attackerPopNumberGameObject.transform.localPosition = this.bModel.battleAttackerTeam.popNumberPos;
            foreach (BattleModel.Defencer current in this.bModel.battleDefencerTeam.dataList) {
                HeroMapping.Hero roleMapping = Mapping.GetRoleMapping(current.sSpriteId);
                string sprite = roleMapping.sprite;
                BattleRole battleRole;
                GameObject roleObject = this.CreateRole(sprite, current, shadow, balloon, out battleRole);
                this.bModel.battleDefencerTeam.roleList.Add(battleRole);
                roleObject.GetComponent<Animator>().CrossFade("walk_down", 0f);
            }
            this.defencerPopNumberGameObject.transform.localPosition = this.bModel.battleDefencerTeam.popNumberPos;
        }

        /// <summary>
        /// The fight runs as a coroutine on this component, so destroying its GameObject through
        /// Close stops the playback.
        /// </summary>
        public void StartFight() {
            base.StartCoroutine(this._StartFight());
        }

        /// <summary>
        /// The object from Statics.GetRolePrefab goes under the defencer or attacker container,
        /// chosen by the runtime type of roleData. It is placed at the stored position and gets
        /// shadow and balloon children. roleData.gRoleSprite points back at it, which
        /// SetSepcficRoleToFront and the end-of-fight balloon rely on.
        /// </summary>
        private GameObject CreateRole(string spriteId, BattleModel.Role roleData, GameObject shadow, GameObject balloon, out BattleRole battleRole) {
            GameObject rolePrefab = Statics.GetRolePrefab(spriteId);
            NGUIUtility.SetParent((roleData is BattleModel.Defencer) ? this.defencerObject.transform : this.attackerObject.transform, rolePrefab.transform);
            rolePrefab.transform.localPosition = roleData.vPostion;
            GameObject child = NGUITools.AddChild(rolePrefab, shadow);
            GameObject balloonObject = NGUITools.AddChild(rolePrefab, balloon);
            // The balloon sits 0.32 above the role's origin with a small z offset.
            balloonObject.transform.localPosition = new Vector3(0f, 0.32f, -0.05f);
            child.name = "Shadow";
            balloonObject.name = "Balloon";
            battleRole = rolePrefab.AddComponent<BattleRole>();
            battleRole.roleData = roleData;
            battleRole.sceneCtrl = this;
            roleData.gRoleSprite = rolePrefab;
            SpriteRenderer component = child.GetComponent<SpriteRenderer>();
            // Breakthrough levels 1 to 3 replace the shadow's sprite; any other level keeps the
            // prefab's own sprite.
            switch (roleData.iBreakthroughLevel) {
                case 1:
                    component.sprite = Resources.Load<Sprite>("Roles/tpfazhen1");
                    break;

                case 2:
                    component.sprite = Resources.Load<Sprite>("Roles/tpfazhen2");
                    break;

                case 3:
                    component.sprite = Resources.Load<Sprite>("Roles/tpfazhen3");
                    break;
            }
            return rolePrefab;
        }

        private IEnumerator _StartFight() {
            // Effect preview mode replaces the fight with ForeachEffects and ends there.
            if (BattleModel.effectTest) {
                yield return base.StartCoroutine(this.ForeachEffects());
                yield break;
            }
            // The last leader of each side is kept so the winner's balloon can play on it at the
            // end.
            BattleModel.Role lastAttacker = null;
            BattleModel.Role lastDefencer = null;
            foreach (BattleModel.Round round in this.bModel.rounds) {
                foreach (BattleModel.Motion motion in round.motionList) {
                    // Resets state to inited so the wait loop below blocks until this motion's
                    // walk-forward calls arrive.
                    this.InitMotion();
                    // Starts as an empty Skill, so normal attacks and skills without a sprite id
                    // are checked against its defaults below.
                    SkillMapping.Skill skillNode = new SkillMapping.Skill();
                    BattleModel.RoleBattleType roleType;
                    PackData packData = this.CreateMotionData(out roleType, motion);
                    // A null skill is a normal attack and gets the localized label.
                    if (motion.motionAttackerData.skill == null) {
                        this.battleCtrl.ShowSkillNameLabel(roleType, Localization.Get("ptgj"));
                    }
                    // Skills with a sprite id show their name, then the full-screen effect, then
                    // the before-hit effect on the acting team, each awaited in turn.
                    if ((motion.motionAttackerData.skill != null) && !string.IsNullOrEmpty(motion.motionAttackerData.skill.sSpriteId)) {
                        this.battleCtrl.ShowSkillNameLabel(roleType, motion.motionAttackerData.skill.sName);
                        skillNode = Singleton<SkillMapping>.It.Get(motion.motionAttackerData.skill.sSpriteId, true);
                        yield return base.StartCoroutine(this.PlayeFullScreenEffect(skillNode.screen_color, skillNode.screen_sprite));
                        yield return base.StartCoroutine(this.PlayEffect(skillNode.before_hit_sprite, packData.motionAttackerTeam));
                    }
                    // The team walks forward for normal attacks and for skills whose mapping has a
                    // hit sprite. Other skills skip both the walk and the wait.
                    if ((motion.motionAttackerData.skill == null) || (!string.IsNullOrEmpty(motion.motionAttackerData.skill.sSpriteId) && (skillNode != null) && !string.IsNullOrEmpty(skillNode.hit_sprite))) {
                        if (packData.leaderRole != null) {
                            if (packData.motionAttackerTeam is BattleModel.BattleAttackerTeam) {
                                lastAttacker = packData.leaderRole;
                            } else {
                                lastDefencer = packData.leaderRole;
                            }
                        }
                        this.SetSepcficRoleToFront(packData.motionAttackerTeam, packData.leaderRole);
                        packData.motionAttackerTeam.roleList.ForEach(n => n.WalkToCenter(true));
                        // Polls each frame until OnAttackerForwardEnd has counted as many calls as
                        // the acting team has roles and set state to effect.
                        while (this.bModel.state != BattleModel.BattleState.effect) {
                            yield return null;
                        }
                    }
                    // Numbers show on the receiving side first, then on the acting side.
                    this.PlayPopAnimation(packData.motionDefencerTeam, motion.motionDefencerData);
                    this.PlayPopAnimation(packData.motionAttackerTeam, motion.motionAttackerData);
                    // The hit reaction and the hit effect start together, and the wait afterwards
                    // makes the pause the longer of the two. Example: a 1.2 s reaction with a 0.8
                    // s effect adds 0.4 s.
                    if ((skillNode != null) && !string.IsNullOrEmpty(skillNode.hit_sprite)) {
                        this.battleCtrl.ShakeUI();
                        float time = this.PlayAttackedMotion(skillNode.hit_effect, packData.motionDefencerTeam, motion.motionDefencerData.bDodgeFlag, skillNode.body_color);
                        float effectStart = Time.time;
                        yield return base.StartCoroutine(this.PlayEffect(skillNode.hit_sprite, packData.motionDefencerTeam));
                        float effectEnd = Time.time;
                        if ((effectEnd - effectStart) < time) {
                            yield return new WaitForSeconds(time - (effectEnd - effectStart));
                        }
                    } else if (motion.motionAttackerData.skill == null) {
                        this.battleCtrl.ShakeUI();
                        packData.motionDefencerTeam.roleList.ForEach(n => n.PlayNormalHurt());
                        yield return base.StartCoroutine(this.PlayEffect("spark 04", packData.motionDefencerTeam));
                    }
                    if (motion.motionAttackerData.skill != null) {
                        foreach (BattleModel.SideMotion.Skill.Effect effect in motion.motionAttackerData.skill.effectList) {
                            // Buffer bars are updated only for effects whose icon id is not "0".
                            if (effect.sBufferIconId != "0") {
                                // Self means the acting side and Opposite the other side. Because
                                // the acting side may be the defencer team, roleType decides which
                                // UI buffer slot is updated.
                                if (effect.effectTarget == BattleModel.SideMotion.Skill.Target.Self) {
                                    if (roleType == BattleModel.RoleBattleType.BattleAttacker) {
                                        this.battleCtrl.UpdateAttackerBuffer(effect, motion.motionAttackerData.skill.remainRoundTimes);
                                    } else {
                                        this.battleCtrl.UpdateDefencerBuffer(effect, motion.motionAttackerData.skill.remainRoundTimes);
                                    }
                                }
                                if (effect.effectTarget == BattleModel.SideMotion.Skill.Target.Opposite) {
                                    if (roleType == BattleModel.RoleBattleType.BattleDefencer) {
                                        this.battleCtrl.UpdateAttackerBuffer(effect, motion.motionAttackerData.skill.remainRoundTimes);
                                    } else {
                                        this.battleCtrl.UpdateDefencerBuffer(effect, motion.motionAttackerData.skill.remainRoundTimes);
                                    }
                                }
                                // For an effect with a buffer icon and no remaining rounds, the
                                // visual part below is skipped.
                                if (motion.motionAttackerData.skill.remainRoundTimes == 0) {
                                    continue;
                                }
                            }
                            // A missing mapping entry shows a pop-up naming the effect id and
                            // plays nothing.
                            if (!string.IsNullOrEmpty(effect.spriteId)) {
                                SkillMapping.Skill effectNode = Singleton<SkillMapping>.It.Get(effect.spriteId, false);
                                string spriteName = string.Empty;
                                string bodyColor = string.Empty;
                                if (effectNode == null) {
                                    PopMessageCtrl.Show(string.Format("技能[FF0000] {0} [-]在前端技能配表中没有查找到，请检查", effect.spriteId));
                                } else {
                                    spriteName = effectNode.hit_sprite;
                                    bodyColor = effectNode.body_color;
                                    // Self and All play on the acting team, and Opposite and All
                                    // on the receiving team, so All plays on both. The effect
                                    // coroutine is started but not awaited; when there is a
                                    // sprite, a fixed 1 s wait is used instead, then the roles
                                    // flash bodyColor.
                                    if ((effect.effectTarget == BattleModel.SideMotion.Skill.Target.Self) || (effect.effectTarget == BattleModel.SideMotion.Skill.Target.All)) {
                                        base.StartCoroutine(this.PlayEffect(spriteName, packData.motionAttackerTeam));
                                        if (!string.IsNullOrEmpty(spriteName)) {
                                            yield return new WaitForSeconds(1f);
                                        }
                                        packData.motionAttackerTeam.roleList.ForEach(n => n.TwinkleColor(bodyColor));
                                    }
                                    if ((effect.effectTarget == BattleModel.SideMotion.Skill.Target.Opposite) || (effect.effectTarget == BattleModel.SideMotion.Skill.Target.All)) {
                                        base.StartCoroutine(this.PlayEffect(spriteName, packData.motionDefencerTeam));
                                        if (!string.IsNullOrEmpty(spriteName)) {
                                            yield return new WaitForSeconds(1f);
                                        }
                                        packData.motionDefencerTeam.roleList.ForEach(n => n.TwinkleColor(bodyColor));
                                    }
                                }
                            }
                        }
                    }
                    // The UI is refreshed, then there is a 0.2 s gap before the next motion.
                    this.UpdateAndRefreshUI(roleType, motion);
                    yield return new WaitForSeconds(0.2f);
                }
            }
            // After all rounds the losing team plays its fail animation. failTime keeps the
            // duration returned by the last role in the list, or 0 if the list is empty.
            yield return new WaitForSeconds(1.5f);
            List<BattleRole> failList = this.bModel.isAttackerWin ? this.bModel.battleDefencerTeam.roleList : this.bModel.battleAttackerTeam.roleList;
            float failTime = 0f;
            failList.ForEach(n => failTime = n.PlayFailAction());
            yield return new WaitForSeconds(0.3f);
            this.battleCtrl.ShowExit();
            AudioManager.StopBackgroundMusic();
            if (this.bModel.isAttackerWin) {
                AudioManager.PlaySound("Win", 1, string.Empty, 0f);
            } else {
                AudioManager.PlaySound("Fail", 1, string.Empty, 0f);
            }
            // Together with the earlier 0.3 s, this waits failTime + 0.5 s from the start of the
            // fail animation.
            yield return new WaitForSeconds((failTime + 0.5f) - 0.3f);
            // The winning side's last leader shows its balloon first, then the whole side plays
            // its win action. A defencer win against a boss skips both steps.
            if (this.bModel.isAttackerWin) {
                if (lastAttacker != null) {
                    float seconds = lastAttacker.gRoleSprite.GetComponent<BattleRole>().PlayBalloonAnimation();
                    yield return new WaitForSeconds(seconds);
                }
                this.bModel.battleAttackerTeam.roleList.ForEach(n => n.PlayWinAction());
            } else if (!this.bModel.isBoss) {
                if (lastDefencer != null) {
                    float seconds = lastDefencer.gRoleSprite.GetComponent<BattleRole>().PlayBalloonAnimation();
                    yield return new WaitForSeconds(seconds);
                }
                this.bModel.battleDefencerTeam.roleList.ForEach(n => n.PlayWinAction());
            }
            // Frees unreferenced assets and forces a collection once playback ends.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Motion data is routed to the UI by team, not by role in the motion. When the defencer
        /// team acts, its data (motionAttackerData) goes to the defencer slot and the attacker
        /// team's data to the attacker slot. Both sides are then redrawn and the acting side's
        /// label is hidden.
        /// </summary>
        private void UpdateAndRefreshUI(BattleModel.RoleBattleType roleType, BattleModel.Motion motion) {
            if (roleType == BattleModel.RoleBattleType.BattleAttacker) {
                this.battleCtrl.UpdateSizeData(motion.motionAttackerData, BattleModel.RoleBattleType.BattleAttacker);
                this.battleCtrl.UpdateSizeData(motion.motionDefencerData, BattleModel.RoleBattleType.BattleDefencer);
            } else {
                this.battleCtrl.UpdateSizeData(motion.motionDefencerData, BattleModel.RoleBattleType.BattleAttacker);
                this.battleCtrl.UpdateSizeData(motion.motionAttackerData, BattleModel.RoleBattleType.BattleDefencer);
            }
            this.battleCtrl.RefreshSideUI(BattleModel.RoleBattleType.BattleAttacker);
            this.battleCtrl.RefreshSideUI(BattleModel.RoleBattleType.BattleDefencer);
            this.battleCtrl.HideSkillNameLabel(roleType);
        }

        /// <summary>
        /// Any team id other than the attacker team's counts as the defencer team. leaderRole is
        /// the acting member whose iRoleId matches, or null. The containers written onto the team
        /// objects are what PlayEffect parents effects to.
        /// </summary>
        private PackData CreateMotionData(out BattleModel.RoleBattleType roleType, BattleModel.Motion motion) {
            PackData packData = new PackData();
            if (motion.motionAttackerData.sTeamId == this.bModel.battleAttackerTeam.sId) {
                roleType = BattleModel.RoleBattleType.BattleAttacker;
                packData.motionAttackerTeam = this.bModel.battleAttackerTeam;
                packData.motionDefencerTeam = this.bModel.battleDefencerTeam;
                packData.leaderRole = this.bModel.battleAttackerTeam.dataList.FirstOrDefault(r => r.iRoleId == motion.motionAttackerData.iRoleId);
                packData.motionAttackerTeam.container = this.attackerObject;
                packData.motionDefencerTeam.container = this.defencerObject;
            } else {
                roleType = BattleModel.RoleBattleType.BattleDefencer;
                packData.motionAttackerTeam = this.bModel.battleDefencerTeam;
                packData.motionDefencerTeam = this.bModel.battleAttackerTeam;
                packData.leaderRole = this.bModel.battleDefencerTeam.dataList.FirstOrDefault(r => r.iRoleId == motion.motionAttackerData.iRoleId);
                packData.motionAttackerTeam.container = this.defencerObject;
                packData.motionDefencerTeam.container = this.attackerObject;
            }
            return packData;
        }

        /// <summary>
        /// The colour tint starts without waiting. Only the splash sprite, when given, is yielded
        /// on, so its result decides how long the caller pauses.
        /// </summary>
        private IEnumerator PlayeFullScreenEffect(string screenColor, string screenSprite) {
            if (!string.IsNullOrEmpty(screenColor)) {
                this.battleBackground.PlayTweenColor(ColorX.HexToRGB(screenColor));
            }
            if (!string.IsNullOrEmpty(screenSprite)) {
                yield return this.battleCtrl.ShowSplashSprite(screenSprite);
            }
        }

        /// <summary>
        /// A null role leaves the current leader as is. Otherwise the previous leader's isLeader
        /// flag is cleared, the role becomes leaderData, and its sprite jumps to the team's leader
        /// slot.
        /// </summary>
        private void SetSepcficRoleToFront(BattleModel.Team targetTeam, BattleModel.Role role) {
            if (role != null) {
                if (targetTeam.leaderData != null) {
                    targetTeam.leaderData.isLeader = false;
                }
                targetTeam.leaderData = role;
                role.gRoleSprite.transform.localPosition = targetTeam.leaderPos;
            }
        }

        /// <summary>
        /// Returns the duration reported by the last role in the list, or 0 for an empty team.
        /// Dodging roles play only the dodge. Otherwise motionName must be a numeric HitAction
        /// value, since Convert.ToInt16 throws FormatException on other text; unknown numbers and
        /// empty names fall back to the normal hurt. Every branch except the dodge also flashes
        /// bodyColor.
        /// </summary>
        private float PlayAttackedMotion(string motionName, BattleModel.Team targetTeam, bool bDodgeFlag, string bodyColor) {
            List<BattleRole> roleList = targetTeam.roleList;
            float time = 0f;
            if (bDodgeFlag) {
                foreach (BattleRole role in roleList) {
                    time = role.PlayDodge();
                }
            } else if (!string.IsNullOrEmpty(motionName)) {
                BattleModel.HitAction action = (BattleModel.HitAction)Convert.ToInt16(motionName);
                switch (action) {
                    case BattleModel.HitAction.In:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayGatherAction();
                        }
                        break;

                    case BattleModel.HitAction.Out:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayBreakUpAction();
                        }
                        break;

                    case BattleModel.HitAction.BackOne:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayBackOneAction();
                        }
                        break;

                    case BattleModel.HitAction.BackThree:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayBackThreeAction();
                        }
                        break;

                    case BattleModel.HitAction.Jump:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayJumpAction();
                        }
                        break;

                    default:
                        foreach (BattleRole role in roleList) {
                            role.TwinkleColor(bodyColor);
                            time = role.PlayNormalHurt();
                        }
                        break;
                }
            } else {
                foreach (BattleRole role in roleList) {
                    role.TwinkleColor(bodyColor);
                    time = role.PlayNormalHurt();
                }
            }
            return time;
        }

        /// <summary>
        /// A dodge shows "miss" instead of numbers. Otherwise the hurt and power-effect values each
        /// pop, and PlayPopNumber skips any that are zero.
        /// </summary>
        private void PlayPopAnimation(BattleModel.Team targetTeam, BattleModel.SideMotion sm) {
            if (sm.bDodgeFlag) {
                BattlePopNumber popNumber = targetTeam.popNumberGameObject.GetComponent<BattlePopNumber>();
                popNumber.hudText.Add("miss", Color.white, 0.15f);
            } else {
                PlayPopNumber(sm.fHurt, targetTeam);
                PlayPopNumber(sm.fPowerEffect, targetTeam);
            }
        }

        /// <summary>
        /// Each digit gets a colour letter in front, after a sign prefix: 35 becomes g+g3g5 and -12
        /// becomes r-r1r2. Zero adds nothing.
        /// </summary>
        private void PlayPopNumber(long value, BattleModel.Team targetTeam) {
            if (value != 0L) {
                string str = string.Empty;
                if (value > 0L) {
                    string digits = value.ToString();
                    char[] chArray = digits.ToCharArray();
                    str = chArray.Aggregate<char, string>("g+", (current, charText) => current + "g" + charText);
                } else {
                    value = -value;
                    string digits = value.ToString();
                    char[] chArray = digits.ToCharArray();
                    str = chArray.Aggregate<char, string>("r-", (current, charText) => current + "r" + charText);
                }
                BattlePopNumber popNumber = targetTeam.popNumberGameObject.GetComponent<BattlePopNumber>();
                popNumber.hudText.Add(str, Color.white, 0.15f);
            }
        }

        /// <summary>
        /// Empty names, and effects CreateEffect cannot make, finish at once. 2D effects go under
        /// the team's container at its centre and are awaited until their BattleEffect reports
        /// isEnd. 3D effects go to the effect controller at the world-space centre, get 1.5 s, then
        /// are destroyed here.
        /// </summary>
        private IEnumerator PlayEffect(string spriteName, BattleModel.Team targetTeam) {
            if (string.IsNullOrEmpty(spriteName)) {
                yield break;
            }
            bool is3DEffect;
            GameObject effectEffect = this.CreateEffect(spriteName, out is3DEffect);
            if (effectEffect != null) {
                if (!is3DEffect) {
                    NGUIUtility.SetParent(targetTeam.container.transform, effectEffect.transform);
                    effectEffect.transform.localPosition = targetTeam.centerPos;
                    BattleEffect effect = effectEffect.AddComponent<BattleEffect>();
                    while (!effect.isEnd) {
                        yield return null;
                    }
                } else {
                    this.battleCtrl.battleEffectCtrl.AddEffect(effectEffect, targetTeam.container.transform.TransformPoint(targetTeam.centerPos));
                    yield return new WaitForSeconds(1.5f);
                    UnityEngine.Object.Destroy(effectEffect);
                }
            }
        }

        /// <summary>
        /// Returns null for an empty name or an id missing from EffectMapping. Type "2D" (exact
        /// match) loads from the 2D effect folder; every other type is treated as 3D and loaded by
        /// id from the 3D prefab folder. The mapping's sound, if any, plays when the effect is
        /// created.
        /// </summary>
        private GameObject CreateEffect(string spriteName, out bool is3D) {
            is3D = false;
            GameObject effectObject = null;
            if (string.IsNullOrEmpty(spriteName)) {
                return null;
            }
            EffectMapping.Effect effect = Singleton<EffectMapping>.It.Get(spriteName, false);
            if (effect == null) {
                return null;
            }
            string type = effect.type;
            if (type == "2D") {
                is3D = false;
                UnityEngine.Object original = Resources.Load(string.Format("Effects/2DEffects/{0}/Effect", spriteName));
                effectObject = UnityEngine.Object.Instantiate(original) as GameObject;
            } else {
                is3D = true;
                GameObject prefab = Resources.Load(string.Format("Effects/3DEffects/FT_CartoonEffect_Vol02/_Prefab/{0}", spriteName)) as GameObject;
                effectObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
            }
            string sound = effect.sound;
            if (!string.IsNullOrEmpty(sound)) {
                AudioManager.PlaySound(sound, 1, string.Empty, 0f);
            }
            return effectObject;
        }

        /// <summary>
        /// Counts calls within the current motion and sets state to effect when the count equals
        /// the size of the side named by isAttacker. The equality test fires only once per motion,
        /// and InitMotion resets the counter for the next one.
        /// </summary>
        public void OnAttackerForwardEnd(bool isAttacker) {
            this.attackerForwardCounter++;
            int teamCount = !isAttacker ? this.bModel.battleDefencerTeam.dataList.Count : this.bModel.battleAttackerTeam.dataList.Count;
            if (this.attackerForwardCounter == teamCount) {
                bModel.state = BattleModel.BattleState.effect;
            }
        }

        /// <summary>
        /// Called at the start of every motion, before any walk or effect begins.
        /// </summary>
        private void InitMotion() {
            bModel.state = BattleModel.BattleState.inited;
            this.attackerForwardCounter = 0;
            this.hurtCounter = 0;
        }

        public void Close() {
            UnityEngine.Object.Destroy(base.gameObject);
        }

        /// <summary>
        /// Preview loop for effectTest: for each mapped effect it shows the id, waits 1 s, then
        /// plays the effect at the attacker centre and again at the defencer centre. 2D instances
        /// are awaited until isEnd; 3D ones get 3 s each.
        /// </summary>
        private IEnumerator ForeachEffects() {
            List<EffectMapping.Effect> effects = Singleton<EffectMapping>.It.GetList();
            foreach (EffectMapping.Effect effect in effects) {
                string spriteName = effect.id;
                PopMessageCtrl.Show(spriteName, "FF0000");
                yield return new WaitForSeconds(1f);
                bool is3DEffect;
                GameObject effectEffect = this.CreateEffect(spriteName, out is3DEffect);
                if (effectEffect != null) {
                    if (!is3DEffect) {
                        NGUIUtility.SetParent(this.attackerObject.transform, effectEffect.transform);
                        effectEffect.transform.localPosition = this.bModel.battleAttackerTeam.centerPos;
                        BattleEffect attackerEffect = effectEffect.AddComponent<BattleEffect>();
                        while (!attackerEffect.isEnd) {
                            yield return null;
                        }
                    } else {
                        this.battleCtrl.battleEffectCtrl.AddEffect(effectEffect, this.attackerObject.transform.TransformPoint(this.bModel.battleAttackerTeam.centerPos));
                        yield return new WaitForSeconds(3f);
                    }
                }
                effectEffect = this.CreateEffect(spriteName, out is3DEffect);
                if (effectEffect != null) {
                    if (!is3DEffect) {
                        NGUIUtility.SetParent(this.defencerObject.transform, effectEffect.transform);
                        effectEffect.transform.localPosition = this.bModel.battleDefencerTeam.centerPos;
                        BattleEffect defencerEffect = effectEffect.AddComponent<BattleEffect>();
                        while (!defencerEffect.isEnd) {
                            yield return null;
                        }
                    } else {
                        this.battleCtrl.battleEffectCtrl.AddEffect(effectEffect, this.defencerObject.transform.TransformPoint(this.bModel.battleDefencerTeam.centerPos));
                        yield return new WaitForSeconds(3f);
                        UnityEngine.Object.Destroy(effectEffect);
                    }
                }
            }
        }

        /// <summary>
        /// Per-motion view of the teams: motionAttackerTeam is the side acting in this motion and
        /// motionDefencerTeam the side receiving, whichever BattleModel team each is. leaderRole is
        /// the acting member, or null.
        /// </summary>
        public class PackData {
            public BattleModel.Team motionDefencerTeam;
            public BattleModel.Team motionAttackerTeam;
            public BattleModel.Role leaderRole;
        }
    }
}
