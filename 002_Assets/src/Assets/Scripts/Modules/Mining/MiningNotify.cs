/*
 * Registers the mining module's handlers on the global Messenger. Most pairs turn a local request
 * into a NetWork.Post to the matching server module, and the matching Echo handler applies the
 * reply's "data" array to the mining window (MiningCtrl.ctrl) or the mesh scene controller. Shared
 * state lives in static MiningModel fields: the scene controller, the world object, the tile cache
 * with its deepest depth, the last event coordinates and the Inited flag. After an action echo,
 * most handlers rebroadcast MiningBaseData so the window fetches its summary again.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	internal class MiningNotify
	{
		public static void Init()
		{
			// Opening the window only rebroadcasts MiningBaseData, so opening and refreshing share
			// one request path and one echo handler.
			Messenger.AddListener(NotifyTypes.OpenMiningWindow, delegate
			{
				Messenger.Broadcast(NotifyTypes.MiningBaseData);
			});
			Messenger.AddListener(NotifyTypes.ChangeBackToNormalView, delegate
			{
				MiningCtrl.ctrl.ChangUI(false);
			});
			Messenger.AddListener<MiningModel>(NotifyTypes.ChangeMiningInfo, delegate(MiningModel model)
			{
				MiningCtrl.ctrl.UpdateData(model);
				MiningCtrl.ctrl.RefreshView();
			});
			Messenger.AddListener(NotifyTypes.MiningBaseData, delegate
			{
				NetWork.Post(Modules.MiningBaseDataMulti, new JArray());
			});
			Messenger.AddListener(NotifyTypes.MiningBaseDataEcho, delegate(JObject obj)
			{
				// The reply's data array refreshes an open window or, when none exists, creates it
				// through Show. This is how the window first appears after OpenMiningWindow.
				JArray jArray = (JArray)obj[(object)"data"];
				if (MiningCtrl.ctrl != null)
				{
					MiningCtrl.ctrl.UpdateData(jArray);
					MiningCtrl.ctrl.RefreshView();
				}
				else
				{
					MiningCtrl.Show(jArray);
				}
				// Inited makes the tile cache load happen only on the first base-data echo. Later
				// refreshes, which follow nearly every action echo, skip it.
				if (!MiningModel.Inited)
				{
					MiningModel.Inited = true;
					Messenger.Broadcast(NotifyTypes.CallTilesDataSaveAsCache);
				}
				// The loading panel is hidden on every base-data echo, whether the window was
				// created or refreshed.
				Messenger.Broadcast(NotifyTypes.HideLoadingPanel);
			});
			Messenger.AddListener(NotifyTypes.CallMiningData, delegate
			{
				NetWork.Post(Modules.CallMiningData, new JArray());
			});
			Messenger.AddListener(NotifyTypes.CallMiningDataEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl == null)
				{
					MiningModel.MeshSceneCtrl = new MiningMeshSceneController();
				}
				// Reads iMaxLineCount from the open window's model, so this echo expects
				// MiningCtrl.ctrl to be set. The scene controller, by contrast, is created here on
				// demand if missing.
				MiningModel.MeshSceneCtrl.UpdateData((JArray)obj[(object)"data"], MiningCtrl.ctrl.model.iMaxLineCount);
				MiningModel.MeshSceneCtrl.Refresh();
			});
			Messenger.AddListener(NotifyTypes.DestroyMiningSceneCtrl, delegate
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					// Disposes the scene controller and drops the cached world object, so the next
					// ShowMiningWorld or HideMiningWorld looks MiningMeshWorld up by name again.
					MiningModel.MeshSceneCtrl.Disposed();
					MiningModel.MeshSceneCtrl = null;
				}
				if (MiningModel.World != null)
				{
					MiningModel.World = null;
				}
			});
			Messenger.AddListener(NotifyTypes.StartDigInMining, delegate(int i, int j)
			{
				// Handlers receive (i, j) but post [j, i]. The cancel echo reads element 1 before
				// element 0 to get back to the same order, so both sides must change together.
				NetWork.Post(Modules.StartDigInMining, new JArray(new object[2] { j, i }));
			});
			Messenger.AddListener(NotifyTypes.StartDigInMiningEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					// The scene is updated, and base data refreshed, only while a scene controller
					// exists. Without one the echo is ignored.
					MiningModel.MeshSceneCtrl.UpdateDigToolsData((JArray)obj[(object)"data"]);
					Messenger.Broadcast(NotifyTypes.MiningBaseData);
				}
			});
			Messenger.AddListener(NotifyTypes.HarvestOreInMining, delegate(int i, int j)
			{
				NetWork.Post(Modules.HarvestOreInMining, new JArray(new object[2] { j, i }));
				// The pickup sound plays when the request is sent, not when the echo arrives.
				AudioManager.PlaySound("PickUPGem");
			});
			Messenger.AddListener(NotifyTypes.HarvestOreInMiningEcho, delegate(JObject obj)
			{
				// The waiting indicator is closed first. Unlike the dig echoes, base data is
				// refreshed here even when no scene controller exists.
				WaitingCtrl.Close(string.Empty);
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.UpdateDigToolsDataAfterHarvest((JArray)obj[(object)"data"]);
				}
				Messenger.Broadcast(NotifyTypes.MiningBaseData);
			});
			Messenger.AddListener(NotifyTypes.StartAddTileListData, delegate
			{
				if (MiningModel.SceneCtrl != null)
				{
					MiningModel.SceneCtrl.StartAddTileListData();
				}
			});
			Messenger.AddListener(NotifyTypes.BackToFocusInMining, delegate
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.Focus();
				}
			});
			Messenger.AddListener(NotifyTypes.GoToFocusInMining, delegate(int i, int j)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.Focus(i, j);
				}
			});
			Messenger.AddListener(NotifyTypes.AccelerationDigInMining, delegate(int i, int j)
			{
				NetWork.Post(Modules.AccelerationDigInMining, new JArray(new object[2] { j, i }));
			});
			Messenger.AddListener(NotifyTypes.AccelerationDigInMiningEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.MakeDilToolsTimeout((JArray)obj[(object)"data"]);
					Messenger.Broadcast(NotifyTypes.MiningBaseData);
				}
			});
			Messenger.AddListener(NotifyTypes.CancelDigInMining, delegate(int i, int j)
			{
				NetWork.Post(Modules.CancelDigInMining, new JArray(new object[2] { j, i }));
			});
			Messenger.AddListener(NotifyTypes.CancelDigInMiningEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					JArray jArray = (JArray)obj[(object)"data"];
					// Passes element 1 before element 0, reversing the posted [j, i] order. For
					// example, data [4, 7] calls both methods with (7, 4).
					MiningModel.MeshSceneCtrl.ClearTileListData((int)jArray[(object)1], (int)jArray[(object)0]);
					MiningModel.MeshSceneCtrl.HideMiningDigTools((int)jArray[(object)1], (int)jArray[(object)0]);
					Messenger.Broadcast(NotifyTypes.MiningBaseData);
				}
			});
			Messenger.AddListener(NotifyTypes.ShowMapInMining, delegate(int i, int j)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.ShowMap();
				}
			});
			Messenger.AddListener(NotifyTypes.HideMapInMining, delegate
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.HideMap();
				}
			});
			Messenger.AddListener(NotifyTypes.ResetMining, delegate
			{
				NetWork.Post(Modules.ResetMining, new JArray());
			});
			Messenger.AddListener(NotifyTypes.ResetMiningEcho, delegate(JObject obj)
			{
				// The tile cache is cleared before the MiningMesh scene is reloaded, so a later
				// CallTilesDataSaveAsCache asks the server instead of refilling from old tiles.
				Messenger.Broadcast(NotifyTypes.ClearTilesDataCache);
				Messenger.Broadcast(NotifyTypes.SceneManagerNotify, "MiningMesh");
			});
			Messenger.AddListener(NotifyTypes.CallMiningEventData, delegate(int i, int j)
			{
				NetWork.Post(Modules.CallMiningEventData, new JArray(new object[2] { j, i }));
			});
			Messenger.AddListener(NotifyTypes.CompleteMiningEvent, delegate(int x, int y)
			{
				NetWork.Post(Modules.CompleteMiningEvent, new JArray(new object[2] { x, y }));
				// The coordinates are stored so RefightToBoss can resend them. Unlike the other
				// coordinate requests, this one posts [x, y] without swapping.
				MiningModel.EventX = x;
				MiningModel.EventY = y;
			});
			Messenger.AddListener(NotifyTypes.CompleteMiningEventEcho, delegate(JObject obj)
			{
				Messenger.Broadcast(NotifyTypes.HideEventPanels);
				JArray jArray = (JArray)obj[(object)"data"];
				// Only replies with more than three elements are processed: element 2 goes to
				// DealEventsResult and element 3 to the scene's tile list. Shorter replies only
				// close the event panels.
				if (jArray.Count > 3)
				{
					Messenger.Broadcast(NotifyTypes.DealEventsResult, (JArray)jArray[(object)2]);
					if (MiningModel.MeshSceneCtrl != null)
					{
						JArray jArray2 = (JArray)jArray[(object)3];
						MiningModel.MeshSceneCtrl.UpdateAddTileListData(jArray2);
					}
				}
			});
			Messenger.AddListener(NotifyTypes.ShowMiningWorld, delegate
			{
				// The world object is found by name once and cached in MiningModel.World. If the
				// lookup finds nothing, nothing is toggled and the next call searches again.
				if (MiningModel.World == null)
				{
					MiningModel.World = GameObject.Find("MiningMeshWorld");
				}
				if (MiningModel.World != null)
				{
					MiningModel.World.SetActive(true);
				}
			});
			Messenger.AddListener(NotifyTypes.HideMiningWorld, delegate
			{
				if (MiningModel.World == null)
				{
					MiningModel.World = GameObject.Find("MiningMeshWorld");
				}
				if (MiningModel.World != null)
				{
					MiningModel.World.SetActive(false);
				}
			});
			Messenger.AddListener(NotifyTypes.FriedGranite, delegate(int i, int j)
			{
				NetWork.Post(Modules.FriedGranite, new JArray(new object[2] { j, i }));
				AudioManager.PlaySound("Detonator");
			});
			Messenger.AddListener(NotifyTypes.FriedGraniteEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.UpdateFriedGraniteEcho((JArray)obj[(object)"data"]);
				}
			});
			Messenger.AddListener(NotifyTypes.LoopEventNodes, delegate
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.LoopEventNodes();
				}
			});
			Messenger.AddListener(NotifyTypes.OpenBuyDetonatorWindow, delegate
			{
				// Both purchase-info requests post a one-element array holding a nested array. The
				// detonator window sends 2 and the strength window sends 1.
				NetWork.Post(Modules.BuyDetonatorInfoModel, new JArray
				{
					new JArray(2)
				});
			});
			Messenger.AddListener(NotifyTypes.BuyDetonatorInfoEcho, delegate(JObject obj)
			{
				BuyDetonatorCtrl.Show((JArray)obj[(object)"data"]);
			});
			Messenger.AddListener(NotifyTypes.BuyStrengthInfoEcho, delegate(JObject obj)
			{
				BuyStrengthCtrl.Show((JArray)obj[(object)"data"]);
			});
			Messenger.AddListener(NotifyTypes.FillStrengthEcho, delegate(JObject obj)
			{
				Messenger.Broadcast(NotifyTypes.MiningBaseData);
			});
			Messenger.AddListener(NotifyTypes.BuyDetonatorEcho, delegate(JObject obj)
			{
				// After a purchase, the open purchase window re-requests its info, with the
				// detonator window checked first. Base data is refreshed in every case.
				if (BuyDetonatorCtrl.ctrl != null)
				{
					Messenger.Broadcast(NotifyTypes.OpenBuyDetonatorWindow);
				}
				else if (BuyStrengthCtrl.ctrl != null)
				{
					Messenger.Broadcast(NotifyTypes.OpenBuyStrengthWindow);
				}
				Messenger.Broadcast(NotifyTypes.MiningBaseData);
			});
			Messenger.AddListener(NotifyTypes.FillStrengthInfoEcho, delegate(JObject obj)
			{
				if ((bool)BuyStrengthCtrl.ctrl)
				{
					BuyStrengthCtrl.ctrl.FillStrengthInfoEcho((JArray)obj[(object)"data"]);
				}
			});
			Messenger.AddListener(NotifyTypes.OpenBuyStrengthWindow, delegate
			{
				NetWork.Post(Modules.BuyStrengthInfoModel, new JArray
				{
					new JArray(1)
				});
			});
			Messenger.AddListener(NotifyTypes.RefightToBoss, delegate
			{
				// Reuses the coordinates stored by the last CompleteMiningEvent.
				NetWork.Post(Modules.RefightToBoss, new JArray(MiningModel.EventX, MiningModel.EventY));
			});
			Messenger.AddListener(NotifyTypes.RefightToBossEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					JArray jArray = (JArray)obj[(object)"data"];
					MiningModel.MeshSceneCtrl.UpdateAddTileListData((JArray)jArray[(object)0]);
					HappenAdventureCtrl.Hide();
					// Rebroadcasting CompleteMiningEvent posts and stores the same coordinates
					// again, so the event completes only after the refight's tiles are applied.
					Messenger.Broadcast(NotifyTypes.CompleteMiningEvent, MiningModel.EventX, MiningModel.EventY);
				}
			});
			Messenger.AddListener(NotifyTypes.CallTilesDataSaveAsCache, delegate
			{
				// A scene controller is created if needed. It is then filled from the static cache
				// when one is held; only when no cache exists is the server asked. Both paths end
				// by requesting the dig queue, so tiles are in place before queue data arrives.
				if (MiningModel.MeshSceneCtrl == null)
				{
					MiningModel.MeshSceneCtrl = new MiningMeshSceneController();
				}
				if (MiningModel.TileInfoMapping == null)
				{
					NetWork.Post(Modules.CallTilesDataSaveAsCache, new JArray());
				}
				else
				{
					Debug.LogWarning("当前缓存地砖数: " + MiningModel.TileInfoMapping.Count);
					MiningModel.MeshSceneCtrl.FillToMappingFromCaches(MiningModel.TileInfoMapping, MiningModel.Deptdeepest);
					Messenger.Broadcast(NotifyTypes.CallDigQueueData);
				}
			});
			Messenger.AddListener(NotifyTypes.CallTilesDataSaveAsCacheEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					// Only the first element of data is passed. The controller's mapping and
					// deepest depth are then stored in MiningModel, so later calls can refill from
					// them without a request.
					MiningModel.MeshSceneCtrl.UpdateTilesDataFromCache((JArray)((JArray)obj[(object)"data"])[0]);
					MiningModel.TileInfoMapping = MiningModel.MeshSceneCtrl.TileInfoMapping;
					MiningModel.Deptdeepest = MiningModel.MeshSceneCtrl.Deptdeepest;
					Messenger.Broadcast(NotifyTypes.CallDigQueueData);
				}
			});
			Messenger.AddListener(NotifyTypes.CallDigQueueData, delegate
			{
				NetWork.Post(Modules.CallDigQueueData, new JArray());
			});
			Messenger.AddListener(NotifyTypes.CallDigQueueDataEcho, delegate(JObject obj)
			{
				if (MiningModel.MeshSceneCtrl != null)
				{
					// Like CallMiningDataEcho, this reads the window's iMaxLineCount and so
					// expects MiningCtrl.ctrl to be set.
					MiningModel.MeshSceneCtrl.UpdateDigQueueData((JArray)obj[(object)"data"], MiningCtrl.ctrl.model.iMaxLineCount);
					MiningModel.MeshSceneCtrl.Refresh();
				}
			});
			Messenger.AddListener(NotifyTypes.ClearTilesDataCache, delegate
			{
				// Clears both the static cache and the controller's own mapping, so neither can be
				// used to refill from old tiles.
				MiningModel.TileInfoMapping = null;
				if (MiningModel.MeshSceneCtrl != null)
				{
					MiningModel.MeshSceneCtrl.TileInfoMapping.Clear();
				}
				Debug.LogWarning("清空地砖缓存数据");
			});
			Messenger.AddListener(NotifyTypes.FillToCachesFromTileMapping, delegate
			{
				// Saves only a non-empty mapping, so an empty controller never replaces a cached
				// map with nothing.
				if (MiningModel.MeshSceneCtrl != null && MiningModel.MeshSceneCtrl.TileInfoMapping.Count > 0)
				{
					MiningModel.TileInfoMapping = MiningModel.MeshSceneCtrl.TileInfoMapping;
					MiningModel.Deptdeepest = MiningModel.MeshSceneCtrl.Deptdeepest;
				}
			});
			Messenger.AddListener(NotifyTypes.CallHiddenMineGamePanel, delegate
			{
				NetWork.Post(Modules.CallHiddenMineGamePanelData, new JArray());
			});
			Messenger.AddListener(NotifyTypes.CallHiddenMineGamePanelEcho, delegate(JObject obj)
			{
				HiddenMineGamePanelCtrl.Show((JArray)obj[(object)"data"]);
			});
			Messenger.AddListener(NotifyTypes.StartHiddenMineGame, delegate(int index)
			{
				// Starting a game opens the play view locally with the chosen index. No request is
				// sent here.
				HiddenMineGamePlayViewCtrl.Show(new JArray(index));
			});
			Messenger.AddListener(NotifyTypes.ReceiveHiddenMineGameRewardsEcho, delegate(JObject obj)
			{
				// The description is filled with MiningModel.HiddenMineBestSecond. The panel's
				// close callback requests the hidden-mine panel data again, which returns the
				// player to that panel.
				ReceiveRewardsPanelCtrl.Show(string.Empty, string.Format(Localization.Get("yckddesc11"), MiningModel.HiddenMineBestSecond), (JArray)obj[(object)"data"][(object)0], delegate
				{
					Messenger.Broadcast(NotifyTypes.CallHiddenMineGamePanel);
				});
			});
			Messenger.AddListener(NotifyTypes.HiddenMineGameOverEcho, delegate(JObject obj)
			{
				// Game over also returns to the panel by requesting fresh panel data.
				Messenger.Broadcast(NotifyTypes.CallHiddenMineGamePanel);
			});
		}
	}
}
