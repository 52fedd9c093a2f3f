/*
 * Drives one battle character's on-screen presence: on Start it finds the Shadow, Body and Balloon
 * children, sets their sprite sorting and scales the role, and the public actions then animate it.
 * roleData and sceneCtrl must be assigned before Start runs, since Start and most actions read
 * them. Most Play methods start DOTween, iTween or coroutine motion and return a time in seconds.
 * Whether roleData is an Attacker flips the vertical direction of the moves, and WalkToCenter
 * reports back to sceneCtrl through OnAttackerForwardEnd.
 */
using UnityEngine ;
using System.Collections ;
using DG.Tweening ;

namespace Game.Battle
{

	/**
	 * 场景中的人物
	 * */
	public class BattleRole : MonoBehaviour
	{
		const string LAYRT_NAME = "Default" ;

		//承载人物身体动画的组件
		Animator ani ;

		//对应的数据模型,这里为了简易,直接放battleTeam上,不放battleModel上
		public BattleModel.Role roleData ;

		//一些重要层级的物体
		public BattleSceneCtrl sceneCtrl ;
		GameObject shadow;
		GameObject body;
		GameObject balloon ;

		SpriteRenderer bodyRender ;
		SpriteRenderer shadowRender ;
		SpriteRenderer balloonRender ;
		// Use this for initialization
		void Start () 
		{
			ani = GetComponent <Animator>() ;

			shadow = NGUIUtility.GetChild (gameObject, "Shadow", false);
			body = NGUIUtility.GetChild (gameObject, "Body", false);
			balloon = NGUIUtility.GetChild (gameObject, "Balloon", false) ;

			//balloon是想表达的动态表情
			balloon.gameObject.SetActive (false);

			bodyRender = body.GetComponent <SpriteRenderer> ();
			shadowRender = shadow.GetComponent <SpriteRenderer> ();
			balloonRender = balloon.GetComponent <SpriteRenderer> ();

			SetLayer (bodyRender);
			SetLayer (shadowRender);
			SetLayer (balloonRender);

			shadowRender.sortingLayerName = LAYRT_NAME; 
			shadowRender.sortingOrder = 1;

			if (sceneCtrl.bModel.isBoss && roleData is BattleModel.Defencer) 
			{
				// Integer division: a sceneSize of 2 gives scale 2, a sceneSize of 3 gives 1, and
				// anything above 5 gives 0.
				int adjustRate = 5 / sceneCtrl.bModel.sceneSize ;
				transform.localScale = new Vector3 (adjustRate, adjustRate, 1);

				// Shadow z is set to 0.5 for the scaled boss, against 0.1 for other roles.
				shadow.transform.localPosition = new Vector3 (shadow.transform.localPosition.x, 
					shadow.transform.localPosition.y, 0.5f);
			} 
			else 
			{
				transform.localScale = new Vector3 (1.5f, 1.5f, 1);
				//角色的 z 决定绘制的前后关系,z值越小绘制的越靠前,但仍要保持值不小于0
				shadow.transform.localPosition = new Vector3 (shadow.transform.localPosition.x, 
					shadow.transform.localPosition.y, 0.1f);
			}
		}

		void SetLayer (SpriteRenderer go)
		{
			go.sortingLayerName = LAYRT_NAME; 
			go.sortingOrder = 1;
		}

		// Update is called once per frame
		void Update () 
		{
		
		}

		public void WalkToCenter (bool tellFalg) 
		{
			// Flag +1 makes attackers move in +y and everyone else in -y.
			int attackerFlag = roleData is BattleModel.Attacker ? 1 : -1;

			Sequence sq = DOTween.Sequence () ;

			//先离开原本位置一点
			Vector3 firstTarget = new Vector3 (0f , 0.2f , 0f) * attackerFlag;
			Vector3 firstTargetPos = transform.localPosition + firstTarget;
			sq.Append (transform.DOLocalMove (firstTargetPos , 0.6f));

			//然后窜上去
			Vector3 secondTarget = new Vector3 (0f , 0.1f , 0f) * attackerFlag;

			// Built from the start position, so for an attacker this is 0.3 above the start; the
			// next step drops back by 0.1 to 0.2 above it.
			Vector3 secondTargetPos = transform.localPosition + firstTarget + secondTarget;

			sq.Append (transform.DOLocalMove (secondTargetPos , 0.15f).SetEase (Ease.InExpo));

			//最后下降.
			sq.Append (transform.DOLocalMove (secondTargetPos - secondTarget , 0.15f).SetEase (Ease.OutExpo));

			if (tellFalg) 
			{
				//通知他们人都跑到中间
				sq.InsertCallback (sq.Duration () , OnAttackerForwardEnd);
			}

			//还是退回去
			sq.Append (transform.DOLocalMove (roleData.vPostion , 0.6f).SetEase (Ease.Linear));

		}

		void OnAttackerForwardEnd () 
		{
			// Passes true for attackers so sceneCtrl knows which side finished.
			sceneCtrl.OnAttackerForwardEnd (roleData is BattleModel.Attacker) ;
		}

		public float PlayNormalHurt ()
		{
			// Stopping the named shake first keeps repeated hits from stacking shakes; the
			// returned 0.2 matches the shake time.
			iTween.StopByName (gameObject , "NormalHurt");

			iTween.ShakePosition (
				this.gameObject , 
				iTween.Hash ("name" , "NormalHurt"
					, "ignoretimescale" , true
					, "amount" , new Vector3 (0 , 0.1f , 0)
					, "time" , 0.2f 
					, "islocal" , true )) ;

			return 0.2f ;
		}

		public float PlayGatherAction ()
		{
			//集中火力
			Vector3 gatherPos = roleData is BattleModel.Attacker ? 
									sceneCtrl.bModel.battleAttackerTeam.centerPos : 
									sceneCtrl.bModel.battleDefencerTeam.centerPos ;

			// The direction toward the team's centerPos is scaled to a 0.3 step; the relative
			// tween moves out and the one delayed by 0.2 s moves back, ending where it started.
			Vector3 gatherMove = (gatherPos - transform.localPosition).normalized * 0.3f ;

			transform.DOLocalMove (gatherMove , 0.2f).SetRelative (true);

			transform.DOLocalMove (-gatherMove , 0.2f).SetDelay (0.2f).SetRelative (true);

			return 0.6f; 
		}

		public float PlayBreakUpAction ()
		{
			//分散火力
			Vector3 gatherPos = roleData is BattleModel.Attacker ? 
				sceneCtrl.bModel.battleAttackerTeam.centerPos : 
				sceneCtrl.bModel.battleDefencerTeam.centerPos ;
			
			// Same as PlayGatherAction, but the direction points away from the team centre.
			Vector3 gatherMove = (transform.localPosition - gatherPos).normalized * 0.3f ;
			
			transform.DOLocalMove (gatherMove , 0.2f).SetRelative (true);
			
			transform.DOLocalMove (-gatherMove , 0.2f).SetDelay (0.2f).SetRelative (true);
			
			return 0.6f; 
		}

		public float PlayFailAction ()
		{
			float delayTime = 1.5f ;
			float ySpeed = 1.5f;
			
			gameObject.transform.DOShakePosition (0.3f , new Vector3 (0.08f , 0.08f , 0) , 60).OnComplete (()=>
				{
					shadow.gameObject.SetActive (false) ;
				}) ;
			
			// A new material replaces the body's: _Blink starts transparent and brightens to alpha
			// 0.6 after 0.3 s, then after 1.5 s the sprite fades over 6 s while drifting 1.5 units
			// (down for attackers, up otherwise).
			Material mt = new Material (Shader.Find ("Sprites/SpriteBlink")) ;
			
			bodyRender.material = mt ;
			mt.SetColor ("_Blink" , new Color (1 , 1 , 1 , 0)) ;
			
			mt.DOColor (new Color (1 , 1 , 1 , 0.6f) , "_Blink" , 0.3f).SetDelay (0.3f).SetEase (Ease.Linear) ;
			
			mt.DOFade (0 ,6f).SetDelay (delayTime).SetEase (Ease.Linear);
			
			if (roleData is BattleModel.Attacker) 
			{
				ySpeed *= -1 ;
			}
			
			transform.DOLocalMoveY (transform.localPosition.y + ySpeed , 6f).SetDelay (delayTime).SetEase (Ease.Linear);
			
			// Only the 1.5 s delay is returned, while the fade and drift go on for 6 s after it.
			return delayTime ;
		}

		public float PlayBalloonAnimation ()
		{
			balloon.gameObject.SetActive (true);
			// A zero-length CrossFade jumps straight into the state; the Invoke string must match
			// EndBallonAnimation's name.
			balloon.GetComponent <Animator> ().CrossFade ("balloons4",0f);
			Invoke ("EndBallonAnimation" , 1.3333f) ;

			return 1.3333f ;
		}

		void EndBallonAnimation ()
		{
			balloon.gameObject.SetActive (false);
		}
		
		public void PlayWinAction () 
		{
			ani.Play ("round");
			// Six yoyo loops of 0.3 s give three up-and-back bounces over 1.8 s, with the shadow
			// moving the opposite way by a smaller amount.
			body.transform.DOLocalMoveY (0.12f, 0.3f).SetRelative (true).SetLoops (6 , LoopType.Yoyo);
			shadow.transform.DOLocalMoveY (-0.04f, 0.3f).SetRelative (true).SetLoops (6 , LoopType.Yoyo);
		}

		internal float PlayDodge ()
		{
			float offsetY = roleData is BattleModel.Attacker ? -1.5f : 1.5f;

			transform.DOLocalMoveY (offsetY, 0.4f).SetRelative (true);
			transform.DOLocalMoveY (-offsetY, 0.4f).SetRelative (true).SetDelay (0.8f);

			// Trace: out over 0 to 0.4 s, back over 0.8 to 1.2 s; the returned value is 0.4 * 2 +
			// 0.8 = 1.6 s.
			return 0.4f * 2 + 0.8f ;
		}
		
		public float TwinkleColor (string colorStr)
		{
			if (string.IsNullOrEmpty (colorStr)) 
			{
				// A null or empty colour means no flash and zero wait.
				return 0f ;		
			}
			
			int counter = 2 ;
			float interval = 0.1f; 
			
			StartCoroutine (ITwinkleColor (colorStr , counter, interval)) ;
			
			return counter * interval ;
		}

		IEnumerator ITwinkleColor (string ColorStr , int counter ,float interval)
		{
			var sp = bodyRender;
			// Doubled so each blink has an off and an on step: with counter 2, times runs 4, 3, 2,
			// 1 and (counter - times) % 2 picks current, blink, current, blink, each held for
			// interval.
			counter *= 2 ;
			
			int times = counter;
			Color color = ColorX.HexToRGB (ColorStr);
			color.a = 0.6f;
			
			var currentMaterial = sp.material;
			var blinkMaterial = new Material (Shader.Find ("Sprites/SpriteBlink"));
			blinkMaterial.SetColor ("_Blink" , color);
			while (times > 0) 
			{
				sp.material = (counter - times) % 2 == 0 ? currentMaterial : blinkMaterial;
				yield return new WaitForSeconds (interval);
				
				times--;
			}
			
			//还原材质
			sp.material = currentMaterial ;
		}

		internal float PlayBackOneAction ()
		{
			int flag = roleData is BattleModel.Attacker ? -1 : 1;

			float moveOffset = 0.3f;
			float dur = 0.2f ;
			
			transform.DOLocalMoveY (flag * moveOffset, dur).SetRelative (true);
			transform.DOLocalMoveY (-flag * moveOffset, dur).SetRelative (true).SetDelay (0.7f);

			// Attackers move in -y and others in +y; the returned total is 0.2 + 0.7 + 0.2 = 1.1
			// s.
			return dur + 0.7f + 0.2f;
		}

		internal float PlayBackThreeAction ()
		{
			var sq = DOTween.Sequence ();

			var startPosition = transform.localPosition;

			int flag = roleData is BattleModel.Attacker ? -1 : 1;
			// Each step adds another 0.2 along flag from the captured start, reaching 0.6 away
			// before the last step returns; Duration(true) gives 3 × (0.2 + 0.3) + 0.3 = 1.8 s.
			sq.Append (transform.DOLocalMove (startPosition + flag * new Vector3 (0f , 0.2f, 0f), 0.2f));
			sq.AppendInterval (0.3f);
			sq.Append (transform.DOLocalMove (startPosition + 2 * flag * new Vector3 (0f , 0.2f , 0f), 0.2f));
			sq.AppendInterval (0.3f);
			sq.Append (transform.DOLocalMove (startPosition + 3 * flag * new Vector3 (0f , 0.2f , 0f), 0.2f));
			sq.AppendInterval (0.3f);
			sq.Append (transform.DOLocalMove (startPosition , 0.3f));

			return sq.Duration (true);
		}

		internal float PlayJumpAction ()
		{
			// Two yoyo loops make one hop up and down over 0.6 s, the returned time.
			body.transform.DOLocalMoveY (0.15f, 0.3f).SetRelative (true).SetLoops (2 , LoopType.Yoyo);
			shadow.transform.DOLocalMoveY (-0.05f, 0.3f).SetRelative (true).SetLoops (2 , LoopType.Yoyo);

			return 0.6f ;
		}
	}
}
