/*
 * Connects the adventure screen to the message bus. Request handlers turn broadcast notifications
 * into NetWork.Post calls, and echo handlers unpack the server's JSON replies into the scene
 * controller, the main panel and the player's position. The handlers share state through static
 * fields on AdventureModel and PlayerModel.instance. ShowAdventureMainPanel creates World and
 * SceneCtrl on first use, and the other handlers check them for null before touching them.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	internal class AdventureNotify
	{
		public static void Init()
		{
			Messenger.AddListener<JArray>(NotifyTypes.CallAdventureData, delegate(JArray data)
			{
				// Builds the payload [[1],[d0,d1,d2],[d0,d1,3,-1]] from the first three items of
				// data, so data needs at least three items or indexing throws.
				// ReloadAdventureRolesData posts the same layout, filled from the stored
				// PlayerModel position.
				NetWork.Post(Modules.CallAdventureBindData, new JArray
				{
					new JArray(1),
					new JArray
					{
						data[0],
						data[1],
						data[2]
					},
					new JArray
					{
						data[0],
						data[1],
						3,
						-1
					}
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.ShowAdventureMainPanel, delegate(JObject obj)
			{
				// The reply's data holds three parts: data[0][0] is the role list, data[1] is the
				// main info array and data[2] goes to the panel. In data[1], items 0–2 are the
				// position ids and items 14 and 15 feed the scene controller.
				JArray a = (JArray)((JArray)obj["data"][0])[0];
				JArray jArray = (JArray)obj["data"][1];
				JArray b = (JArray)obj["data"][2];
				JArray c = (JArray)jArray[14];
				// World and SceneCtrl are built only when World is null. HideAdventureMainPanel
				// destroys and nulls World, so the next show finds the object again and creates a
				// fresh controller.
				if (AdventureModel.World == null)
				{
					AdventureModel.World = GameObject.Find("AdventureWorld");
					AdventureModel.SceneCtrl = new AdventureSceneController(AdventureModel.AdventureRoles);
					AdventureModel.SceneCtrl.Start();
				}
				if (AdventureModel.SceneCtrl != null)
				{
					AdventureModel.SceneCtrl.UpdateData(a, c, jArray[15].ToString());
					AdventureModel.SceneCtrl.RefreshScene();
				}
				AdventureMainCtrl.Show(jArray, b, true);
				// The position stored here is what ReloadAdventureRolesData later posts back to
				// the server.
				PlayerModel.instance.WorldId = (int)jArray[0];
				PlayerModel.instance.AreaId = (int)jArray[1];
				PlayerModel.instance.PointId = (int)jArray[2];
				Messenger.Broadcast(NotifyTypes.GetMenuOpenInfo);
				Messenger.Broadcast(NotifyTypes.HideLoadingPanel);
				NetWork.Post(Modules.HeartBeatModule, new JArray());
				NetWork.Post(Modules.RandomDouble, new JArray());
			});
			Messenger.AddListener(NotifyTypes.HideAdventureMainPanel, delegate
			{
				AdventureMainCtrl.Hide();
				if (AdventureModel.World != null)
				{
					// Only World is destroyed and cleared; SceneCtrl keeps its reference until the
					// next show replaces it.
					Object.Destroy(AdventureModel.World);
					AdventureModel.World = null;
				}
			});
			Messenger.AddListener<string>(NotifyTypes.PopOneAdventureReport, delegate(string report)
			{
				AdventureMainCtrl.PopOneAdventureReport(report);
			});
			Messenger.AddListener<JArray>(NotifyTypes.PickUpAdventureBoxes, delegate(JArray data)
			{
				NetWork.Post(Modules.PickUpAdventureBoxes, data);
			});
			Messenger.AddListener<JObject>(NotifyTypes.PickUpAdventureBoxesEcho, delegate(JObject obj)
			{
				JArray data = (JArray)obj["data"];
				AdventurePickUpPanelCtrl.Show(data);
			});
			Messenger.AddListener<JArray>(NotifyTypes.CompleteCopyEvent, delegate(JArray data)
			{
				NetWork.Post(Modules.CompleteCopyEvent, data);
			});
			Messenger.AddListener<JObject>(NotifyTypes.CompleteCopyEventEcho, delegate(JObject obj)
			{
				Messenger.Broadcast(NotifyTypes.HideEventPanels);
				JArray jArray = (JArray)obj["data"];
				// Item 4 holds the event results. A reply with four items or fewer only hides the
				// event panels, with no roles reload.
				if (jArray.Count > 4)
				{
					Messenger.Broadcast(NotifyTypes.ReloadAdventureRolesData);
					Messenger.Broadcast(NotifyTypes.DealEventsResult, (JArray)jArray[4]);
				}
			});
			Messenger.AddListener(NotifyTypes.ShowAdventureWorld, delegate
			{
				if (AdventureModel.World != null)
				{
					AdventureModel.World.SetActive(true);
				}
				if (AdventureModel.SceneCtrl != null)
				{
					AdventureModel.SceneCtrl.ResetRolesAction();
				}
			});
			Messenger.AddListener(NotifyTypes.HideAdventureWorld, delegate
			{
				if (AdventureModel.World != null)
				{
					AdventureModel.World.SetActive(false);
				}
			});
			Messenger.AddListener(NotifyTypes.ReloadAdventureRolesData, delegate
			{
				NetWork.Post(Modules.ReloadAdventureRolesData, new JArray
				{
					new JArray(1),
					new JArray
					{
						PlayerModel.instance.WorldId,
						PlayerModel.instance.AreaId,
						PlayerModel.instance.PointId
					},
					new JArray
					{
						PlayerModel.instance.WorldId,
						PlayerModel.instance.AreaId,
						3,
						-1
					}
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.ReloadAdventureRolesDataEcho, delegate(JObject obj)
			{
				if (AdventureModel.SceneCtrl != null)
				{
					// Reads the same layout as ShowAdventureMainPanel but refreshes only the
					// roles, and passes false to Show where that handler passes true. Nothing
					// happens when no SceneCtrl exists.
					JArray rolesData = (JArray)((JArray)obj["data"][0])[0];
					JArray jArray = (JArray)obj["data"][1];
					JArray b = (JArray)obj["data"][2];
					AdventureModel.SceneCtrl.UpdateRolesData(rolesData);
					AdventureModel.SceneCtrl.RefreshRoles();
					AdventureMainCtrl.Show(jArray, b, false);
				}
			});
		}
	}
}
