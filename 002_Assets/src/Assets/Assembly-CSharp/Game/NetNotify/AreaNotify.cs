/*
 * Drives the area map. Request notifications post to the server, and echo handlers feed replies to
 * AreaModel.SceneCtrl, place the font-notice and island-info panels at an island's screen
 * position, or pan the map. AreaModel.World and SceneCtrl are static state shared across these
 * handlers. CallAreaData creates the controller before posting so its echo has something to
 * update, and DestroyAreaSceneCtrl clears both references. UnlockIslandEcho ends by rebroadcasting
 * CallAreaData to reload the whole map.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	internal class AreaNotify
	{
		public static void Init()
		{
			Messenger.AddListener(NotifyTypes.CallAreaData, delegate
			{
				if (AreaModel.SceneCtrl == null)
				{
					AreaModel.SceneCtrl = new AreaSceneController();
					AreaModel.SceneCtrl.Start();
				}
				NetWork.Post(Modules.CallAreaData, new JArray());
			});
			Messenger.AddListener<JObject>(NotifyTypes.CallAreaDataEcho, delegate(JObject obj)
			{
				// World is switched on temporarily while the controller updates and refreshes,
				// then hidden again if it was hidden before. active defaults to true, so nothing
				// is re-hidden when World is null.
				bool active = true;
				if (AreaModel.World != null)
				{
					active = AreaModel.World.activeSelf;
					AreaModel.World.SetActive(true);
				}
				if (AreaModel.SceneCtrl != null)
				{
					AreaModel.SceneCtrl.UpdateData((JArray)obj["data"]);
					AreaModel.SceneCtrl.Refresh();
				}
				if (!active)
				{
					AreaModel.World.SetActive(active);
				}
			});
			Messenger.AddListener(NotifyTypes.DestroyAreaSceneCtrl, delegate
			{
				// Only the references are cleared; no object is destroyed here.
				if (AreaModel.SceneCtrl != null)
				{
					AreaModel.SceneCtrl = null;
				}
				if (AreaModel.World != null)
				{
					AreaModel.World = null;
				}
			});
			Messenger.AddListener<int>(NotifyTypes.UnlockCloudRange, delegate(int worldMapId)
			{
				NetWork.Post(Modules.UnlockCloudRange, new JArray
				{
					worldMapId
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.UnlockCloudRangeEcho, delegate(JObject obj)
			{
				if (AreaModel.SceneCtrl != null)
				{
					JArray jArray = (JArray)obj["data"];
					// Removes the first item from the received array itself, then pushes the
					// remainder to the controller.
					jArray.RemoveAt(0);
					AreaModel.SceneCtrl.PushData(jArray);
					AreaModel.SceneCtrl.Refresh();
				}
			});
			Messenger.AddListener<int, int>(NotifyTypes.UnlockIsland, delegate(int worldMapId, int areaId)
			{
				NetWork.Post(Modules.UnlockIsland, new JArray
				{
					worldMapId,
					areaId
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.UnlockIslandEcho, delegate(JObject obj)
			{
				Messenger.Broadcast(NotifyTypes.HideEventPanels);
				JArray jArray = (JArray)obj["data"];
				// Item 2 carries the event results, and CallAreaData is broadcast whether or not
				// it is present.
				if (jArray.Count > 2)
				{
					Messenger.Broadcast(NotifyTypes.DealEventsResult, (JArray)jArray[2]);
				}
				Messenger.Broadcast(NotifyTypes.CallAreaData);
			});
			Messenger.AddListener<JArray>(NotifyTypes.ShowAreaFontNoticePanel, delegate(JArray data)
			{
				AreaFontNoticePanelCtrl.Show(data);
			});
			Messenger.AddListener(NotifyTypes.HideAreaFontNoticePanel, delegate
			{
				AreaFontNoticePanelCtrl.FadeOut();
			});
			Messenger.AddListener<int, int>(NotifyTypes.CallIslandGolds, delegate(int worldMapId, int areaId)
			{
				NetWork.Post(Modules.CallIslandGolds, new JArray
				{
					worldMapId,
					areaId
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.CallIslandGoldsEcho, delegate(JObject obj)
			{
				JArray jArray = (JArray)obj["data"];
				// The reply is [area, island, golds, ...], so fewer than three items shows
				// nothing. The island's click object is looked up by name; for example, area 2 and
				// island 5 give "island_click_2_5". Its world position is projected through
				// AreaCamera, and the x, y and dir from GetMatchResolutionInRange become the first
				// two and the last panel items. The golds value is formatted into the third text.
				if (jArray.Count > 2)
				{
					int area = (int)jArray[0];
					int island = (int)jArray[1];
					int golds = (int)jArray[2];
					GameObject areaCamera = GameObject.Find("AreaCamera");
					GameObject islandClick = GameObject.Find("island_click_" + area + "_" + island);
					if (areaCamera != null && islandClick != null)
					{
						JObject matchResolutionInRange = Statics.GetMatchResolutionInRange(areaCamera.GetComponent<Camera>().WorldToScreenPoint(islandClick.transform.position), 200, 200, 68, 36);
						Messenger.Broadcast(NotifyTypes.ShowAreaFontNoticePanel, new JArray
						{
							matchResolutionInRange["x"],
							matchResolutionInRange["y"],
							Localization.Get("syjd"),
							Localization.Get("suoyoujd") + ":",
							string.Format(Localization.Get("njbmm"), golds),
							matchResolutionInRange["dir"]
						});
					}
				}
			});
			Messenger.AddListener<int, int>(NotifyTypes.CallAreaIslandInfo, delegate(int worldMapId, int areaId)
			{
				NetWork.Post(Modules.CallAreaIslandInfo, new JArray
				{
					worldMapId,
					areaId
				});
			});
			Messenger.AddListener<JObject>(NotifyTypes.CallAreaIslandInfoEcho, delegate(JObject obj)
			{
				JArray jArray = (JArray)obj["data"];
				// Needs more than ten items. The whole reply is forwarded as the fourth element
				// after x, y and dir, in a different order from the golds notice, where dir comes
				// last.
				if (jArray.Count > 10)
				{
					int area = (int)jArray[0];
					int island = (int)jArray[1];
					GameObject areaCamera = GameObject.Find("AreaCamera");
					GameObject islandClick = GameObject.Find("island_click_" + area + "_" + island);
					if (areaCamera != null && islandClick != null)
					{
						JObject matchResolutionInRange = Statics.GetMatchResolutionInRange(areaCamera.GetComponent<Camera>().WorldToScreenPoint(islandClick.transform.position), 260, 506, 68, 36);
						Messenger.Broadcast(NotifyTypes.ShowAreaIslandInfoPanel, new JArray
						{
							matchResolutionInRange["x"],
							matchResolutionInRange["y"],
							matchResolutionInRange["dir"],
							jArray
						});
					}
				}
			});
			Messenger.AddListener<JArray>(NotifyTypes.ShowAreaIslandInfoPanel, delegate(JArray data)
			{
				AreaIslandInfoPanelCtrl.Show(data);
			});
			Messenger.AddListener(NotifyTypes.HideAreaIslandInfoPanel, delegate
			{
				AreaIslandInfoPanelCtrl.FadeOut();
			});
			Messenger.AddListener<string>(NotifyTypes.RobIsland, delegate(string id)
			{
				NetWork.Post(Modules.RobIsland, new JArray
				{
					id
				});
			});
			// The reply is ignored.
			Messenger.AddListener<JObject>(NotifyTypes.RobIslandEcho, delegate(JObject obj)
			{
			});
			Messenger.AddListener<JArray>(NotifyTypes.CallAreaHangUpCopyData, delegate(JArray data)
			{
				NetWork.Post(Modules.CallAreaHangUpCopyData, data);
			});
			Messenger.AddListener<JObject>(NotifyTypes.ShowAreaHangUpCopyPanel, delegate(JObject obj)
			{
				// The hang-up copy page reuses AdventureMainCtrl, so hiding it below also hides
				// the adventure main panel.
				AdventureMainCtrl.ShowPage((JArray)obj["data"]);
			});
			Messenger.AddListener(NotifyTypes.HideAreaHangUpCopyPanel, delegate
			{
				AdventureMainCtrl.Hide();
			});
			Messenger.AddListener<Direction>(NotifyTypes.MakeAreaWorldMove, delegate(Direction dir)
			{
				GameObject area = GameObject.Find("area1");
				if (area != null)
				{
					GameObject cameras = GameObject.Find("Cameras");
					// Corners are computed at the depth of the Cameras object, and MoveAdd shifts
					// area1 relative to its current spot over 0.3 s. Left and Right use the x gap
					// between corners 0 and 1 with opposite signs; Up and Down use the y gap
					// between corners 0 and 2. For example, corners at x −5 and 5 move the map by
					// −10 for Left and +10 for Right. Cameras and AreaCamera must exist once area1
					// is found.
					float z = cameras.transform.localPosition.z;
					Camera areaCamera = GameObject.Find("AreaCamera").GetComponent<Camera>();
					Vector3[] cameraCorners = Statics.GetCameraCorners(areaCamera, z);
					switch (dir)
					{
					case Direction.Left:
						iTween.MoveAdd(area, iTween.Hash("x", cameraCorners[0].x - cameraCorners[1].x, "time", 0.3f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
						break;
					case Direction.Right:
						iTween.MoveAdd(area, iTween.Hash("x", cameraCorners[1].x - cameraCorners[0].x, "time", 0.3f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
						break;
					case Direction.Up:
						iTween.MoveAdd(area, iTween.Hash("y", cameraCorners[0].y - cameraCorners[2].y, "time", 0.3f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
						break;
					case Direction.Down:
						iTween.MoveAdd(area, iTween.Hash("y", cameraCorners[2].y - cameraCorners[0].y, "time", 0.3f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
						break;
					}
				}
			});
			Messenger.AddListener(NotifyTypes.ShowAreaWorld, delegate
			{
				// GameObject.Find returns only active objects, so the reference cached here is
				// what lets a world hidden by HideAreaWorld be reactivated.
				if (AreaModel.World == null)
				{
					AreaModel.World = GameObject.Find("AreaWorld");
				}
				if (AreaModel.World != null)
				{
					AreaModel.World.SetActive(true);
				}
			});
			Messenger.AddListener(NotifyTypes.HideAreaWorld, delegate
			{
				if (AreaModel.World == null)
				{
					AreaModel.World = GameObject.Find("AreaWorld");
				}
				if (AreaModel.World != null)
				{
					AreaModel.World.SetActive(false);
				}
			});
			Messenger.AddListener<bool>(NotifyTypes.SetAreaHangUpCopyPanelActive, delegate(bool active)
			{
				// Toggles the panel's GameObject directly rather than calling Show or Hide, and
				// does nothing when no ctrl exists.
				if (AdventureMainCtrl.ctrl != null)
				{
					AdventureMainCtrl.ctrl.gameObject.SetActive(active);
				}
			});
		}
	}
}
