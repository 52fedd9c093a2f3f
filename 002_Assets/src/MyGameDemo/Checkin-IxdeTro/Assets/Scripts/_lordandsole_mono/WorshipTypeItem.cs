/*
 * Renders one option row in the popup. The popup supplies the data through UpdateData and then
 * calls RefreshView. Clicking anywhere on the row posts a Worship request with the popup's static
 * id and this option's iId.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
namespace Game
{
	public class WorshipTypeItem : UIMerthodExtension
	{
		WorshipTypeModel.WorshipType data;
		public WorshipTypeCtrl mainCtrl;
		UILabel getLabel;
		UILabel costLabel ;
		UISprite iconSprite;
		void Awake()
		{
			costLabel = GetChildComponent<UILabel>("CostLabel");
			getLabel = GetChildComponent<UILabel>("GetLabel");
			iconSprite =this.GetChildComponent<UISprite> ("IconSprite");
			UIEventListener.Get (gameObject).onClick  += OnItemClick;
		}
		
		public void UpdateData(WorshipTypeCtrl ctrl,WorshipTypeModel.WorshipType da)
		{
			mainCtrl = ctrl;
			data = da;
		}
		
		public void  RefreshView()
		{
			// A cost of 0 shows the free label; otherwise, for example, a cost of 50 shows the
			// "xiaohao" text followed by 50 and the cost type's name.
			if(data.cost == 0)
			{
				costLabel.text = Localization.Get("mianfei");
			}
			else{
				costLabel.text = string.Format(Localization.Get("xiaohao")+"{0}{1}",data.cost,data.costTypeStr);
			}
			getLabel.text = string.Format(Localization.Get("hdjy"),data.getExp);
			Statics.SetIconIdToUISprite(iconSprite,data.iconId);
		}
		
		private void OnItemClick(GameObject go)
		{
			NetWork.Post(Modules.Worship,new JArray(WorshipTypeModel.id,data.iId),1,null);
		}
	}
	
	
	
}
