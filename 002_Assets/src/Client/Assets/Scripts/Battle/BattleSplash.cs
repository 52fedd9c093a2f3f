/*
 * Plays a timed splash on four child widgets and then deactivates its own object. The sequence is:
 * a texture fades in and rotates, a second texture flashes, an image loaded by name scales in and
 * blinks, and a mask fades out. Play activates the object and starts the coroutine. Awake must
 * have run first, because it caches the children and the two original textures that Init restores
 * at the start of every run.
 */
using UnityEngine;
using System.Collections;
using Game;
using DG.Tweening;

public class BattleSplash : MonoBehaviour {

	UITexture uiTexture1;
	UITexture uiTexture2;
	UITexture uiTexture3;

	Texture yellowTexture;
	Texture whiteTexture;
	UISprite maskSprite;

	/// <summary>
	/// Children are found by position: 0 and 1 are the animated textures, 2 is the loaded image, 3
	/// is the mask. Reordering them in the prefab breaks every lookup here.
	/// </summary>
	void Awake() {
		uiTexture1 = transform.GetChild(0).GetComponent<UITexture>();
		uiTexture2 = transform.GetChild(1).GetComponent<UITexture>();
		uiTexture3 = transform.GetChild(2).GetComponent<UITexture>();
		maskSprite = transform.GetChild(3).GetComponent<UISprite>();
		yellowTexture = uiTexture1.mainTexture;
		whiteTexture = uiTexture2.mainTexture;
	}

	void Update () {
	}

	public Coroutine Play(string texture) {
		gameObject.SetActive(true);
		return StartCoroutine(_play(texture));
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Restores visibility, full alpha, zero rotation and the saved textures, so a replay starts
	/// from the same state even though the previous run rotated, faded and swapped them.
	/// </summary>
	void Init() {
		uiTexture1.gameObject.SetActive(true);
		uiTexture2.gameObject.SetActive(true);
		uiTexture2.alpha = 1f;
		uiTexture1.alpha = 1f;
		uiTexture1.transform.localRotation = Quaternion.Euler(0, 0, 0);
		uiTexture2.transform.localRotation = Quaternion.Euler(0, 0, 0);
		uiTexture1.mainTexture = yellowTexture;
		uiTexture2.mainTexture = whiteTexture;
	}
	IEnumerator _play(string texture) {	
		Init();
		uiTexture2.gameObject.SetActive(false);
		uiTexture1.alpha = 0;	
		TweenAlpha.Begin(uiTexture1.gameObject, 0.25f, 1f);
		yield return new WaitForSeconds(0.25f);
		TweenRotation.Begin(uiTexture1.gameObject, 0.3f, Quaternion.Euler(0, 0, 180));
		yield return new WaitForSeconds(0.3f);
		uiTexture2.mainTexture = yellowTexture;
		uiTexture2.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);				
		uiTexture2.mainTexture = whiteTexture;
		yield return new WaitForSeconds(0.1f);
		uiTexture1.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		// The path is "Textures/battle splash/" plus the name passed to Play; Resources.Load
		// returns null when nothing matches.
		Texture t = Resources.Load("Textures/battle splash/" + texture, typeof(Texture)) as Texture;
		uiTexture3.gameObject.SetActive(true);
		uiTexture3.mainTexture = t;
		uiTexture3.MakePixelPerfect();
		uiTexture3.transform.localScale = new Vector3(0,0,0);
		TweenScale.Begin(uiTexture3.gameObject, 0.25f, new Vector3(1, 1, 1));
		uiTexture3.material = new Material(Shader.Find("Unlit/HeZuoJi"));
		// Alpha fades from 1 to 10/255 (about 0.04) over 0.6s while the image scales from 0 to 1
		// over 0.25s.
		DOTween.To(() => new Color(255, 255, 255, 255) / 255, (Color c) => uiTexture3.color = c, new Color(255, 255, 255, 10) / 255, 0.6f);
		yield return new WaitForSeconds(0.1f);
		uiTexture2.mainTexture = yellowTexture;
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(uiTexture2.gameObject, 0.2f, 0);
		yield return new WaitForSeconds(0.4f);
		// This runs 0.7s after the fade started, so the 0.6s tween has already ended. Alpha is
		// then toggled between 125/255 (about 0.49) and 10/255 twice, giving a blink.
		uiTexture3.color = new Color(255, 255, 255, 125) / 255;
		yield return new WaitForSeconds(0.1f);
		uiTexture3.color = new Color(255, 255, 255, 10) / 255;
		yield return new WaitForSeconds(0.1f);
		uiTexture3.color = new Color(255, 255, 255, 125) / 255;
		yield return new WaitForSeconds(0.1f);
		uiTexture3.color = new Color(255, 255, 255, 10) / 255;
		yield return new WaitForSeconds(0.8f);
		uiTexture3.gameObject.SetActive(false);
		// The mask fades to transparent black before Hide deactivates the whole object.
		TweenColor.Begin(maskSprite.gameObject, 0.2f, new Color(0,0,0,0));	
		yield return new WaitForSeconds(0.2f);
		this.Hide();
	}
}
