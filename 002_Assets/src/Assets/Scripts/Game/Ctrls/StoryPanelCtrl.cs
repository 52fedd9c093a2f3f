/*
 * Plays a scripted story sequence: Show loads a JSON array of commands and stamps each one with a
 * shared start time. Update then runs at most one command per frame, once that command's "ms"
 * delay has passed since the start time. Commands change the backdrop, add, move, animate and
 * remove role sprites, pop messages, play sounds and open dialogs. A dialog halts the sequence and
 * types its text out token by token until a click closes it; closing restamps the start time for
 * the remaining commands. A dialog with id "inputName" opens a name input instead, confirmed
 * through EndInputName. Destroying the panel runs the completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
	class StoryPanelCtrl : CtrlBase<ModelBase, StoryPanelCtrl>, ICtrlBase
	{
		/// <summary>
		/// Update appends at most one token per frame, so this is a lower bound on the reveal
		/// interval rather than an exact rate.
		/// </summary>
		private const float popTimeout = 0.02f;                                 // 弹出对象间隔时间

		private UISprite bg;

		private UISprite screen;                                                // 展示用的Sprite
		private UISprite dialogBg;                                              // 对话框背景
		private UISprite markParent;                                            // 继续标志对话
		private UISprite markSprite;													// 继续标志

		private UILabel dialogLabel;                                            // 对话内容

		private UISprite inputBg;                                                // 输入框背景
		private UIInput nameInput;                                              // 输入框
		private UIButton sureBtn;                                               // 确定按钮

		private UILabel popMegLabel;                                            // 提示框
		private UIButton passBtn;												// 跳过按纽

		/// <summary>
		/// Set when the fade-out starts; nothing in this class reads it back.
		/// </summary>
		private bool fadeOuting;                                                // 正在消失中

		/// <summary>
		/// Pending commands in execution order; only the head is ever run, and each is removed once
		/// run.
		/// </summary>
		private List<JObject> scripts;
		/// <summary>
		/// Shared start time, from Time.fixedTime, that every pending command's "ms" delay is
		/// measured from; it is copied into each command's "date" key.
		/// </summary>
		private float date;
		private string descValue;                                               // 这目前显示的文字
		private List<string> descList;                                          // 等待显示的文字
		private float popDate;                                                  // 上一个弹出时间
		/// <summary>
		/// Id of the most recent dialog, or string.Empty when that dialog had none; it stays null
		/// until the first dialog runs.
		/// </summary>
		private string dialogId;

		/// <summary>
		/// Role sprites created by addRole, keyed by the command's "id"; the other role commands
		/// look them up here.
		/// </summary>
		private Dictionary<string, UI2DSprite> roles;

		/// <summary>
		/// Invoked from OnDestroy, so it runs however the panel ends up destroyed.
		/// </summary>
		private System.Action completeCallBack;

		public StoryPanelCtrl()
		{

		}

		protected override void InitLinks()
		{
			bg = GetChildUISprite("bg");
			screen = GetChildUISprite("screen");
			dialogBg = GetChildUISprite("dialogBg");
			markParent = GetChildUISprite("markParent");
			markSprite = GetChildUISprite("markSprite");
			dialogLabel = GetChildUILabel("dialogLabel");

			inputBg = GetChildUISprite("inputBg");
			nameInput = GetChildUIInput("nameInput");
			sureBtn = GetChildUIButton("sureBtn");

			popMegLabel = GetChildUILabel("popMegLabel");
			passBtn = GetChildUIButton("passBtn");

			// The skip button stays hidden until a "pass" command turns it on.
			passBtn.gameObject.SetActive(false);

			fadeOuting = false;

			scripts = new List<JObject>();
			descList = new List<string>();

			roles = new Dictionary<string, UI2DSprite>();

		}
		
		protected override void InitEventListeners()
		{
			UIEventListener.Get(bg.gameObject).onClick += OnClick;
			UIEventListener.Get(sureBtn.gameObject).onClick += OnClick;
			UIEventListener.Get(passBtn.gameObject).onClick += OnClick;
			
		}
		/// <summary>
		/// All three buttons share this handler and are told apart by GameObject name, so renaming
		/// them in the view breaks this dispatch.
		/// </summary>
		private void OnClick(GameObject e)
		{
			if (e.name == "sureBtn")
			{
				if (nameInput.value != string.Empty)
				{
					// Only broadcasts the name; the input stays open until EndInputName runs. An
					// empty name is ignored.
					Messenger.Broadcast<string>(NotifyTypes.FirstStoryEndInputName, nameInput.value);
				}
			}
			else if (e.name == "passBtn")
			{
				// Skipping jumps straight to the name input; pending commands are kept, but Update
				// runs none of them while the input is visible.
				screen.gameObject.SetActive(false);
				dialogBg.gameObject.SetActive(false);
				inputBg.gameObject.SetActive(true);
				NGUIUtility.PopAnimate(inputBg.gameObject, true);
				passBtn.gameObject.SetActive(false);
			}
			else
			{
				if (descList.Count > 0)
				{
					// Flushes every token except the last and leaves that one for Update to
					// reveal, so Update's "list emptied" branch still runs and shows the continue
					// mark.
					while (descList.Count > 1 )
					{
						descValue = descValue + descList[0];
						descList.RemoveAt(0);
						dialogLabel.text = descValue;
					}
				}
				else if (dialogBg.gameObject.activeSelf)
				{
					dialogBg.gameObject.SetActive(false);
					// The dialog close restamps the start time, so the next command's "ms" is
					// counted from this click.
					if (dialogId == "inputName")
					{
						inputBg.gameObject.SetActive(true);
						NGUIUtility.PopAnimate(inputBg.gameObject, true);
					}
					else
					{
						resetDate();
					}

				}
			}
		}

		/// <summary>
		/// Restamps every pending command to now. For example, a click at t=30 makes a pending
		/// command with ms 2 fire once fixedTime reaches 32.
		/// </summary>
		private void resetDate()
		{
			date = Time.fixedTime;
			foreach (JObject obj in scripts)
			{
				obj["date"] = date;
			}

		}
		public void UpdateData(JArray data)
		{
			// Loading a new batch first discards the previous one, its role sprites and all
			// running tweens.
			disopos();
			date = Time.fixedTime;
			foreach (JObject obj in data)
			{
				obj["date"] = date;
				scripts.Add(obj);
			}
		}
		/// <summary>
		/// Replaces any earlier callback; only the last one registered runs.
		/// </summary>
		public void UpdateData(JArray data, System.Action callBack)
		{
			UpdateData(data);
			completeCallBack = callBack;
		}
		public void FadeIn()
		{
			bg.alpha = 0.0f;

			// Fades the background from fully transparent to opaque over 0.5 seconds.
			DOTween.To(delegate() { return bg.alpha; }, delegate(float a) { bg.alpha = a; }, 1.0f, 0.5f);	
		}
		public void FadeOut()
		{
			fadeOuting = true;
			// 淡出
			DOTween.To(delegate() { return bg.alpha; }, delegate(float a) { bg.alpha = a; }, 0.0f, 0.5f).OnComplete(delegate()
			{
				Close();
			});
			
		}
		/// <summary>
		/// Hides dialog, input and message widgets left over from an earlier run before fading in
		/// again.
		/// </summary>
		public void RefreshView()
		{
			NGUITools.BringForward(gameObject);

			dialogBg.gameObject.SetActive(false);
			inputBg.gameObject.SetActive(false);
			popMegLabel.gameObject.SetActive(false);

			FadeIn();
			AudioManager.PlayBackgroundMusic("StoryBackgroundMusic", true);
		}
		/// <summary>
		/// Returns without doing anything if the name is empty, so the input stays open.
		/// </summary>
		public void EndInputName()
		{
			if (nameInput.value != string.Empty)
			{
				if (dialogId == "inputName")
				{
					// Queues a greeting dialog built from the localized format and the entered
					// name, with ms 0, so it runs as soon as the input closes.
					scripts.Insert(0, new JObject()
					{
						{ "type", "dialog" },
						{ "ms", 0.0f},
						{ "desc", string.Format(Localization.Get("xzyj"), nameInput.value) }
					});
					resetDate();
				}
				NGUIUtility.PopAnimate(inputBg.gameObject, false, delegate ()
				{
					inputBg.gameObject.SetActive(false);
					// After a skip or a dialog without an id, confirming the name drops all
					// remaining commands and fades the panel out.
					if (dialogId == string.Empty) 
					{
						scripts.Clear();
						Hide();
					}
				});
			}
			
		}
		public static void Show(JArray data, System.Action callBack)
		{
			if (ctrl == null)
			{
				// The callback reads the static ctrl, so it relies on ctrl being assigned by the
				// time the view is instantiated.
				System.Action<GameObject> call = delegate(GameObject window)
				{
					ctrl.UpdateData(data, callBack);
					ctrl.RefreshView();
				};
				InstantiateView("Views/StoryView/StoryPanelView", call);
			}
			else
			{
				ctrl.UpdateData(data, callBack);
				ctrl.RefreshView();
			}
		}
		public static void Hide()
		{
			if (ctrl != null) 
			{
				ctrl.FadeOut();
			}
		}
		public static void InputNameEnd()
		{
			if (ctrl != null)
			{
				ctrl.EndInputName();
			}
		}
		private void Update()
		{

			float time = Time.fixedTime;
			if (dialogBg.gameObject.activeSelf)
			{
				// Typewriter step: at most one token per frame, and only after popTimeout has
				// passed since the previous one.
				if (descList.Count > 0 && time - popDate >= popTimeout)
				{
					popDate = time;
					descValue = descValue + descList[0];
					descList.RemoveAt(0);
					dialogLabel.text = descValue;
					if (descList.Count == 0)
					{
						markParent.gameObject.SetActive(true);
						markSprite.transform.localPosition = Vector3.zero;
						markSprite.transform.DOKill();
						// Bounces the continue mark 5 units down and back every 0.3 seconds until
						// it is killed.
						markSprite.transform.DOLocalMove(new Vector3(0, -5, 0), 0.3f).SetLoops(-1, LoopType.Yoyo).SetRelative(true).SetEase(Ease.Linear);
					}
				}
			}
			else if (!inputBg.gameObject.activeSelf && scripts.Count > 0)
			{
				int index = 10;
				for (int i = 0; i < scripts.Count; i++)
				{
					JObject obj = scripts[i];
					float duration = (float)obj["date"];
					// The i == 0 test means only the head can run. After it is removed, i becomes
					// 1, so the next pass returns. For example, with a batch stamped at t=10 and
					// ms values 0 and 1.5, the first command runs on one frame and the second no
					// earlier than the next frame at t≥11.5.
					if (time - duration >= (float)obj["ms"] && i == 0)
					{
						// Role commands default to a scale of 1.3 when "scale" is missing.
						float s = obj["scale"] != null ? (float)obj["scale"] : 1.3f;
						string type = obj["type"] != null ? obj["type"].ToString() : string.Empty;
						UI2DSpriteAnimation spriteAnimation;
						switch (type)
						{

							case "screen":
								screen.spriteName = obj["spriteId"].ToString();
								screen.alpha = (float)obj["alphaFrom"];
								DOTween.To(delegate() { return screen.alpha; }, delegate(float a) { screen.alpha = a; }, (float)obj["alphaTo"], (float)obj["during"]);
								break;
							case "dialog":
								dialogId = obj["id"] != null ? obj["id"].ToString() : string.Empty;
								popDate = Time.fixedTime;
								descValue = string.Empty;
								descList.Clear();
								string d = obj["desc"].ToString();
								// Splits the text into tokens: single characters, or a whole
								// "[...]" run when a "]" follows, so bracketed runs never appear
								// half-typed. For example, "a[b]c" gives "a", "[b]", "c"; a "["
								// with no later "]" is treated as an ordinary character.
								while (d.Length > 0)
								{
									string curr = d[0].ToString();
									if (curr != "[" || d.IndexOf("]") < 0)
									{
										descList.Add(curr);
										d = d.Remove(0, 1);
									}
									else
									{
										int cIndex = d.IndexOf("]") + 1;
										descList.Add(d.Substring(0, cIndex));
										d = d.Remove(0, cIndex);
									}
								}
								dialogBg.gameObject.SetActive(true);
								markParent.gameObject.SetActive(false);
								dialogLabel.text = string.Empty;
								scripts.RemoveAt(i);
								// Returns early, so a dialog that empties the list does not
								// trigger Hide in this frame.
								return;
							case "addRole":
								// Depth defaults to 6 when "sorting" is missing.
								int sorting = obj["sorting"] != null ? (int)obj["sorting"] : 6;
								GameObject roleClone = Statics.GetPrefabClone("Views/StoryView/StoryRoleSpritePrefab");
								roleClone.transform.parent = screen.transform;
								roleClone.transform.localPosition = new Vector3((float)obj["x"], (float)obj["y"], 0.0f);
								roleClone.name = "role_" + obj["id"].ToString();
								UI2DSprite roleSprite = roleClone.GetComponent<UI2DSprite>();
								roleSprite.depth = sorting;
								Statics.Set2DSpriteToUI2DSprite(roleSprite, obj["spriteId"].ToString(), new Vector3(s, s, 1.0f), index, (int)obj["actionIndex"]);
								
								// The clone starts as a still sprite; moveTo and attack switch
								// animation on temporarily.
								roleClone.GetComponent<UI2DSpriteAnimation>().enabled = false;
								// Dictionary.Add throws on a duplicate key, so each role id must
								// be unique among live roles.
								roles.Add(obj["id"].ToString(), roleSprite);
								break;
							case "removeRole":
								// An unknown id is skipped, but the command is still consumed.
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];
									GameObject.Destroy(roleSprite.gameObject);
									roles.Remove(obj["id"].ToString());
								}
								break;
							case "moveTo":
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];
									spriteAnimation = roleSprite.gameObject.GetComponent<UI2DSpriteAnimation>();
									spriteAnimation.enabled = true;

									// Reloads the role's sprite by taking the sprite name up to
									// its first '_', so for example "hero_3" becomes "hero", with
									// the new actionIndex.
									Statics.Set2DSpriteToUI2DSprite(roleSprite, roleSprite.sprite2D.name.Split('_')[0], new Vector3(s, s, 1.0f), index, (int)obj["actionIndex"]);
									roleSprite.transform.DOLocalMove(new Vector3((float)obj["mx"], (float)obj["my"], 0.0f), (float)obj["during"]).SetRelative(true).SetEase(Ease.Linear).OnComplete(delegate()
									{
										// When the move ends, the role freezes on animation frame
										// 1.
										roleSprite.sprite2D = spriteAnimation.frames[1];
										spriteAnimation.enabled = false;
									});
								}
								break;
							case "doAction":
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];
									spriteAnimation = roleSprite.gameObject.GetComponent<UI2DSpriteAnimation>();
									Statics.Set2DSpriteToUI2DSprite(roleSprite, roleSprite.sprite2D.name.Split('_')[0], new Vector3(s, s, 1.0f), index, (int)obj["actionIndex"]);
									roleSprite.sprite2D = spriteAnimation.frames[1];
									spriteAnimation.enabled = false;
								}
								break;
							case "fall":
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];
									roleSprite.transform.DOKill();

									roleSprite.transform.DORotate(new Vector3(0, 0, (float)obj["angle"]), (float)obj["during"], true).SetEase(Ease.InOutBounce);
								}
								break;
							case "rotate":
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];

									// Missing axes default to 0 and are written back into the
									// command.
									if (obj["rotateX"] == null) obj["rotateX"] = 0;
									if (obj["rotateY"] == null) obj["rotateY"] = 0;
									if (obj["rotateZ"] == null) obj["rotateZ"] = 0;

									roleSprite.transform.DOKill();
									roleSprite.transform.DORotate(new Vector3((float)obj["rotateX"], (float)obj["rotateY"], (float)obj["rotateZ"]), (float)obj["during"], true).SetEase(Ease.InOutSine);
								}
								break;
							case "shake":
								if (roles.ContainsKey(obj["id"].ToString()))
								{
									roleSprite = roles[obj["id"].ToString()];
									roleSprite.transform.DOKill();
									// Vibrato 10, randomness 90 and no snapping; earlier tweens
									// are killed first, so the shake replaces any move or
									// rotation.
									roleSprite.transform.DOShakePosition((float)obj["during"], (float)obj["strength"], 10, 90, false);
								}
								break;
							case "attack":
								// Unlike the other role commands, this one has no ContainsKey
								// check, so the id must already be registered.
								roleSprite = roles[obj["id"].ToString()];
								spriteAnimation = roleSprite.gameObject.GetComponent<UI2DSpriteAnimation>();
								spriteAnimation.enabled = true;
								
								Statics.Set2DSpriteToUI2DSprite(roleSprite, roleSprite.sprite2D.name.Split('_')[0], new Vector3(s, s, 1.0f), 12, (int)obj["actionIndex"]);

								roleSprite.transform.DOKill();
								// Moves by (mx, my) and back, yoyo style, "times" loops, and then
								// freezes on frame 1.
								roleSprite.transform.DOLocalMove(new Vector3((float)obj["mx"], (float)obj["my"], 0.0f), (float)obj["during"]).SetLoops((int)obj["times"], LoopType.Yoyo).SetRelative(true).SetEase(Ease.OutSine).OnComplete(delegate()
								{
									roleSprite.sprite2D = spriteAnimation.frames[1];
									spriteAnimation.enabled = false;
								});
								break;
							case "popMeg":
								popMegLabel.text = obj["msg"].ToString();
								popMegLabel.alpha = 0f;
								popMegLabel.gameObject.SetActive(true);

								popMegLabel.transform.DOKill();
								DOTween.To(delegate() { return popMegLabel.alpha; }, delegate(float a) { popMegLabel.alpha = a; }, 1.0f, (float)obj["during"]);
								// The fade-out waits "during" seconds so that it starts when the
								// fade-in ends, and it takes 1 second before the label is hidden.
								DOTween.To(delegate () { return popMegLabel.alpha; }, delegate (float a) { popMegLabel.alpha = a; }, 0.0f, 1.0f).SetDelay((float)obj["during"]).OnComplete(delegate()
								{
									popMegLabel.gameObject.SetActive(false);
								});
								break;
							case "playSound":
								AudioManager.PlaySound(obj["soundId"].ToString());
								break;
							case "pass":
								// Shows or hides the skip button; skipping is disabled until a
								// command enables it.
								passBtn.gameObject.SetActive((bool)obj["canPass"]);
								break;
							// Unknown or missing types are consumed without effect.
							default:
								break;
						}
						scripts.RemoveAt(i);
					}
					else
					{
						return;
					}
				}
				// Reached only after a non-dialog command has run, so the panel fades out once the
				// last command is not a dialog.
				if (scripts.Count == 0)
				{
					Hide();
				}
			}


			
		}

		private void disopos()
		{
			// DOTween.Clear kills every tween, including ones that belong to other objects.
			DOTween.Clear();
			foreach (UI2DSprite obj in roles.Values)
			{
				obj.transform.DOKill();
				Destroy(obj.gameObject);
			}
			markSprite.transform.DOKill();
			scripts.Clear();
			descList.Clear();
			roles.Clear();

		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Clears state before invoking the callback, so the callback sees an emptied panel.
			disopos();
			if (completeCallBack != null)
			{
				completeCallBack();
			}
		}
		/// <summary>
		/// Explicit interface member that forwards to the base class's window destruction.
		/// </summary>
		void ICtrlBase.DestoryWindow()
		{
			DestoryWindow();
		}
		/// <summary>
		/// Exposes the base class Id through the interface.
		/// </summary>
		string ICtrlBase.Id
		{
			get
			{
				return base.Id;
			}
		}

		
	}
}
