/*
 * Holds the reward list and the row whose claim is waiting for a reply; Prize reads its fields
 * from a seven-element server array, from 0 id to 6 state.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace  Game
{
	public class TuJianPrizeModel : ModelBase
	{
		public class Prize
		{
			public string sName; 
			public int iOwnedNumber;  //已有武将
			public int iTotalNumber;  // 全部武将
			public string sDesc; // 获取说明
			public int iPrizeNumber; // 颜料数
			public int iState; // 0 未完成 1 完成未领取  -1 已领取

			public int iId;
			public Prize(JArray data)
			{
				iId = (int)data[0];
				sName = (string)data[1];
				iOwnedNumber = (int)data[2];
                iTotalNumber = (int)data[3];
                sDesc = (string)data[4];
				iPrizeNumber = (int)data[5];
				iState = (int)data[6];
			}
		}
		public List <Prize> list;
		public TuJianPrizeItem itemToGet;
	}
}
