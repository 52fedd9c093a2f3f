/*
 * Shows the monthly VIP cards. Show instantiates the view, parses the server array into
 * model.list, builds one card per entry and slides in through a coroutine. Each card is named
 * after its list index, so click handlers read the parent name to find the entry. Buying
 * broadcasts Recharge with price and type. After RechargeCompleted sets bJustBuyed, the next
 * RefreshView updates only the bought card and shows its immediate gifts. Receiving posts a
 * request, and the echo uses one day, marks the card received, redraws it and opens a prize
 * window.
 */
namespace Game
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Newtonsoft.Json.Linq;
	using DG.Tweening;

	public class MonthVIPCtrl:CtrlBase<MonthVipModel,MonthVIPCtrl> , ICtrlBase
	{
		private GameObject itemPrefab;
		[HideInInspector]
		public UITable grid;
		private UIButton backButton;
		private UIScrollView scrollView;
		void Start () {
		}
		void Update () {
		}
		protected override void InitLinks ()
		{
			grid = this.GetChildComponent<UITable>("MainGrid");
			scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
			backButton = this.GetChildComponent<UIButton>("BackButton");
		}

		protected override void InitEventListeners ()
		{
			EventDelegate.Set(backButton.onClick,OnBackClick);
		}

		void OnBackClick()
		{
			SlideOut();
		}

		public void UpdateData(JArray data)
		{
			// Entry layout: [0] type, [1] price, [2] name, [3] immediate gifts or null, [4] daily
			// gifts or null, [5] owned, [6] received, [7] remaining days, [8] description. Entries
			// that are not arrays are skipped.
			JArray monthvip = (JArray)(data[0]);
			// Clearing first keeps list indexes in step with the card names set in RefreshView.
			model.list.Clear();
			foreach(JToken item in monthvip){
				var t = item as JArray;
				var vipModel = new MonthVipModel.MonthVIP();
				if(t != null){
					if(t[3].Type != JTokenType.Null)
					{
						foreach (JToken go in (JArray)t[3])
						{
							vipModel.imediateGifts.Add(new DropModel ((JArray)go));
						}
					}
					if(t[4].Type != JTokenType.Null)
					{
						foreach (JToken go in (JArray)t[4])
						{
							vipModel.dailyGifts.Add(new DropModel ((JArray)go));
						}
					}
					vipModel.sName = (string)t[2];
					vipModel.iPrice = (int)t[1];
					vipModel.hasOwnedFlag = (bool)t[5];
					vipModel.hasReceivedFlag = (bool)t[6];
					vipModel.remainDays = (int)t[7];
					vipModel.desc = (string)t[8];
					vipModel.iType = (int)t[0];
					this.model.list.Add(vipModel);
				}
			}
		}
		private void OnPurchaseClick(GameObject go)
		{
			// The parent name is the index string set in RefreshView; a card named "2" maps to
			// model.list[2].
			var index = System.Convert.ToInt16(go.transform.parent.name);
			var md = this.model.list[index];
			this.model.iTypeToBuy = md.iType;
			this.model.iObjIndexToBuy = index;
			Messenger.Broadcast<int,int>(NotifyTypes.Recharge,md.iPrice,md.iType);
		}

		private void OnReceiveClick(GameObject go)
		{
			var index = System.Convert.ToInt16(go.transform.parent.name);
			var md = this.model.list[index];
			this.model.iIndexToReceive = index;
			NetWork.Post(Modules.GetMonthVIPDailyPrize,new JArray(md.iType));
		}
		
		public void RefreshView()
		{
			// Redraws only the bought card, found by the stored grid index, and looks up the entry
			// by type. The flag is reset so later refreshes rebuild the whole list.
			if(model.bJustBuyed)
			{
				model.bJustBuyed = false;
				var child = grid.GetChildList()[model.iObjIndexToBuy];
				var md = model.list.FirstOrDefault(n=>n.iType == model.iTypeToBuy);
				if(md != null)
				{
					if(md.imediateGifts != null && md.imediateGifts.Count > 0)
						SimplePrizeListCtrl.Show(Localization.Get("hdjl"),md.imediateGifts);
					RefreshOther(child.gameObject,md);
				}
				return;
			}
			// itemPrefab must be loaded before RefreshContainer, because RefreshGrid clones it for
			// every gift.
			itemPrefab = Global.It.LoadPrefabs("Views/Widget/ItemPrefab") as GameObject;
			var go = Global.It.LoadPrefabs("Views/MonthVIPView/NormalCard") as GameObject;
			var go1 = Global.It.LoadPrefabs("Views/MonthVIPView/MinerCard") as GameObject;
			for(int i = 0;i < model.list.Count;i++)
			{
				var md = model.list[i];
				GameObject child;
				// Type 4 uses the miner card; every other type uses the normal card.
				if(md.iType != 4)
					child = NGUITools.AddChild(grid.gameObject,go);
				else
					child = NGUITools.AddChild(grid.gameObject,go1);
				RefreshContainer(child,md);
				child.name = i.ToString();
			}
			// A new card's size takes effect only a frame later, so the table is repositioned and
			// the scroll reset in the coroutine.
			StartCoroutine(_refresh());
			CtrlBase<ModelBase,WaitingCtrl>.Close(string.Empty);
		}

		System.Collections.IEnumerator _refresh()
		{
			yield return null;
			grid.repositionNow = true;
			scrollView.ResetPosition();
		}

		private void RefreshOther(GameObject go,MonthVipModel.MonthVIP md)
		{
			var priceLabel = NGUIUtility.GetChildComponent<UILabel>(go,"PriceLabel");
			var dayLabel = NGUIUtility.GetChildComponent<UILabel>(go,"DayLabel");
			var alRecevLabel = NGUIUtility.GetChildUILabel(go,"TipLabel");
			var getBtn = NGUIUtility.GetChildUIButton(go,"GetButton");
			var buyBtn = NGUIUtility.GetChildUIButton(go,"BuyButton");
			var scpt = NGUIUtility.GetChild(go,"TitleSprite");
			var title = NGUIUtility.GetChildUILabel(scpt,"TitleLabel");
			var spt = NGUIUtility.GetChildUISprite(scpt,"Sprite");
			var morelbl = NGUIUtility.GetChildUILabel(go,"MoreDescLabel");
			if(md.iType != 4 && !string.IsNullOrEmpty(md.desc))
			{
				// Height grows only when the text changes, so redrawing the same card after a
				// purchase or a receive does not add the label height plus 30 again.
				bool grow = morelbl.text != md.desc;
				morelbl.text = md.desc;
				if(grow)
					go.GetComponent<UIWidget>().height += morelbl.height + 30;
			}
			else if(md.iType != 4)
			{
				morelbl.gameObject.SetActive(false);
			}
			priceLabel.text =  md.iPrice + " " + Localization.Get("yuan");
			title.text = md.sName;
			dayLabel.text = md.remainDays > 0 ? md.remainDays.ToString() : "--";
			alRecevLabel.gameObject.SetActive(false);
			getBtn.gameObject.SetActive(false);
			buyBtn.gameObject.SetActive(false);
			var ss = string.Empty;
			var c = new Color(1,1,1,1);
			// Types 1, 2 and 4 pick a title sprite and gradient color; any other type keeps an
			// empty sprite name and white. Byte values are divided by 255, so 180 becomes about
			// 0.706.
			switch(md.iType)
			{
			case 1:
				ss = "chujiyueka";
				c = new Color(180,106,171,255) / 255;
				break;
			case 2:
				ss = "zhongjiyueka";
				c = new Color(222,90,60,255) / 255;
				break;
			case 4:
				ss = "kuanggongka";
				c = new Color(181,194,60,255) / 255;
				break;
			}
			title.gradientBottom = c;
			spt.spriteName = ss;
			// Not owned shows the buy button. Owned and received, or type 4, shows a label. Owned
			// but not yet received shows the get button.
			if(!md.hasOwnedFlag)
			{
				buyBtn.gameObject.SetActive(true);
				UIEventListener.Get(buyBtn.gameObject).onClick = OnPurchaseClick;
			}
			else if(md.hasReceivedFlag || md.iType == 4)
			{
				alRecevLabel.gameObject.SetActive(true);
				if(md.iType == 4)
				{
					alRecevLabel.text = Localization.Get("ygm");
				}
				else
				{
					alRecevLabel.text = string.Format("[FF0000]{0}[-]",Localization.Get("yilingqu"));
				}
			}
			else
			{
				getBtn.gameObject.SetActive(true);
				UIEventListener.Get(getBtn.gameObject).onClick = OnReceiveClick;
			}
		}

		private void RefreshContainer(GameObject go,MonthVipModel.MonthVIP md)
		{
			if(md.iType != 4)
			{
				if(md.imediateGifts.Count > 0)
				{
					var grid1 = NGUIUtility.GetChildComponent<UIGrid>(go,"Grid1");
					RefreshGrid(grid1,md.imediateGifts);
				}
				if(md.dailyGifts.Count > 0)
				{
					var grid2 = NGUIUtility.GetChildComponent<UIGrid>(go,"Grid2");
					RefreshGrid(grid2,md.dailyGifts);
				}
			}
			else
			{
				var desc = NGUIUtility.GetChildComponent<UILabel>(go,"DescLabel");
				if(desc != null)
				{
					desc.text = md.desc;
					// The miner card fits 162 units of text; a 200-high description grows the card
					// by 38.
					if(desc.height > 162)
					{
						go.GetComponent<UIWidget>().height += desc.height - 162;
					}
				}
			}
			RefreshOther(go,md);
		}
		private void RefreshGrid(UIGrid grid,List<DropModel> list)
		{
			// Destroy takes effect only at the end of the frame, so each child is also removed
			// from the grid before new items are added.
			var preChild = grid.GetChildList();
			preChild.ForEach((child) =>
			{
				Destroy(child.gameObject);
				grid.RemoveChild(child);
			});
			for(int i = 0;i < list.Count; i ++)
			{
				var md = list[i];
				var item = NGUITools.AddChild(grid.gameObject,itemPrefab);
				var prefab = item.AddComponent<ItemPrefab>();
				prefab.UpdateData(md.sIconId,md.iCount);
				prefab.RefreshView();
			}
			grid.repositionNow = true;
		}
	    public void SlideOut()
	    {
			ShowAllVisibleWindow();
            Slide(false, Vector3.down, () =>
	        {
	            Close(string.Empty);
	        },0);
	    }

		System.Collections.IEnumerator SlideIn()
		{
			NGUITools.BringForward(gameObject);
			// Waits a frame after bringing the window forward before OnSceen and the slide.
			yield return null;
			OnSceen();
            Slide(true, Vector3.up, () =>
	        {
                HideAllVisibleWindow();
            }, 0);
		}

		public static void Show(JArray data)
		{
			System.Action<GameObject> callback = (GameObject window) => {
                var ctrl = window.GetComponent<MonthVIPCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				ctrl.StartCoroutine(ctrl.SlideIn());
            };
			InstantiateView("Views/MonthVIPView/MonthVIPView",callback,null,string.Empty,true);
		}

		internal void GetMonthVIPDailyPrizeEcho()
		{
			// iIndexToReceive was set by OnReceiveClick and indexes both the model list and the
			// grid children.
			var md = this.model.list[model.iIndexToReceive];
			// One day of the card is used up.
			md.remainDays --;
			md.hasReceivedFlag = true;
			RefreshOther(grid.GetChildList()[model.iIndexToReceive].gameObject,md);
			if(md.dailyGifts.Count >0)
			{
				Messenger.Broadcast<PrizeListModel>(NotifyTypes.OpenPrizeWindow,new PrizeListModel(){
					sIconId = PlayerModel.instance.sHeorIconId,
					iQuality = PlayerModel.instance.iHeroQuality,
					sDesc = Localization.Get("jgz"),
					sTitle = string.Empty,
					list = md.dailyGifts
				});
			}
		}

		internal void RechargeCompleted(bool successFlag)
		{
			// A failed recharge changes nothing.
			if(successFlag){
				model.bJustBuyed = true;
				Messenger.Broadcast(NotifyTypes.OpenMonthVIPWindow);
			}
		}
	}
}
