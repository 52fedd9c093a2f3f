/*
 * Holds continuous-recharge data. Each Item is read from a JSON array whose element 0 becomes
 * gotFlag and whose element 1 is an array of arrays, each turned into a DropModel.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Game;

public class ContinueRechargeModel : ModelBase
{
    public List<Item> list;
    public int daysAmount;
    public string startDay;
    public string endDay;

    public ContinueRechargeModel()
    {

    }

    public class Item
    {
        public List<DropModel> list;
        public bool gotFlag;
        private int _id;


        public Item(JArray data)
        {
            gotFlag = (bool)data[0];
            JArray items = (JArray)data[1];
            list = new List<DropModel>();
            foreach (JArray item in items)
            {
                list.Add(new DropModel(item));
            }
        }

        public int id
        {
            get
            {
                // The id reads as the stored value plus one, so a stored 0, the default, reads as
                // 1, and day formats the localized dayorder text with it.
                return _id + 1;
            }
            set
            {
                _id = value;
            }
        }

        public string day
        {
            get
            {
                return string.Format(Localization.Get("dayorder"), id);
            }
        }

    }

}
