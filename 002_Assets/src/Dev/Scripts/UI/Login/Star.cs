/*
 * Makes a sprite twinkle by easing its alpha between 0.1 and 1. After one to three brightenings it
 * jumps to a random spot within ±200 by ±60.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	float lowAlpha = 0.1f;
	float hightAlpha = 1f;
	float targetAlpha;
	float alphMargin = 0.1f;

	UI2DSprite star;

	float width = 200;
	float height = 60;

	int blinkTime = -1;//-1表示没有闪烁，0表示变亮一次完了改变位置

	// Use this for initialization
	void Start () {
		star = GetComponent<UI2DSprite>();
		targetAlpha = lowAlpha;
		blinkTime = Random.Range(1,4);
		star.alpha = Random.Range(0f,1f);
	}
	
	// Update is called once per frame
	void Update () {
		// Lerping by deltaTime * 3 only approaches the target, so the 0.1 margin decides when the
		// direction flips.
		star.alpha = Mathf.Lerp (star.alpha,targetAlpha,Time.deltaTime * 3);
		if(Mathf.Abs(targetAlpha - star.alpha) < alphMargin) {
			if(targetAlpha == hightAlpha) {
				targetAlpha = lowAlpha;
			} else {
				targetAlpha = hightAlpha;
				blinkTime -- ;
				if(blinkTime == 0) {
					ChangePosition();
				}
			}
		}
	}

	void ChangePosition() {
		blinkTime = Random.Range (1, 4);
		transform.localPosition = new Vector3 (Random.Range (-width, width), Random.Range (-height, height));
	}
}
