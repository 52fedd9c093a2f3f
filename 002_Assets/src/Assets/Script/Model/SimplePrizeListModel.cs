/*
 * A simple prize list: a title and items with icon, count and name. onClose is static.
 */
using System.Collections.Generic;
using System;

namespace Game
{
	public class SimplePrizeListModel : ModelBase
	{
		public class Item
		{
			public string sIconId;
			public int iCount;
			public string sName;
		}
		public string sTitle;
		public List<SimplePrizeListModel.Item> list;
		public static Action onClose;
	}
}
