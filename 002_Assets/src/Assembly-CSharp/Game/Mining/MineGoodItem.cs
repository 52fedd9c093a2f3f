/*
 * Shows one shop entry for buying detonators or strength. UpdateData stores a
 * BuyDetonatorModel.Item, and RefreshView(type) shows its prices, purchase count and a countdown;
 * both must precede clicks, which read data and type. A click posts a single purchase when
 * iBuyTimes is 1, opens a quantity picker when it is above 1, and otherwise shows a message. The
 * countdown ticks each second through InvokeRepeating and at zero broadcasts the open-window
 * notice for this entry's type.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	public class MineGoodItem : MonoBehaviour
	{
		/// <summary>
		/// 道具类型
		/// </summary>
		public enum Type
		{
			Detonator,
			Strength
		}
		/// <summary>
		/// Set only by RefreshView; picks the localized name on click and which window notice fires
		/// when the countdown ends.
		/// </summary>
		Type type;
		BuyDetonatorModel.Item data;
		public UISprite icon;
		public GameObject price1;
		public UILabel price1Label;
		public UILabel price2Label;
		public UILabel buyTimeLabel;
		public UILabel remainTimeLabel;

		public UILabel nameLabel;

		public GameObject price2;
		public GameObject buyTime;
		public GameObject remainTime;
		public UIButton button;

		void Start ()
		{
			EventDelegate.Add (button.onClick, OnButtonClick);
		}
		void OnButtonClick ()
		{
			var goodName = type == Type.Detonator ? Localization.Get ("lg") : Localization.Get ("tldj");
			// With iBuyTimes at 1 the purchase is posted straight away with quantity 1.
			if (data.iBuyTimes == 1) {
				NetWork.Post (Modules.BuyDetonatorOrStrength, new JArray {
					new JArray{
						data.iId,
						data.iBuyTimes
					}
				});
			} else if (data.iBuyTimes > 1) {
				SellConfirmCtrl.Show (data.iBuyTimes, num => {
					// A chosen quantity of zero is refused with a message and nothing is posted.
					if (num == 0) {
						PopMessageCtrl.Show (Localization.Get ("bkysl"));
						return;
					}
					NetWork.Post (Modules.BuyDetonatorOrStrength, new JArray {
						new JArray{
							data.iId,
							num
						}
					});
					}, string.Format (Localization.Get ("sfxfgm"), (data.bOffPriceFlag ? data.iOffPrice : data.iPrice), goodName),
					string.Empty,
					(num, label) => {
					// The total uses the offer price when flagged: iOffPrice 8 and num 3 give 24.
					label.text = string.Format (Localization.Get ("sfxfgm2"), (data.bOffPriceFlag ? data.iOffPrice : data.iPrice) * num, num, goodName);
				});
			} else {
				// Zero or negative iBuyTimes only shows a message.
				PopMessageCtrl.Show (Localization.Get ("gmcsyw"));
			}
		}

		void Update ()
		{
		}

		public void UpdateData (BuyDetonatorModel.Item da)
		{
			data = da;
		}

		public void RefreshView (Type tp)
		{
			type = tp;
			// Cancels any earlier ticking so repeated refreshes do not stack repeats.
			CancelInvoke ("TimerHandler");
			// The offer price and the line over the normal price appear only when bOffPriceFlag is
			// set.
			price2.SetActive (data.bOffPriceFlag);
			NGUIUtility.GetChild (price1, "priceLine").SetActive (data.bOffPriceFlag);
			if (data.bOffPriceFlag) {
				price2Label.text = data.iOffPrice.ToString ();
			}
			price1Label.text = data.iPrice.ToString ();
			// A negative iBuyTimes hides the count.
			buyTime.SetActive (data.iBuyTimes >= 0);
			if (data.iBuyTimes >= 0) {
				buyTimeLabel.text = data.iBuyTimes.ToString ();
			}
			remainTime.SetActive (data.iRemainTime > 0);
			if (data.iRemainTime > 0) {
				remainTimeLabel.text = Statics.GetFullTime (data.iRemainTime, "{0}:{1}:{2}", true);
				// The first tick comes after one second, then one every second.
				InvokeRepeating ("TimerHandler", 1, 1);
			}
		}

		void TimerHandler ()
		{
			data.iRemainTime--;
			if (data.iRemainTime <= 0) {
				if (type == Type.Detonator) {
					Messenger.Broadcast (NotifyTypes.OpenBuyDetonatorWindow);
				} else if (type == Type.Strength) {
					Messenger.Broadcast (NotifyTypes.OpenBuyStrengthWindow);
				}
				// Ticking stops at zero or below; the label is still updated with that final
				// value.
				CancelInvoke ("TimerHandler");
			}
			remainTimeLabel.text = Statics.GetFullTime (data.iRemainTime, "{0}:{1}:{2}", true);
		}

		void OnDestroy ()
		{
			// Stops the ticks when the object is destroyed.
			CancelInvoke ("TimerHandler");
		}
	}
}
