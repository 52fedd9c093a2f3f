/*
 * Holds the parsed state of the spending-reward panel: the date range, remaining seconds, diamond
 * total and reward rows, each row built from one server array.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Game;

public class ConsumeDiamondModel : ModelBase {

    public List<Item> list;
    public int diamondsAmount;

    public int remianTime;
    public string startDay;
    public string endDay;

    public class Item
    {
        public List<Game.DropModel> list;
        public int needDiamondAmount;
        public bool gotFlag;
        public int id;

        /// <summary>
        /// Reads [id, claimed flag, drop arrays, needed diamonds] in that order; every drop entry
        /// must be an array.
        /// </summary>
        public Item(JArray data)
        {
            id = (int)data[0];
            gotFlag = (bool)data[1];
            JArray prizeArray = (JArray)data[2];
            list = new List<Game.DropModel>();
            foreach (JArray dropArray in prizeArray)
            {
                list.Add(new Game.DropModel(dropArray));
            }
            needDiamondAmount = (int)data[3];
        }
    }
}
