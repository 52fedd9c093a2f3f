/*
 * Holds the exchange item list. Each Item is built from a four-element JArray read by position as
 * type, exchange count, icon id and description.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class ExchangePlaceModel : ModelBase
    {
        public List<Item> list;
        #region inner class
        public class Item
        {
            public int type;
            public int exchangeCount;
            public int iconId;
            public string desc;
            /// <summary>
            /// The explicit casts throw if an element is missing or cannot convert to int or
            /// string.
            /// </summary>
            public Item(JArray data)
            {
                type = (int)data[0];
                exchangeCount = (int)data[1];
                iconId = (int)data[2];
                desc = (string)data[3];
            }
        }
        #endregion
    }
}
