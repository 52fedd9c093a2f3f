/*
 * Wires story and role-creation notifications to their panel controllers and to the server request
 * that creates the role. Init registers one Messenger listener per notification type; most of them
 * just forward to the matching panel's Show or Hide. Role data builds up in static CreateRole
 * fields across separate notifications: the user code when the intro panel opens, the hero id when
 * a role is confirmed, and the nickname at the end, when all three are posted together. The
 * CallFirstStory handler builds the opening cutscene as a JArray of step objects and re-broadcasts
 * it through ShowStoryPanel, along with a callback that broadcasts EnterGame.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Holds only static members, so the registered listeners belong to the class rather than to
	/// any instance.
	/// </summary>
	public class StoryNotify
	{
		private static Callback<string> showInitStoryPanelCallback;

		private static Callback hideInitStoryPanelCallback;

		private static Callback showChooseRolePanelCallback;

		private static Callback hideChooseRolePanelCallback;

		private static Callback<string> showConfirmChosedRolePanelCallback;

		private static Callback hideConfirmChosedRolePanelCallback;

		private static Callback<JArray,System.Action> showStoryPanelCallback;

		private static Callback hideStoryPanelCallback;

        private static Callback<string> callFirstStoryCallback;

        private static Callback<string> firstStoryEndInputNameCallback;

		private static System.Action score;

		/// <summary>
		/// Adds every handler this class defines and removes none of them, so CreateRole's fields
		/// are only filled in by handlers registered here.
		/// </summary>
		public static void Init ()
		{	
			// Closes every open window before showing the intro panel, so that panel opens alone.
			// The user code it receives is saved for the final create-role request.
			Messenger.AddListener<string>(NotifyTypes.ShowInitStoryPanel,
			                              (usercode)=>{
				Global.It.WindowMgr.CloseAllWindow();
				// This value is not sent now; the FirstStoryEndInputName handler reads it back as
				// the first item of the create-role request.
				CreateRole.Usercode = usercode;
				InitStoryPanelCtrl.Show();
			});
			
			// The hide handlers only forward to the controller; unlike the show handlers for the
			// intro and the first story, they do not close other windows.
			Messenger.AddListener(NotifyTypes.HideInitStoryPanel,
			                      ()=>{
				InitStoryPanelCtrl.Hide();
			});
			
			
			
			
			
			// The choose-role show and hide notifications carry no data and change no CreateRole
			// state.
			Messenger.AddListener(NotifyTypes.ShowChooseRolePanel,
			                      ()=>{
				ChooseRolePanelCtrl.Show();
			});
			
			Messenger.AddListener(NotifyTypes.HideChooseRolePanel,
			                      ()=>{
				ChooseRolePanelCtrl.Hide();
			});
			
			// Receives the sprite id as a string. The full string goes to the confirm panel, while
			// a reduced number is kept for the server request.
			Messenger.AddListener<string>(NotifyTypes.ShowConfirmChosedRolePanel,
			                              (spriteid)=>
			{
				// int.Parse throws on text that is not a whole number or that is out of int range.
				// The % 10000 keeps the remainder, so "10606" gives 606 and "20010" gives 10. C#
				// remainder keeps the sign, so "-10606" would give -606. Confirming another role
				// overwrites the stored value.
				CreateRole.InitHeroId = int.Parse(spriteid)%10000;
				// Gets the unreduced string, so the panel and CreateRole.InitHeroId can hold
				// different numbers for the same role.
				ConfirmChosedRolePanelCtrl.Show(spriteid);
			});
			
			// Hiding the confirm panel does not clear CreateRole.InitHeroId; the last confirmed
			// value stays until another confirm overwrites it.
			Messenger.AddListener(NotifyTypes.HideConfirmChosedRolePanel,
			                      ()=>{
				ConfirmChosedRolePanelCtrl.Hide();
			});
			
			
			// The generic arguments <JArray, System.Action> match the broadcast in the
			// CallFirstStory handler, which is how the built cutscene reaches StoryPanelCtrl.
			Messenger.AddListener<JArray,System.Action>(NotifyTypes.ShowStoryPanel,
			                          (data,callBack)=>{
				StoryPanelCtrl.Show(data,callBack);
			});
			
			// Only hides the story panel; it does not invoke the callback passed to Show.
			Messenger.AddListener(NotifyTypes.HideStoryPanel,
			                      ()=>{
				StoryPanelCtrl.Hide();
			});

			// The string passed with this notification becomes the spriteId of the step whose id
			// is "host". All later host steps (moveTo, doAction, attack, shake) act on that role.
			Messenger.AddListener<string>(
				NotifyTypes.CallFirstStory,
			                              (hostSpriteId)=>
			{
				// Base point for the roles "sword", "stone", "head" and the later "hoe". Traced
				// through the offsets: sword at (320,-270), stone at (320,-290), head at
				// (370,-280), hoe at (280,-240). Moving this vector moves all four together.
				Vector2 hePosition = new Vector2(320f,-290f);
				// Base point for "host" and the numbered roles "1" to "27". For example, host
				// lands at (100,-380), role "1" at (330,-380), and role "3" exactly at (60,-390).
				// The leading unary + on the x offsets does not change their values.
				Vector2 peoplePosition = new Vector2(60f,-390f);
			                                     // Shared by the closing shake steps for ids "1"
			                                     // through "27", so changing it changes all 27 at
			                                     // once. The earlier host shake uses its own literal
			                                     // values, 5 and 1.0.
			                                     float  xshake = 1f;
			                                     // Used as the "during" value of those same 27
			                                     // closing shake steps, which gives 20 for each of
			                                     // them.
			                                     float  timeshake = 20f;
				
				// Clears open windows before the story panel is shown, matching what the intro
				// handler does.
				Global.It.WindowMgr.CloseAllWindow();
				// Each JObject is one step with a "type" and an "ms" field, listed in array order.
				// Role steps refer back by "id" to roles created by earlier addRole steps. That is
				// why "stone" is removed and then added again with actionIndex 1, and why "hoe" is
				// added before it is removed. Localization.Get runs while the array is built, so
				// dialog text uses the language active at broadcast time. The "pass" step sets
				// canPass true near the start and false before the dialog with id "inputName". The
				// last object has only "ms" and no "type".
				Messenger.Broadcast<JArray,System.Action>(
					NotifyTypes.ShowStoryPanel,
					new JArray{new JObject{{"type","screen"},{"ms",0},{"spriteId",""},{"alphaFrom",0.0f},{"alphaTo",0.0f},{"during",0.0f}},new JObject{{"type","addRole"},{"ms",0},{"id", "sword"},{"spriteId","shizhongjian"},{"actionIndex",3},{"x",hePosition.x},{"y",hePosition.y+20},},new JObject{{"type","addRole"},{"ms",0},{"id", "stone"},{"spriteId","shizhongjian"},{"actionIndex",0},{"sorting",4},{"x",hePosition.x},{"y",hePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "head"},{"spriteId","10231"},{"actionIndex",0},{"sorting",4},{"x",hePosition.x+50},{"y",hePosition.y+10},},



					/////////////////////////////////////////////////////////////////////////////////// 添加人


																																								 new JObject{{"type","addRole"},{"ms",0},{"id", "host"},{"spriteId",hostSpriteId},{"actionIndex",3},{"sorting",5},{"x",+peoplePosition.x+40},{"y",peoplePosition.y+10},},new JObject{{"type","addRole"},{"ms",0},{"id", "1"},{"spriteId","10606"},{"actionIndex",3},{"sorting",5},{"x",+peoplePosition.x+270},{"y",peoplePosition.y+10},},new JObject{{"type","addRole"},{"ms",0},{"id", "2"},{"spriteId","10523"},{"actionIndex",3},{"sorting",5},{"x",+peoplePosition.x+320},{"y",peoplePosition.y+15},},new JObject{{"type","addRole"},{"ms",0},{"id", "3"},{"spriteId","10126"},{"actionIndex",3},{"x",peoplePosition.x},{"y",peoplePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "4"},{"spriteId","10213"},{"actionIndex",3},{"x",+peoplePosition.x+20},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "5"},{"spriteId","10137"},{"actionIndex",3},{"x",+peoplePosition.x+70},{"y",peoplePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "6"},{"spriteId","10216"},{"actionIndex",3},{"x",+peoplePosition.x+52},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "7"},{"spriteId","10120"},{"actionIndex",3},{"x",+peoplePosition.x+90},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "8"},{"spriteId","20010"},{"actionIndex",3},{"x",+peoplePosition.x+120},{"y",peoplePosition.y-18},},new JObject{{"type","addRole"},{"ms",0},{"id", "9"},{"spriteId","10120"},{"actionIndex",3},{"x",+peoplePosition.x+195},{"y",peoplePosition.y+8},},new JObject{{"type","addRole"},{"ms",0},{"id", "10"},{"spriteId","10213"},{"actionIndex",3},{"x",+peoplePosition.x+220},{"y",peoplePosition.y+2},},new JObject{{"type","addRole"},{"ms",0},{"id", "11"},{"spriteId","10137"},{"actionIndex",3},{"x",+peoplePosition.x+250},{"y",peoplePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "12"},{"spriteId","10227"},{"actionIndex",3},{"x",+peoplePosition.x+170},{"y",peoplePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "13"},{"spriteId","10126"},{"actionIndex",3},{"x",+peoplePosition.x+150},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "14"},{"spriteId","10131"},{"actionIndex",3},{"x",+peoplePosition.x+193},{"y",peoplePosition.y-22},},new JObject{{"type","addRole"},{"ms",0},{"id", "15"},{"spriteId","10123"},{"actionIndex",3},{"x",+peoplePosition.x+245},{"y",peoplePosition.y-32},},new JObject{{"type","addRole"},{"ms",0},{"id", "16"},{"spriteId","10126"},{"actionIndex",3},{"x",peoplePosition.x+290},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "17"},{"spriteId","10120"},{"actionIndex",3},{"x",+peoplePosition.x+340},{"y",peoplePosition.y+5},},new JObject{{"type","addRole"},{"ms",0},{"id", "18"},{"spriteId","10123"},{"actionIndex",3},{"x",+peoplePosition.x+375},{"y",peoplePosition.y+8},},new JObject{{"type","addRole"},{"ms",0},{"id", "19"},{"spriteId","10227"},{"actionIndex",3},{"x",+peoplePosition.x+400},{"y",peoplePosition.y-5},},new JObject{{"type","addRole"},{"ms",0},{"id", "20"},{"spriteId","10137"},{"actionIndex",3},{"x",+peoplePosition.x+330},{"y",peoplePosition.y-20},},new JObject{{"type","addRole"},{"ms",0},{"id", "21"},{"spriteId","10216"},{"actionIndex",3},{"x",+peoplePosition.x+365},{"y",peoplePosition.y-18},},new JObject{{"type","addRole"},{"ms",0},{"id", "22"},{"spriteId","10131"},{"actionIndex",3},{"x",+peoplePosition.x+430},{"y",peoplePosition.y-15},},new JObject{{"type","addRole"},{"ms",0},{"id", "23"},{"spriteId","10126"},{"actionIndex",3},{"x",+peoplePosition.x+455},{"y",peoplePosition.y-30},},new JObject{{"type","addRole"},{"ms",0},{"id", "24"},{"spriteId","10120"},{"actionIndex",3},{"x",+peoplePosition.x+505},{"y",peoplePosition.y},},new JObject{{"type","addRole"},{"ms",0},{"id", "25"},{"spriteId","10131"},{"actionIndex",3},{"x",+peoplePosition.x+490},{"y",peoplePosition.y-25},},new JObject{{"type","addRole"},{"ms",0},{"id", "26"},{"spriteId","10137"},{"actionIndex",3},{"x",+peoplePosition.x+540},{"y",peoplePosition.y-5},},new JObject{{"type","addRole"},{"ms",0},{"id", "27"},{"spriteId","10123"},{"actionIndex",3},{"x",+peoplePosition.x+525},{"y",peoplePosition.y-30},},


					new JObject{{"type","screen"},{"ms",1.0f},{"spriteId","juqingbeijing2"},{"alphaFrom",0.0f},{"alphaTo",1.0f},{"during",3.0f}},

					new JObject{{"type","dialog"},{"ms",4.0f},{"desc",Localization.Get("xzds")}},
					new JObject{{"type","pass"},{"ms",0.0f},{"canPass",true}},
					
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("ylypf")}},


					new JObject{{"type","playSound"},{"ms",0.0f},{"soundId","ohno"}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("qzhkp")}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("xzmxj")}},

					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("zcyz")}},
					new JObject{{"type","playSound"},{"ms",0.0f},{"soundId","Cheer"}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("qzhh")}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("xzzd")}},

					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("xzdyw")}},

					// 石头砸下
					new JObject{{"type","moveTo"},{"ms",1.0f},{"id", "1"},{"actionIndex",3},{"mx",-45f},{"my",100f},{"during",1.0f}},
					new JObject{{"type","doAction"},{"ms",2.2f},{"id", "1"},{"actionIndex",0}},

					new JObject{{"type","playSound"},{"ms",2.9f},{"soundId","Cheer"}},		
					new JObject{{"type","dialog"},{"ms",3.0f},{"desc",Localization.Get("qzbq")}},



					// 向皇帝靠近
					new JObject{{"type","doAction"},{"ms",1.0f},{"id", "1"},{"actionIndex",2}},
					new JObject{{"type","dialog"},{"ms",1.5f},{"desc",Localization.Get("csbj")}},
					new JObject{{"type","attack"},{"ms",0.0f},{"id", "1"},{"actionIndex",2},
						{"mx",10.0f},{"my",0.0f},{"during",0.1f},{"times",4}},
					new JObject{{"type","fall"},{"ms",1.0f},{"id", "1"},{"angle",90.0f},{"during",2.0f}},
					new JObject{{"type","dialog"},{"ms",2.0f},{"desc",Localization.Get("shuaidao")}},



					// 石头提起
					new JObject{{"type","doAction"},{"ms",0.0f},{"id", "1"},{"actionIndex",0}},
					new JObject{{"type","rotate"},{"ms",0.0f},{"id", "1"},{"rotateZ",0.0f},{"during",0.0f}},
					new JObject{{"type","moveTo"},{"ms",1.0f},{"id", "1"},{"actionIndex",0},{"mx",45f},{"my",-100f},{"during",1.0f}},

					new JObject{{"type","doAction"},{"ms",2.1f},{"id", "1"},{"actionIndex",3}},
					new JObject{{"type","dialog"},{"ms",2.2f},{"desc",Localization.Get("xzyh")}},


					// 向皇后靠近
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("dewcs")}},

					new JObject{{"type","moveTo"},{"ms",1.0f},{"id","2"},{"actionIndex",3},{"mx",-95f},{"my",95f},{"during",1.0f}},
					new JObject{{"type","doAction"},{"ms",2.2f},{"id","2"},{"actionIndex",0}},

					new JObject{{"type","playSound"},{"ms",2.9f},{"soundId","Cheer"}},		
					new JObject{{"type","dialog"},{"ms",3.0f},{"desc",Localization.Get("zmksyz")}},




					// 石头砸下
					new JObject{{"type","doAction"},{"ms",1.0f},{"id", "2"},{"actionIndex",2}},
					new JObject{{"type","dialog"},{"ms",1.5f},{"desc",Localization.Get("csbj")}},
					new JObject{{"type","attack"},{"ms",0.0f},{"id", "2"},{"actionIndex",2},
						{"mx",10.0f},{"my",0.0f},{"during",0.1f},{"times",4}},
					new JObject{{"type","fall"},{"ms",1.0f},{"id", "2"},{"angle",90.0f},{"during",2.0f}},
					new JObject{{"type","dialog"},{"ms",2.0f},{"desc",Localization.Get("shuaidao")}},



					// 石头提起
					new JObject{{"type","doAction"},{"ms",0.0f},{"id", "2"},{"actionIndex",0}},		
					new JObject{{"type","rotate"},{"ms",0.0f},{"id", "2"},{"rotateZ",0.0f},{"during",0.0f}},
					new JObject{{"type","moveTo"},{"ms",1.0f},{"id","2"},{"actionIndex",0},{"mx",95f},{"my",-95f},{"during",1.0f}},

					new JObject{{"type","doAction"},{"ms",2.1f},{"id","2"},{"actionIndex",3}},
					new JObject{{"type","dialog"},{"ms",2.2f},{"desc",Localization.Get("xzyyh")}},

					new JObject{{"type","dialog"},{"ms",0.5f},{"desc",Localization.Get("xywcsz")}},


					// 向人靠近
					new JObject{{"type","moveTo"},{"ms",1.0f},{"id","host"},{"actionIndex",2},{"mx",200f},{"my",20f},{"during",2.0f}},

					new JObject{{"type","moveTo"},{"ms",3.2f},{"id","host"},{"actionIndex",3},{"mx",-20f},{"my",80f},{"during",2.0f}},

					new JObject{{"type","doAction"},{"ms",5.5f},{"id", "host"},{"actionIndex",0}},
					new JObject{{"type","playSound"},{"ms",5.5f},{"soundId","HeroAppear"}},			
					new JObject{{"type","dialog"},{"ms",5.6f},{"desc",Localization.Get("qzms")}},

					new JObject{{"type","doAction"},{"ms",1.0f},{"id", "host"},{"actionIndex",2}},
					new JObject{{"type","dialog"},{"ms",1.5f},{"desc",Localization.Get("csbj")}},
					new JObject{{"type","attack"},{"ms",0.0f},{"id", "host"},{"actionIndex",2},
						{"mx",10.0f},{"my",0.0f},{"during",0.1f},{"times",4}},
					new JObject{{"type","dialog"},{"ms",0.5f},{"desc",Localization.Get("jbd")}},


					// 石头提起
					new JObject{{"type","doAction"},{"ms",0.5f},{"id", "host"},{"actionIndex",0}},				
					new JObject{{"type","shake"},{"ms",1.0f},{"id", "host"},{"strength",5},{"during",1.0f}},
					new JObject{{"type","doAction"},{"ms",2.1f},{"id", "host"},{"actionIndex",2}},

					new JObject{{"type","dialog"},{"ms",2.5f},{"desc",Localization.Get("nqdyz")}},

					new JObject{{"type","doAction"},{"ms",1.0f},{"id", "host"},{"actionIndex",0}},
						

					new JObject{{"type","addRole"},{"ms",1.5f},{"id", "hoe"},{"spriteId","shizhongjian"},{"actionIndex",2},{"x",hePosition.x-40},{"y",hePosition.y+50},},
					new JObject{{"type","dialog"},{"ms",2.0f},{"desc",Localization.Get("xzgsm")}},


					new JObject{{"type","screen"},{"ms",0},{"spriteId","juqingbeijing2"},{"alphaFrom",0.0f},{"alphaTo",0.0f},{"during",0.0f}},


					new JObject{{"type","playSound"},{"ms",0.0f},{"soundId","Detonator"}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("skkc")}},
					new JObject{{"type","removeRole"},{"ms",0.0f},{"id", "hoe"}},
					new JObject{{"type","removeRole"},{"ms",0.0f},{"id", "stone"}},
					new JObject{{"type","addRole"},{"ms",0.2f},{"id","stone"},{"spriteId","shizhongjian"},{"actionIndex",1},{"x",hePosition.x},{"y",hePosition.y},},
					new JObject{{"type","rotate"},{"ms",0.5f},{"id","sword"},{"rotateZ",20.0f},{"during",0.0f}},

					new JObject{{"type","screen"},{"ms",1.0f},{"spriteId","juqingbeijing2"},{"alphaFrom",0.0f},{"alphaTo",1.0f},{"during",2.0f}},

					new JObject{{"type","dialog"},{"ms",3.0f},{"desc",Localization.Get("xzsl")}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("zrsl")}},


					new JObject{{"type","playSound"},{"ms",1.0f},{"soundId","Win"}},	
					new JObject{{"type","rotate"},{"ms",1.0f},{"id", "sword"},{"rotateZ",-180.0f},{"during",1.5f}},
					new JObject{{"type","moveTo"},{"ms",1.0f},{"id","sword"},{"actionIndex",3},{"mx",-42f},{"my",76f},{"during",1.5f}},

					new JObject{{"type","dialog"},{"ms",3.5f},{"desc",Localization.Get("yzcg")}},



					new JObject{{"type","pass"},{"ms",0.5f},{"canPass",false}},

					new JObject{{"type","dialog"},{"ms",1.0f},{"id","inputName"},{"desc",Localization.Get("xzxm")}},

					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("xzyjcx")}},		


					new JObject{{"type","playSound"},{"ms",0.0f},{"soundId","Cheer"}},
					new JObject{{"type","dialog"},{"ms",0.0f},{"desc",Localization.Get("zrye")}},

					new JObject{{"type","shake"},{"ms",0.5f},{"id", "1"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "2"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "3"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "4"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "5"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "6"},{"strength",xshake},{"during",timeshake}},

					new JObject{{"type","shake"},{"ms",0.5f},{"id", "7"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "8"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "9"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "10"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "11"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "12"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "13"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "14"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "15"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "16"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "17"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "18"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "19"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "20"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "21"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "22"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "23"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "24"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "25"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "26"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","shake"},{"ms",0.5f},{"id", "27"},{"strength",xshake},{"during",timeshake}},
					new JObject{{"type","popMeg"},{"ms",1.0f},{"msg",Localization.Get("ccyz")},{"during",5.0f}},

					new JObject{{"ms",8.0f}},

				}, 
				() => {
					// The callback takes no arguments and only broadcasts EnterGame. It is handed
					// to StoryPanelCtrl.Show through the ShowStoryPanel handler.
					Messenger.Broadcast(NotifyTypes.EnterGame);});

			});
			
			// The last step of role creation, which combines values saved by three separate
			// handlers. If the intro or confirm notifications never fired, their CreateRole fields
			// keep whatever values they held before.
			Messenger.AddListener<string>(NotifyTypes.FirstStoryEndInputName,
			                              (nickname) => 
			{
				// Stored before the request is built, so the JArray below reads the new nickname
				// through CreateRole.NickName.
				CreateRole.NickName = nickname;
				
				// The request array is ordered as user code, reduced hero id, nickname,
				// PlayerModel.instance.sUserCode and LoginModel.CurrentServerId. For example,
				// after confirming "10606" the second item is 606, not 10606. Reordering these
				// items changes the request sent.
				NetWork.Post(Modules.CreateRole,
				             new JArray(CreateRole.Usercode,CreateRole.InitHeroId,CreateRole.NickName,
				                        PlayerModel.instance.sUserCode,LoginModel.CurrentServerId),
				             1f, null, false);
			});

		}
	}
}
