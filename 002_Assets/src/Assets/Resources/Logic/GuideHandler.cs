/*
 * Runs a scripted, step-by-step tutorial on top of a clip-and-block overlay panel. Each call to
 * Start first tears down the previous step: it hides the panel, cancels the shared "GuiderTimer"
 * timer and unregisters every listener. It then builds the named step from a highlight rectangle,
 * localized text, a pointer and sometimes a voice clip. A step moves on through a click callback
 * handed to ClipBlockPanelCtrl.Show, a GuideEventListener waiting for a NotifyTypes message, or a
 * named timer. Chapter steps such as "200" or "700" show nothing and only listen for game events;
 * CallStartByEventId turns a matching event id into that chapter's "_0.1" step. The static
 * listener dictionary is the shared state that lets End release everything at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Static-only coordinator. All of its state lives in static fields, so there is one guide
	/// sequence per process and any caller can move it to another step.
	/// </summary>
	class GuideHandler
	{
		/// <summary>
		/// Computed once, when the type is first initialized, from Statics.resolution; later
		/// changes to the resolution are not picked up. With a width of 640 this is 320.
		/// </summary>
		static float centerX = Statics.resolution.x * 0.5f;
		/// <summary>
		/// Negated so it matches the other positions in this file, where y grows more negative
		/// further down the screen. With a height of 1136 this is -568.
		/// </summary>
		static float centerY = -Statics.resolution.y * 0.5f;
		
		/// <summary>
		/// Holds the step name most recently passed to Start and is read only by that method's
		/// switch. A step that calls Start again while it runs (for example "100_5" calling
		/// Start("200")) leaves the nested name here.
		/// </summary>
		static string	_step;
		/// <summary>
		/// Every listener a step registers goes in here so clearObservers can unregister them
		/// together. Keys are only labels: step "200_3" stores its listener under "200_4".
		/// Dictionary.Add throws for a key already present, so a key can be added only once between
		/// clears.
		/// </summary>
		static Dictionary<string, GuideEventListener> eventHandlers = new Dictionary<string, GuideEventListener>();

		/// <summary>
		/// Switches the guide to the given step. Any unknown or null step falls through to default
		/// after End has run, which leaves no panel, no timer and no listeners.
		/// </summary>
		public static void Start(string step)
		{
			// Stored before End runs. End does not read this field, so the order only affects what
			// a nested Start overwrites.
			_step = step;
			// Teardown has to come before the switch. If it ran afterwards, it would hide the
			// panel and unregister the listeners this step is about to create.
			End();

			// A C# switch on a null string matches no case and reaches default, so a null step
			// does not throw here.
			switch (_step)
			{
				// The opening step uses a zero-size rectangle and advances through the first
				// callback slot of Show, so any click handled by the panel there moves on to
				// "100_1".
				case "100": // Tips: start
					// Show takes a direction vector, a rectangle (x, y, width, height), a flag and
					// two callbacks. Steps differ in which callback slot carries the advance.
					ClipBlockPanelCtrl.Show(Vector3.up, 0f, 0f, 0f, 0f, true,
						()=>
						{
							Start("100_1");
						},
						null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100"), new Vector3(centerX,centerY,0f), 360, 180);
					ClipBlockPanelCtrl.ShowGuideRole();
					AudioManager.PlaySound("voice01", 1, string.Empty, 0.5f);
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					// The pointer sits 80 units below the centered description. A z rotation of
					// -90 is paired with a downward offset here and in the other steps that use
					// it.
					ClipBlockPanelCtrl.ShowPointer(new Vector3(centerX, centerY - 80f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "100_1": // Tips: left portrait
					// This step puts its advance in the second callback slot and leaves the first
					// null, unlike "100".
					ClipBlockPanelCtrl.Show(Vector3.down, 80f, 510f, 160f, 220f, true,
						null,
						()=>
						{
							Start("100_2");
						});
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100_1"), new Vector3(400f,-110f,0f), 220, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(160f, -110f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-10f, 0f, 0f));
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					break;
				case "100_2": // Tips: adventure npc
					// Height is whatever remains of the screen after 660 units. At a height of
					// 1136 the rectangle is 590 by 476 at (25, 145).
					ClipBlockPanelCtrl.Show(Vector3.up, 25f, 145f, 590f, Statics.resolution.y - 660f, true,
						()=>
						{
							Start("100_3");
						},
						null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100_2"), new Vector3(290f,-(Statics.resolution.y - 660f + 100f),0f), 320, 120);
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(290f, -(Statics.resolution.y - 660f + 150f), 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "100_3": // Tips: desc yck (bottom)
					ClipBlockPanelCtrl.Show(Vector3.down, 28f, 550f, 276f, 30f, true,
						()=>
						{
							Start("100_4");
						},
						null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100_3"), new Vector3(276f,-210f,0f), 330, 160);
					// Unlike the other voice calls in this file, this one passes 0 as its last
					// argument.
					AudioManager.PlaySound("voice02", 1, string.Empty, 0f);
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(276f, -280f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "100_4": // Tips: form button
					// Anchored to the right edge: at a width of 640 the rectangle starts at x =
					// 475.
					ClipBlockPanelCtrl.Show(Vector3.up, Statics.resolution.x - 165f, 150f, 115f, 90f, true,
						()=>
						{
							Start("100_5");
						},
						null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100_4"), new Vector3(-10f,-180f,0f), 300, 160);
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(-10f, -250f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "100_5": // Tips: copy tab
					// The next chapter's listener is set up first because that nested Start calls
					// End. Placed after the Show call below, it would hide the panel this step
					// shows.
					Start("200");
					// These overlay calls run after the nested Start, so this panel stays up while
					// the "200" listener waits.
					ClipBlockPanelCtrl.Show(Vector3.up, 50f, 150f, 220f, 70f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide100_5"), new Vector3(230f,-290f,0f), 340, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(170f, -70f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.SetCloseBtnActive(false);
					break;
				case "200": // Tips: qch-copy
					// Chapter step with no visuals. Each copy-event echo reads the JArray under
					// "data", takes element 4 as an array and passes its first element as an event
					// id to CallStartByEventId.
					eventHandlers.Add("200", new GuideEventListener(NotifyTypes.CallCopyEventDataEcho, (JObject obj) =>
					{
						JArray data = (JArray)obj["data"];
						if (data.Count > 2)
						{
							JArray eventData = (JArray)data[4];
							// An id with no case in CallStartByEventId changes nothing, so this
							// listener stays registered and waits for the next echo. Any mapped
							// id, not only this chapter's, picks the next step.
							CallStartByEventId(eventData[0].ToString());
						}
					}));
					break;
				// Reached from CallStartByEventId with event "10101".
				case "200_0.1": // Tips: qch-copy, first start
					// Centers a 411 by 470 box: at 640 by 1136 this is (114.5, 333). Only the
					// "_0.1" first-start steps that set the flag to true pass the four extra
					// floats.
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f,
						411f, 470f, 
						true, 
						null, 
						null, 
						20f, 
						350f, 
						180f,
						90f);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_0.1"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(300f, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// A PopEventResult message moves to the first story step. The handler takes no
					// payload; other steps pass JObject or JArray handlers to the same
					// constructor.
					eventHandlers.Add("200_0.1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("200_1");
					}));
					break;
				case "200_1": // Tips: qch-copy, story1
					// The same centered box is reused with the flag false and no extra floats, so
					// only the pointer and text change between story steps.
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_1"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(210, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("200_1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("200_2");
					}));
					break;
				case "200_2": // Tips: qch-copy, story2
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_2"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(210, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("200_2", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("200_3");
					}));
					break;
				case "200_3": // Tips: qch-copy, edit npc
					// The "Vector3.down" steps use small positive y values and place their
					// descriptions at positive y, above the target rather than below it.
					ClipBlockPanelCtrl.Show(Vector3.down, 240f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_3"), new Vector3(82f,210f,0f), 280, 150);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(82f, 10f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// Stored under key "200_4" although the step is "200_3", and there is no
					// "200_4" case. A DuiWuEditInfoEcho goes straight to "200_5".
					eventHandlers.Add("200_4", new GuideEventListener(NotifyTypes.DuiWuEditInfoEcho, (JObject obj) => 
					{
						Start("200_5");
					}));
					break;
				case "200_5": // Tips: qch-copy, change form
					ClipBlockPanelCtrl.Show(Vector3.up, 175f, 235f, 90f, 90f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_5"), new Vector3(45f, -300f, 0f), 240, 110);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(45f, -100f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// OnSingleUpShow carries no payload, so the handler is parameterless.
					eventHandlers.Add("200_5", new GuideEventListener(NotifyTypes.OnSingleUpShow, () => 
					{
						Start("200_6");
					}));
					break;
				case "200_6": // Tips: qch-copy, change form
					ClipBlockPanelCtrl.Show(Vector3.up, 92f, 250f, 435f, 138f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_6"), new Vector3(280f,-328f,0f), 260, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(350f, -120f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// A ShangZhenEcho message moves on to the start-button step.
					eventHandlers.Add("200_6", new GuideEventListener(NotifyTypes.ShangZhenEcho, (JObject obj) => 
					{
						Start("200_7");
					}));
					break;
				case "200_7": // btn start
					// Advanced by a panel click through the first callback slot, not by a game
					// event.
					ClipBlockPanelCtrl.Show(Vector3.up, 30f, 145f, 580f, 596f, true, ()=>{Start("200_8");}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_7"), new Vector3(290f,-710f,0f), 260, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(290f, -510f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "200_8": // Tips: back button
					// Anchored 110 units in from the right edge; at a width of 640 that is x =
					// 530.
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 110f, 110f, 100f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_8"), new Vector3(-60f,170f,0f), 260, 110);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// Stored under "200_9" while the step is "200_8". The back-button callback
					// leads to "200_10".
					eventHandlers.Add("200_9", new GuideEventListener(NotifyTypes.BackBtnGuideCallback, () => 
					{
						Start("200_10");
					}));
					break;
				case "200_10": // Tips: show power
					ClipBlockPanelCtrl.Show(Vector3.up, 20f, 60f, 160f, 45f, true, ()=>{Start("200_11");}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_10A"), new Vector3(230f,-250f,0f), 300, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(120f, -45f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// The two numeric arguments are converted to strings before being passed.
					// "200_11" and "300_4" repeat the same pair.
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide200_10B"), (3).ToString(), 10314.ToString(), Localization.Get("guide200_10C"),
						new Vector3(300f, -600f, 0f), 320, 230);
					AudioManager.PlaySound("voice03", 1, string.Empty, 0.5f);
					break;
				case "200_11": // Tips: show power
					// Registers the "300" chapter listener before drawing, for the same ordering
					// reason as in "100_5".
					Start("300");
					ClipBlockPanelCtrl.Show(Vector3.up, 274f, 162f, 100f, 50f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide200_11"), new Vector3(60f,-250f,0f), 300, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(56f, -45f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide200_10B"), 3.ToString(), 10314.ToString(), Localization.Get("guide200_10C"),
						new Vector3(46f, -498f, 0f), 320, 230);
					break;
				case "300": // Tips: riji-copy
					// Same echo handling as "200": element 4 of "data" supplies the event id, and
					// "10102" maps to "300_0.1".
					eventHandlers.Add("300", new GuideEventListener(NotifyTypes.CallCopyEventDataEcho, (JObject obj) =>
                                                                   {
                        JArray data = (JArray)obj["data"];
                        if (data.Count > 2)
                        {
	                        JArray eventData = (JArray)data[4];
	                        CallStartByEventId(eventData[0].ToString());
                        }
                    }));
					break;
				case "300_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, 
						true, 
						null, 
						null, 
						20f, 
						350f, 
						180f,
						90f);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide300_0.1"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(300f, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("300_0.1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("300_1");
					}));
					break;
				case "300_1": // Tips: story1
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide300_1"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(210, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("300_1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("300_2");
					}));
					break;
				case "300_2": // Tips: story2
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide300_2"), new Vector3(205f, -610f, 0f), 340, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(210, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("300_2", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("300_3");
					}));
					break;
				// This step shows only the pointer and no description text.
				case "300_3": // Tips: buy
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, false, 
						null, 
						null);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("300_3", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					                                                  {
						Start("300_4");
					}));
					break;
				case "300_4": // Tips: riji npc
					ClipBlockPanelCtrl.Show(Vector3.down, 245f, 506f, 150f, 208f, false, null, null);
					// The description sits 196 above the target because this step points up from
					// below with a z rotation of 90.
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide300_4A"), new Vector3(75f,196,0f), 260, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(75f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide300_4B"), 3.ToString(), 10314.ToString(), Localization.Get("guide200_10C"),
						new Vector3(75f, -350f, 0f), 320, 230);
					// Opening the adventure main panel moves to "300_5".
					eventHandlers.Add("300_4", new GuideEventListener(NotifyTypes.ShowAdventureMainPanel, (JObject obj) => 
					{
						Start("300_5");
					}));
					break;
				case "300_5": // Tips: adv form
					// Arms the "400" chapter listener first; its End call must run before this
					// step's panel is drawn.
					Start("400");
					ClipBlockPanelCtrl.Show(Vector3.up, 50f, 150f, 220f, 70f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide300_5"), new Vector3(230f,-290f,0f), 340, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(170f, -70f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "400": // Tips: xkhb-copy
					// Same echo pattern; "10201" maps to "400_0.1".
					eventHandlers.Add("400", new GuideEventListener(NotifyTypes.CallCopyEventDataEcho, (JObject obj) =>
                    {
	                    JArray data = (JArray)obj["data"];
	                    if (data.Count > 2)
	                    {
		                    JArray eventData = (JArray)data[4];
		                    CallStartByEventId(eventData[0].ToString());
	                    }
                    }));
					break;
				case "400_0.1": // Tips: xkhb-copy, first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, 
					                        true, 
					                        null, 
					                        null, 
					                        20f, 
					                        350f, 
					                        180f,
					                        90f);
					// This description box is narrower (200 wide) than the 340 used by the other
					// first-start steps.
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide400_0.1"), new Vector3(290f, -610f, 0f), 200, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(300, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("400_0.1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("400_1");
					}));
					break;
				case "400_1": // Tips: story1
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					// The story steps of this chapter show only the pointer, not description text.
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206f, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("400_1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("400_2");
					}));
					break;
				case "400_2": // Tips: story2
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206f, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("400_2", new GuideEventListener(NotifyTypes.PopEventResult, () =>
                    {
	                    Start("400_3");
                    }));
					break;
				case "400_3": // Tips: adv back
					// Arms the "500" chapter listener before drawing the back-button hint.
					Start("500");
					ClipBlockPanelCtrl.Show(Vector3.up, 274f, 162f, 100f, 50f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide400_3"), new Vector3(60f,-250f,0f), 250, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(56f, -45f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "500":/**********told tu**********/
					// Same echo pattern; "10202" maps to "500_0.1".
					eventHandlers.Add("500", new GuideEventListener(NotifyTypes.CallCopyEventDataEcho, (JObject obj) =>
					{
						JArray data = (JArray)obj["data"];
						if (data.Count > 2)
						{
							JArray eventData = (JArray)data[4];
							CallStartByEventId(eventData[0].ToString());
						}
					}));
					break;
				case "500_0.1": // Tips: told tu, first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, 
					                        true, 
					                        null, 
					                        null, 
					                        20f, 
					                        350f, 
					                        180f,
					                        90f);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_0.1"), new Vector3(290, -610f, 0f), 260, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(300, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_0.1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("500_1");
					}));
					break;
				case "500_1": // Tips: story1
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, false, 
						null, 
						null);
					// Steps "500_1" to "500_4" are identical apart from the next step name; each
					// PopEventResult moves one step forward.
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("500_2");
					}));
					break;
				case "500_2": // Tips: story2
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, false, 
						null, 
						null);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_2", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("500_3");
					}));
					break;
				case "500_3": // Tips: story3
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, false, 
						null, 
						null);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_3", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("500_4");
					}));
					break;
				case "500_4": // Tips: story4
					ClipBlockPanelCtrl.Show(Vector3.up,
						(Statics.resolution.x - 411f) * 0.5f,
						(Statics.resolution.y - 470f) * 0.5f, 
						411f, 470f, false, 
						null, 
						null);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(206, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_4", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("500_5");
					}));
					break;
				case "500_5": // Tips: valbin back
					ClipBlockPanelCtrl.Show(Vector3.down, 62f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_5"), new Vector3(405f,-50f,0f), 240, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(160f, -50f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-10f, 0f, 0f));
					// A CallDigQueueDataEcho moves on to the full-screen introduction in "500_6".
					eventHandlers.Add("500_5", new GuideEventListener(NotifyTypes.CallDigQueueDataEcho, (JObject obj) =>
	                {
						Start("500_6");
					}));
					break;
				case "500_6": // Tips: start
					// A rectangle covering the whole screen, from (0, 0) to the resolution; a
					// click through the first callback goes to "500_7".
					ClipBlockPanelCtrl.Show(Vector3.up, 0f, 0f, Statics.resolution.x, Statics.resolution.y, true, 
					()=>
					{
						Start("500_7");
					}, null);
					// Horizontally centered: at a width of 640 the text sits at x = 320.
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_6"), new Vector3(Statics.resolution.x * 0.5f, -400f, 0f), 350, 340);
					ClipBlockPanelCtrl.ShowAdvSprite("guideAdv1");
					AudioManager.PlaySound("voice05", 1, string.Empty, 0.5f);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(Statics.resolution.x * 0.5f, -560f, 0f), 
					                               new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "500_7": // Tips: left head
					ClipBlockPanelCtrl.Show(Vector3.up, 20f, 146f, 170f, 70f, true, 
					()=>
					{
						Start("500_8");
					}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_7"), new Vector3(190f, -170f, 0f), 340, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(190f, -240f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "500_8": // Tips: right head
					// Anchored 180 units in from the right edge, mirroring the left-head step at x
					// = 20.
					ClipBlockPanelCtrl.Show(Vector3.up, Statics.resolution.x - 180f, 146f, 150f, 70f, true, 
					()=>
					{
						Start("500_9");
					}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_8"), new Vector3(-30f, -170f, 0f), 320, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(-30f, -240f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "500_9": // Tips: disc tool
					ClipBlockPanelCtrl.Show(Vector3.down, 170f, 88f, 240f, 30f, true, 
					()=>
					{
						Start("500_10");
					}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_9"), new Vector3(120f, 100f, 0f), 340, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(120f, 180f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					break;
				case "500_10": // Tips: tool start
					// Centers an 80 by 80 square; at 640 by 1136 that is (280, 528).
					ClipBlockPanelCtrl.Show(Vector3.up, (Statics.resolution.x - 80f) * 0.5f, 
					                        (Statics.resolution.y - 80f) * 0.5f, 80f, 80f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_10"), new Vector3(40f, 210f, 0f), 340, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(40f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// The same broadcast with the same two arguments is repeated in "500_10",
					// "500_11" and "500_12", once each time the step is entered.
					Messenger.Broadcast(NotifyTypes.GoToFocusInMining, 4, 9997);
					// A StartDigInMiningEcho moves on to "500_11". The voice line below plays as
					// soon as the step is built, not when the echo arrives.
					eventHandlers.Add("500_10", new GuideEventListener(NotifyTypes.StartDigInMiningEcho, (JObject obj) => 
					{
						Start("500_11");
					}));
					AudioManager.PlaySound("voice12", 1, string.Empty, 0.5f);
					break;
				case "500_11": // Tips: tool isn't end
					ClipBlockPanelCtrl.Show(Vector3.up, (Statics.resolution.x - 80f) * 0.5f, 
					                        (Statics.resolution.y - 80f) * 0.5f, 80f, 80f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_11"), new Vector3(30f, 190f, 0f), 280, 100);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(40f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					Messenger.Broadcast(NotifyTypes.GoToFocusInMining, 4, 9997);
					// MiningDigToolsTimeout carries no payload; it moves on to "500_12".
					eventHandlers.Add("500_11", new GuideEventListener(NotifyTypes.MiningDigToolsTimeout, () => 
					{
						Start("500_12");
					}));
					break;
				case "500_12": // Tips: stone
					ClipBlockPanelCtrl.Show(Vector3.up, (Statics.resolution.x - 80f) * 0.5f, (Statics.resolution.y - 80f) * 0.5f, 80f, 80f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_12"), new Vector3(40f, 210f, 0f), 340, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(40f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					Messenger.Broadcast(NotifyTypes.GoToFocusInMining, 4, 9997);
					// A HarvestOreInMiningEcho jumps to "500_16"; there are no cases for "500_13"
					// to "500_15".
					eventHandlers.Add("500_12", new GuideEventListener(NotifyTypes.HarvestOreInMiningEcho, (JObject obj) => 
					{
						Start("500_16");
					}));
					break;
				case "500_16": // Tips: menu npc
					ClipBlockPanelCtrl.Show(Vector3.down, 495f, 140f, 116f, 110f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_16"), new Vector3(-40f,210f,0f), 280, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(58f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// Opening the adventure main panel leads to the menu back step.
					eventHandlers.Add("500_16", new GuideEventListener(NotifyTypes.ShowAdventureMainPanel, (JObject obj) => 
					{
						Start("500_17");
					}));
					break;
				case "500_17": // Tips: menu back
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 154f, 115f, 100f, 62f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_17"), new Vector3(0f,170f,0f), 180, 90);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// A MenusInfoEcho jumps to "500_19"; there is no "500_18" case.
					eventHandlers.Add("500_17", new GuideEventListener(NotifyTypes.MenusInfoEcho, (JObject obj) => 
					{
						Start("500_19");
					}));
					break;
				case "500_19": // Tips: menu weapon
					ClipBlockPanelCtrl.Show(Vector3.up, 80f, 405f, 370f, 106f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_19"), new Vector3(185f, -395f, 0f), 180, 100);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(185f, -110f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// A WeaponMembersEcho moves to the weapon-info step.
					eventHandlers.Add("500_19", new GuideEventListener(NotifyTypes.WeaponMembersEcho, (JObject obj) => 
					{
						Start("500_20");
					}));
					break;
				case "500_20": // Tips: weapon info
					ClipBlockPanelCtrl.Show(Vector3.up, 369f, 445f, 150f, 70f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_20"), new Vector3(85f, -280f, 0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(85, -80f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// Waits for the same message type as "500_21". The Start call below runs End,
					// which unregisters this listener before the next one is added.
					eventHandlers.Add("500_20", new GuideEventListener(NotifyTypes.CallHeroWeaponPanelEcho, (JObject obj) => 
					{
						Start("500_21");
					}));
					break;
				case "500_21": // Tips: weapon black vespene
					ClipBlockPanelCtrl.Show(Vector3.down, 114f, 248f, 160f, 70f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_21"), new Vector3(75f,190,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(75, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// This handler does not call Start right away. It covers the whole screen,
					// schedules "GuiderTimer" with 1 as its duration argument and plays the voice
					// clip. This step's listener stays registered until the timer fires.
					eventHandlers.Add("500_21", new GuideEventListener(NotifyTypes.CallHeroWeaponPanelEcho, (JObject obj) => 
					{
						ClipBlockPanelCtrl.Show(Vector3.up, 0f, 0f, Statics.resolution.x, Statics.resolution.y, true, null, null);
						// The timer is named "GuiderTimer", so End cancels it if any Start call
						// comes before it fires.
						Timer.AddTimer("GuiderTimer", 1, null, timer => 
						{
							Start("500_22");
						});
						AudioManager.PlaySound("voice07", 1, string.Empty, 0.5f);
					}));
					break;
				case "500_22": // Tips: menu form back
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 117f, 113f, 100f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_22"), new Vector3(-30f,200f,0f), 220, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("500_22", new GuideEventListener(NotifyTypes.BackBtnGuideCallback, () => 
					{
						Start("500_23");
					}));
					break;
				case "500_23": // Tips: continue
					// Arms the "600" chapter listener first; the slide-out calls and panel below
					// then run on top of it.
					Start("600");
					// Each controller is checked for null, so the slide-out happens only if that
					// panel currently has an instance.
					if(MenusCtrl.ctrl != null)
						MenusCtrl.ctrl.SlideOut();
					if(WeaponMembersCtrl.ctrl != null)
						WeaponMembersCtrl.ctrl.SlideOut();
					ClipBlockPanelCtrl.Show(Vector3.up, 374f, 162f, 100f, 50f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide500_23A"), new Vector3(60f,-250f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(56, -45f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide500_23B"), 3.ToString(), 10314.ToString(), Localization.Get("guide200_10C"),
						new Vector3(-54f, -498f, 0f), 320, 230);
					break;
				case "600": // Tips: lulin-copy
					// Same echo pattern; "10203" maps to "600_0.1".
					eventHandlers.Add("600", new GuideEventListener(NotifyTypes.CallCopyEventDataEcho, (JObject obj) =>
					                                                {
						JArray data = (JArray)obj["data"];
						if (data.Count > 2)
						{
							JArray eventData = (JArray)data[4];
							CallStartByEventId(eventData[0].ToString());
						}
					}));
					break;
				case "600_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, 
					                        true, 
					                        null, 
					                        null, 
					                        20f, 
					                        350f, 
					                        180f,
					                        90f);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide600_0.1"), new Vector3(290, -620f, 0f), 240, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(300, -420f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("600_0.1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("600_1");
					}));
					break;
				case "600_1": // Tips: story1
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					// This story step shows the centered box with no pointer and no text.
					eventHandlers.Add("600_1", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						Start("600_2");
					}));
					break;
				case "600_2": // Tips: story2
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					eventHandlers.Add("600_2", new GuideEventListener(NotifyTypes.PopEventResult, () =>
					{
						// The last story pop goes straight to "700" instead of through an
						// echo-driven chapter listener.
						Start("700");
					}));
					break;
				case "700": // Tips: lulin-copy, chenhao-edit
					// A two-stage wait. Each DealEventsResult compares
					// EventsModel.CompletedEventId with "10301". On a match it adds a listener
					// that waits for event views to close, and only when the queue is empty does
					// it call CallStartByEventId, which leads to "700_0.1".
					eventHandlers.Add("700", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10301.ToString())
						{
							// This nested listener is added while the outer one stays registered.
							// A second matching DealEventsResult before the next Start would reach
							// Add with the key "700_0.01" again.
							eventHandlers.Add("700_0.01", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
							{
								// A non-empty queue leaves this listener in place, so it checks
								// again on the next EventViewClosed.
								if (EventsModel.EventsDataQueue.Count == 0)
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "700_0.1": // Tips: edit info npc
					ClipBlockPanelCtrl.Show(Vector3.down, 240f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide700_0.1A"), new Vector3(82f,210f,0f), 280, 150);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(82f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide500_23B"), (2).ToString(), 10314.ToString(), Localization.Get("guide700_0.1B"),
					                                new Vector3(82f, 430f, 0f), 320, 230);
					// Key "200_4" is used again here; End has already cleared the dictionary, so
					// Add does not find it.
					eventHandlers.Add("200_4", new GuideEventListener(NotifyTypes.DuiWuEditInfoEcho, (JObject obj) => 
					{
						Start("700_2");
					}));
					AudioManager.PlaySound("voice11", 1, string.Empty, 0.5f);
					break;
				case "700_2": // Tips: chenhao-edit, change form
					// Same layout as "200_5" but 100 units further right.
					ClipBlockPanelCtrl.Show(Vector3.up, 275f, 235f, 90f, 90f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide700_2"), new Vector3(45f, -300f, 0f), 240, 110);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(45f, -100f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("700_2", new GuideEventListener(NotifyTypes.OnSingleUpShow, () => 
					{
						Start("800");
					}));
					break;
				case "800": // Tips: chenhao-up, fate
					// Same two-stage wait as "700", keyed on event "10303", which leads to
					// "800_0.1".
					eventHandlers.Add("800", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10303.ToString())
						{
							eventHandlers.Add("800_0.01", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
							{
								if (EventsModel.EventsDataQueue.Count == 0)
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "800_0.1": // Tips: hang up back
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 90f, 440f, 50f, 80f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide800_0.1"), new Vector3(-280f,-40f,0f), 280, 130);
					// A z rotation of 180 with a leftward offset points the pointer toward the
					// right-edge target.
					ClipBlockPanelCtrl.ShowPointer(new Vector3(0f, -40f, 0f), new Vector3(0f, 0f, 180f), new Vector3(-10f, 0f, 0f));
					eventHandlers.Add("800_0.1", new GuideEventListener(NotifyTypes.ShowAreaHangUpCopyPanel, (JObject obj) => 
					{
						Start("800_1");
					}));
					break;
				case "800_1": // Tips: copy tab
					ClipBlockPanelCtrl.Show(Vector3.down, 80f, 510f, 160f, 220f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide800_1"), new Vector3(400f,-110f,0f), 220, 120);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(160f, -110f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-10f, 0f, 0f));
					// Opening the adventure main panel moves straight to the "900" chapter
					// listener.
					eventHandlers.Add("800_1", new GuideEventListener(NotifyTypes.ShowAdventureMainPanel, (JObject obj) => 
					{
						Start("900");
					}));
					break;
				case "900": // Tips: cl-copy, lulin-edit
					// Same two-stage wait, keyed on event "10401", which leads to "900_0.1".
					eventHandlers.Add("900", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10401.ToString())
						{
							eventHandlers.Add("900_0.01", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
							{
								if (EventsModel.EventsDataQueue.Count == 0)
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "900_0.1": // Tips: edit info npc
					ClipBlockPanelCtrl.Show(Vector3.down, 240f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide900_0.1A"), new Vector3(82f,210f,0f), 280, 150);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(82f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide900_0.1B"), (3).ToString(), 10315.ToString(), Localization.Get("guide900_0.1C"),
					                                new Vector3(82f, 430f, 0f), 320, 230);
					eventHandlers.Add("200_4", new GuideEventListener(NotifyTypes.DuiWuEditInfoEcho, (JObject obj) => 
					{
						Start("900_2");
					}));
					AudioManager.PlaySound("voice08", 1, string.Empty, 0.5f);
					break;
				case "900_2": // Tips: lulin-edit, change form
					// Reuses the "guide700_2" text, shifted another 100 units right from "700_2".
					ClipBlockPanelCtrl.Show(Vector3.up, 375f, 235f, 90f, 90f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide700_2"), new Vector3(45f, -300f, 0f), 240, 110);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(45f, -100f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("900_2", new GuideEventListener(NotifyTypes.OnSingleUpShow, () => 
					{
						Start("1000");
					}));
					break;
				case "1000": // Tips: lulin-copy, kaidian-buy
					// Unlike "700" to "900", the second stage waits for PopEventResult and checks
					// CompletedEventId again when the pop arrives rather than checking the queue.
					// "10402" leads to "1000_0.1".
					eventHandlers.Add("1000", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10402.ToString())
						{
							eventHandlers.Add("1000_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 10402.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "1000_0.1": // Tips: show recruit
					// Shows only the centered box and moves on once event views close with the
					// queue empty.
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, 
					                        false, 
					                        null, 
					                        null);
					eventHandlers.Add("1000_0.1", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
					{
						if (EventsModel.EventsDataQueue.Count == 0)
						{
							Start("1000_1");
						}
					}));
					break;
				case "1000_1": // Tips: recruit lsp
					ClipBlockPanelCtrl.Show(Vector3.down, 420f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_1"), new Vector3(0f,200f,0f), 280, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(80f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					// A RecruitListEcho moves to the recruit tab step.
					eventHandlers.Add("1000_1", new GuideEventListener(NotifyTypes.RecruitListEcho, (JObject obj) => 
					{
						Start("1000_2");
					}));
					break;
				case "1000_2": // Tips: recruit tab
					// Both tab steps advance by click through the first callback slot.
					ClipBlockPanelCtrl.Show(Vector3.up, 145f, 530f, 136f, 34f, true, 
					                        ()=>
					{
						Start("1000_3");
					}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_2"), new Vector3(65f,-240f,0f), 280, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(65, -35f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					break;
				case "1000_3": // Tips: recruit tab2
					ClipBlockPanelCtrl.Show(Vector3.down, 88f, 60f, 310f, 40f, true, 
					()=>
					{
						Start("1000_4");
					}, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_3"), new Vector3(155f,240f,0f), 280, 160);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(155f, 40f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					break;
				case "1000_4": // Tips: recruit
					ClipBlockPanelCtrl.Show(Vector3.up, 56f, 470f, 240f, 144f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_4"), new Vector3(155f,-330f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(135f, -130f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// Two listeners live in this step, so they need distinct keys. A RecruitEcho
					// sets every block to black with alpha 0.01 but does not change the step.
					eventHandlers.Add("1000_4_0", new GuideEventListener(NotifyTypes.RecruitEcho, (JObject obj) => 
	                {
						ClipBlockPanelCtrl.SetAllBlocksColor(new Color(0, 0, 0, 0.01f));
					}));
					// The step changes only when the recruit detail is shown.
					eventHandlers.Add("1000_4", new GuideEventListener(NotifyTypes.OnRecruitDetailShow, () =>
					{
						Start("1000_5");
					}));
					break;
				case "1000_5":
					// Blocks the whole screen, then a "GuiderTimer" with 2 as its duration
					// argument moves on to "1000_6". An earlier Start call would cancel it through
					// End.
					ClipBlockPanelCtrl.Show(Vector3.up, 0f, 0f, Statics.resolution.x, Statics.resolution.y, true, null, null);
					Timer.AddTimer("GuiderTimer", 2, null, timer => 
					{
						Start("1000_6");
					});
					break;
				case "1000_6": // Tips: recruit back
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 110f, 110f, 100f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_6"), new Vector3(-60f,200f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("1000_6", new GuideEventListener(NotifyTypes.BackBtnGuideCallback, () => 
					{
						// The back button leads to the "1100" chapter listener.
						Start("1100");
					}));
					AudioManager.PlaySound("voice09", 1, string.Empty, 0.5f);
					break;
				case "1100": // Tips: dlg2-copy
					// Same pop-based two-stage wait, keyed on "10701", which leads to "1100_0.1".
					eventHandlers.Add("1100", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10701.ToString())
						{
							eventHandlers.Add("1100_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 10701.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "1100_0.1": // Tips: complete the copy
					// A 1 by 1 box at the screen center: at 640 by 1136 it sits at (319.5, 567.5).
					// A click through the first callback moves to "1200".
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 1f) * 0.5f,
					                        (Statics.resolution.y - 1f) * 0.5f, 
					                        1f, 1f, true, 
					                        () => 
					                        {
						Start("1200");
					}, null);
					ClipBlockPanelCtrl.ShowRoleDesc(Localization.Get("guide1100_0.1A"), 4.ToString(), 10415.ToString(), Localization.Get("guide1100_0.1B"),
					                                new Vector3(0f, 0f, 0f), 320, 230);
					break;
				case "1200": // Tips: 幽灵企鹅
					// Same pop-based wait on "10801". The voice clip plays after
					// CallStartByEventId, so it starts once "1200_0.1" has been built.
					eventHandlers.Add("1200", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10801.ToString())
						{
							eventHandlers.Add("1200_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 10801.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
									AudioManager.PlaySound("voice10", 1, string.Empty, 0.5f);
								}
							}));
						}
					}));
					break;
				case "1200_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					// Waits for the event views to close with an empty queue, then arms "1300".
					eventHandlers.Add("1200_0.1", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
					{
						if (EventsModel.EventsDataQueue.Count == 0)
						{
							Start("1300");
						}
					}));
					break;
				case "1300":
					// Same pop-based wait on "10803", followed by its voice clip.
					eventHandlers.Add("1300", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10803.ToString())
						{
							eventHandlers.Add("1300_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 10803.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
									AudioManager.PlaySound("voice13", 1, string.Empty, 0.5f);
								}
							}));
						}
					}));
					break;
				case "1300_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					// Once the queue is empty after a view closes, the "1400" listener is armed.
					eventHandlers.Add("1300_0.1", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
					{
						if (EventsModel.EventsDataQueue.Count == 0)
						{
							Start("1400");
						}
					}));
					break;
				// Same pop-based wait on "10903", which leads to "1400_0.1".
				case "1400":
					eventHandlers.Add("1400", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 10903.ToString())
						{
							eventHandlers.Add("1400_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 10903.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "1400_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					// Moves to the "1500" chapter once event views are closed and the queue is
					// empty.
					eventHandlers.Add("1400_0.1", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
					{
						if (EventsModel.EventsDataQueue.Count == 0)
						{
							Start("1500");
						}
					}));
					break;
				// Same pop-based wait on "11002", which leads to "1500_0.1".
				case "1500":
					eventHandlers.Add("1500", new GuideEventListener(NotifyTypes.DealEventsResult, (JArray data) => 
					{
						if (EventsModel.CompletedEventId == 11002.ToString())
						{
							eventHandlers.Add("1500_0.01", new GuideEventListener(NotifyTypes.PopEventResult, () =>
							{
								if (EventsModel.CompletedEventId == 11002.ToString())
								{
									CallStartByEventId(EventsModel.CompletedEventId);
								}
							}));
						}
					}));
					break;
				case "1500_0.1": // Tips: first start
					ClipBlockPanelCtrl.Show(Vector3.up,
					                        (Statics.resolution.x - 411f) * 0.5f,
					                        (Statics.resolution.y - 470f) * 0.5f, 
					                        411f, 470f, false, 
					                        null, 
					                        null);
					eventHandlers.Add("1500_0.1", new GuideEventListener(NotifyTypes.EventViewClosed, () =>
					{
						if (EventsModel.EventsDataQueue.Count == 0)
						{
							Start("1500_1");
						}
					}));
					break;
				case "1500_1": // Tips: recruit lsp
				// Reuses the recruit rectangle from "1000_1", with its text 30 units lower.
				ClipBlockPanelCtrl.Show(Vector3.down, 420f, 226f, 160f, 100f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1500_1"), new Vector3(0f,170f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(80f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("1500_1", new GuideEventListener(NotifyTypes.RecruitListEcho, (JObject obj) => 
					{
						Start("1500_2");
					}));
					break;
				case "1500_2": // Tips: recruit
					ClipBlockPanelCtrl.Show(Vector3.up, 335f, 470f, 240f, 144f, false, null, null);
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1500_2"), new Vector3(135f,-330f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(135f, -130f, 0f), new Vector3(0f, 0f, -90f), new Vector3(0f, -10f, 0f));
					// As in "1000_4", two distinctly keyed listeners: one makes the blocks nearly
					// transparent on RecruitEcho, the other advances on the detail view.
					eventHandlers.Add("1500_2_0", new GuideEventListener(NotifyTypes.RecruitEcho, (JObject obj) => 
					                                                     {
						ClipBlockPanelCtrl.SetAllBlocksColor(new Color(0, 0, 0, 0.01f));
					}));
					eventHandlers.Add("1500_2", new GuideEventListener(NotifyTypes.OnRecruitDetailShow, () =>
					{
						Start("1500_3");
					}));
					break;
				case "1500_3":
					// Full-screen block, then "GuiderTimer" with 2 as its duration argument leads
					// to the final back-button step.
					ClipBlockPanelCtrl.Show(Vector3.up, 0f, 0f, Statics.resolution.x, Statics.resolution.y, true, null, null);
					Timer.AddTimer("GuiderTimer", 2, null, timer => 
					{
						Start("1500_4");
					});
					break;
				case "1500_4": // Tips: recruit back
					ClipBlockPanelCtrl.Show(Vector3.down, Statics.resolution.x - 110f, 110f, 100f, 100f, false, null, null);
					// Reuses the "guide1000_6" text from the first recruit sequence.
					ClipBlockPanelCtrl.ShowDesc(Localization.Get("guide1000_6"), new Vector3(-60f,200f,0f), 280, 130);
					ClipBlockPanelCtrl.ShowPointer(new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, -10f, 0f));
					eventHandlers.Add("1500_4", new GuideEventListener(NotifyTypes.BackBtnGuideCallback, () => 
					{
						// The last step calls End instead of Start, so no further listener, timer
						// or panel remains.
						End();
					}));
					AudioManager.PlaySound("voice18", 1, string.Empty, 0.5f);
					break;
				// Unknown step names arrive here after End has already run.
				default:
					break;
			}
		}
		
		/// <summary>
		/// Unregisters each stored listener, then empties the dictionary. Clearing first would drop
		/// the only references this class keeps to them, and they would never be unregistered.
		/// </summary>
		static void clearObservers() 
		{
			foreach(GuideEventListener guideEventListener in eventHandlers.Values)
			{
				guideEventListener.Unregister();
			}
			eventHandlers.Clear();
		}
		
		/// <summary>
		/// Used at the start of every Start and by the final "1500_4" listener.
		/// </summary>
		public static void End()
		{
			ClipBlockPanelCtrl.Hide();
			// Every timer this class schedules is named "GuiderTimer", so this single call cancels
			// whichever one is pending.
			Timer.RemoveTimer("GuiderTimer");
			clearObservers();
		}

		/// <summary>
		/// Maps 14 event ids to the "_0.1" step of their chapter. Callers are the chapter
		/// listeners, which pass either element 4 of an echo's data or
		/// EventsModel.CompletedEventId. Any other id is ignored, and the current step and its
		/// listeners stay as they are.
		/// </summary>
		public static void CallStartByEventId(string eventId)
		{
			switch (eventId)
			{
				case "10101":
					Start("200_0.1");
					break;
				case "10102":
					Start("300_0.1");
					break;
				case "10201":
					Start("400_0.1");
					break;
				case "10202":
					Start("500_0.1");
					break;
				case "10203":
					Start("600_0.1");
					break;
				case "10301":
					Start("700_0.1");
					break;
				case "10303":
					Start("800_0.1");
					break;
				case "10401":
					Start("900_0.1");
					break;
				case "10402":
					Start("1000_0.1");
					break;
				case "10701":
					Start("1100_0.1");
					break;
				case "10801":
					Start("1200_0.1");
					break;
				case "10803":
					Start("1300_0.1");
					break;
				case "10903":
					Start("1400_0.1");
					break;
				case "11002":
					Start("1500_0.1");
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Reports only whether ClipBlockPanelCtrl.ctrl is null; it does not look at _step or at
		/// the registered listeners.
		/// </summary>
		public static bool IsFinished()
		{
			return ClipBlockPanelCtrl.ctrl == null;
		}
	}
}
