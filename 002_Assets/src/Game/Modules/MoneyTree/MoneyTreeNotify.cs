/*
 * Opening and updating the money tree post the same MoneyTreeInfo request, with 1 or 2 as the
 * payload. One echo handler then either refreshes the open MoneyTreeCtrl or opens it.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	public class MoneyTreeNotify
	{
		public static void Init()
		{
			Messenger.AddListener(NotifyTypes.OpenMoneyTree, delegate
			{
				NetWork.Post(Modules.MoneyTreeInfo, new JArray(1));
			});
			Messenger.AddListener(NotifyTypes.UpdateMoneyTree, delegate
			{
				NetWork.Post(Modules.MoneyTreeInfo, new JArray(2));
			});
			Messenger.AddListener(NotifyTypes.MoneyTreeEcho, delegate(JObject jn)
			{
				MoneyTreeCtrl ctrl = MoneyTreeCtrl.ctrl;
				JToken jToken = jn[(object)"postData"];
				// When element 2 of postData is 2, a reply that finds no open window is dropped
				// instead of opening one.
				bool flag = (int)jToken[(object)2] == 2;
				if (ctrl != null)
				{
					ctrl.UpdateData((JArray)jn[(object)"data"]);
					ctrl.RefreshView();
				}
				else if (!flag)
				{
					MoneyTreeCtrl.Show((JArray)jn[(object)"data"]);
				}
			});
			Messenger.AddListener(NotifyTypes.GetMoneyTreeMoneyEcho, delegate(JObject jn)
			{
				MoneyTreeCtrl ctrl = MoneyTreeCtrl.ctrl;
				if (ctrl != null)
				{
					ctrl.GetMoneyTreeMoneyEcho((JArray)jn[(object)"data"]);
				}
			});
		}
	}
}
