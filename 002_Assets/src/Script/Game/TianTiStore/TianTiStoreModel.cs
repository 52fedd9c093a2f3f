/*
 * Holds the store state filled by TianTiStoreCtrl.UpdateData, along with the per-item records
 * built from each server item array.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Game
{
    public class TianTiStoreModel : ModelBase
    {
        public List<TianTiStoreItem> list;
        public int silver;
        public int refreshCost;
        public int refreshSeconds;
        public int refreshTime;

        public class TianTiStoreItem
        {
            public string name;
            public int id;
            public int cost;
            public bool isOut;
            public string desc;
            public string iconId;
            public int costIconId;
            public int count;

            /// <summary>
            /// Layout: 0 id, 1 cost icon id, 2 cost, 3 a pair of icon id and name, 4 a flag that is
            /// inverted into isOut, 5 description, and an optional 6 count.
            /// </summary>
            public TianTiStoreItem(JArray data)
            {
                id = (int)data[0];
                costIconId = (int)data[1];
                cost = (int)data[2];
                iconId = (string)data[3][0];
                name = (string)data[3][1];
                isOut = !(bool)data[4];
                desc = (string)data[5];
                // With a six-element array, count keeps its default of 0.
                if (data.Count > 6)
                {
                    count = (int)data[6];
                }
            }

            public TianTiStoreItem()
            {
            }
        }
    }
}
