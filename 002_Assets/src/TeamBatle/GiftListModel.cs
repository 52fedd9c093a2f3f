/*
 * Holds the gift list, parsed from positional arrays, and a static id shared by every instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class GiftListModel : ModelBase
    {
        public class Gift
        {
            public int iGiftId;
            public string sIconId;
            public string sName;
            public string sDesc;

            /// <summary>
            /// Reads gift id, icon, name and description from indices 0 to 3.
            /// </summary>
            public Gift(JArray data)
            {
                iGiftId = (int)data[0];
                sIconId = (string)data[1];
                sName = (string)data[2];
                sDesc = (string)data[3];
            }
        }

        public static string sId;
        public List<Gift> giftList;
    }
}
