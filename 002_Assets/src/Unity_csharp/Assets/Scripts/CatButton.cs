/*
 * Button that can switch its sprite animation on or off, show or hide itself, and broadcast
 * CallNewGuyRewardsPanelData when clicked.
 */
using UnityEngine;
using DG.Tweening;

namespace Game {
	public class CatButton : MonoBehaviour {
		
		UISpriteAnimation ani;
		UIButton button;
		
		
		void Awake() {
			ani = GetComponent<UISpriteAnimation>();
			button = GetComponent<UIButton>();
		}
		
		void Update () {
		
		}
		
		/// <summary>
		/// The normal sprite is set to the same name whether play is true or false.
		/// </summary>
		public void SetAnimation(bool play) {
			ani.enabled = play;
			button.normalSprite = "qdanniu2";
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
			Messenger.Broadcast(NotifyTypes.CallNewGuyRewardsPanelData);
			
		}
		
	}
}
