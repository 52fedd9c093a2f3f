/*
 * Builds a hero record from a positional JSON array, optionally with its skill list. It exposes
 * derived values for placement, whether the hero is the player's own, and breakthrough percentage.
 * The single-array constructor reads fifteen fixed fields, then reads later groups only when the
 * array is long enough. Shorter arrays leave those later fields at their defaults. The two-array
 * constructor runs it first and then adds one Skill per skill entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class HeroModule
    {

        public class Skill
        {
            public SkillType type;
            public string sName;
            public string sDesc;
            public string sCooperationDesc; // 合作技能描述
        }

        /// <summary>
        /// Every constructor chains here, so heroes start clickable. The field initializers also
        /// start enablePopExp, bIsMine and NoZhuHun as true.
        /// </summary>
        public HeroModule()
        {
            heroClickable = true;
        }
        public bool enablePopExp = true;

        public bool bIsMine = true;

        //阵营成员各项属性
        public bool NoZhuHun = true;

        /// <summary>
        /// Indices 0 to 14 are required. Index 11 and index 12 are read as long values.
        /// </summary>
        public HeroModule(JArray hero)
            : this()
        {
            iId = (int)hero[0];
            sIconId = (string)hero[1];
            sName = (string)hero[2];
            iQuality = (int)hero[3];
            iFightingType = (int)hero[4];
            iLevel = (int)hero[5];
            iAwakeLevel = (int)hero[6];
            iMaxAwakeLevel = (int)hero[7];
            iPower = (int)hero[8];
            iWeaponLevel = (int)hero[9] ;
            iMaxWeaponLevel = (int)hero[10] ;
            iExp = (long)hero[11];
            iNeedExp = (long)hero[12];
            iSite = (int)hero[13];
            sDesc = (string)hero[14];
            heroClickable = true;
            // Needs at least 18 elements. An array of 17 skips indices 15 and 16 too, and an array
            // of 20 reads 15 to 18 but leaves Attr to King at 0.
            if (hero.Count > 17)
            {
                sRecruitDesc = (string)hero[15];
                breakthroughLevel = (int)hero[16];
                perfectMix = (float)hero[17];
            }
            if (hero.Count > 18)
            {
                breakthroughPower = (int)hero[18];
            }
            // Read only from 23 elements up. NoZhuHun is true only when all four values are 0. For
            // example, Attr 3 makes it false.
            if (hero.Count > 22)
            {
                Attr = (int)hero[19];
                Defense = (int)hero[20];
                Dodge = (int)hero[21];
                King = (int)hero[22];
                NoZhuHun =  (Attr == 0 && Defense == 0 && Dodge == 0 && King == 0);
            }
        }

        /// <summary>
        /// Each skill entry is a four-element array: the type as an int, then name, description and
        /// cooperation description.
        /// </summary>
        public HeroModule(JArray hero, JArray skills)
            : this(hero)
        {
            skillList = new List<Skill>();
            foreach (JArray s in skills)
            {
                skillList.Add(new Skill() { 
                    type = (SkillType)(int)s[0],
                    sName = (string)s[1],
                    sDesc = (string)s[2],
                    sCooperationDesc = (string)s[3]
                });
            }
        }

        public int iId;
        public string sIconId;
        public string sName;
        public int iQuality;
        public int iFightingType;
        public int iLevel;
        public int iAwakeLevel;
        public int iPower;

        public int iWeaponLevel;
        public long iExp;
        public long iNeedExp;
        public int iSite;
        public string sDesc;
        public List<Skill> skillList;
        public int iMaxAwakeLevel;
        public int iMaxWeaponLevel;
        public string sRecruitDesc;          //招募界面描述
        public WindowType belongWindowType;  //来自哪个窗口界面
        //突破
        public int breakthroughLevel;
        public float perfectMix;
        public int breakthroughPower;
        //属性加成
        public int Attr;
        public int Defense;
        public int Dodge;
        public int King;
        public bool heroClickable;

        //这个hero可不可以上阵
        public bool isUp
        {
            get { return iSite != -1; }
        }

        public bool isHost
        {
            // Compares against PlayerModel.instance, which must be set before this is read.
            get { return iId == PlayerModel.instance.iHeroId; }
        }

        public string breakthroughPer
        {
            get
            {
                // Formats the ratio as a percentage. For example, a perfectMix of 0.5 gives "50%".
                return perfectMix * 100 + "%";
            }
        }

        public enum SkillType
        {
            /** 主动突击技能 */
            Normal = 1,
            /** 武功合击技能 */
            Cooperation = 2,
        }

    }

}
