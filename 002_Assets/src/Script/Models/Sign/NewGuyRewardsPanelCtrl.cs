/*
 * Runs a seven-day reward panel built from the fixed children Day0 to Day6. UpdateData turns each
 * server entry into a JObject of string fields with a state code of "0", "1" or "2". RefreshView
 * paints each day slot from those objects, and OnClick maps a clicked child back to its day by the
 * digit in its name. Only a state "1" day posts a claim; clicking a day's picture opens a prop,
 * role or resource window by the entry's type. UpdateData must run before RefreshView.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    public class NewGuyRewardsPanelCtrl : CtrlBase<SignInModel, NewGuyRewardsPanelCtrl>, ICtrlBase
    {

        UIButton backBtn;
        /// <summary>
        /// One sprite per day; the index matches the digit in the child names Day0 to Day6.
        /// </summary>
        List<UISprite> days;
        /// <summary>
        /// Parsed day entries. Their count can differ from seven, so every reader checks it before
        /// indexing.
        /// </summary>
        List<JObject> dayDatas;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            days = new List<UISprite>();
            for (int i = 0; i < 7; i++)
            {
                days.Add(GetChildUISprite("Day" + i));
            }
            dayDatas = new List<JObject>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            // Each day slot has a picture, DayClip{i}, and a claim button, DayButton{i}. All of
            // them go to the same OnClick, which tells them apart by name.
            for (int i = 0; i < days.Count; i++)
            {
                UIEventListener.Get(days[i].gameObject.GetChildUISprite("DayClip" + i).gameObject).onClick += OnClick;
                UIEventListener.Get(days[i].gameObject.GetChildUIButton("DayButton" + i).gameObject).onClick += OnClick;
            }
        }

        void OnClick(GameObject go)
        {
            // Clicks from a UIButton whose isEnabled is false are dropped; children without a
            // UIButton pass straight through.
            if (go.GetComponent<UIButton>() != null && !go.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (go.name)
            {
                case "backBtn":
                    Hide();
                    break;
                default:
                    if (go.name.IndexOf("DayButton") >= 0)
                    {
                        // The digits after the prefix give the day, e.g. DayButton3 gives 3. The
                        // count check skips days that have no entry.
                        int id = int.Parse(go.name.Replace("DayButton", string.Empty));
                        if (dayDatas.Count > id)
                        {
                            JObject data = dayDatas[id];
                            if (data["state"].ToString() == "1")
                            {
                                // The request carries an empty array and no day index; it is sent
                                // only for a day in state "1".
                                NetWork.Post(Modules.ReceiveNewGuyReward, new JArray());
                            }
                        }
                    }
                    else if (go.name.IndexOf("DayClip") >= 0)
                    {
                        int id = int.Parse(go.name.Replace("DayClip", string.Empty));
                        if (dayDatas.Count > id)
                        {
                            JObject data = dayDatas[id];
                            // Type codes: 2 opens the prop window, 3 the role window and 1 the
                            // resource window; any other code does nothing.
                            if (data["type"].ToString() == "2")
                            {
                                Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, (int)data["relationId"]);
                            }
                            else if (data["type"].ToString() == "3")
                            {
                                Messenger.Broadcast<int>(NotifyTypes.OpenSignInRoleWindow, (int)data["relationId"]);
                            }
                            else if (data["type"].ToString() == "1")
                            {
                                Messenger.Broadcast<int>(NotifyTypes.OpenResourceItemWindow, (int)data["relationId"]);
                            }
                        }
                    }
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // Cleared first, so a repeated Show replaces the entries instead of appending to them.
            dayDatas.Clear();
            // Expected layout: [0] days already taken, [1] taken-today flag, [2] per-day arrays
            // whose elements 0, 2, 3, 5 and 6 are read.
            int alreadyGetCount = (int)data[0];
            bool isAlreadyGetToday = (bool)data[1];
            JArray arr = (JArray)data[2];
            for (int i = 0; i < arr.Count; i++)
            {
                JArray itemData = (JArray)arr[i];
                // num is left blank for a count of 1 or less. For state, days before
                // alreadyGetCount are "0". The day equal to it is "1", or "2" if today's reward
                // was already taken. Later days are "2". For example, with alreadyGetCount 2 and
                // nothing taken today, days 0 and 1 are "0", day 2 is "1" and day 3 onward are
                // "2".
                dayDatas.Add(new JObject()
                {
                    {"id", i.ToString()},
                    {"type", itemData[5].ToString()},
                    {"quality", itemData[2].ToString()},
                    {"iconId", itemData[0].ToString()},
                    {"num", (int)itemData[3] > 1 ? itemData[3].ToString() : string.Empty},
                    {"state", i < alreadyGetCount ? "0" : i == alreadyGetCount ? isAlreadyGetToday ? "2" : "1" : "2"},
                    {"relationId", (int)itemData[6]}
                });
            }
        }

        public void RefreshView()
        {
            for (int i = 0; i < days.Count; i++)
            {
                GameObject go = days[i].gameObject;
                if (dayDatas.Count > i)
                {
                    JObject data = dayDatas[i];
                    go.GetChildUILabel("NumberLabel").text = data["num"].ToString();
                    // Type 3 entries show a role portrait on a quality background and hide the
                    // item frame; other types show an item icon instead.
                    if (data["type"].ToString() == "3")
                    {
                        go.GetChildUISprite("ItemPrefab").gameObject.SetActive(false);
                        go.GetChildUISprite("BGSprite").gameObject.SetActive(true);
                        go.GetChildUISprite("BGSprite").spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "quality", data["quality"].ToString(), true).Attributes["sprite"].Value;
                        Statics.Set2DSpriteToUI2DSprite(go.GetChildComponent<UI2DSprite>("RoleSprite"), data["iconId"].ToString(), new Vector3(2, 2, 1), 6, 0, 32);
                    }
                    else
                    {
                        go.GetChildUISprite("ItemPrefab").gameObject.SetActive(true);
                        Statics.SetIconIdToUISprite(go.GetChildUISprite("IconSprite"), data["iconId"].ToString(), true);
                        go.GetChildUISprite("BGSprite").gameObject.SetActive(false);
                    }
                    UILabel dayLabel = go.GetChildUILabel("DayLabel");
                    // The localization key is built from the 1-based day, e.g. i = 0 looks up
                    // di1tian.
                    dayLabel.text = Localization.Get("di" + (i + 1) + "tian");
                    UIButton dayButton = go.GetChildUIButton("DayButton" + i);
                    // State 0 greys the slot and turns the button off. State 1 uses full colour
                    // with the button on. State 2 uses full colour with the button off.
                    switch (data["state"].ToString())
                    {
                        case "0":
                            days[i].color = new Color(0.8f, 0.8f, 0.8f);
                            dayButton.enabled = false;
                            dayButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
                            go.GetChildUILabel("BtnLabel").text = "[FF0000]" + Localization.Get("yilingqu") + "[-]";
                            break;
                        case "1":
                            days[i].color = new Color(1, 1, 1);
                            dayButton.enabled = true;
                            dayButton.defaultColor = new Color(1, 1, 1);
                            go.GetChildUILabel("BtnLabel").text = "[0066FF]" + Localization.Get("lingqu") + "[-]";
                            break;
                        case "2":
                            days[i].color = new Color(1, 1, 1);
                            dayButton.enabled = false;
                            dayButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
                            go.GetChildUILabel("BtnLabel").text = "[00FF00]" + Localization.Get("weilingqu") + "[-]";
                            break;
                    }
                }
            }
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                // On first open the panel also slides up and hides other windows once the slide
                // ends; a reuse only redraws.
                Action<GameObject> action = (window) =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () => { ctrl.HideAllVisibleWindow(); });
                };
                InstantiateView("Views/SignInView/NewGuyRewardsPanelView", action);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            // Does nothing when no panel exists; otherwise other windows are shown again before
            // the slide-out, and Close runs when it ends.
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () => { Close(); });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }

    }

}
