/*
 * Drives the food window. Show builds the view, UpdateData splits a two-part server array into
 * staple and snack lists on the model, RefreshView puts them onto the grid slots, and SlideIn
 * moves the window on screen. Eating posts a request for the selected icon, and EatFoodEcho
 * applies the reply to that item's count and to the totals. Hunger lives on the model: it is
 * seeded from PlayerModel, replaced on ResourceChange broadcasts, and lowered once a second by
 * CountHungry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game.Food
{
	public class FoodCtrl : CtrlBase<FoodModel, FoodCtrl>, ICtrlBase
	{
		UIGrid stapleFoodGrid;

		UIGrid snackFoodGrid;

		UIButton backButton;

		IconItem selectedIcon;

		UILabel descLabel;

		UIButton eatButton;

		UILabel stapleNumberLabel;

		UILabel snackNumberLabel;

		UILabel hungryLabel;
		
		private void Start()
		{
		}
		
		private void Update()
		{
		}

		protected override void InitLinks()
		{
			stapleFoodGrid = GetChildComponent<UIGrid>("Grid1");
			snackFoodGrid = GetChildComponent<UIGrid>("Grid2");
			backButton = GetChildComponent<UIButton>("BackButton");
			eatButton = GetChildComponent<UIButton>("EatButton");
			descLabel = GetChildComponent<UILabel>("DescLabel");
			stapleNumberLabel = GetChildComponent<UILabel>("StapleNumberLabel");
			snackNumberLabel = GetChildComponent<UILabel>("SnackNumberLabel");
			hungryLabel = GetChildComponent<UILabel>("HungryLabel");
		}

		/// <summary>
		/// Removes the ResourceChange listener added in InitEventListeners, but only while
		/// Global.It still exists.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if(Global.It != null) {
				Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
			}
		}

		protected override void InitEventListeners()
		{
			EventDelegate.Add(backButton.onClick, OnBackClick);
			EventDelegate.Add(eatButton.onClick, OnEatClick);
			Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
		}

		/// <summary>
		/// Replaces the model's hunger with the broadcast values and redraws the label; a running
		/// CountHungry keeps counting down from the new value.
		/// </summary>
		void OnResourceChange(PlayerModel mod)
		{
			model.iHungry = System.Convert.ToInt32(mod.lHungry);
			model.iMaxHungry = System.Convert.ToInt32(mod.iMaxHungry);
			RefreshHungry();
		}

		void OnBackClick()
		{
			SlideOut();
		}

		void OnEatClick()
		{
            // At 18000 or more, a staple item is refused with a localized alert and nothing is
            // posted; snack items still go through.
            if (model.iHungry >= 18000)
            {
                if (selectedIcon.fd.foodType == FoodModel.FoodType.Staple)
                {
                    PopMessageCtrl.Show(Localization.Get("foodalert"));
                    return;
                }
            }
			// The request body is a list of [id, amount] pairs, here a single pair eating one of
			// the selected item.
			JArray data = new JArray();
			data.Add(new JArray(new object[]{selectedIcon.fd.iId, 1}));
			NetWork.Post(Modules.EatFood, data);
		}

		public void UpdateData(JArray data)
		{
			// Index 0 holds staple entries and index 1 snack entries, each parsed by
			// FoodModel.Food; both lists are rebuilt from scratch.
			JArray stapleFoodData = (JArray)data[0];
			JArray snackFoodData = (JArray)data[1];
			model.stapleFoodList = new List<FoodModel.Food>();
			model.snackFoodList = new List<FoodModel.Food>();
			foreach(JArray food in stapleFoodData) {
				model.stapleFoodList.Add(new FoodModel.Food(food, FoodModel.FoodType.Staple));
			}
			foreach(JArray food in snackFoodData) {
				model.snackFoodList.Add(new FoodModel.Food(food, FoodModel.FoodType.Snack));
			}
			model.iHungry = System.Convert.ToInt32(PlayerModel.instance.lHungry);
			model.iMaxHungry = System.Convert.ToInt32(PlayerModel.instance.iMaxHungry);
		}

		public void RefreshView()
		{
			// Eating starts disabled with no description; SelectIcon enables it again if the item
			// it picks has a positive count.
			eatButton.isEnabled = false;
			descLabel.text = string.Empty;
			GameObject iconPrefab = Statics.GetUIView("Views/FoodView/IconItem") as GameObject;
			List<Transform> iconList = stapleFoodGrid.GetChildList();
			// Only as many items as there are grid children are shown; with 5 slots and 3 staples,
			// slots 0-2 are filled and slots 3-4 are hidden below.
			int count = Mathf.Min(iconList.Count, model.stapleFoodList.Count);
			for(int i=0; i<count; ++i) {
				FoodModel.Food fd = model.stapleFoodList[i];
				IconItem item = iconList[i].gameObject.AddComponent<IconItem>();
				item.UpdateData(fd);
				item.RefreshView();
				if(i == 0) {
					SelectIcon(item);
				}
			}
			if(iconList.Count > model.stapleFoodList.Count) {
				for(int i=model.stapleFoodList.Count; i<iconList.Count; ++i) {
					iconList[i].gameObject.SetActive(false);
				}
			}
			iconList = snackFoodGrid.GetChildList();
			count = Mathf.Min(iconList.Count, model.snackFoodList.Count);
			for(int i=0; i<count; ++i) {
				FoodModel.Food fd = model.snackFoodList[i];
				IconItem item = iconList[i].gameObject.AddComponent<IconItem>();
				item.UpdateData(fd);
				item.RefreshView();
				// The first snack is selected only when nothing is selected yet, so with no
				// staples the snack grid gives the default selection.
				if(selectedIcon == null && i == 0) {
					SelectIcon(item);
				}
			}
			if(iconList.Count > model.snackFoodList.Count) {
				for(int i=model.snackFoodList.Count; i<iconList.Count; ++i) {
					iconList[i].gameObject.SetActive(false);
				}
			}
			RefreshBottomLabel();
		}

		public void RefreshBottomLabel()
		{
			int counter = 0;
			// Totals are sums of iCount, e.g. staples with counts 2 and 3 show 5.
			model.stapleFoodList.ForEach(n=>{counter += n.iCount;});
			stapleNumberLabel.text = counter.ToString();

			counter = 0;
			model.snackFoodList.ForEach(n=>{counter += n.iCount;});
			snackNumberLabel.text = counter.ToString();

			RefreshHungry();
			// Stopping by name before starting keeps one CountHungry running however often this is
			// called.
			StopCoroutine("CountHungry");
			StartCoroutine("CountHungry");
		}

		void RefreshHungry()
		{
			// Negative hunger shows as 0, e.g. -3 with max 100 reads 0/100.
			hungryLabel.text = Mathf.Max(model.iHungry, 0) + "/" + model.iMaxHungry;
		}

		public void EatFoodEcho(JArray data)
		{
			// data[1] is an optional message shown when not empty; data[0] is the amount taken off
			// the selected item.
			string msg = (string)data[1];
			if(!string.IsNullOrEmpty(msg)) {
				PopMessageCtrl.Show(msg);
			}
			selectedIcon.fd.iCount -= (int)data[0];
			if(selectedIcon.fd.iCount <= 0) {
				eatButton.isEnabled = false;
			}
			selectedIcon.RefreshView();
			RefreshBottomLabel();
			NetWork.Post(Modules.HeartBeatModule, new JArray());
		}

		void OnIconClick(IconItem it)
		{
			if(selectedIcon != null) {
				selectedIcon.Select(false);
			}
			SelectIcon(it);
		}

		/// <summary>
		/// Eat is enabled only for counts above zero; the name is wrapped in NGUI color markup
		/// ahead of the description.
		/// </summary>
		void SelectIcon(IconItem it)
		{
			selectedIcon = it;
			selectedIcon.Select(true);
			if(it.fd.iCount > 0) {
				eatButton.isEnabled = true;
			}else {
				eatButton.isEnabled = false;
			}
			descLabel.text = "[FF9A00]" + it.fd.sName + "[-]:" + it.fd.sDesc;
		}

		/*滑动动画*/
		public void SlideOut()
		{
			// Other windows come back before the slide; after it ends this window closes and the
			// player state window is asked to open.
			ShowAllVisibleWindow();
			Slide(false, Vector3.down, () => {
				Close();
				Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
			});
		}

		public void SlideIn()
		{
			NGUITools.BringForward(gameObject);
			Slide(true, Vector3.up, () => {
				HideAllVisibleWindow();
			});
		}

		/// <summary>
		/// The callback runs on the new view in a fixed order: UpdateData first because RefreshView
		/// reads the model lists, then the slide.
		/// </summary>
		public static void Show(JArray data)
		{
			var call = new System.Action<GameObject>(window => {
				FoodCtrl ctrl = window.GetComponent<FoodCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				ctrl.SlideIn();
			});
			InstantiateView("Views/FoodView/FoodView", call);
		}

		/// <summary>
		/// Lowers hunger by one each second and redraws; the loop ends once it reaches 0 or below,
		/// and that last tick does not refresh the label.
		/// </summary>
		IEnumerator CountHungry()
		{
			while(true) {
				yield return new WaitForSeconds(1);
				model.iHungry--;
				if(model.iHungry <= 0) {
					yield break;
				}else {
					RefreshHungry();
				}
			}
		}

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
	}
}
