/*
 * Month card data: the list of cards plus the indexes and type picked for receiving or buying.
 * Each card carries a price, remaining days, ownership flags and gift lists.
 */
using System.Collections.Generic;

namespace Game
{
    public class MonthVipModel : ModelBase
    {
        public List<MonthVIP> list = new List<MonthVIP>();
        public int iIndexToReceive;
        public int iTypeToBuy;
        public bool bJustBuyed;
        public short iObjIndexToBuy;

        /// <summary>
        /// Values are set explicitly to 1, 2 and 4, so casting 3 to this type gives no named
        /// member.
        /// </summary>
        public enum CardType
        {
            Lower = 1,
            Middle = 2,
            Minner = 4,
        }

        public class MonthVIP
        {
            public int iPrice;
            public int remainDays;
            public bool hasReceivedFlag;
            public bool hasOwnedFlag;
            public List<DropModel> imediateGifts;
            public List<DropModel> dailyGifts;
            public string desc;
            public int iType;
            public string sName;
            /// <summary>
            /// Creates both gift lists so they are empty rather than null before they are filled.
            /// </summary>
            public MonthVIP()
            {
                imediateGifts = new List<DropModel>();
                dailyGifts = new List<DropModel>();
            }
        }
    }
}
