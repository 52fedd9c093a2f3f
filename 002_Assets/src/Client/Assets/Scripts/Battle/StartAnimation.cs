/*
 * Plays battle start and end banners on one panel. StartAniamtion stores the BattleCtrl and hides
 * every part except the ZhanDou sprite. It then chains the steps: that sprite drops in from above,
 * the two text sprites slide in from opposite sides, two sprite animations play in turn, and a
 * split effect fades out. After the last step ctrl.CheckFightWords is called. EndAnimation reuses
 * the drop, then slides in win or lose art. Each step adds fresh TweenPosition or TweenAlpha
 * components on every run.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Game.Battle {
	public class StartAnimation : MonoBehaviour {
		
		UISprite ZhanDouSprite;
		UISprite KaiShiSprite;
		UISprite StartSprite;
		UISprite DaoGuangSprite;
		UIPanel panel;
		UISprite ShanGuangSprite;
		UIWidget ZhanDouContainer;

		BattleCtrl ctrl;

		void Awake() {
			panel = GetComponent<UIPanel>();
			ZhanDouSprite = NGUIUtility.GetChildUISprite(gameObject, "ZhanDouSprite") ;
			KaiShiSprite = NGUIUtility.GetChildUISprite(gameObject, "KaiShiSprite");
			StartSprite = NGUIUtility.GetChildUISprite(gameObject, "StartSprite");
			DaoGuangSprite = NGUIUtility.GetChildUISprite(gameObject, "DaoGuangSprite");
			ShanGuangSprite = NGUIUtility.GetChildUISprite(gameObject, "ShanGuangSprite");
			ZhanDouContainer = NGUIUtility.GetChildComponent<UIWidget>(gameObject, "ZhanDouContainer");
		}

		public void StartAniamtion(BattleCtrl ct) {
			ctrl = ct;
			KaiShiSprite.gameObject.SetActive(false);
			StartSprite.gameObject.SetActive(false);
			DaoGuangSprite.gameObject.SetActive(false);
			ShanGuangSprite.gameObject.SetActive(false);
			ZhanDouContainer.gameObject.SetActive(false);
			StartCoroutine(_StartAniamtion());
		}

		public void EndAnimation(bool winFlag) {
			StartCoroutine(_EndAnimation(winFlag));
		}

		/// <summary>
		/// The end sequence is only the drop and result slide; it calls nothing on ctrl.
		/// </summary>
		IEnumerator _EndAnimation(bool winFlag) {
			Vector2 size = panel.GetViewSize();
			yield return StartCoroutine(DropDown(size));
			yield return StartCoroutine(ResultIn(size, winFlag));
		}
		
		/// <summary>
		/// The start y is half the view height plus half the sprite height, which puts the sprite
		/// just above the top edge. For example, a 640-high view and a 100-high sprite start at
		/// y=370 and land at 0. x stays at 1.
		/// </summary>
		IEnumerator DropDown(Vector2 size) {
			ZhanDouSprite.gameObject.SetActive(true);
			TweenPosition tween = ZhanDouSprite.gameObject.AddComponent<TweenPosition>();
			tween.from = new Vector3(1, size.y/2 + ZhanDouSprite.height / 2, 0);
			tween.to = new Vector3(1, 0, 0);
			tween.duration = 0.3f;
			tween.PlayForward();
			yield return new WaitForSeconds(0.3f);
		}
		
		/// <summary>
		/// Each sprite keeps its current y and enters horizontally: KaiShi from the left edge,
		/// Start from the right. Both offsets use KaiShiSprite.height.
		/// </summary>
		IEnumerator SlideIn(Vector2 size) {
			KaiShiSprite.gameObject.SetActive(true);
			StartSprite.gameObject.SetActive(true);
			TweenPosition kaishiTween = KaiShiSprite.gameObject.AddComponent<TweenPosition>();
			kaishiTween.from = new Vector3(-size.x/2 - KaiShiSprite.height / 2, kaishiTween.transform.localPosition.y, 0);
			kaishiTween.to = new Vector3(0, kaishiTween.transform.localPosition.y, 0);
			kaishiTween.duration = 0.2f;
			kaishiTween.PlayForward();
			
			TweenPosition startTween = StartSprite.gameObject.AddComponent<TweenPosition>();
			startTween.from = new Vector3(size.x/2 + KaiShiSprite.height / 2, startTween.transform.localPosition.y, 0);
			startTween.to = new Vector3(0, startTween.transform.localPosition.y, 0);
			startTween.duration = 0.2f;
			startTween.PlayForward();
			yield return new WaitForSeconds(0.2f);
		}

		/// <summary>
		/// The same slide as SlideIn, but sprite names are chosen by winFlag first.
		/// MakePixelPerfect resizes both sprites before their heights feed the start offsets.
		/// </summary>
		IEnumerator ResultIn(Vector2 size, bool winFlag) {
			KaiShiSprite.gameObject.SetActive(true);
			StartSprite.gameObject.SetActive(true);

			if (winFlag) {
				KaiShiSprite.spriteName = "zhandoushengli";
				StartSprite.spriteName = "you win";
			} else {
				KaiShiSprite.spriteName = "zhandoushibai";
				StartSprite.spriteName = "you lose";
			}
			StartSprite.MakePixelPerfect();
			KaiShiSprite.MakePixelPerfect();

			
			TweenPosition kaishiTween = KaiShiSprite.gameObject.AddComponent<TweenPosition>();
			kaishiTween.from = new Vector3(-size.x/2 - KaiShiSprite.height / 2, kaishiTween.transform.localPosition.y, 0);
			kaishiTween.to = new Vector3(0, kaishiTween.transform.localPosition.y, 0);
			kaishiTween.duration = 0.2f;
			kaishiTween.PlayForward();
			
			TweenPosition startTween = StartSprite.gameObject.AddComponent<TweenPosition>();
			startTween.from = new Vector3(size.x/2 + KaiShiSprite.height / 2, startTween.transform.localPosition.y, 0);
			startTween.to = new Vector3(0, startTween.transform.localPosition.y, 0);
			startTween.duration = 0.2f;
			startTween.PlayForward();
			yield return new WaitForSeconds(0.2f);
		}
		
		/// <summary>
		/// Polls every frame until the UISpriteAnimation stops playing; the chain only continues
		/// after isPlaying becomes false.
		/// </summary>
		IEnumerator DaoGuang() {
			DaoGuangSprite.gameObject.SetActive(true);
			UISpriteAnimation ani = DaoGuangSprite.GetComponent<UISpriteAnimation>();
			while (ani.isPlaying) {
				yield return null;
			}
			
			DaoGuangSprite.gameObject.SetActive(false);
		}
		
		IEnumerator ShanGunag() {
			ShanGuangSprite.gameObject.SetActive(true);
			UISpriteAnimation ani = ShanGuangSprite.GetComponent<UISpriteAnimation>();
			while (ani.isPlaying) {
				yield return null;
			}
			ShanGuangSprite.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides the banners and shows the container. Its two halves move 30 units apart, one each
		/// way along (115,158) normalized, about (17.7, 24.3). They fade to 0 over 0.3s, and the
		/// container hides after 0.5s.
		/// </summary>
		IEnumerator FenKai() {
			KaiShiSprite.gameObject.SetActive(false);
			ZhanDouSprite.gameObject.SetActive(false);
			StartSprite.gameObject.SetActive(false);
			ZhanDouContainer.gameObject.SetActive(true);
			
			UISprite sprite1 = NGUIUtility.GetChildUISprite(ZhanDouContainer.gameObject, "Sprite1");
			UISprite sprite2 = NGUIUtility.GetChildUISprite(ZhanDouContainer.gameObject, "Sprite2");
			
			Vector3 direction = new Vector3(115, 158, 0).normalized * 30;
			TweenPosition p1Tween = sprite1.gameObject.AddComponent<TweenPosition>();
			p1Tween.from = sprite1.transform.localPosition;
			p1Tween.to = p1Tween.from - direction;
			p1Tween.duration = 0.3f;
			p1Tween.PlayForward();
			
			TweenAlpha c1Tween = sprite1.gameObject.AddComponent<TweenAlpha>();
			c1Tween.from = 1;
			c1Tween.to = 0;
			c1Tween.duration = 0.3f;
			c1Tween.PlayForward();
			
			
			TweenPosition p2Tween = sprite2.gameObject.AddComponent<TweenPosition>();
			p2Tween.from = sprite2.transform.localPosition;
			p2Tween.to = p2Tween.from + direction;
			p2Tween.duration = 0.3f;
			p2Tween.PlayForward();
			
			TweenAlpha c2Tween = sprite2.gameObject.AddComponent<TweenAlpha>();
			c2Tween.from = 1;
			c2Tween.to = 0;
			c2Tween.duration = 0.3f;
			c2Tween.PlayForward();
			
			yield return new WaitForSeconds(0.5f);
			ZhanDouContainer.gameObject.SetActive(false);
		}

		/// <summary>
		/// The view size is read once and shared by the steps. ctrl must be set by StartAniamtion
		/// because it is called once every step finishes.
		/// </summary>
		IEnumerator _StartAniamtion() {
			Vector2 size = panel.GetViewSize();

			yield return StartCoroutine(DropDown(size));			
			yield return StartCoroutine(SlideIn(size));
			yield return StartCoroutine(DaoGuang());
			yield return StartCoroutine(ShanGunag());
			yield return StartCoroutine(FenKai());

			ctrl.CheckFightWords();
		}
		
		void Update() {
		}
	}
}
