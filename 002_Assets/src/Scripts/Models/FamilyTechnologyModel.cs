/*
 * Holds family technology entries and an activity number; each entry reads its name, level and id
 * from positions 0, 1 and 2 of a server array.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class FamilyTechnologyModel : ModelBase
    {
        public List<FamilyTechnologyItem> list;

        public int activityNumber;

        public class FamilyTechnologyItem
        {
            public string name;
            public int id;
            public int level;

            public FamilyTechnologyItem(JArray data)
            {
                id = (int)data[2];
                name = (string)data[0];
                level = (int)data[1];
            }

            public FamilyTechnologyItem() { }
        }
    }
}
