/*
 * Holds the recruit window state: the option list, the reset countdown, the free ten-chance count,
 * and a static request flag shared by all instances. MenuList parses one positional server array,
 * and its iTimeSeconds is filled in afterwards by RecruitCtrl.UpdateData.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Game {
    public class RecruitModel : ModelBase {
		public static bool isRequesting = false;
        public int iRemainResetTime = 0;
        public int timeDiamond = 0;
        public int timeLottery = 0;
        public int iLastTenChanceFreeTimes = 0;

        public List<MenuList> list = new List<MenuList>();

        public class MenuList {
            public int iType;   //招募类型
            public string sIconId;  //图标暂不用
            public Resource resourceType;   //招募消耗的资源类型
            public int iResourceNumber; //招募消耗该资源的数目
            public int iTimeSeconds;    //下次免费招募的时间 单位:秒
            public string sDesc;    //招募的描述
            public int[] qualities;
            public bool openFlag;   //是否开启此招募功能标志
            public int iFragmentsCost = 0;

            /// <summary>
            /// Reads slots 0–7 by position, so a shorter array throws during construction.
            /// </summary>
            public MenuList(JArray data)
            {
                iType = (int)data[0];
                sIconId = (string)data[1];
                resourceType = (Resource)(int)data[2];
                iResourceNumber = (int)data[3];
                sDesc = (string)data[4];
                qualities = ((JArray)data[5]).Select(n => (int)n).ToArray();
                openFlag = (bool)data[6];
                iFragmentsCost = (int)data[7];
            }

			public bool freeFlag {
				get {
					// Only types 2 and 3 can be free. Type 3 with 0 seconds left is free; type 1
					// with 0 is not.
					return iTimeSeconds == 0 && ( iType == 3 || iType == 2 );
				}
			}

            public string sResourceName {
                get {
                    // Looks up the resource by its numeric enum value and reads the name
                    // attribute.
                    return Mapping.GetMapping(Mapping.XmlFile.Mapping, "resources/resource", ((int)resourceType).ToString(), true).Attributes["name"].Value;
                }
            }

            public string sSpriteName {
                get {
                    return Mapping.GetMapping(Mapping.XmlFile.Mapping, "recruits/sprite", iType.ToString(), true).InnerText;
                }
            }
        }
    }
}
