/*
 * Strength purchase data that reuses the detonator Item and parses the same seven-field array.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class BuyStrengthModel : ModelBase
    {
        public List<Item> list;
        public class Item : BuyDetonatorModel.Item
        {
            public Item(JArray data) : base(data)
            {

            }
        }
    }
}
