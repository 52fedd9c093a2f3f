/*
 * Holds family monster data read from positional JSON arrays. FamilyMonster copies five fields
 * from its array, FamilyMonsterPartner passes its array unchanged to HeroModule, and the model
 * keeps a partner list plus one monster, with boss number and quality held statically.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class FamilyMonsterModel : ModelBase
    {
        public class FamilyMonsterPartner : HeroModule
        {
            public FamilyMonsterPartner(JArray data)
                : base(data)
            { }
        }

        public class FamilyMonster
        {
            public string id;
            public string iconId;
            public string name;
            public int power;
            public int totalPower;

            /// <summary>
            /// Mind the index order: name is read from 1 and iconId from 2.
            /// </summary>
            public FamilyMonster(JArray data)
            {
                id = (string) data[0];
                name = (string) data[1];
                iconId = (string) data[2];
                power = (int) data[3];
                totalPower = (int) data[4];
            }
        }

        public List<FamilyMonsterPartner> list;
        public FamilyMonster monster;
        public static int bossNumber;
        public static int bossQuality;
    }
}
