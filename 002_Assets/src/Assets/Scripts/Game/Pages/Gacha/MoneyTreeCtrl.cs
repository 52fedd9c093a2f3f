/*
 * Runs the money-tree panel. Show instantiates the view, then loads the server array into the
 * model, refreshes the view, slides it in and starts polling by broadcasting UpdateMoneyTree every
 * six seconds. The play button sets playing and posts a request. GetMoneyTreeMoneyEcho shakes the
 * god sprite, fades out the cost and rolls the digit counter. Each digit roll calls Register when
 * its tween ends, and the fifth call clears playing and broadcasts an update. While playing,
 * clicks are ignored and RefreshView updates only the message labels.
 */
namespace Game
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using DG.Tweening;
	using Newtonsoft.Json.Linq;

	public class MoneyTreeCtrl:CtrlBase<MoneyTreeModel,MoneyTreeCtrl>,ICtrlBase
	{
		private GameObject content;
		private UIButton playButton;
		private UIButton backButton;
		private UIButton rechargeButton;
		private UILabel timeLabel;
		private UILabel tipsLabel;
		private UILabel needLabel;
		private GameObject over;//今日机会用光了。
		private GameObject messageContainer;
		private UISprite needContainer;
		private RollConatiner cellsContainer;
		private Tweener ani;
		/// <summary>
		/// Counts Register calls since the last echo; GetMoneyTreeMoneyEcho resets it to zero.
		/// </summary>
		private int counter;
		/// <summary>
		/// Set by Begin and cleared only in Register, so the panel stays locked until the digit
		/// rolls report back.
		/// </summary>
		public  bool playing;
		private GameObject tree;
		private GameObject god;
		private GameObject goldCoin;

		protected override void InitLinks ()
		{
			content = NGUIUtility.GetChild(gameObject,"ContentBackground");
			messageContainer = NGUIUtility.GetChild(gameObject,"MessageContainer");
			tree = NGUIUtility.GetChild(content,"Tree");
			cellsContainer = GetComponentInChildren<RollConatiner>();
			playButton = NGUIUtility.GetChildUIButton(tree,"PlayButton");
			timeLabel = this.GetChildComponent<UILabel>("TimeLabel");
			tipsLabel = this.GetChildComponent<UILabel>("TipsLabel");
			needContainer = NGUIUtility.GetChildComponent<UISprite>(tree,"Need");
			needLabel = NGUIUtility.GetChildComponent<UILabel>(needContainer.gameObject,"NeedLabel");
			over = NGUIUtility.GetChild(tree,"Over");
			god = NGUIUtility.GetChild(tree,"God");
			goldCoin = NGUIUtility.GetChild(god,"GoldCoin");
			goldCoin.SetActive(false);

			backButton = GetChildUIButton("BackButton");
			rechargeButton = GetChildUIButton("RechargeButton");
		}

		protected override void InitEventListeners ()
		{
			goldCoin.GetComponent<UISpriteAnimation>().OnCompleteEvent += (GameObject go)=>{
				go.SetActive(false);
			};
			UIEventListener.Get(playButton.gameObject).onClick = OnButtonClick;
			UIEventListener.Get(backButton.gameObject).onClick = OnButtonClick;
			UIEventListener.Get(rechargeButton.gameObject).onClick = OnButtonClick;
		}

		private void OnButtonClick(GameObject go)
		{
			var name = go.name;
			// Buttons are matched by GameObject name, so renaming one in the prefab silently
			// disables it.
			if(!playing){
				switch(name)
				{
				case "PlayButton":
					Begin();
					break;
				case "BackButton":
					SlideOut();
					break;
				case "RechargeButton":
					Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
					break;
				}
			}
		}

		/// <summary>
		/// Layout: [0] remaining time in milliseconds, stored in seconds (90500 becomes 90), [1]
		/// diamond cost, [2] chances left, [3] total days, [4] pairs formatted into message lines;
		/// the message list is rebuilt on each call.
		/// </summary>
		public void UpdateData(JArray data)
		{
			model.remianTime = System.Convert.ToInt32((long)data[0]/1000);
			model.needDiamond = (int)data[1];
			model.lastChances = (int)data[2];
			model.totalDay = (int)data[3];
			model.message = new List<string>();
			foreach(JArray item in (JArray)(data[4])){
				model.message.Add(string.Format(Localization.Get("gxyd"),item[0],item[1]));
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy();
			// Removes the countdown and the repeating Request so neither fires after the object is
			// gone.
			Timer.RemoveTimer("MoneyTreeTimer");
			CancelRequest();
		}

		public void Request()
		{
			Messenger.Broadcast(NotifyTypes.UpdateMoneyTree);
		}

		public void CancelRequest()
		{
			CancelInvoke("Request");
		}

		public void RefreshView()
		{
			if(!playing){
				// Removing first keeps a single countdown under this name when the view is
				// refreshed repeatedly.
				Timer.RemoveTimer("MoneyTreeTimer");
				Timer.AddTimer("MoneyTreeTimer",model.remianTime,TimerUpdate);
				if(model.lastChances == 0){
					needContainer.alpha = 0;
					playButton.gameObject.SetActive(false);
					over.SetActive(true);
				}else{
					playButton.gameObject.SetActive(true);
					over.SetActive(false);
					// Finishing a running fade applies its final alpha before the zero check
					// below.
					if(ani != null){
						if(ani.IsPlaying())
							ani.Complete();
					}
					// Fades in only when hidden, such as after the echo faded it to zero.
					if(needContainer.alpha == 0)
						ani = DOTween.To(()=>0,(float va)=>{
							needContainer.alpha = va;
						},1,0.3f);
					needLabel.text = string.Format(Localization.Get("xu0"),model.needDiamond);
				}
				tipsLabel.text = string.Format(Localization.Get("moneytreetip"),model.totalDay,model.lastChances);
				// Minus one is the counter's initial value, so the first refresh shows 00000 and
				// later refreshes keep the rolled number.
				if(cellsContainer.GetNumber() == -1)
					cellsContainer.SetNumber(0);
			}
			// Runs even while playing; labels beyond the message count are blanked.
			for (int i = 0; i < messageContainer.transform.childCount; i++) {
				var child = messageContainer.transform.GetChild(i);
				var deslb = child.GetComponent<UILabel>();
				if (i >= model.message.Count)
				{
					deslb.text = string.Empty;
					continue;
				}
				deslb.text = model.message[i];
			}
		}

		private void TimerUpdate(TimerArgs args){
			timeLabel.text = Statics.GetShortTime(args.Second);
		}

	    public void SlideOut()
	    {
            // Other windows are shown again before sliding out, and they are hidden only after
            // SlideIn finishes.
            ShowAllVisibleWindow();
			NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
	        {
	            Close(string.Empty);
	        },0);
	    }

		private void SlideIn()
		{
			NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
	        {
                HideAllVisibleWindow();
            }, 0);
		}

		public static void Show(JArray data)
		{
			System.Action<GameObject> callback = (GameObject window) => {
                var ctrl = window.GetComponent<MoneyTreeCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
				ctrl.SlideIn();
				// Polling starts only after the first refresh and slide-in.
				ctrl.Invoke();
            };
			InstantiateView("Views/MoneyTreeView/MoneyTreeView", callback);
		}
		
		private void Invoke()
		{
			// First Request after six seconds, then every six seconds until CancelRequest.
			InvokeRepeating("Request",6,6);
		}

		public void Begin()
		{
			playing = true;
			NetWork.Post(Modules.GetMoneyTreeMoneyInfo, new JArray());
		}

		public void Register()
		{
			// Each digit roll calls this when its tween ends; the fifth call unlocks the panel and
			// asks for fresh data.
			if(++counter == 5)
			{
				playing = false;
				Messenger.Broadcast(NotifyTypes.UpdateMoneyTree);
			}
		}

		public void PlayGoldAnimation(){
			goldCoin.SetActive(false);
			// Three rotations of 0.2, 0.4 and 0.2 seconds, looped twice, take 1.6 seconds before
			// the coin animation restarts; the coin hides itself when its animation completes.
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(god.transform.DOLocalRotate(new Vector3(0, 0, 15),0.2f).SetEase(Ease.Linear));
			mySequence.Append(god.transform.DOLocalRotate(new Vector3(0, 0, -15),0.4f).SetEase(Ease.Linear));
			mySequence.Append(god.transform.DOLocalRotate(new Vector3(0, 0, 0),0.2f).SetEase(Ease.Linear));
			mySequence.SetLoops(2).SetEase(Ease.Linear).OnComplete(()=>{
				goldCoin.SetActive(true);
				goldCoin.GetComponent<UISpriteAnimation>().ResetToBeginning();
			});
		}
		
		public void GetMoneyTreeMoneyEcho(JArray data)
		{
			var numbe = (int)data[0];
			// Resetting here makes the next unlock wait for five fresh completions.
			counter = 0;
			if(ani != null){
				if(ani.IsPlaying())
					ani.Complete();
			}
			PlayGoldAnimation();
			ani = DOTween.To(()=>1,(float va)=>{
				needContainer.alpha = va;
			},0,0.3f);
			cellsContainer.PlayRollAnimation(numbe);
		}
	}
}
