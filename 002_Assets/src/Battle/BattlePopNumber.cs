/*
 * Creates a floating HUD text label under HUDRoot that follows this object's transform, so battle
 * numbers can be shown above it; without a HUD root the component removes itself.
 */
using UnityEngine ;

namespace Game.Battle
{
	/// <summary>
	/// Battle pop number.
	/// 战场上飘动的数字
	/// </summary>
	public class BattlePopNumber : MonoBehaviour
	{
		HUDText mText;
		
		public HUDText hudText
		{
			get
			{
				return mText;
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			if (HUDRoot.go == null) 
			{
				Destroy (this);
				return;
			}
			
			GameObject _hudTextGo = Global.It.LoadPrefabs ("Views/Widget/HUDText") as GameObject;
			GameObject _hudText = NGUITools.AddChild (HUDRoot.go, _hudTextGo);
			
			mText = _hudText.GetComponentInChildren <HUDText>();
			// The label rises from offset 0 to 30 over curve time 1, and stays opaque until 0.7
			// before fading out by 1.
			mText.offsetCurve = new AnimationCurve (new Keyframe[2]{new Keyframe (0f, 0f), new Keyframe (1f, 30f)});
			mText.alphaCurve = new AnimationCurve (new Keyframe[2]{new Keyframe (0.7f, 1f), new Keyframe (1f, 0f)});

			UIFollowTarget _followTarget = _hudText.AddComponent <UIFollowTarget> ();
			_followTarget.target = transform;
		}
	}
}
