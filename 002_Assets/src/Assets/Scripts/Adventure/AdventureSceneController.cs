/*
 * Runs an idle adventure scene: it scrolls the ground and sky, spawns pooled enemy boxes that walk
 * a path, get knocked away along a fly path and go back to the pool, animates up to five hero
 * boxes with balloons, jumps and timed appearance swaps, and pops battle report lines. GetInstance
 * builds the single instance from scene objects looked up by name. UpdateData must run before
 * RefreshScene, which shows the heroes and the backgrounds, and Start primes the first enemy
 * spawn. Action is then the per-frame entry point, and its timed steps compare Time.fixedTime
 * against stored timestamps and randomized intervals.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 扫荡场景控制器
    /// </summary>
    public class AdventureSceneController
    {
        /// <summary>
        /// The one shared instance, created on the first GetInstance call and reused after that.
        /// </summary>
        private static AdventureSceneController _instance;

        /// <summary>
        /// 扫荡场景
        /// </summary>
        private GameObject adventureRoles;

        /// <summary>
        /// 大地
        /// </summary>
        private GameObject sphereEarth;

        /// <summary>
        /// 大地天空
        /// </summary>
        private GameObject skyEarth;

        /// <summary>
        /// 敌人行走路线
        /// </summary>
        private GameObject enemyPath1;

        /// <summary>
        /// 敌人飞行路线
        /// </summary>
        private List<GameObject> flyPathes;

        //------------------
        /// <summary>
        /// 球形/天空的移动速度
        /// </summary>
        private float sphereEarthRotateSpeed = 0.005f;

        /// <summary>
        /// enemyPath路径点位置集合
        /// </summary>
        public Transform[] enemyMovePath;

        /// <summary>
        /// 敌人飞行路线的点位置集合(路线)
        /// List<List<Transform>>
        /// </summary>
        private List<List<Transform>> allFlyPathes;

        //------------------
        /// <summary>
        /// 敌人对象池
        /// </summary>
        private Stack<RoleBox> enemyPool;

        /// <summary>
        /// 敌人容器
        /// </summary>
        private List<RoleBox> enemies;

        /// <summary>
        /// 当前屏幕上已存在的角色容器
        /// </summary>
        private List<RoleBox> roles;

        /// <summary>
        /// 热气球容器
        /// </summary>
        private List<AdventurnBalloon> balloons;

        /// <summary>
        /// 气球和角色上下浮动控制脚本
        /// </summary>
        private float balloonsDate;

        /// <summary>
        /// 当前已有角色数量
        /// </summary>
        private int existRoleNum;

        /// <summary>
        /// 角色浮动间隔
        /// </summary>
        private float balloonDisplayTimeout = 10f;

        /// <summary>
        /// 角色跳转控制脚本
        /// </summary>
        private float roleJumpDate;

        /// <summary>
        /// 角色浮动间隔
        /// </summary>
        private float roleJumpTimeout = 15f;

        /// <summary>
        /// 角色浮动间隔(多个角色以全局随机数控台浮动)
        /// </summary>
        private float balloonShowTimeout = 11f;

        //------------------
        /// <summary>
        /// 敌人生成控制脚本
        /// </summary>
        private float enemyDisplayDate;

        /// <summary>
        /// 敌人生成间隔
        /// </summary>
        private float enemyDisplayTimeout;

        /// <summary>
        /// 导人动画
        /// </summary>
        private GameObject daorendonghua;

        //------------------
        /// <summary>
        /// 角色/角色
        /// </summary>
        private JArray rolesData;

        /// <summary>
        /// 角色/敌人
        /// </summary>
        private JArray enemiesData;

        /// <summary>
        /// 战报弹框控制脚本
        /// </summary>
        private float reportDate;

        /// <summary>
        /// 战报弹框间隔
        /// </summary>
        private float reportPopTimeout = 2f;

        /// <summary>
        /// 战报信息模板
        /// </summary>
        private List<string> reportMsgs;

        //-----------------
        /// <summary>
        /// 游戏角色物体
        /// RoleBox 的父级
        /// </summary>
        private GameObject rolesObj;

        /// <summary>
        /// 角色更换形象控制脚本
        /// </summary>
        private float roleDisplayDate;

        /// <summary>
        /// 角色换形象间隔
        /// </summary>
        private float roleDisplayTimeout = 10f;

        /// <summary>
        /// 换形象过程的状态
        /// </summary>
        private string roleDisplayState;

        /// <summary>
        /// 角色换形象过渡动画播放控制脚本
        /// </summary>
        private float roleRoundDate;

        /// <summary>
        /// 角色换形象过渡动画间隔
        /// </summary>
        private float roleRoundTimeout = 1f;

        /// <summary>
        /// 需要替换的角色序号
        /// </summary>
        private int roleChangeIndex1;

        /// <summary>
        /// 新角色序号
        /// </summary>
        private int roleChangeIndex2;

        /// <summary>
        /// 替换角色可用序号列表
        /// Role替换时，roleIndexList中随机寻找一个替换
        /// </summary>
        private List<int> roleIndexList;

        //-----------------
        /// <summary>
        /// 背景ID
        /// </summary>
        private string sceneBackgroundId;

        /// <summary>
        /// 背景组件
        /// </summary>
        private SpriteRenderer frontLeftRender;

		/// <summary>
		/// The three background layers each come as a left and a right renderer, and RefreshScene
		/// gives both renderers of a layer the same sprite.
		/// </summary>
		private SpriteRenderer frontRightRender;

		private SpriteRenderer centerLeftRender;

		private SpriteRenderer centerRightRender;

		private SpriteRenderer backgroundLeftRender;

		private SpriteRenderer backgroundRightRender;

        /// <summary>
        /// Every scene object is looked up by name, so each named object must exist and be active
        /// when this runs, or the later dereferences throw.
        /// </summary>
        public AdventureSceneController(GameObject adventureroles)
        {
            adventureRoles = adventureroles;
            // Activated before the GameObject.Find lookups below, because GameObject.Find only
            // returns active objects.
            adventureRoles.SetActive(true);

            //-----------------
            //初始化静态GameObject
            sphereEarth = GameObject.Find("SphereEarth");
            skyEarth = GameObject.Find("SkyEarth");

            enemyPath1 = GameObject.Find("EnemyPath1");
            flyPathes = new List<GameObject>();
            flyPathes.Add(GameObject.Find("EnemyFlyPath1"));
            flyPathes.Add(GameObject.Find("EnemyFlyPath2"));
            flyPathes.Add(GameObject.Find("EnemyFlyPath3"));
            flyPathes.Add(GameObject.Find("EnemyFlyPath4"));

            daorendonghua = GameObject.Find("daorendonghua");
            // Kept hidden until an enemy reaches its hurt stage in EnemiesAction, and hidden again
            // when an enemy finishes flying.
            daorendonghua.SetActive(false);

            rolesObj = GameObject.Find("Roles");

            //-----------------
            //找到背景组件
            frontLeftRender = GameObject.Find("frontLeft").GetComponent<SpriteRenderer>();
            frontRightRender = GameObject.Find("frontRight").GetComponent<SpriteRenderer>();
            centerLeftRender = GameObject.Find("centerLeft").GetComponent<SpriteRenderer>();
            centerRightRender = GameObject.Find("centerRight").GetComponent<SpriteRenderer>();
            backgroundLeftRender = GameObject.Find("backgroundLeft").GetComponent<SpriteRenderer>();
            backgroundRightRender = GameObject.Find("backgroundRight").GetComponent<SpriteRenderer>();

            //-----------------
            enemyPool = new Stack<RoleBox>();
            //初始化对象池
            var clonePrefab = Resources.Load("Roles/roleBox", typeof(GameObject));
            // Twenty clones make up the whole enemy pool. At the fastest spawn rate of 0.8 s and
            // the longest life of about 9 + 0.1 + 0.5 + 3 = 12.6 s, roughly 16 enemies are live at
            // once.
            for (int i = 0; i < 20; i++)
            {
                var cloneObj = UnityEngine.Object.Instantiate (clonePrefab) as GameObject;
                
                cloneObj.transform.parent = GameObject.Find ("Enemys").transform;
                // This pose has to be set before PushEnemyClone, because the RoleBox constructor
                // captures it, and Reset restores it before every walk.
                cloneObj.transform.localPosition = new Vector3 (5.449845f, -4.115696f, -4.1f);
                cloneObj.transform.localEulerAngles = new Vector3 (0, -90, 0);
                
                cloneObj.name = "enemyClone" + i;
                cloneObj.SetActive (false);
                
                PushEnemyClone (cloneObj);
            }
            
            enemies = new List<RoleBox>();
            // Starting these timers now delays the first balloon by 10 s and the first jump by 15
            // s, the initial timeouts.
            roleJumpDate = Time.fixedTime;
            balloonsDate = Time.fixedTime;

            //-----------------
            balloons = new List<AdventurnBalloon>();
            
            var balloon1 = GameObject.Find("balloons1");
            var balloon2 = GameObject.Find("balloons2");
            var balloon3 = GameObject.Find("balloons3");
            var balloon4 = GameObject.Find("balloons4");
            var balloon5 = GameObject.Find("balloons5");
            
            balloons.Add(new AdventurnBalloon(balloon1));
            balloons.Add(new AdventurnBalloon(balloon2));
            balloons.Add(new AdventurnBalloon(balloon3));
            balloons.Add(new AdventurnBalloon(balloon4));
            balloons.Add(new AdventurnBalloon(balloon5));
            
            foreach (AdventurnBalloon b in balloons)
            {
                b.Balloon.SetActive(false);
            }

            roles = new List<RoleBox>();
            // The placeholder values are overwritten when RefreshRoles fills the boxes that have
            // data.
            roles.Add(new RoleBox("role1", string.Empty, QualityType.White, GameObject.Find("roleBox1"), "1"));
            roles.Add(new RoleBox("role2", string.Empty, QualityType.White, GameObject.Find("roleBox2"), "1"));
            roles.Add(new RoleBox("role3", string.Empty, QualityType.White, GameObject.Find("roleBox3"), "1"));
            roles.Add(new RoleBox("role4", string.Empty, QualityType.White, GameObject.Find("roleBox4"), "1"));
            roles.Add(new RoleBox("role5", string.Empty, QualityType.White, GameObject.Find("roleBox5"), "1"));

            //-----------------
            enemyMovePath = new Transform[enemyPath1.transform.childCount];
            int index = 0;
            foreach (Transform t in enemyPath1.transform.Cast<Transform>().OrderBy(t => t.name))
            {
                enemyMovePath[index++] = t;
            }

            // Each fly path becomes its own name-sorted list of points. The index into
            // allFlyPathes picks the route, and index 0 gets a different ease.
            allFlyPathes = new List<List<Transform>> ();
            foreach (GameObject p in flyPathes)
            {
                List<Transform> tempPath = new List<Transform>();
                foreach (Transform t in p.transform.Cast<Transform>().OrderBy(t => t.name))
                {
                    tempPath.Add(t);
                }
                allFlyPathes.Add(tempPath);
            }

            reportDate = 0;
            reportMsgs = new List<string>();
            // The localized text must hold at least three '|'-separated templates, or the indexing
            // below throws. Each template takes {0} for the hero and {1} for the enemy.
            string[] reports = Localization.Get("reportMsgs").Split('|');
            reportMsgs.Add(reports[0]);
            reportMsgs.Add(reports[1]);
            reportMsgs.Add(reports[2]);
            // The scene is lowered as the screen gets taller. At a height of 960 the offset is
            // -1.662216, and at 1160 it is -1.662216 - 1 = -2.662216.
            float _hy = -1.662216f - (Statics.resolution.y - 960) / 200;
            adventureRoles.transform.localPosition = 
                new Vector3(adventureRoles.transform.localPosition.x,
                    adventureRoles.transform.localPosition.y + _hy,
                    adventureRoles.transform.localPosition.z);

            roleIndexList = new List<int> ();
        }

        /// <summary>
        /// Only the first call uses AdventureModel.AdventureRoles. Later calls return the existing
        /// instance.
        /// </summary>
        public static AdventureSceneController GetInstance()
        {
            if (_instance == null)
            {
                _instance = new AdventureSceneController(AdventureModel.AdventureRoles);
            }
            return _instance;
        }

        /// <summary>
        /// 帧动作正式开始前,调用该方法
        /// </summary>
        public void UpdateData(JArray rolesdata, JArray enemiesdata, string scenebackgroundId)
        {
            // Rebuilds roleIndexList as every role index, which RefreshRoles then trims down to
            // the roles that are off screen.
            UpdateRolesData(rolesdata);
            enemiesData = enemiesdata;
            // Resets the swap cycle, so the first appearance swap comes roleDisplayTimeout (10 s)
            // after this call.
            roleDisplayDate = Time.fixedTime;
            roleDisplayState = "ready";
            roleRoundDate = roleDisplayDate;
            sceneBackgroundId = scenebackgroundId;
        }

        /// <summary>
        /// 刷新场景名称和背景
        /// </summary>
        public void RefreshScene()
        {
            // Needs sceneBackgroundId and rolesData from UpdateData, because RefreshRoles and the
            // mapping lookup both read them.
            rolesObj.transform.localPosition = new Vector3(-0.03f, 0.48f, 0);
            RefreshRoles();

            daorendonghua.SetActive(false);

            // The scene mapping entry's front, center and background attributes name sprites under
            // Textures/copyIcons.
            XmlNode xml = Mapping.GetMapping(Mapping.XmlFile.Mapping, "copyscenes/scene", sceneBackgroundId, true);
            Sprite frontSprite = Resources.Load<Sprite>("Textures/copyIcons/" + xml.Attributes["front"].Value);
            Sprite centerSprite = Resources.Load<Sprite>("Textures/copyIcons/" + xml.Attributes["center"].Value);
            Sprite backgroundSprite = Resources.Load<Sprite>("Textures/copyIcons/" + xml.Attributes["background"].Value);
            frontLeftRender.sprite = frontSprite;
            frontRightRender.sprite = frontSprite;

            centerLeftRender.sprite = centerSprite; 
            centerRightRender.sprite = centerSprite;

            backgroundLeftRender.sprite = backgroundSprite;
            backgroundRightRender.sprite = backgroundSprite;
        }

        /// <summary>
        /// 更新角色数据
        /// </summary>
        public void UpdateRolesData(JArray data)
        {
            // roleIndexList holds the rolesData indices that no box currently shows. Here it
            // starts with every index.
            rolesData = data;
            roleIndexList.Clear ();
            for (int i = 0; i < rolesData.Count; i++)
            {
                roleIndexList.Add (i);
            }
        }

        /// <summary>
        /// Fills boxes in order from the first five rolesData entries and hides the rest. Each
        /// shown box removes the front index from roleIndexList. For example, with 7 roles the list
        /// goes from [0..6] to [5,6], and existRoleNum becomes 5. RefreshRoles relies on
        /// UpdateRolesData having just refilled the list.
        /// </summary>
        public void RefreshRoles()
        {
            existRoleNum = 0;
            RoleBox role;
            JArray roleData;
            for (int i = 0; i < 5; i++)
            {
                role = roles[i];
                // With fewer than five roles, the trailing boxes are hidden, and existRoleNum
                // limits balloons and jumps to the shown boxes.
                if (rolesData.Count > i)
                {
                    roleData = (JArray)rolesData[i];
                    refreshRole (role, roleData);
                    role.Index = i;
                    roleIndexList.RemoveAt(0);
                    existRoleNum++;
                }
                else
                {
                    role.Box.SetActive(false);
                }
            }
        }

        /// <summary>
        /// In role data, [1] is the sprite id, [2] the name, [3] the quality and [16] the shadow
        /// type.
        /// </summary>
        private void refreshRole(RoleBox role, JArray roleData)
        {
            role.Box.SetActive(true);
            role.Name = roleData[2].ToString(); 
            role.Quality = Statics.GetEnum<QualityType>(roleData[3].ToString()); 
            role.SpriteId = roleData[1].ToString();

            string shadowId = "renwuyinying";
            // Shadow types "1" to "3" pick the matching tpfazhen prefab. Any other value keeps the
            // plain renwuyinying shadow.
            switch (roleData[16].ToString())
            {
            case "1":
                shadowId = "tpfazhen1";
                break;
            case "2":
                shadowId = "tpfazhen2";
                break;
            case "3":
                shadowId = "tpfazhen3";
                break;
            default:
                break;
            }
            changeRoleAnimator(role, roleData[1].ToString(), shadowId);
        }

        /// <summary>
        /// Runs three independent timers each frame: a random balloon animation, a random hero
        /// jump, and a two-state appearance swap.
        /// </summary>
        private void rolesDisplayAction()
        {
            float curTime = Time.fixedTime;
            if (curTime - balloonsDate >= balloonDisplayTimeout)
            {
                balloonsDate = curTime;
                // Unity's integer Random.Range excludes its upper bound, so the next balloon comes
                // after 5 to 19 whole seconds.
                balloonDisplayTimeout = UnityEngine.Random.Range(5, 20);
                
                // The index only spans the shown boxes, 0 to existRoleNum - 1.
                var balloon = balloons[UnityEngine.Random.Range(0, (existRoleNum))];
                if (balloon != null)
                {
                    // Plays one of the states balloons1 to balloons14, since the upper bound 15 is
                    // excluded.
                    balloon.CrossFade("balloons" + UnityEngine.Random.Range(1, 15), balloonShowTimeout);
                }
            }

            foreach (AdventurnBalloon b in balloons)
            {
                // Every balloon gets its per-frame update, whether or not it was just triggered.
                b.Action();
            }

            if (curTime - roleJumpDate >= roleJumpTimeout)
            {
                roleJumpDate = curTime;
                // The next jump comes after 10 to 19 seconds.
                roleJumpTimeout = UnityEngine.Random.Range(10, 20);
                var index = UnityEngine.Random.Range(0, (existRoleNum));
                var role = roles[index];
                role.SetShadowActive(false);
                // A relative hop of 0.5 units over 0.25 s with 4 yoyo loops goes up, down, up and
                // down, so the box ends at its start after 1 s. The shadow is hidden during the
                // hop and restored on completion.
                role.Box.transform.DOLocalMove(new Vector3(0, 0.5f, 0), 0.25f).SetRelative().SetLoops(4, LoopType.Yoyo).SetEase(Ease.InSine).OnComplete(() => {
                    role.SetShadowActive(true);
                });
                balloons[index].Balloon.SetActive(false);
            }
            
            // With five or fewer roles every role is already on screen, so there is nothing to
            // swap in.
            if (roleIndexList.Count == 0)
            {
                return;
            }

            // In "ready", after 10 s a random box is picked together with a random off-screen
            // role, and the box plays "round". In "round", one second later the box is rebuilt
            // with the new role's data.
            switch (roleDisplayState)
            {
            case "ready":
                if (curTime - roleDisplayDate >= roleDisplayTimeout)
                {
                    roleDisplayDate = curTime;
                    roleRoundDate = roleDisplayDate;
                    // When roleIndexList is non-empty after RefreshRoles, there are more than five
                    // roles, so all five boxes are shown and any of them can be picked.
                    roleChangeIndex1 = UnityEngine.Random.Range(0, roles.Count);
                    roleChangeIndex2 = roleIndexList [UnityEngine.Random.Range (0, roleIndexList.Count)];
                    // The chosen index leaves the pool, and the box's old index is added back, so
                    // the pool keeps its size. For example, with [5,6], box 2 and a pick of 6, the
                    // pool becomes [5,2] and box 2 gets Index 6.
                    roleIndexList.Remove (roleChangeIndex2);

                    //首先退回
                    RoleBox tem = roles [roleChangeIndex1];
                    roleIndexList.Add (tem.Index);

                    tem.CrossFade("round");
                    // Index changes now, but the visual only changes in the "round" branch once
                    // roleRoundTimeout has passed.
                    tem.Index = roleChangeIndex2;
                    roleDisplayState = "round";
                }
                break;
            case "round":
                if (curTime - roleRoundDate >= roleRoundTimeout)
                {
                    roleDisplayDate = curTime;
                    roleRoundDate = roleDisplayDate;
                    refreshRole (roles [roleChangeIndex1], (JArray)rolesData [roleChangeIndex2]);
                    roleDisplayState = "ready";
                }
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// 大球天空移动
        /// </summary>
        public void SphereEarthAction()
        {
            // Moves the ground at 0.27 units per second and the sky at 40% of that. Each snaps
            // back to x = 0 at -6.4, so the ground loops about every 23.7 s.
            Vector3 pos = sphereEarth.transform.localPosition;
            // Recomputed every frame from deltaTime, so the field's initial value is never used
            // for movement and the speed does not depend on frame rate.
            sphereEarthRotateSpeed = Time.deltaTime * 0.27f;
            // The wrap check runs before the step, so x can pass -6.4 by one frame's movement
            // before it resets.
            if (pos.x <= -6.4)
            {
                sphereEarth.transform.localPosition = new Vector3(0, pos.y, pos.z);
            }
            sphereEarth.transform.Translate(new Vector3(-sphereEarthRotateSpeed, 0, 0));
            
            pos = skyEarth.transform.localPosition;
            if (pos.x <= -6.4)
            {
                skyEarth.transform.localPosition = new Vector3(0, pos.y, pos.z);
            }
            skyEarth.transform.Translate(new Vector3(-sphereEarthRotateSpeed * 0.4f, 0, 0));
        }

        /// <summary>
        /// Wraps a new pooled object. The RoleBox constructor records the object's current local
        /// pose as the one Reset restores.
        /// </summary>
        public void PushEnemyClone(GameObject clone)
        {
            enemyPool.Push(new RoleBox(string.Empty, string.Empty, QualityType.White, clone, "1"));
        }

        /// <summary>
        /// Takes a box from the pool, gives it the new identity and parents the spawned model under
        /// it. The enemy starts in "ready", so EnemiesAction sends it walking.
        /// </summary>
        public void EnemyDisplay(GameObject role, string name, QualityType quality, string spriteId)
        {
            // Stack.Pop throws on an empty stack, so this depends on the pool still holding a box.
            var rb = enemyPool.Pop();
            rb.Name = name;
            rb.Quality = quality;
            rb.SpriteId = spriteId;
            
            if (rb.Box.transform.childCount > 0)
            {
                // Object.Destroy waits until the end of the frame, so for the rest of this frame
                // the previous model is still child 0.
                GameObject.Destroy(rb.Box.transform.GetChild(0).gameObject);
            }
            rb.Box.SetActive(true);
            role.transform.parent = rb.Box.transform;
            role.transform.localPosition = new Vector3(0, -0.5f, 0);
            role.transform.localEulerAngles = new Vector3(0, -90, 0);
            role.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            var anim = role.GetComponent<Animator>();
            anim.CrossFade("walk_right", 0);
            rb.State = "ready";
            enemies.Add(rb);
        }

        /// <summary>
        /// Picks one of three ease names with equal chance, because the integer Random.Range covers
        /// 0 to 2.
        /// </summary>
        private string getRandomEaseType()
        {
            List<string> easeTypes = new List<string>();
            easeTypes.Add("linear");
            easeTypes.Add("easeOutExpo");
            easeTypes.Add("easeOutSine");

            return easeTypes[UnityEngine.Random.Range(0, easeTypes.Count)];
        }

        /// <summary>
        /// Spawns an enemy every 0.8 to 1.4 s, then advances each live enemy through ready, move,
        /// hurt, fly and dispose.
        /// </summary>
        public void EnemiesAction()
        {
            float curTime = Time.fixedTime;
            if (curTime - enemyDisplayDate >= enemyDisplayTimeout)
            {
                enemyDisplayDate = curTime;
                enemyDisplayTimeout = UnityEngine.Random.Range(0.8f, 1.4f);

                //角色生成
                if (enemiesData.Count > 0)
                {
                    // In enemy data, [1] is the name, [2] the prefab id and [3] the quality. The
                    // name and prefab positions differ from those in role data.
                    JArray data = (JArray)enemiesData[UnityEngine.Random.Range(0, enemiesData.Count)];
                    var cloneObj = Statics.GetRolePrefab(data[2].ToString());
                    var shadowClone = Statics.GetPrefabClone("Roles/renwuyinying");
                    shadowClone.transform.parent = cloneObj.transform;
                    shadowClone.transform.localPosition = Vector3.zero;
                    EnemyDisplay(cloneObj, data[1].ToString(), Statics.GetEnum<QualityType>(data[3].ToString()), data[2].ToString());
                }
            }
            
            //敌人行走
            RoleBox rb;
            // The loop runs backward so that RemoveAt in the dispose case does not skip the next
            // entry. An enemy spawned above in this same call is handled in this pass.
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                rb = enemies[i];
                switch (rb.State)
                {
                    case "ready":
                        // Puts the box back to its pooled pose before each walk, because the last
                        // fly path left it elsewhere.
                        rb.Reset();
                        rb.Date = curTime;
                        // The walk along enemyMovePath takes a random 5 to 9 s at a linear pace.
                        rb.During = UnityEngine.Random.Range(5f, 9f);

                        iTween.MoveTo(rb.Box, iTween.Hash("path", enemyMovePath, "time", rb.During, "orienttopath", true, "looktime", 0.6, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none));
                        rb.State = "move";
                        break;
                    case "move":
                        // Waits 0.1 s past the walk's length so that the tween has finished before
                        // the hit shake starts.
                        if (curTime - rb.Date >= rb.During + 0.1f)
                        {
                            rb.Date = curTime;
                            iTween.ShakePosition(rb.Box, new Vector3(0.1f, 0, 0), 0.4f);
                            rb.State = "hurt";
                            daorendonghua.SetActive(true);
                            // reportDate is 0 until the first enemy is hit. From then on, Action
                            // pops a report every 2 s.
                            if (reportDate == 0)
                            {
                                reportDate = Time.fixedTime;
                            }
                        }
                        break;
                    case "hurt":
                        // The 0.5 s wait lets the 0.4 s shake finish before the fly tween starts.
                        if (curTime - rb.Date >= 0.5f)
                        {
                            rb.Date = curTime;
                            int index = UnityEngine.Random.Range(0, allFlyPathes.Count);

                            //随机选择缓动效果
                            iTween.EaseType easeType; 
                            if (index == 0)
                            {
                                easeType= iTween.EaseType.easeOutCubic;
                            }
                            else
                            {
                                easeType = iTween.EaseType.linear;
                            }
                            // Every fly lasts 3 s. Only the first route eases out, and the others
                            // move linearly.
                            iTween.MoveTo(rb.Box, iTween.Hash("path", allFlyPathes[index].ToArray(), "time", 3, "orienttopath", false, "looktime", 0.6, "easetype", easeType, "looptype", iTween.LoopType.none));
                            var anim = rb.Box.transform.GetChild(0).gameObject.GetComponent<Animator>();
                            anim.CrossFade("round", 0);
                            rb.State = "fly";
                        }
                        break;
                    case "fly":
                        // Matches the 3 s fly time, so the box is pulled from the screen once its
                        // flight ends.
                        if (curTime - rb.Date >= 3)
                        {
                            rb.Date = curTime;
                            rb.State = "dispose";
                            // The shared effect is hidden whenever any enemy finishes flying, so
                            // with overlapping enemies it follows the latest change.
                            daorendonghua.SetActive(false);
                        }
                        break;
                    case "dispose": 
                        // The box is deactivated but keeps its model, which EnemyDisplay destroys
                        // the next time the box is reused.
                        rb.Box.SetActive(false);
                        rb.State = "ready";
                        enemyPool.Push(rb);
                        enemies.RemoveAt(i);
                        break;
                    default:
                        break;
                }
            }
        }

        /// 
        /// Box根级下的第一个子类是角色
        /// 第二个子类是影子
        /// 
        private void changeRoleAnimator(RoleBox box, string spriteId, string shadowId = "renwuyinying")
        {
            if (box != null)
            {
                var hero = Mapping.GetRoleMapping(spriteId);
                var cloneObj = Statics.GetRolePrefab(hero.sprite);
                var shadowClone = Statics.GetPrefabClone("Roles/" + shadowId);
                shadowClone.transform.parent = cloneObj.transform;
                shadowClone.transform.localPosition = Vector3.zero;
                box.ChangeRole(cloneObj);
            }
        }

        /// <summary>
        /// Schedules the first spawn 0.2 s from now. Without this call, both fields stay 0 and the
        /// first Action spawns at once.
        /// </summary>
        public void Start()
        {
            enemyDisplayDate = Time.fixedTime;
            enemyDisplayTimeout = 0.2f;
        }

        /// <summary>
        /// Fills a random template with the first box's hero and the oldest live enemy. Each name
        /// is wrapped in a quality color tag and a closing [-]. Nothing is sent while no enemy is
        /// live.
        /// </summary>
        private void popOneReport()
        {
            if (roles.Count > 0 && enemies.Count > 0)
            {
                string report = string.Format (reportMsgs [UnityEngine.Random.Range (0, reportMsgs.Count)], 
                                              "[" + Mapping.GetColorByQualityType (roles [0].Quality) + "]" + roles [0].Name + "[-]",
                                              "[" + Mapping.GetColorByQualityType (enemies [0].Quality) + "]" + enemies [0].Name + "[-]");
                Messenger.Broadcast<string> (NotifyTypes.PopOneAdventureReport, report);
            }
        }

        #region 公共方法
        /// <summary>
        /// The per-frame entry point. Enemies are advanced before the heroes, and the report timer
        /// runs last.
        /// </summary>
        public void Action()
        {
            SphereEarthAction();
            EnemiesAction();
            rolesDisplayAction();

            float curTime = Time.fixedTime;
            if (reportDate > 0 && curTime - reportDate >= reportPopTimeout)
            {
                reportDate = curTime;
                popOneReport();
            }
        }

        /// <summary>
        /// Puts every hero back to walk_right and marks all live enemies "dispose", so the next
        /// EnemiesAction returns them to the pool.
        /// </summary>
        public void ResetRolesAction()
        {
            foreach(RoleBox box in roles)
            {
                box.CrossFade("walk_right");
            }
            daorendonghua.SetActive(false);
            foreach(RoleBox box in enemies)
            {
                box.State = "dispose";
            }
        }
        #endregion

        #region 内部类

        /// <summary>
        /// Holds one hero or enemy box, its display data and, for enemies, its current stage and
        /// the time of its last stage change.
        /// </summary>
        private class RoleBox
        {
            private GameObject _box;

            public string Id;
            public string Name;
            public QualityType Quality;
            /// <summary>
            /// The stage name that EnemiesAction switches on. It starts as "ready".
            /// </summary>
            public string State;
            /// <summary>
            /// The fixedTime of the last stage change, which each stage's wait is measured from.
            /// </summary>
            public float Date;
            public string SpriteId;
            private Vector3 _initPosition;
            private Vector3 _initEulerAngles;
            /// <summary>
            /// The rolesData index that this hero box shows. It is -1 until RefreshRoles or a swap
            /// sets it.
            /// </summary>
            public int Index;
            /// <summary>
            /// The walk duration picked in "ready", which "move" uses to tell when the walk is
            /// over.
            /// </summary>
            public float During;

            public RoleBox(string id, string name, QualityType quality, GameObject box, string spriteId)
            {
                Id = id;
                Name = name;
                Quality = quality;
                _box = box;
                Date = Time.fixedTime;
                State = "ready";
                // Scale is reset to one before the pose is captured, so Reset restores position
                // and rotation but not scale.
                _box.transform.localScale = Vector3.one;
                _initPosition = _box.transform.localPosition;
                _initEulerAngles = _box.transform.localEulerAngles;
                SpriteId = spriteId;
                Index = -1;
            }

            public GameObject Box {
                get
                {
                    return _box;
                }
            }

            /// <summary>
            /// Restores the position and rotation captured at construction, and leaves scale and
            /// children unchanged.
            /// </summary>
            public void Reset()
            {
                _box.transform.localPosition = _initPosition;
                _box.transform.localEulerAngles = _initEulerAngles;
            }

            /// <summary>
            /// Destroys every child except one named exactly "renwuyinying", then places the new
            /// model with the same offset, rotation, scale and walk animation that EnemyDisplay
            /// uses. The destroyed children only disappear at the end of the frame.
            /// </summary>
            public void ChangeRole(GameObject role)
            {
                foreach(Transform t in _box.transform)
                {
                    if (t.name != "renwuyinying")
                    {
                        GameObject.Destroy(t.gameObject);
                    }
                }
                role.transform.parent = _box.transform;
                role.transform.localPosition = new Vector3(0, -0.5f, 0);
                role.transform.localEulerAngles = new Vector3(0, -90, 0);
                role.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                
                var anim = role.GetComponent<Animator>();
                anim.CrossFade("walk_right", 0);
            }

            /// <summary>
            /// Plays a state on the Animator of the box's first child, the model. The second
            /// argument is Animator.CrossFade's transition duration.
            /// </summary>
            public void CrossFade(string name, float delay = 0)
            {
                Box.transform.GetChild(0).GetComponent<Animator>().CrossFade(name, delay);
            }

            public void SetShadowActive(bool active)
            {
                // The shadow is the second child of the model, because changeRoleAnimator parents
                // it under the model rather than the box.
                Box.transform.GetChild(0).GetChild(1).gameObject.SetActive(active);
            }
        }
        #endregion
    }
}
