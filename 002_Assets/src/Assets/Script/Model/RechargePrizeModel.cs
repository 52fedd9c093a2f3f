/*
 * Recharge reward data. Items parsed from server arrays each hold a diamond threshold, a received
 * flag and drops. A badge holds an icon, description and progress values.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class RechargePrizeModel : ModelBase
    {
        public List<RechargePrizeModel.Item> list = new List<RechargePrizeModel.Item>();
        public int iTotalDiamonds;
        public RechargePrizeItem selectedItem;
        public RechargePrizeModel.Badge badge;

        public class Item
        {
            public List<DropModel> list = new List<DropModel>();
            public int iNeedDiamonds;
            public bool receivedFlag;
            public int iId;
            /// <summary>
            /// Expects data shaped as [id, needed diamonds, drops, received flag]. Index 3 is read
            /// before index 2. Every element of index 2 must itself be a JArray, and each one
            /// becomes a DropModel.
            /// </summary>
            public Item(JArray data)
            {
                this.iId = (int)data[0];
                this.iNeedDiamonds = (int)data[1];
                this.receivedFlag = (bool)data[3];
                JArray jArray = (JArray)data[2];
                foreach (JArray current in jArray)
                {
                    this.list.Add(new DropModel(current));
                }
            }
        }

        public class Badge
        {
            public string sIconId;
            public string desc;
            public int iCurrentValue;
            public int iMaxValue;
        }
    }
}
