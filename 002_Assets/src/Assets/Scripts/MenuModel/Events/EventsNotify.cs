/*
 * Fetches event data for areas, copies and mining, then shows one event panel picked by the
 * event's type code. Finished events are handled by DealEventsResult: it records the completed id
 * and queues result entries on EventsModel.EventsDataQueue. If there is a battle, it shows the
 * battle first. PopEventResult then takes one queued entry per broadcast and shows the matching
 * result panel. Every echo first hides all event panels, so at most one is visible after it.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class EventsNotify
    {
        public EventsNotify()
        {
        }
        /// <summary>
        /// Callback handed to the battle window. After the battle it refreshes menu open info,
        /// refreshes mining base data only while MiningModel.MeshSceneCtrl is set, and then pops
        /// the first queued result.
        /// </summary>
        private static void handler(bool winFlag)
        {
            Messenger.Broadcast(NotifyTypes.GetMenuOpenInfo);
            if (MiningModel.MeshSceneCtrl != null)
                Messenger.Broadcast(NotifyTypes.MiningBaseData);
            Messenger.Broadcast(NotifyTypes.PopEventResult);
        }
        public static void Init()
        {
            Messenger.AddListener<int, int>(NotifyTypes.CallAreaEventData, (delegate(int worldMapId, int areaId)
            {
                // The area request body is [worldMapId, areaId].
                NetWork.Post(Modules.CallAreaEventData, new JArray { worldMapId, areaId }, 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.CallAreaEventDataEcho, (delegate(JObject obj)
            {
                // All panels are hidden first, so an echo with no usable event still clears the
                // previous panel.
                Messenger.Broadcast(NotifyTypes.HideEventPanels);
                JArray eventsData = (JArray)obj["data"];
                // Area layout: [worldMapId, areaId, event], where event[5] is the type code. Codes
                // 1 and 5 show the fighting panel, 2 dialog, 3 give and 4 box; any other code
                // shows nothing. Area events pass 0 for both flow and node ids.
                if (eventsData.Count > 2)
                {
                    int worldMapId = (int)eventsData[0];
                    int areaId = (int)eventsData[1];
                    JArray jArray = (JArray)eventsData[2];
                    short eventType = (short)jArray[5];
                    switch (eventType)
                    {
                        case 1:
                        case 5:
                            EventFightingPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 2:
                            EventDialogPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 3:
                            EventGivePanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 4:
                            EventBoxPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                    }
                }
            }));

            Messenger.AddListener<JArray>(NotifyTypes.CallCopyEventData, (delegate(JArray data)
            {
                // The caller's array is forwarded unchanged as the request body, so the caller
                // decides its layout.
                NetWork.Post(Modules.CallCopyEventData, data, 1.0f, null, false);
            }));
            Messenger.AddListener<JObject>(NotifyTypes.CallCopyEventDataEcho, (delegate(JObject obj)
            {
                Messenger.Broadcast(NotifyTypes.HideEventPanels);
                JArray eventsData = (JArray)obj["data"];
                if (eventsData.Count > 2)
                {
                    // Copy layout adds two fields: [worldMapId, areaId, flowId, nodeId, event],
                    // with the event at index 4 and its type at event[5]. The panels receive the
                    // real flow and node ids.
                    int worldMapId = (int)eventsData[0];
                    int areaId = (int)eventsData[1];
                    int flowId = (int)eventsData[2];
                    int nodeId = (int)eventsData[3];
                    JArray jArray = (JArray)eventsData[4];
                    short eventType = (short)jArray[5];
                    switch (eventType)
                    {
                        case 1:
                        case 5:
                            EventFightingPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, flowId, nodeId);
                            break;
                        case 2:
                            EventDialogPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, flowId, nodeId);
                            break;
                        case 3:
                            EventGivePanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, flowId, nodeId);
                            break;
                        case 4:
                            EventBoxPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, flowId, nodeId);
                            break;
                    }
                }
            }));

            Messenger.AddListener<JObject>(NotifyTypes.CallMiningEventDataEcho, (delegate(JObject obj)
            {
                Messenger.Broadcast(NotifyTypes.HideEventPanels);
                JArray eventsData = (JArray)obj["data"];
                // Mining echoes use the same three-field layout and dispatch as area echoes, and
                // also pass 0 for flow and node.
                if (eventsData.Count > 2)
                {
                    int worldMapId = (int)eventsData[0];
                    int areaId = (int)eventsData[1];
                    JArray jArray = (JArray)eventsData[2];
                    short eventType = (short)jArray[5];
                    switch (eventType)
                    {
                        case 1:
                        case 5:
                            EventFightingPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 2:
                            EventDialogPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 3:
                            EventGivePanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                        case 4:
                            EventBoxPanelCtrl.Show(jArray, obj["moduleId"].ToString(), worldMapId, areaId, 0, 0);
                            break;
                    }
                }
            }));

            Messenger.AddListener(NotifyTypes.HideEventPanels, (delegate()
            {
                EventFightingPanelCtrl.Hide();
                EventBoxPanelCtrl.Hide();
                EventGivePanelCtrl.Hide();
                EventDialogPanelCtrl.Hide();
            }));
            Messenger.AddListener<JArray>(NotifyTypes.DealEventsResult, (delegate(JArray data)
            {
                // Result layout: [completedEventId, battle, results]. Anything with three or fewer
                // entries is ignored entirely.
                if (data.Count > 2)
                {
                    EventsModel.CompletedEventId = data[0].ToString();
                    Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
                    // The results slot is optional: only when it is an array is each inner array
                    // queued, in order, for later popping.
                    if (data[2].Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        foreach (JArray arr in (JArray)data[2])
                            EventsModel.EventsDataQueue.Enqueue(arr);
                    }
                    // A non-empty battle array opens the battle window, and results are popped
                    // only when handler runs afterwards. With no battle, or an empty one, the menu
                    // info refresh and the first pop happen at once.
                    if (data[1] is JArray battle && battle.Count > 0)
                    {
                        Messenger.Broadcast<JArray, Action<bool>>(NotifyTypes.OpenBattleWindow, battle, handler);
                    }
                    else
                    {
                        Messenger.Broadcast(NotifyTypes.GetMenuOpenInfo);
                        Messenger.Broadcast(NotifyTypes.PopEventResult);
                    }
                }
            }));
            Messenger.AddListener(NotifyTypes.PopEventResult, (delegate()
            {
                // Each broadcast shows at most one result; an empty queue does nothing. Entry [0]
                // is a kind code, and codes not listed below are dequeued and discarded.
                if (EventsModel.EventsDataQueue.Count > 0)
                {
                    JArray jArray = EventsModel.EventsDataQueue.Dequeue();
                    switch ((short)jArray[0])
                    {
                        case 0:
                            // Guid.NewGuid gives each result panel a fresh id string, so repeated
                            // results never share an id.
                            EventResultDialogPanelCtrl.Show(Guid.NewGuid().ToString(), jArray[1].ToString(), jArray[3].ToString(), Localization.Get("duihua"));
                            break;
                        case 1:
                            EventResultBoxPanelCtrl.Show(Guid.NewGuid().ToString(), Localization.Get("sjjg"), "5", "wupinziyuan", Localization.Get("gxhdwp"), (JArray)jArray[1]);
                            // After the box result, a positive jArray[2] queues a synthetic entry
                            // with kind 100. For example, [1, items, 50] shows the box and appends
                            // [100, 50], which a later pop turns into the follow-up prompt.
                            int qiyujinbi = (int)jArray[2];
                            if (qiyujinbi > 0)
                            {
                                EventsModel.EventsDataQueue.Enqueue(new JArray { 100, qiyujinbi });
                            }
                            break;
                        case 100:
                            // Kind 100 formats the amount from [1] into the prompt text;
                            // confirming broadcasts RefightToBoss.
                            HappenAdventureCtrl.Show(Localization.Get("qiyu"), string.Format(Localization.Get("xydrz"), jArray[1].ToString()), delegate()
                            {
                                Messenger.Broadcast(NotifyTypes.RefightToBoss);
                            }, null, "goumaiqueding", "text_quxiao");
                            break;
                        case 2:
                            // The name at [1] is wrapped in a colour tag taken from
                            // Mapping.GetColorByString([3]) and closed with [-]. The same [3]
                            // value is also passed to the panel ahead of [2].
                            string heroText = string.Format(Localization.Get("hbjr"), "[" + Mapping.GetColorByString(jArray[3].ToString()) + "]" + jArray[1].ToString()) + "[-]";
                            EventResultNormalPanelCtrl.Show(Guid.NewGuid().ToString(), "role", jArray[3].ToString(), jArray[2].ToString(), Localization.Get("sjjg"), heroText, Localization.Get("hdhb"));
                            break;
                        case 3:
                            EventResultNormalPanelCtrl.Show(Guid.NewGuid().ToString(), "icon", "5", "yongjiuzhanli", Localization.Get("sjjg"), string.Format(Localization.Get("zdlts"), jArray[1].ToString()), Localization.Get("zdlyjts"));
                            break;
                        // Kinds 4 to 10 share one panel. The inner array at [1] supplies its
                        // fields in the order 2, 1, 3, and the kind code itself is passed as a
                        // string.
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                            JArray jArray2 = (JArray)jArray[1];
                            EventResultSpecialPanelCtrl.Show(Guid.NewGuid().ToString(), jArray[0].ToString(), jArray2[2].ToString(), jArray2[1].ToString(), jArray2[3].ToString());
                            break;
                    }
                }
            }));
        }
    }
}
