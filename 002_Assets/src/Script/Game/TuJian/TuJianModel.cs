/*
 * Stores the hero collection data: Update turns the server array into Hero records plus a gift
 * count, and the Tabs values match the digits in the tab toggle names.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Game
{
	// 图鉴武将信息
    public class TuJianModel : ModelBase
    {
		public enum Tabs
        {
			/// <summary>
			/// Starts at 1, so All, ChuFa and ZengYi are 1, 2 and 3, matching Tab 1 to Tab 3.
			/// </summary>
			All = 1,
			ChuFa,
			ZengYi,
		}

        public class Hero
        {
			public QualityType quality;
			public bool isMine;
			public string sName;
			public string sIconId; 
			public int iFightingType;
            public int iHeroId;
			/// <summary>
			/// Layout: 0 id, 1 icon id, 2 quality as an int, 3 name, 4 fighting type, 5 whether the
			/// player owns the hero.
			/// </summary>
			public Hero(JArray data)
            {
                iHeroId = (int)data[0];
				sIconId = (string)data[1];
                quality = (QualityType)(int)data[2];
				sName = (string)data[3];
				iFightingType = (int)data[4];
				isMine = (bool)data[5];
			}
        }
		public int iHeroGiftCount;
		public static Tabs firstTabToShow;
		public Tabs currenTab; 
		public List <Hero> list;

		public void Update(JArray data)
        {
			JToken heroes = data[0];
			list = new List<Hero>();
            foreach (JToken token in heroes)
            {
				list.Add(new Hero((JArray)token));
			}
			iHeroGiftCount = (int)data[1];
        }  
		            
    }
}
