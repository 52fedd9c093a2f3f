/*
 * Holds rank, fight counts, cooldown, reset costs and a list of Hero entries. It derives which
 * action the main button offers from the cooldown and the fight counts.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace Game
{
    public class TianTiModel : ModelBase
    {
        public List<Hero> list;
        public int rank = 0;
        public int fightTimes = 0;
        public int maxFightTimes = 0;
        public int cdSeconds = 0;
        public int cdResetCost = 0;
        public int resetCost = 0;
         
        public ButtonStaus buttonStatus
        {
            get
            {
                // Any positive cooldown yields Reset first. With no cooldown, the result is Change
                // while fights remain and Buy once fightTimes reaches maxFightTimes. Example:
                // cdSeconds 0 with 5 of 5 fights used gives Buy.
                if (cdSeconds <= 0)
                {
                    if (fightTimes < maxFightTimes)
                    {
                        return ButtonStaus.Change;
                    }
                    else
                    {
                        return ButtonStaus.Buy;
                    }
                }
                else
                {
                    return ButtonStaus.Reset;
                }
            }
        }


        public class Hero
        {
            public string id;
            public string iconId;
            public int power;
            public string name;
            public int rank;
            /// <summary>
            /// Reads [0] id, [1] name, [2] icon id, [3] power, [4] rank.
            /// </summary>
            public Hero(JArray data)
            {
                id = (string)data[0];
                name = (string)data[1];
                iconId = (string)data[2];
                power = (int)data[3];
                rank = (int)data[4];
            }
        }

        public enum ButtonStaus
        {
            /// <summary>
            /// 换一批
            /// </summary>
            Change,
            /// <summary>
            /// 购买次数
            /// </summary>
            Buy,
            /// <summary>
            /// 重置CD
            /// </summary>
            Reset
        }
    }

    
}
