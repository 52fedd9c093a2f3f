/*
 * Shows a popup after a PK win. It lists selectable messages from the model plus a final row for
 * leaving no message, and shows either a gold reward or a warning depending on the amount. Show
 * instantiates the view, then UpdateData sets the model and RefreshView builds the rows and pops
 * the window up. Clicking a row posts the model's message id, the chosen id and the static friend
 * id. The last row, the mask and SendPKWordsEcho all close the window and pass iPostMessageId to
 * FriendsCtrl.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;

namespace Game
{
	public class PKWinnerModel : ModelBase
	{
		public List<Item> list;
		public int iMessageId;
		public int iPostMessageId;
		public Resource resourceType;
		public int iResourceAmount;
		public int iPKMessageId;
		/// <summary>
		/// Static, so one value is shared by every instance; OnItemClick reads it when posting.
		/// </summary>
		public static string sFriendIdToPK;

		public PKWinnerModel()
		{
		
		}
    
		/// <summary>
		/// Each element of li is read as a pair: index 0 is the int id, index 1 the text.
		/// resourceType and iPKMessageId keep their defaults.
		/// </summary>
		public PKWinnerModel(JArray li, int messageId, int amount, int postMessageId)
		{
			list = new List<Item>();
			foreach (var item in li) {
				list.Add(new Item() { id = (int)item[0], text = (string)item[1] });
			}
			iMessageId = messageId;
			iResourceAmount = amount;
			iPostMessageId = postMessageId;
		}

		public class Item
		{
			public string text;
			public int id;
		}
	
	}

	public class PKWinnerCtrl : CtrlBase<PKWinnerModel, PKWinnerCtrl>, ICtrlBase
	{
		UIScrollView scrollView;
		UIGrid grid;
		UISprite maskSprite;
		UISprite bgSprite;
		UILabel descLabel;
		UISprite goldSprite;
		UISprite warnSprite;
		// Use this for initialization
		void Start()
		{
		}
		// Update is called once per frame
		void Update()
		{
	        
		}
	
		protected override void InitLinks()
		{
			maskSprite = GetChildComponent<UISprite>("MaskSprite");
			goldSprite = GetChildComponent<UISprite>("GoldSprite");
			warnSprite = GetChildComponent<UISprite>("WarnSprite");
			descLabel = NGUIUtility.GetChildUILabel(goldSprite.gameObject, "DescLabel");
			bgSprite = GetChildComponent<UISprite>("BGSprite");
	        
			scrollView = GetChildComponent<UIScrollView>("Scroll View");
			grid = scrollView.transform.GetChild(0).GetComponent<UIGrid>();
		}

		/// <summary>
		/// FriendsCtrl is notified immediately, while Close only runs once the pop-down animation
		/// finishes.
		/// </summary>
		public void OnCancelButtonClick()
		{
			PopDown(null);
			if (FriendsCtrl.ctrl != null) {
				FriendsCtrl.ctrl.AfterPKFriend(model.iPostMessageId);
			}
		}

		protected override void InitEventListeners()
		{
			UIEventListener.Get(maskSprite.gameObject).onClick = (GameObject go) => {
				OnCancelButtonClick();
			};
		}

		void PopDown(GameObject go)
		{
			NGUIUtility.PopAnimate(bgSprite.gameObject, false, () => {
				Close();
			});
		}

		public void UpdateData(JArray data)
		{
		}

		public void UpdateData(PKWinnerModel m)
		{
			model = m;
		}

		/// <summary>
		/// count is the list length plus one trailing row. For example, with 3 items, rows 0 to 2
		/// come from the list and row 3 is the no-message row. That row is named "-1" so
		/// OnItemClick can tell it apart from real ids. A positive amount shows the gold label;
		/// zero or less shows the warning.
		/// </summary>
		public void RefreshView()
		{
			var prefab = Global.It.LoadPrefabs("Views/BattleView/PKWordsItem") as GameObject;
			int count = model.list.Count + 1;
			if (model.iResourceAmount > 0) {
				warnSprite.gameObject.SetActive(false);
				goldSprite.gameObject.SetActive(true);
				descLabel.text = string.Format(Localization.Get("jinbi") + " x {0}", model.iResourceAmount);
			} else {
				goldSprite.gameObject.SetActive(false);
				warnSprite.gameObject.SetActive(true);
			}
			for (int i = 0; i < count; i++) {
				GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
				obj.GetComponent<UIDragScrollView>().scrollView = scrollView;
				if (i == count - 1) {
					obj.name = "-1";
					obj.GetComponentInChildren<UILabel>().text = Localization.Get("buliuyan");
				} else {
					PKWinnerModel.Item item = model.list[i];
					obj.name = item.id.ToString();
					obj.GetComponentInChildren<UILabel>().text = item.text;
				}
				UIEventListener.Get(obj).onClick = OnItemClick;
			}
			StartCoroutine(PopUp());
		}

		/// <summary>
		/// Rows carry their ids in their names, which are parsed back here. In the -1 case the
		/// window closes and the post is still sent.
		/// </summary>
		void OnItemClick(GameObject go)
		{
			go.GetComponent<UISprite>().spriteName = "wanjiapaimingxianshiban";
			
			int pkMessageId = Convert.ToInt32(go.name);
			if (pkMessageId == -1) {
				OnCancelButtonClick();
			} else {
				model.iPKMessageId = Convert.ToInt32(go.name);
			}
			NetWork.Post(Modules.FriendPKWords, new JArray() { model.iMessageId, model.iPKMessageId, PKWinnerModel.sFriendIdToPK });
		}

		internal void SendPKWordsEcho()
		{
			OnCancelButtonClick();
		}

		/// <summary>
		/// Grid layout and the scroll reset wait one frame after the pop animation starts.
		/// </summary>
		IEnumerator PopUp()
		{
			NGUITools.AdjustDepth(gameObject, 100);
			NGUIUtility.PopAnimate(bgSprite.gameObject, true);
			yield return null;
			grid.Reposition();
			scrollView.ResetPosition();
		}

		/// <summary>
		/// The callback runs on the new window; UpdateData must precede RefreshView because
		/// RefreshView reads model.
		/// </summary>
		public static void Show(PKWinnerModel data)
		{
			Action<GameObject> popUp = (window) => {
				var ctrl = window.GetComponent<PKWinnerCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
			};
            
			InstantiateView("Views/BattleView/PKWinnerView", popUp);
		}
    
		void ICtrlBase.DestoryWindow()
		{
			DestoryWindow();
		}
    
		string ICtrlBase.Id
		{
			get { return Id; }
		}
	}
}
