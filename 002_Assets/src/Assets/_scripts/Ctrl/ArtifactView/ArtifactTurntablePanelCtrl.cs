/*
 * Runs the artifact turntable panel: five artifact seats, four connector lines, ten slots for won
 * items, and buttons to spin, spin with diamonds, exchange, collect everything, collect one item
 * or open the black store. It has no model of its own. Instead, UpdateData parses the server array
 * into plain fields and two lists of JObjects, and RefreshView draws those onto the child widgets
 * that InitLinks finds by name. Every click goes through one handler that decides by the clicked
 * object's name and posts the matching request. Show creates the panel on first use and refreshes
 * it in place afterwards, while Hide slides it out and closes it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

namespace Game
{
    class ArtifactTurntablePanelCtrl : CtrlBase<ModelBase, ArtifactTurntablePanelCtrl>, ICtrlBase
    {
        UIButton backBtn;
        UIButton buyBtn;
        UILabel diamondCostLabel;
        UIButton startBtn;
        UIButton exchangeBtn;
        UIButton receiveBtn;
        UIButton blackStoreBtn;

        List<UISprite> itemSeats;  // 展示物品的方框
        List<UISprite> seats; // 神器底座
        List<UISprite> lines; // 转直线

        UILabel godPowerLabel;
        UILabel artifactNumLabel;

        List<JObject> artifactList;
        List<JObject> itemList;

        int diamondCost;
        long godPower;// 神力值
        int curArtifac;// 当前神器
        int maxArtifac;// 最大神器

        /// <summary>
        /// Index of the artifact seat marked selected; it sets how many connector lines light up.
        /// </summary>
        int currentSelected;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            buyBtn = GetChildUIButton("buyBtn");
            diamondCostLabel = GetChildUILabel("diamondCostLabel");
            startBtn = GetChildUIButton("startBtn");
            exchangeBtn = GetChildUIButton("exchangeBtn");
            receiveBtn = GetChildUIButton("receiveBtn");
            blackStoreBtn = GetChildUIButton("blackStoreBtn");

            itemSeats = new List<UISprite>();
            // Item slots are found by the names itemSeat0 through itemSeat9, and the number in the
            // name is later parsed back as the slot index.
            for (var i = 0; i < 10; i++)
            {
                itemSeats.Add(GetChildUISprite("itemSeat" + i));
            }

            seats = new List<UISprite>();
            // Five artifact seats; RefreshView hides any seat with no matching artifact.
            for (var i = 0; i < 5; i++)
            {
                seats.Add(GetChildUISprite("seat" + i));
            }

            lines = new List<UISprite>();
            for (var i = 0; i < 4; i++)
            {
                lines.Add(GetChildUISprite("line" + i));
            }

            godPowerLabel = GetChildUILabel("godPowerLabel");
            artifactNumLabel = GetChildUILabel("artifactNumLabel");

            artifactList = new List<JObject>();
            itemList = new List<JObject>();
        }
        protected override void InitEventListeners()
        {
            // All buttons and item slots share OnClick, which tells them apart by the clicked
            // object's name.
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(buyBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(startBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(exchangeBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(receiveBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(blackStoreBtn.gameObject).onClick += OnClick;
            for (int i = 0; i < itemSeats.Count; i++)
            {
                UIEventListener.Get(itemSeats[i].gameObject).onClick += OnClick;
            }
        }

        void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "buyBtn":
                    // A diamond spin needs confirmation, with the cost from the last UpdateData
                    // shown in the message; the plain spin posts at once.
                    ConfirmCtrl.Show(string.Format(Localization.Get("qrcq"), diamondCost), () =>
                    {
                        NetWork.Post(Modules.StartArtifactTurntableWithDiamond, new JArray(), 1f, null, false);
                    }, null);
                    break;
                case "startBtn":
                    NetWork.Post(Modules.StartArtifactTurntable, new JArray(), 1f, null, false);
                    break;
                case "exchangeBtn":
                    NetWork.Post(Modules.ExchangeArtifactTurntable, new JArray(), 1f, null, false);
                    break;
                case "receiveBtn":
                    NetWork.Post(Modules.ReceiveArtifactTurntable, new JArray(), 1f, null, false);
                    break;
                case "blackStoreBtn":
                    Messenger.Broadcast(NotifyTypes.CallBlackStorePanel);
                    break;
                default:
                    // Any other name containing itemSeat is treated as an item slot, so itemSeat3
                    // parses to index 3.
                    if (e.name.IndexOf("itemSeat") >= 0)
                    {
                        var str = e.name;
                        str = str.Replace("itemSeat", string.Empty);
                        var index = int.Parse(str);
                        // Only slots holding a won item send a request; clicking an empty slot
                        // does nothing.
                        if (itemList.Count > index)
                        {
                            NetWork.Post(Modules.ReceiveSingleArtifactTurntable, new JArray(index), 1f, null, false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects [god power as long, current artifact count, max count, diamond cost, artifact
        /// arrays, item arrays]; both lists are cleared first, so each call replaces the whole
        /// state.
        /// </summary>
        public void UpdateData(JArray data)
        {
            artifactList.Clear();
            itemList.Clear();

            godPower = (long)data[0];
            curArtifac = (int)data[1];
            maxArtifac = (int)data[2];
            diamondCost = (int)data[3];
            var artifactObjectList = (JArray)data[4];
            // Starts at 0 and ends as the last index whose flag is true, so if no artifact is
            // flagged the first seat counts as current.
            currentSelected = 0;
            for (var i = 0; i < artifactObjectList.Count; i++)
            {
                var objectTemp = (JArray)artifactObjectList[i];
                // Each artifact array is read as [element 0 not read, name, icon id, cost,
                // selected flag].
                if ((bool)objectTemp[4])
                {
                    currentSelected = i;
                }
                artifactList.Add(new JObject
                {
                    { "name",objectTemp[1].ToString() },
                    { "iconId",objectTemp[2].ToString() },
                    { "cost",objectTemp[3].ToString() },
                    { "selected",(bool)objectTemp[4] },
                });
            }
            // Each item array is read as [id, icon id, quality]; the level stored is always "1".
            var itemObjectList = (JArray)data[5];
            for (var i = 0; i < itemObjectList.Count; i++)
            {
                var objectTemp = (JArray)itemObjectList[i];
                itemList.Add(new JObject
                {
                    { "id",objectTemp[0].ToString() },
                    { "iconId",objectTemp[1].ToString() },
                    { "lv","1" },
                    { "quality",objectTemp[2].ToString() },
                });
            }
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            diamondCostLabel.text = diamondCost.ToString();
            for (var i = 0; i < seats.Count; i++)
            {
                var tempObject = seats[i];
                // Seats beyond the number of artifacts received are hidden rather than cleared.
                if (artifactList.Count > i)
                {
                    tempObject.gameObject.SetActive(true);
                    var a = (JObject)artifactList[i];
                    Statics.SetIconIdToUISprite(tempObject.gameObject.GetChildUISprite("iconSprite"), (a["iconId"].ToString()));
                    tempObject.gameObject.GetChildUILabel("nameLabel").text = (a["name"].ToString());
                    tempObject.gameObject.GetChildUILabel("costLabel").text = (a["cost"].ToString());
                    tempObject.gameObject.GetChildUISprite("selectedSprite").gameObject.SetActive((bool)a["selected"]);
                }
                else
                {
                    tempObject.gameObject.SetActive(false);
                }
            }
            for (var i = 0; i < lines.Count; i++)
            {
                var tempObject = lines[i];
                Color color;
                if (currentSelected > i)
                {
                    color = new Color(1, 1, 1, 1);
                }
                else
                {
                    color = new Color(0, 0, 0, 1);
                }
                tempObject.color = color;
                // Child sprites of a line get the same colour, so the whole line changes together.
                foreach (Transform t in tempObject.transform)
                {
                    t.GetComponent<UISprite>().color = color;
                }
            }
            for (var i = 0; i < itemSeats.Count; i++)
            {
                var tempObject = itemSeats[i];
                // A filled slot shows its quality background, icon and level; an empty one gets
                // the placeholder background with the icon and label blanked.
                if (itemList.Count > i)
                {
                    var a = (JObject)itemList[i];
                    tempObject.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", (a["quality"].ToString())).InnerText;
                    Statics.SetIconIdToUISprite(tempObject.gameObject.GetChildUISprite("Sprite"), (a["iconId"].ToString()));
                    // The level text goes into the child label named costLabel.
                    tempObject.gameObject.GetChildUILabel("costLabel").text = "Lv" + (a["lv"].ToString());
                }
                else
                {
                    tempObject.spriteName = ("renwupinzhidise kong");
                    tempObject.gameObject.GetChildUISprite("Sprite").spriteName = (String.Empty);
                    tempObject.gameObject.GetChildUILabel("costLabel").text = (String.Empty);
                }
            }
            godPowerLabel.text = godPower.ToString();
            artifactNumLabel.text = string.Format("{0}/{1}", curArtifac, maxArtifac);
        }

        public static void Show(JArray data)
        {
            // The first call creates the view, fills it and slides it in, hiding other windows
            // when the slide ends; later calls refresh the open panel in place without animation.
            if (ArtifactTurntablePanelCtrl.ctrl == null)
            {
                Action<GameObject> OnInstantiate = (window) =>
                {
                    // The callback reads the static ctrl rather than the window argument, so it
                    // relies on that reference pointing at the new instance by the time this runs.
                    ArtifactTurntablePanelCtrl.ctrl.UpdateData(data);
                    ArtifactTurntablePanelCtrl.ctrl.RefreshView();
                    ArtifactTurntablePanelCtrl.ctrl.Slide(true, Vector3.up, delegate
                    {
                        ArtifactTurntablePanelCtrl.ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/ArtifacView/ArtifactTurntablePanelView", OnInstantiate);
            }
            else
            {
                ArtifactTurntablePanelCtrl.ctrl.UpdateData(data);
                ArtifactTurntablePanelCtrl.ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            // Does nothing when no panel is open; otherwise it restores the other windows before
            // sliding down and closing.
            if (ArtifactTurntablePanelCtrl.ctrl != null)
            {
                ArtifactTurntablePanelCtrl.ctrl.ShowAllVisibleWindow();
                ArtifactTurntablePanelCtrl.ctrl.Slide(false, Vector3.down, delegate
                {
                    Close();
                });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
    }
}
