/*
 * Drives the main ladder window. Show instantiates the view, UpdateData fills the model from a
 * server array, RefreshView draws it, and SlideIn shows it. The change button and each
 * TianTiRole's fight button check model.buttonStatus, then either post a request directly or first
 * ask the player to confirm a cost. Server replies with a new opponent list or a fight result
 * arrive through ChangeTianTiPlayersEcho and TianTiFightEcho. A single timer keyed "TianTiCD"
 * counts the cooldown down into the model and CDLabel; it is removed before each restart and on
 * destroy.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace Game
{
    public class TianTiCtrl : CtrlBase<TianTiModel, TianTiCtrl>, ICtrlBase
    {

        UILabel RankLabel;
        UILabel CDLabel;
        UILabel FightLabel;

        UIButton AdjustButton;
        UIButton ChangeButton;
        UIButton BackButton;
        UIButton PrizeButton;
        UIButton HistoryButton;
        UIButton RankButton;
        UIButton RuleButton;

        TianTiRole[] roleList;
        GameObject tianTiSprite;
        GameObject content;
        GameObject roles;
        protected override void InitLinks()
        {
            content = transform.FindChild("ContentBackground").gameObject;
            var rank = NGUIUtility.GetChild(content, "Rank");
            roles = NGUIUtility.GetChild(content, "Roles");
            GameObject bottom = transform.FindChild("BottomContainer").gameObject;
            // There are three slots, filled in the order the children appear under Roles.
            roleList = new TianTiRole[3];
            int index = 0;
            foreach (Transform role in roles.transform)
            {
                roleList[index] = role.GetComponent<TianTiRole>();
                ++index;
            }
            RankLabel = NGUIUtility.GetChildUILabel(rank, "RankLabel");
            FightLabel = NGUIUtility.GetChildUILabel(content, "FightLabel");
            CDLabel = NGUIUtility.GetChildUILabel(content, "CDLabel");
            AdjustButton = NGUIUtility.GetChildUIButton(content, "AdjustButton");
            ChangeButton = NGUIUtility.GetChildUIButton(content, "ChangeButton");
            RuleButton = NGUIUtility.GetChildUIButton(bottom, "RuleButton");
            RankButton = NGUIUtility.GetChildUIButton(bottom, "RankButton");
            HistoryButton = NGUIUtility.GetChildUIButton(bottom, "HistoryButton");
            PrizeButton = NGUIUtility.GetChildUIButton(bottom, "PrizeButton");
            BackButton = NGUIUtility.GetChildUIButton(bottom, "BackButton");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(AdjustButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(ChangeButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(RuleButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(RankButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(HistoryButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(PrizeButton.gameObject).onClick = OnButtonClick;
            UIEventListener.Get(BackButton.gameObject).onClick = OnButtonClick;
        }

        /// <summary>
        /// Dispatch goes by the clicked object's name, so these strings must match the button names
        /// in the prefab; an unmatched name does nothing.
        /// </summary>
        void OnButtonClick(GameObject go)
        {
            switch (go.name)
            {
                case "ChangeButton":
                    // The same button means three things depending on buttonStatus: request new
                    // opponents, pay to reset the cooldown, or pay for more fights. The two paid
                    // actions post only from ConfirmCtrl's callback, with the cost inserted into
                    // the localized prompt.
                    switch (model.buttonStatus)
                    {
                        case TianTiModel.ButtonStaus.Change:
                            NetWork.Post(Modules.ChangeTianTiPlayers, new JArray());
                            break;
                        case TianTiModel.ButtonStaus.Reset:
                            ConfirmCtrl.Show(string.Format(Localization.Get("hflq"),model.cdResetCost),()=>
                            {
                                NetWork.Post(Modules.ResetTianTiCdTime, new JArray());
                            });
                            break;
                        case TianTiModel.ButtonStaus.Buy:
                            ConfirmCtrl.Show(string.Format(Localization.Get("hftz"), model.resetCost), () =>
                            {
                                NetWork.Post(Modules.ResetTianTiFightTimes, new JArray());
                            });
                            break;
                    }
                    break;
                case "AdjustButton":
                    Messenger.Broadcast(NotifyTypes.OpenDuiWuEditWindow,false);
                    break;
                case "RuleButton":
                    Messenger.Broadcast(NotifyTypes.OpenTianTiRuleWindow);
                    break;
                case "RankButton":
                    Messenger.Broadcast(NotifyTypes.OpenTianTiRankWindow);
                    break;
                case "HistoryButton":
                    Messenger.Broadcast(NotifyTypes.OpenTianTiFightReportWindow);
                    break;
                case "PrizeButton":
                    Messenger.Broadcast(NotifyTypes.OpenTianTiStore);
                    break;
                case "BackButton":
                    SlideOut();
                    break;
            }
        }

        /// <summary>
        /// TianTiRole calls this before posting a fight. In Reset or Buy state it opens the same
        /// cost prompt as the change button and returns false; in any other state it returns true.
        /// </summary>
        public bool CheckFight()
        {
            switch (model.buttonStatus)
            {
                case TianTiModel.ButtonStaus.Reset:
                    ConfirmCtrl.Show(string.Format(Localization.Get("hflq"), model.cdResetCost), () =>
                    {
                        NetWork.Post(Modules.ResetTianTiCdTime, new JArray());
                    });
                    return false;
                case TianTiModel.ButtonStaus.Buy:
                    ConfirmCtrl.Show(string.Format(Localization.Get("hftz"), model.resetCost), () =>
                    {
                        NetWork.Post(Modules.ResetTianTiFightTimes, new JArray());
                    });
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads fixed positions: 0 is the rank, 2 and 3 are the fight counts, 4 is the cooldown in
        /// milliseconds, 5 and 6 are the two costs, and 7 is the opponent list. A new list is
        /// allocated on every call, which ChangeTianTiPlayersEcho relies on when it clears it.
        /// </summary>
        public void UpdateData(JArray data)
        {
            model.rank = (int)data[0];
            model.fightTimes = (int)data[2];
            model.maxFightTimes = (int)data[3];
            // Integer division drops the remainder, so 65500 ms becomes 65 seconds.
            model.cdSeconds = (int)data[4]/1000;
            model.cdResetCost = (int)data[5];
            model.resetCost = (int)data[6];
            JArray playerArray = (JArray)data[7];
            model.list = new List<TianTiModel.Hero>();
            foreach(JArray player in playerArray)
            {
                model.list.Add(new TianTiModel.Hero(player));
            }
        }

        public void RefreshView()
        {
            RankLabel.text = model.rank.ToString();

            RefreshRoleList();
            var buttonLabel = NGUIUtility.GetChildUILabel(ChangeButton.gameObject,"Label");

            // The countdown text is written only in Reset state, and OnTimerUpdate keeps it
            // current; in the other states CDLabel is just hidden.
            switch (model.buttonStatus)
            {
                case TianTiModel.ButtonStaus.Change:
                    buttonLabel.text = Localization.Get("hyp");
                    CDLabel.gameObject.SetActive(false);
                    break;
                case TianTiModel.ButtonStaus.Reset:
                    CDLabel.gameObject.SetActive(true);
                    buttonLabel.text = Localization.Get("ljcz");
                    CDLabel.text = Localization.Get("lqsj") + "：" +Statics.GetTime(model.cdSeconds, ":");
                    break;
                case TianTiModel.ButtonStaus.Buy:
                    buttonLabel.text = Localization.Get("gmcs");
                    CDLabel.gameObject.SetActive(false);
                    break;
            }
            // For example, fightTimes 2 and maxFightTimes 5 give the localized prefix, a
            // full-width colon, then "2/5".
            FightLabel.text = Localization.Get("jrtzcs") + "：" + model.fightTimes + "/" + model.maxFightTimes;
            // Restarts the countdown from the cdSeconds just read.
            SetTimer();
        }

        /// <summary>
        /// Shows one slot per hero, up to the slot count, and hides the rest. With three slots and
        /// one hero, slot 0 is filled and slots 1 and 2 are hidden. When there are more heroes than
        /// slots, the hide loop's upper bound falls below size, so it runs zero times.
        /// </summary>
        void RefreshRoleList()
        {
            int size = Mathf.Min(roleList.Length, model.list.Count);
            for (int i = 0; i < size; i++)
            {
                TianTiRole role = roleList[i];
                role.gameObject.SetActive(true);
                role.RefreshView(model.list[i]);
            }
            for (int i = size; i < size + roleList.Length - model.list.Count; i++)
            {
                TianTiRole role = roleList[i];
                role.gameObject.SetActive(false);
            }
            // With no opponents, a tip sprite is placed at the Roles container's position. It is
            // loaded from Resources and created only once, and after that it is just toggled.
            if (size == 0)
            {
                if(tianTiSprite == null)
                {
                    var prefab = Resources.Load("Views/TianTiView/FirstTipSprite");
                    tianTiSprite = NGUITools.AddChild(content, prefab as GameObject);
                    tianTiSprite.transform.localPosition = roles.transform.localPosition;
                }
                else
                {
                    tianTiSprite.SetActive(true);
                }
            }
            else
            {
                if(tianTiSprite != null)
                    tianTiSprite.SetActive(false);
            }
        }
        /// <summary>
        /// Removing the keyed timer keeps its callbacks, which write to CDLabel and the model, from
        /// outliving the window.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Timer.RemoveTimer("TianTiCD");
        }
        public void SetTimer ()
        {
            // Removing first means repeated RefreshView calls never leave two countdowns under one
            // key; a zero or negative cooldown starts none.
            Timer.RemoveTimer("TianTiCD");
            if (model.cdSeconds > 0)
            {
                Timer.AddTimer("TianTiCD", model.cdSeconds, OnTimerUpdate, OnTimerEnd);
            }
        }
        void OnTimerUpdate(TimerArgs args)
        {
            // Keeps cdSeconds in step with the countdown, so a later RefreshView restarts from the
            // time remaining rather than the first value read.
            model.cdSeconds = args.Second;
            CDLabel.text = Localization.Get("lqsj") + "：" +Statics.GetTime(args.Second, ":");
        }
        /// <summary>
        /// When the countdown ends, cdSeconds is cleared and OpenTianTiWindow is broadcast.
        /// </summary>
        void OnTimerEnd(TimerArgs args)
        {
            Timer.RemoveTimer("TianTiCD");
            model.cdSeconds = 0;
            Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
        }
        public void SlideOut()
        {
            // The other windows are shown again before the slide starts, and Close runs only after
            // the downward slide completes.
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
        /// <summary>
        /// The other windows are hidden only after this one has fully slid up.
        /// </summary>
        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
            });
        }

        /// <summary>
        /// The callback runs once the prefab at this path is instantiated. UpdateData must come
        /// before RefreshView, which reads model.list, the counts and the cooldown.
        /// </summary>
        public static void Show(JArray data)
        {
            Action<GameObject> onLoadSuccess = window =>
            {
                TianTiCtrl ctrl = window.GetComponent<TianTiCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();

            };
            InstantiateView("Views/TianTiView/TianTiView", onLoadSuccess, null);
        }

        /// <summary>
        /// Replaces the opponents in place from jArray[0] and redraws only the role slots. It
        /// relies on UpdateData having already created model.list, since Clear on a null list
        /// throws.
        /// </summary>
        internal void ChangeTianTiPlayersEcho(JArray jArray)
        {
            JToken dataarr = jArray[0];
            model.list.Clear();
            foreach (JArray a in dataarr)
            {
                model.list.Add(new TianTiModel.Hero(a));
            }
            RefreshRoleList();
        }


        /// <summary>
        /// Hands jArray[0] to the battle window together with a callback, and that callback
        /// broadcasts OpenTianTiWindow whatever the success flag is.
        /// </summary>
        internal void TianTiFightEcho(JArray jArray)
        {
            Messenger.Broadcast<JArray,Action<bool>>(NotifyTypes.OpenBattleWindow, (JArray)jArray[0], success =>
            {
                Messenger.Broadcast(NotifyTypes.OpenTianTiWindow);
            });
        }
    }

}
