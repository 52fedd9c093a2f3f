/*
 * Parses the server's accumulated-recharge reward data. Each Prize comes from a positional array
 * of id, claimed flag, drop arrays and required amount, and each drop array becomes an Item.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class AChargePrizeModel : ModelBase
    {
        public List<Prize> list;
        public int rechargeAmount;
        public string startDay;
        public string endDay;

        public class Prize
        {
            public int id;
            public bool gotFlag;
            public List<Item> list;
            public int needAmount;

            public Prize(JArray data)
            {
                id = (int)data[0];
                gotFlag = (bool)data[1];
                list = new List<Item>();
                // Every element of slot 2 must itself be an array, or the foreach cast fails.
                foreach (JArray dropArray in (JArray)data[2])
                {
                    list.Add(new Item(dropArray));
                }
                needAmount = (int)data[3];
            }
        }

        //奖励物品，顺序同DropModel
        public class Item
        {
            public string sIconId;
            public int iCount;
            public DropType dropType;
            public int iRelationId;

            /// <summary>
            /// Only slots 0, 3, 5 and 6 are read, for icon, count, drop type and relation id. A
            /// shorter array throws on the missing index.
            /// </summary>
            public Item(JArray data)
            {
                sIconId = (string)data[0];
                iCount = (int)data[3];
                dropType = (DropType)(int)data[5];
                iRelationId = (int)data[6];
            }
        }
    }
}
