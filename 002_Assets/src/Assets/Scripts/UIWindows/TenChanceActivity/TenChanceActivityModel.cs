/*
 * Holds the ten-chance activity state; remianTime is in seconds once the controller has converted
 * it.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class TenChanceActivityModel : Game.ModelBase
{
    public List<Item> list;
    public int timesAmount;
    public int remianTime;
    public string startDay;
    public string endDay;

    public class Item
    {
        public List<Game.DropModel> list;
        public int needTimesAmount;
        public bool gotFlag;
        public int id;

        /// <summary>
        /// Reads [0] id, [1] claimed flag, [2] drop arrays, [3] required times amount.
        /// </summary>
        public Item(JArray data)
        {
            id = (int)data[0];
            gotFlag = (bool)data[1];
            JArray lij = (JArray)data[2];
            list = new List<Game.DropModel>();
            foreach (JArray raw in lij)
            {
                list.Add(new Game.DropModel(raw));
            }
            needTimesAmount = (int)data[3];
        }
    }
}
