/*
 * Holds the family boss window's data: a static boss number, plus the boss and its partners, each
 * parsed by position from server arrays.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
namespace Game
{
    public class FamilyMonsterModel : ModelBase
    {
        #region 数据属性
        /// <summary>
        /// Static, so it is shared across model instances; the window title reads it directly.
        /// </summary>
        static public int bossNumber;

        public List<FamilyMonsterPartner> list;

        public FamilyMonster monster;
        #endregion

        #region 内部类
        public class FamilyMonsterPartner
        {
            public int iId;
            // 品质
            public int iQuality;
            // 图标
            public string sIconId;
            // 名称
            public string sName;
            // 等级
            public int iLevel;
            // 基本属性：力量
            public int iPower;
            // 基本属性：智力
            public int iBrains;
            // 基本属性：速度
            public int iSpeed;
            // 基本属性：体格
            public int iPhysique;
            // 基本属性：闪避
            public int iDuck;

            //职业
            public int iOccupation;

            /// <summary>
            /// Positions: 0 id, 1 quality, 2 icon id, 3 name, 4 level.
            /// </summary>
            public FamilyMonsterPartner(JArray data)
            {
                iId = (int)data[0];
                iQuality = (int)data[1];
                sIconId = (string)data[2];
                sName = (string)data[3];
                iLevel = (int)data[4];
            }
        }

        public class FamilyMonster
        {
            public string id;
            public int level;
            public string name;
            public int iconId;
            public int progress;
            public List<List<int>> rewards;
            public bool isNpc;
            /// <summary>
            /// Reads positions 0–4 and 6–7; position 5 holds the partner list, which the controller
            /// parses separately.
            /// </summary>
            public FamilyMonster(JArray data)
            {
                id = (string)data[0];
                level = (int)data[1];
                name = (string)data[2];
                iconId = (int)data[3];
                progress = (int)data[4];
                isNpc =(bool) data[7];
                JArray array = (JArray)data[6];
                // Position 6 is an array of int arrays; e.g. [[1,100],[2,50]] becomes two
                // two-element lists.
                rewards = array.Select(v => ((JArray)v).Select(w => ((JValue)w).Value<int>()).ToList()).ToList();
            }
        }
        #endregion
    }
}
