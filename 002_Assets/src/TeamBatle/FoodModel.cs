/*
 * Holds hunger values and two food lists, one per FoodType.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game.Food
{
    public class FoodModel : ModelBase
    {
        public int iHungry;
        public int iMaxHungry;

        /** 主食列表 */
        public List<Food> stapleFoodList;
        /** 小吃列表 */
        public List<Food> snackFoodList;

        public class Food : PropModel
        {
            public FoodType foodType;

            /// <summary>
            /// Parses the same positional array as PropModel and then adds the food type it is
            /// given.
            /// </summary>
            public Food(JArray data , FoodType tp)
                : base(data)
            {
                foodType = tp;
            }
        }

        /// <summary>
        /// Tags which list a Food belongs to.
        /// </summary>
        public enum FoodType
        {
            /** 主食 */
            Staple,
            /** 小吃 */
            Snack,
        }


    }
}
