/*
 * Data model for the family battlefield screen: a list of entries, each built from a five-element
 * JArray, plus progress, a time value and a challenged flag. maxProgress is derived from the list
 * length rather than stored.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class FamilyBattleFieldModel:ModelBase
	{        
		/// <summary>
		/// Cast directly from the integer in data[3], so 2 gives Closed, 1 Opening and 0 Opened;
		/// other numbers give an unnamed value.
		/// </summary>
		public enum BoxStatus
        {
            Closed = 2,
            Opening = 1,
            Opened = 0
        }

        public class FamilyBattleFieldItem
        {
            public string name;
            public string iconId;
            public string id;
            public bool isLocked;
            public BoxStatus boxStatus;
            /// <summary>
            /// Derived, not stored: an entry counts as killed whenever killerName is non-empty. A
            /// null or empty name means not killed.
            /// </summary>
            public bool isKilled { get { return !string.IsNullOrEmpty(killerName); } }
            public string killerName;
            public int index;
            public int quality;

            /// <summary>
            /// Reads positions 0 to 4 only; isLocked, index and quality keep their defaults (false,
            /// 0, 0) unless set elsewhere.
            /// </summary>
            public FamilyBattleFieldItem(JArray data)
            {
                id = (string)data[0];
                name = (string)data[1];
                iconId = (string)data[2];
                boxStatus = (BoxStatus)(int)data[3];
                killerName = (string)data[4];
            }
        }

		public List<FamilyBattleFieldItem> list;
        public int progress;
        /// <summary>
        /// Equals the number of entries, so with 5 entries maxProgress is 5. It throws if list is
        /// still null.
        /// </summary>
        public int maxProgress { get { return list.Count; } }
        public int time;
        public bool hasChallenged;
	}
}
