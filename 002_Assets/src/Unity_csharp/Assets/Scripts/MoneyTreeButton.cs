/*
 * Button that can swing back and forth in a looping rotation, show or hide itself, and broadcast
 * OpenMoneyTree when clicked.
 */
using UnityEngine;
using DG.Tweening;

namespace Game {
	public class MoneyTreeButton : MonoBehaviour {
		
		UISpriteAnimation ani;
		UIButton button;
		Sequence mySequence;
		
		
		void Awake() {
			ani = GetComponent<UISpriteAnimation>();
			button = GetComponent<UIButton>();
		}
		
		void Update () {
		
		}
		
		/// <summary>
		/// One cycle rotates to +10 degrees in 0.15 s, to -10 degrees in 0.3 s, then back to 0 in
		/// 0.15 s, for 0.6 s in all, and repeats without end. Repeated play calls reuse the
		/// existing sequence.
		/// </summary>
		public void SetAnimation(bool play) {
			if(play) {
				if(mySequence == null) {
					mySequence = DOTween.Sequence();
					mySequence.Append(transform.DOLocalRotate(new Vector3(0,0,10), 0.15f).SetEase(Ease.Linear));
					mySequence.Append(transform.DOLocalRotate(new Vector3(0,0,-10), 0.3f).SetEase(Ease.Linear));
					mySequence.Append(transform.DOLocalRotate(new Vector3(0,0,0), 0.15f).SetEase(Ease.Linear));
					mySequence.SetLoops(-1).SetEase(Ease.Linear);
				}
			}
			else {
				if(mySequence != null) {
					// The rotation is reset before the kill so that stopping mid-swing does not
					// leave the button tilted.
					transform.localRotation = Quaternion.identity;
					mySequence.Kill();
					mySequence = null;
				}
			}
		}
		
		/// <summary>
		/// ボタンを表示する
		/// </summary>
		public void Show() {
			gameObject.SetActive(true);
		}
		
		/// <summary>
		/// ボタンを非表示にする
		/// </summary>
		public void Hide() {
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// ボタンが押された時に外部に通知する 
		/// </summary>
		void OnClick() {
			//外部に通知する
			Messenger.Broadcast(NotifyTypes.OpenMoneyTree);
			
		}
		
	}
}
