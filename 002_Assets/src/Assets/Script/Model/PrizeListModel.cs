/*
 * Prize list data: drops, texts, an icon and a quality. onClose is static and shared by every
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	public class PrizeListModel : ModelBase
	{
        public List<DropModel> list;
		public string sTitle;
		public string sName;
		public static Action onClose;
		public string sDesc;
		public string sIconId;
		public int iQuality;
	}
}
