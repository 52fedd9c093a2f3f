/*
 * Registers listeners for general server pushes: alerts, prize and marquee windows, the heartbeat,
 * random-double offers, pop messages, renaming and ad-parameter reporting. The heartbeat echo is a
 * single positional JArray whose fixed indices feed the main-screen notices, any open panel's
 * notices, the marquee and the RandomDoubleModel singleton. RandomDoubleModel.cache holds an offer
 * across heartbeats while the main screen is not showing. A pop message carrying a module id can
 * end that module's pending state or replay an empty echo to its notify. SendAdvParams uses a
 * PlayerPrefs key to decide whether a step 0 report is sent.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    class MainNotify : MonoBehaviour
    {
        public static void Init()
        {
            Messenger.AddListener<JObject>(NotifyTypes.AlertMsgEcho, delegate (JObject obj)
            {
                JArray objArr = (JArray)obj["data"];
                // objArr[0] is the message text and objArr[2] the tag that selects the handling.
                int tag = (int)objArr[2];
                switch (tag)
                {
                    case 1:
                        {
                            // The network is disabled before the alert, and relogin happens only
                            // when the alert's callback runs.
                            NetWork.DisableNetWork();

                            //为了防止黑屏，需要将LoadingUIRoot隐藏
                            if (GameObject.Find("LoadingUIRoot") != null)
                            {
                                // The loading root is deactivated rather than destroyed. After
                                // this, GameObject.Find can no longer locate it, including in the
                                // HideLoadingPanel listener.
                                GameObject.Find("LoadingUIRoot").SetActive(false);
                            }

                            AlertCtrl.ShowWidthId("relogin", objArr[0].ToString(), () =>
                            {
                                LoginViewCtrl.Relogin();
                            });
                            break;
                        }
                    case 2:
                        Messenger.Broadcast(NotifyTypes.ResetRateBattle);
                        break;
                    case 3:
                        AlertCtrl.ShowWidthId("logout", objArr[0].ToString(), () =>
                        {
                            LoginViewCtrl.LoginOutFromOutside();
                        });
                        break;
                    case 4:
                        {
                            // Shows an alert titled by the "tishi" key with the message text. Its
                            // callback requests recharge panel data, and the last argument is the
                            // localization key "chongzhi".
                            AlertCtrl.Show(Localization.Get("tishi"), objArr[0].ToString(), () =>
                            {
                                Messenger.Broadcast(NotifyTypes.CallRechargePanelData);
                            }, string.Empty, "chongzhi");
                            break;
                        }
                    default:
                        // Tags 0 and anything above 4 fall through to a plain alert with the
                        // message text.
                        AlertCtrl.Show(objArr[0].ToString());
                        break;
                }
            });

            Messenger.AddListener<PrizeListModel>(NotifyTypes.OpenPrizeWindow, (obj) =>
            {
                PrizeListCtrl.Show(obj);
            });

            Messenger.AddListener<string, JArray>(NotifyTypes.OpenSimplePrizeWindow, (title, data) =>
            {
                SimplePrizeListCtrl.Show(title, data);
            });

            Messenger.AddListener<List<string>>(NotifyTypes.OpenMarqueeWindow, (msg) =>
            {
                MarqueeCtrl.Show(msg);
            });

            Messenger.AddListener<JObject>(NotifyTypes.HeartBeatModuleEcho, delegate (JObject jn)
            {
                JArray a = (JArray)jn["data"];
                // The whole array goes to the player state first. Indices 8 to 20 are then read
                // directly, so a shorter array throws.
                PlayerStateCtrl.UpdateBeatData(a);
                bool s = false;
                // a[12] is a list of booleans. s becomes true if any entry is true and stays false
                // when the list is empty.
                JArray baowangCount = (JArray)a[12];
                for (int i = 0; i < baowangCount.Count; i++)
                {
                    if (((bool)baowangCount[i]) == true)
                    {
                        s = true;
                        break;
                    }
                }
                // The order is a[9], a[11], a[10], s, a[13], a[14], a[17], a[18], a[19]. Indices
                // 10 and 11 appear swapped relative to the array order.
                AdventureMainCtrl.UpdateAllNotice((int)a[9], (bool)a[11],
                    (bool)a[10], s, (int)a[13], (bool)a[14], (bool)a[17],
                    (bool)a[18], (int)a[19]);
                //活动相关按钮提示
                if (ActivityListCtrl.ctrl != null && ActivityListCtrl.ctrl.gameObject.activeSelf)
                {
                    // Each panel update runs only while that panel exists and is active, so a
                    // hidden panel keeps its old notices until the next heartbeat after it is
                    // shown.
                    ActivityListCtrl.ctrl.UpdateAllNotice((JArray)a[12], (bool)a[18]);
                }
                //好友提示
                if (FriendsCtrl.ctrl != null && FriendsCtrl.ctrl.gameObject.activeSelf)
                {
                    FriendsCtrl.ctrl.UpdateAllNotice((bool)a[10], (bool)a[17]);
                }
                //队伍信息提示
                if (DuiWuEditCtrl.ctrl != null && DuiWuEditCtrl.ctrl.gameObject.activeSelf)
                {
                    DuiWuEditCtrl.ctrl.UpdateAllNotice((bool)a[11]);
                }

                if (MiningCtrl.ctrl != null && MiningCtrl.ctrl.gameObject.activeSelf)
                {
                    MiningCtrl.ctrl.UpdateAllNotice((bool)a[8], (bool)a[20]);
                }


                //左侧滚动消息
                if (a[15].Type != JTokenType.Null)
                {
                    List<string> msg = new List<string>();
                    // Every entry must be a string. A null a[15] skips the marquee, and an empty
                    // list broadcasts nothing.
                    foreach (string msgG in a[15])
                    {
                        msg.Add(msgG);
                    }
                    if (msg.Count > 0)
                    {
                        Messenger.Broadcast<List<string>>(NotifyTypes.OpenMarqueeWindow, msg);
                    }
                }
                //三倍领取服务器通知
                if (a[16].Type != JTokenType.Null)
                {
                    JToken jsonDouble = a[16];
                    RandomDoubleModel model = Singleton<RandomDoubleModel>.It;
                    // A count of the child tokens of a[16]. An empty array gives 0, so only a
                    // pending cache can trigger the offer.
                    int len = jsonDouble.Count();
                    // Example: when a non-empty offer arrives while the main screen shows, the
                    // values are stored and, with cache false, DoubleCtrl opens. If the main
                    // screen is hidden, the values are stored with cache true and nothing opens. A
                    // later heartbeat with an empty a[16] then opens the stored offer once the
                    // main screen is visible.
                    if (len > 0 || model.cache == true)
                    {
                        if (len > 0)
                        {
                            model.type = (int)jsonDouble[0];
                            model.cost = (int)jsonDouble[1];
                            model.ramineTime = (int)jsonDouble[2];
                            if (AdventureMainCtrl.ctrl == null || 
                                !AdventureMainCtrl.ctrl.gameObject.activeSelf ||
                                ClipBlockPanelCtrl.ctrl != null)
                            {
                                //主界面未显示, 暂存
                                model.cache = true;
                            }
                        }
                        if ((len > 0 && model.cache == false) || (len == 0 && model.cache == true))
                        {
                            if (AdventureMainCtrl.ctrl == null ||
                                !AdventureMainCtrl.ctrl.gameObject.activeSelf ||
                                ClipBlockPanelCtrl.ctrl != null)
                            {
                                // This return leaves the whole listener; it is safe only because
                                // this block is the last step.
                                return;
                            }
                            if (DoubleCtrl.ctrl == null)
                            {
                                // The cache is cleared only when a new DoubleCtrl is shown. If one
                                // is already open, the cache flag stays as it was.
                                model.cache = false;
                                DoubleCtrl.Show();
                            }
                        }
                    }
                }

            });
            Messenger.AddListener<JObject>(NotifyTypes.EnableFunctionEcho, delegate (JObject jn)
            {

            });
            Messenger.AddListener<JObject>(NotifyTypes.BuyRandomDoubleEcho, delegate (JObject jn)
            {
                // Only a true data[0] re-requests the random-double data and the heartbeat and
                // notifies an open DoubleCtrl. False does nothing.
                bool ispCash = (bool)jn["data"][0];
                if (ispCash)
                {
                    NetWork.Post(Modules.RandomDouble, new JArray());
                    NetWork.Post(Modules.HeartBeatModule, new JArray());
                    var ctrl = DoubleCtrl.ctrl;
                    if (ctrl != null)
                    {
                        ctrl.BuyRandomDoubleEcho();
                    }
                }
            });
            Messenger.AddListener<JObject>(NotifyTypes.RandomDoubleInOneTimeEcho, delegate (JObject jn)
            {
                float _type = (float)jn["data"][0];
                float _liveTime = (float)jn["data"][1];
                long _nowTime = Convert.ToInt64(jn["data"][2]);
                // Both values equal to 1 end the double. For example, (1, 1) calls OnDoubleEnd,
                // while (2, 1) or (1, 30) calls OnDoubleOn with the server time.
                if (_type != 1 || _liveTime != 1)
                {
                    PlayerModel.instance.OnDoubleOn(_type, _liveTime, _nowTime);
                }
                else
                {
                    PlayerModel.instance.OnDoubleEnd();
                }
            });
            Messenger.AddListener<PromptModel>(NotifyTypes.OpenPromptWindow, delegate (PromptModel model)
            {
                PromptCtrl.Show(model);
            });

            Messenger.AddListener<JObject>(NotifyTypes.GetActiveCodePrizeEcho, delegate (JObject obj)
            {
                // data[0] is the prize array shown under the "hdjl" title.
                JArray data = (JArray)obj["data"][0];
                SimplePrizeListCtrl.Show(Localization.Get("hdjl"), data);
            });

            Messenger.AddListener<JObject>(NotifyTypes.PopMsgEcho, (obj) =>
            {
                JArray data = (JArray)obj["data"];
                string content = (string)data[0];
                PopMessageCtrl.Show(content);
                // data[1] is a module id. A value of 0 or less means no follow-up.
                int isaffirm = (int)data[1];
                if (isaffirm > 0)
                {
                    Module module = Modules.GetModule(isaffirm);
                    if (module != null)
                    {
                        if(module.notify != null)
                        {
                            // Recruit and TenMemberModule do not get a forwarded echo; both only
                            // clear RecruitModel.isRequesting.
                            if (module == Modules.Recruit)
                            {
                                RecruitModel.isRequesting = false;
                            }
                            else if(module == Modules.TenMemberModule)
                            {
                                RecruitModel.isRequesting = false;
                            }
                            else if (module == Modules.GetMoneyTreeMoneyInfo)
                            {
                                if (MoneyTreeCtrl.ctrl != null)
                                {
                                    // Clears the playing state and then asks the money tree to
                                    // update. Without an open MoneyTreeCtrl nothing happens.
                                    MoneyTreeCtrl.ctrl.playing = false;
                                    Messenger.Broadcast(NotifyTypes.UpdateMoneyTree);
                                }
                            }
                            else
                            {
                                // Builds an echo-shaped object with the module id, an empty data
                                // array and the original postData. The module's own echo listener
                                // then runs without server data.
                                JObject jo = new JObject();
                                jo["moduleId"] = isaffirm;
                                jo["data"] = new JArray();
                                jo["postData"] = obj["postData"];
                                Messenger.Broadcast<JObject>(module.notify, jo);
                            }
                        }
                    }
                }
            });

            Messenger.AddListener<JObject>(NotifyTypes.LevelUpInfoEcho, (obj) =>
            {
            });
            Messenger.AddListener<JObject>(NotifyTypes.RenameInfoEcho, (obj) =>
            {
                ChangeNameCtrl.ShowEcho((JArray)obj["data"]);
            });
            Messenger.AddListener<JObject>(NotifyTypes.RenameEcho, (obj) =>
            {
                if (ChangeNameCtrl.ctrl != null)
                {
                    ChangeNameCtrl.ctrl.RenameEcho();
                }
            });
            Messenger.AddListener<int, string, int>(NotifyTypes.SendAdvParams, delegate (int step, string usercode, int serverid)
            {
                // Non-zero steps are always sent. Step 0 is sent only while the PlayerPrefs key is
                // empty.
                if (step != 0 || string.IsNullOrEmpty(PlayerPrefs.GetString("SendAdvParamsStep")))
                {
                    // The endpoint is built from the configured gmCenter base.
                    var url = Singleton<ConfigMapping>.It.gmCenter + "/gm/clientIdfa.pf";
                    var postData = new JObject
                    {
                        {"ip", Statics.GetIP()},
                        {"idfa", Statics.GetIDFA()},
                        {"mac", Statics.GetMacAddress()},
                        {"step", step.ToString()},
                        {"usercode", usercode},
                        {"serverid", serverid.ToString()},
                    };

                   
                    NetWork.PostWithoutModule(url, postData, delegate (JObject obj)
                    {
                        var data = (JObject)obj["data"];
                        if (data != null)
                        {
                            // The key is stored only when the response's data.step equals "1" and
                            // the key is still empty. After that, later step 0 reports are
                            // skipped.
                            if (data["step"] != null && data["step"].ToString() == "1" && string.IsNullOrEmpty(PlayerPrefs.GetString("SendAdvParamsStep")))
                            {
                                PlayerPrefs.SetString("SendAdvParamsStep", "true");
                            }
                        }
                    }, null, false);
                }
            });
        }
    }
}
