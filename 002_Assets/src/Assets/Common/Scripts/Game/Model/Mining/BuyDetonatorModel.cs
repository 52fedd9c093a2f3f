/*
 * Holds the purchasable items read from the server, each built by Item from a positional array.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game
{
    public class BuyDetonatorModel : ModelBase
    {
        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public List<Item> list;
        public class Item
        {
            /// <summary>
            /// 道具编号
            /// </summary>
            public int iId;
            /// <summary>
            /// 名字
            /// </summary>
            public string sName;
            /// <summary>
            /// 优惠标志
            /// </summary>
            public bool bOffPriceFlag;
            /// <summary>
            /// 优惠价格
            /// </summary>
            public int iOffPrice;
            /// <summary>
            /// 原价
            /// </summary>
            public int iPrice;
            /// <summary>
            /// 剩余时间
            /// </summary>
            public int iRemainTime;
            /// <summary>
            /// 图标编号
            /// </summary>
            public string sIconId;
            /// <summary>
            /// 购买次数
            /// </summary>
            public int iBuyTimes;

            /// <summary>
            /// Expects [id, name, price, offPrice, remaining, buyTimes, offFlag]. sIconId is not
            /// set here, so it stays null.
            /// </summary>
            public Item(JArray data)
            {
                iId = (int)data[0];
                sName = (string)data[1];
                iPrice = (int)data[2];
                iOffPrice = (int)data[3];
                // Uses integer division by 1000, so 90500 becomes 90. Convert.ToInt32 throws
                // OverflowException when the quotient does not fit in an int.
                iRemainTime = Convert.ToInt32((long)data[4] / 1000);
                iBuyTimes = (int)data[5];
                bOffPriceFlag = (bool)data[6];
            }
        }
    }
}
