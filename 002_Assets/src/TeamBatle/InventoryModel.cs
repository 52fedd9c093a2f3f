/*
 * Holds inventory props and a batch sell count, and derives the total sale price of the props
 * marked sellable.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class InventoryModel : ModelBase
	{
        /// <summary>
        /// Extends Game.PropModel with a description-length check. Inside InventoryModel the name
        /// PropModel refers to this subclass.
        /// </summary>
        public class PropModel : Game.PropModel
        {
            public PropModel(JArray data)
                : base(data)
            {

            }

            /// <summary>
            /// True when sDesc has more than 31 characters. It needs a non-null sDesc.
            /// </summary>
            public bool isTooLong { get { return sDesc.Length > 31; } }
        }

		public InventoryModel() { }

        public List<PropModel> list = new List<PropModel>();
        public int iBatchNumberToSell;

        /// <summary>
        /// Sums price times count over props that are sellable and have a positive count. For
        /// example, props with price 10 and count 3 and price 5 and count 0 total 30.
        /// </summary>
        public int totalPrice
        {
            get
            {
                int total = 0;
                foreach (PropModel p in list)
                {
                    if (p.bSellFlag && p.iCount > 0)
                    {
                        total += p.iSellPrice * p.iCount;
                    }
                }
                return total;
            }
        }
	}
}
