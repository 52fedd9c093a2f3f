using System;

namespace Game
{
    public class SellConfirmModel : ModelBase
    {
        /// <summary>
        /// Starts at 1, so the default amount is a single item.
        /// </summary>
        public int iNumberToSell = 1;
        public int iItemsNumber;
        public Action<int> callback;
        public Action<int, UILabel> sliderAction;
    }
}
