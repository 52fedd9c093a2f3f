using UnityEngine;
using DG.Tweening;

public class SkillName : MonoBehaviour {

	UISprite skillNameSprite;
	UILabel skillNameLabel;

	void Init() {
		skillNameLabel = GetComponentInChildren<UILabel>();
		skillNameSprite = GetComponentInChildren<UISprite>();
	}

	/// <summary>
	/// Runs on every enable, so the entrance replays each time the object is shown. The first call
	/// does the lookups because the fields start null.
	/// </summary>
	void OnEnable() {
		if (skillNameSprite == null) {
			Init();
		}

		// The sprite slides from x=80 to 0 in 0.3 s, and the label rises from y=-40 to 8 in 0.5 s.
		skillNameSprite.transform.localPosition = new Vector3(80, 0, 0);
		skillNameSprite.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.InBounce);
		
		skillNameLabel.transform.localPosition = new Vector3(-26, -40, 0);
		skillNameLabel.transform.DOLocalMove(new Vector3(-26, 8, 0), 0.5f).SetEase(Ease.InBack);
	}
}
