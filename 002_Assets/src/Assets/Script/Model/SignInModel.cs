/*
 * Sign-in data: the signed count, today's flag and the reward list. Each Item is a DropModel that
 * also carries its index.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class SignInModel : ModelBase
    {
        public class PrizeHero
        {
            public string sName;
            public string sIconId;
            public int iQuality;
            public int iCount;
        }
        public class Item : DropModel
        {
            public int iIndex;
            public Item(JArray data, int oIndex)
                : base(data)
            {
                this.iIndex = oIndex;
            }
        }
        public int iSignInCount;
        public List<SignInModel.Item> list;
        public SignInItem selectedItem;
        private SignInModel.Item _hero;
        /// <summary>
        /// Looks only at the last list entry, so list must be set and non-empty. The entry is
        /// cached only when it is a hero drop. Otherwise null is returned and the check runs again
        /// on the next read.
        /// </summary>
        public SignInModel.Item hero
        {
            get
            {
                if (this._hero == null)
                {
                    SignInModel.Item item = this.list[this.list.Count - 1];
                    if (item.dropType == DropType.Hero)
                    {
                        this._hero = item;
                    }
                }
                return this._hero;
            }
        }
        public bool hasGotToday;
    }
}
