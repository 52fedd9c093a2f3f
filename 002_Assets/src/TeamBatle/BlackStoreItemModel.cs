/*
 * Wraps a list of JSON objects for one black store entry. The constructor stores the list it is
 * given.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    class BlackStoreItemModel
    {
        public List<JObject> ItemsList;

        public BlackStoreItemModel(List<JObject> itemsList)
        {

            ItemsList = itemsList;
        }
    }
}
