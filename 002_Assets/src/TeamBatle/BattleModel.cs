/*
 * Holds the data for one battle: the two teams with their roles and stats, the rounds of actions,
 * the scene size and a result callback. The nested classes form a tree. Each BattleModel owns one
 * team per side, each Round lists Motions, and each Motion holds one SideMotion per side, which
 * may carry a Skill and its Effects. battleType is static, so every BattleModel shares it, while
 * the rest is per instance.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

namespace Game
{
    public class BattleModel : ModelBase
    {
        public static BattleType battleType;
        public bool isAttackerWin;
        public BattleState state;
        /// <summary>
        /// Backing value for sceneSize. Writes through the property never store 0.
        /// </summary>
        public int _sceneSize;
        /// <summary>
        /// Receives a single bool when invoked. Nothing here sets or calls it.
        /// </summary>
        public Action<bool> battleEndCallback;
        public bool isBoss;
        public string backgroundSprite;

        public BattleAttackerTeam battleAttackerTeam = new BattleAttackerTeam();
        public BattleDefencerTeam battleDefencerTeam = new BattleDefencerTeam();
        public List<Round> rounds = new List<Round>();

        /// <summary>
        /// A zero is logged as an error and stored as 1. Any other value, including negatives, is
        /// stored as given. For example, 0 becomes 1 and 4 stays 4.
        /// </summary>
        public int sceneSize
        {
            get
            {
                return _sceneSize;
            }
            set
            {
                if (value == 0)
                {
                    Debug.Log("出错啦！！！！！，sceneSize不能是0！！！！");
                    _sceneSize = 1;
                }
                else
                {
                    _sceneSize = value;
                }
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public static bool effectTest
        {
            get
            {
                return false;
            }
        }

        public class Role
        {
            public int iRoleId;
            public string sName;
            public int iQuality;
            public string sSpriteId;
            public Vector3 vPostion;
            public GameObject gRoleSprite;
            public bool isLeader;
            public int iBreakthroughLevel;
        }

        public class Attacker : Role
        {

        }

        public class Defencer : Role
        {

        }

        public class Team
        {

            public string sId;

            public GameObject popNumberGameObject;
            public Vector3 leaderPos = new Vector3();
            public Vector3 popNumberPos = new Vector3();
            public Vector3 centerPos = new Vector3();
            public GameObject container;

            //列表
            public Role leaderData;
            /// <summary>
            /// Holds Battle.BattleRole objects, while leaderData uses the Role type declared here.
            /// </summary>
            public List<Game.Battle.BattleRole> roleList = new List<Game.Battle.BattleRole>();
            public int iFirstAttack;
            public int iDodge;
            public int iKing;

            public int iDefense;

            public string sName;

            /// <summary>
            /// Power values are long, so they can go past the int range.
            /// </summary>
            public long iMaxPower;
            public long iCurrentPower;
            public LeagueType leagueType;
            public int iLeagueRank;
            public string sFightWords;
        }

        public class BattleAttackerTeam:Team
        {
            /// <summary>
            /// Each side's team keeps its own typed role list next to the shared Team fields.
            /// </summary>
            public List<Attacker> dataList = new List<Attacker>();
        }

        public class BattleDefencerTeam :Team
        {
            public List<Defencer> dataList = new List<Defencer>();
        }

        public class SideMotion
        {

            public class Skill
            {
                public enum Target
                {
                    Opposite,
                    All,
                    Self,
                }

                /// <summary>
                /// Starts at 0 until set.
                /// </summary>
                public int remainRoundTimes = 0;
                public int iSkillId;
                public string sName;
                public string sSpriteId;

                public class Effect
                {
                    public int iId;
                    /// <summary>
                    /// One of Opposite, All or Self.
                    /// </summary>
                    public Target effectTarget;
                    public string spriteId;
                    public string sBufferIconId;
                }

                public List<Effect> effectList = new List<Effect>();
            }



            public string sTeamId;
            public int iRoleId;
            /// <summary>
            /// Power and hurt values are long, while the other effects are float.
            /// </summary>
            public long fPowerEffect;
            public float fFirstAttackEffect;
            public float fDefenseEffect;
            public float fDodgeEffect;
            public float fKingEffect;
            public long fHurt;
            public bool bDodgeFlag;
            public Skill skill;

        }

        public class Motion
        {
            /// <summary>
            /// Both sides are created up front, so a new Motion never has a null side.
            /// </summary>
            public SideMotion motionAttackerData = new SideMotion();
            public SideMotion motionDefencerData = new SideMotion();
        }

        public class Round
        {
            /// <summary>
            /// Motions in the order they were added.
            /// </summary>
            public List<Motion> motionList = new List<Motion>();
        }

        /**击落动作，从左到右*/
        public enum HitAction : int
        {
            ShakeLR = 1,//左右摇晃
            BackOne = 2, //后退一个
            Out = 3,//出去
            In = 4,//进来
            Jump = 5,//跳起来
            BackThree = 6,//后退三个
        }

        public enum RoleBattleType
        {
            BattleAttacker,
            BattleDefencer,
        }

        public enum BattleState
        {
            inited,
            effect,
        }

        public enum BattleType
        {
            Pk,
            Instance,
        }

    }
}
