/*
 * Holds the family store's balance, refresh settings and item list, with each item parsed by
 * position from a server array.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class FamilyStoreModel : ModelBase
    {
        public List<FamilyStoreItem> list;

        public int silver;
        public int refreshCost;
        public int refreshSeconds;
        public int refreshTime;

        public class FamilyStoreItem
        {
            public string name;
            public int id;
            public int cost;
            public int zheCost;
            public bool isOut;
            public string desc;
            public string iconId;

            public int costIconId;

            /// <summary>
            /// 购买次数
            /// </summary>
            public int count;

            public FamilyStoreItem(JArray data)
            {
                id = (int)data[0];
                costIconId = (int)data[1];
                cost = (int)data[2];
                // Position 3 is itself an array holding the icon id, then the name.
                iconId = (string)data[3][0];
                name = (string)data[3][1];
                // The flag at position 4 is inverted, so false marks the item as sold out.
                isOut = !(bool)data[4];
                desc = (string)data[5];
                // Short entries carry no discount: with six elements, count stays 0 and zheCost
                // equals cost. Longer entries supply count at position 6 and the discounted price
                // at 7.
                zheCost = cost;
                if (data.Count>6)
                {
                    count = (int)data[6];
                    zheCost = (int)data[7];
                }
            }

            public FamilyStoreItem() { }
        }

    }
}
