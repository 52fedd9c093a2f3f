/*
 * Drives an area map scene that covers the land with a grid of cloud sprites, shows islands and
 * fog-range boards, and turns clicks on them into broadcast requests. The constructor finds the
 * scene roots, and Start must run before data is pushed or refreshed, because it collects the
 * range and island objects the other methods look up by name. UpdateData or PushData parse server
 * arrays into CloudRange records and open-island rows. Refresh then applies them: it removes the
 * clouds of opened ranges, shows the boards of closed ranges, and shows islands with their notice
 * icons. Notice and font panels share one scale value, which ScaleNoticePanels animates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Xml; 

namespace Game
{
    class AreaSceneController
    {
        /// <summary>
        /// Top-left local position of the cloud grid; odd rows are shifted right by half a cloud
        /// width.
        /// </summary>
        private float cloudStartX = -3275;
        private float cloudStartY = 2280;
        /// <summary>
        /// Horizontal and vertical spacing between clouds.
        /// </summary>
        private int cloudW = 490;
        private int cloudH = 154;
        /// <summary>
        /// Grid size: 31 rows by 15 columns, so 465 clouds are created.
        /// </summary>
        private int cloudI = 31;
        private int cloudJ = 15;
        /// <summary>
        /// Clouds keyed by "row_column", the same form as the ids listed in a range's rule, so
        /// removeCloud can delete them by id.
        /// </summary>
        private Dictionary<string, GameObject> clouds;
        private GameObject yuns;
        private GameObject land;
        private GameObject cloudRanges;
        /// <summary>
        /// Holds both notice panels and font panels, keyed by object name, so ScaleNoticePanels
        /// rescales every one of them.
        /// </summary>
        private Dictionary<string, GameObject> noticePanels;
        private Dictionary<string, GameObject> islands;
        private Dictionary<string, GameObject> cloudRangesObjs;
        /// <summary>
        /// Current panel scale, applied to new panels and to range boards when they are shown.
        /// </summary>
        private float noticePanleScale = 1f;
        private Dictionary<int, CloudRange> cloudRangesData;
        private JArray islandsData;

        /// <summary>
        /// Record for one fog range: its board texts and colours, the ids of the clouds it covers,
        /// whether it is opened, and whether it can be unlocked now.
        /// </summary>
        class CloudRange
        {
            public int Id;
            public string Title;
            public Color TitleColor;
            public string Desc;
            public Color DescColor;
            public string[] CloudIds;
            public bool Opened;
            public GameObject Prefab;
            public int Gold;
            public Color GoldColor;
            public int ItemIconId;
            public int ItemNum;
            public Color ItemColor;
            public bool CanLock;
            /// <summary>
            /// Reads the cloud ids from the rule whose key is the range id. The rule's "clouds"
            /// attribute is a comma-separated list such as "2_5,2_6", which would remove the clouds
            /// in row 2, columns 5 and 6.
            /// </summary>
            public CloudRange(int id, string title, Color titleColor, string desc, Color descColor, int gold, Color goldColor, int itemIconId, int itemNum, Color itemColor, GameObject prefab, bool opened, bool canLock)
            {
                Prefab = prefab;
                Id = id;
                XmlNode node = Mapping.GetMapping(Mapping.XmlFile.AreaCloudsOpenRules, "rule", id.ToString(), true);
                if (node != null)
                {
                    CloudIds = node.Attributes["clouds"].Value.Split(',');
                }
                Opened = opened;
                Reset(title, titleColor, desc, descColor, gold, goldColor, itemIconId, itemNum, itemColor, canLock);
            }
            /// <summary>
            /// Stores the display values and updates the board. Child 0 of the prefab is the gold
            /// board and child 1 is the description board.
            /// </summary>
            public void Reset(string title, Color titleColor, string desc, Color descColor, int gold, Color goldColor, int itemIconId, int itemNum, Color itemColor, bool canLock)
            {
                Title = title;
                TitleColor = titleColor;
                Desc = desc;
                DescColor = descColor;
                Gold = gold;
                GoldColor = goldColor;
                ItemIconId = itemIconId;
                ItemNum = itemNum;
                ItemColor = itemColor;
                CanLock = canLock;
                GameObject goldBoard = Prefab.transform.GetChild(0).gameObject;
                GameObject descBoard = Prefab.transform.GetChild(1).gameObject;
                // When both texts are empty, only the gold amount is shown; otherwise the title
                // and the description are written to the two text meshes of the description board.
                if(Title == string.Empty && Desc == string.Empty)
                {
                    goldBoard.SetActive(true);
                    descBoard.SetActive(false);
                    TextMesh tm = goldBoard.transform.GetChild(1).GetComponent<TextMesh>();
                    tm.text = Gold.ToString();
                    tm.color = GoldColor;
                }
                else
                {
                    goldBoard.SetActive(false);
                    descBoard.SetActive(true);
                    TextMesh tm = descBoard.transform.GetChild(0).GetComponent<TextMesh>();
                    tm.text = Title;
                    tm.color = TitleColor;
                    TextMesh tm1 = descBoard.transform.GetChild(1).GetComponent<TextMesh>();
                    tm1.text = Desc;
                    tm1.color = DescColor;
                }
            }
        }

        public AreaSceneController()
        {
            yuns = GameObject.Find("yuns");
            land = GameObject.Find("lands");
            cloudRanges = GameObject.Find("cloudRanges");
            clouds = new Dictionary<string, GameObject>();
            noticePanels = new Dictionary<string, GameObject>();
            islands = new Dictionary<string, GameObject>();
            cloudRangesData = new Dictionary<int, CloudRange>();
            islandsData = new JArray();
            cloudRangesObjs = new Dictionary<string, GameObject>();
        }
        #region 公共方法
        /// <summary>
        /// Clears stored ranges and islands first, because addCloudRangeData ignores ids that are
        /// already stored, so PushData alone cannot replace an existing range's values.
        /// </summary>
        public void UpdateData(JArray data)
        {
            cloudRangesData.Clear();
            islandsData.Clear();
            PushData(data);
        }
        /// <summary>
        /// Expects data[0] to hold the range rows and data[1] the island rows; any input with fewer
        /// than two entries is ignored. Range objects must already be collected by Start, because
        /// addCloudRangeData only records ids whose object exists.
        /// </summary>
        public void PushData(JArray data)
        {
            if(data.Count > 1)
            {
                // Each range row holds id, level, required power, completed events, total events,
                // the reward array and the activity array.
                JArray ldata = (JArray)data[0];
                foreach (JArray cr in ldata)
                {
                    int id = (int)cr[0];
                    int mLv = (int)cr[1];
                    int mPower = (int)cr[2];
                    int compEvents = (int)cr[3];
                    int totalEvents = (int)cr[4];
                    JArray cellItem = (JArray)cr[5];//改为奖励数据 0道具 1金币
                    JArray mLvActiveComp = (JArray)cr[6];//是否开启活动副本

                    string t1 = string.Empty;
                    string t2 = string.Empty;
                    // Each requirement is black when met and gray when not. For example, level 500
                    // with power 800 needed gives a gray power line.
                    Color c1 = mLv >= mPower ? Color.black : Color.gray;
                    Color c2 = compEvents >= totalEvents ? Color.black : Color.gray;
                    // When level equals power and completed equals total, both texts stay empty,
                    // so Reset shows the gold board instead.
                    if ( mLv == mPower && compEvents == totalEvents )//如果未开放则隐藏文字
                    {

                    }
                    else
                    {
                        t1 = string.Format("需要战力 {0}", mPower);
                        t2 = string.Format("完成据点事件 {0}/{1}", compEvents, totalEvents);
                    }

                    // Gold is taken from reward index 1 when it exists and is drawn yellow only
                    // when index 3 is true. The range starts closed and can be unlocked only when
                    // both requirements are met.
                    addCloudRangeData(id, t1, c1, t2, c2,
                        cellItem.Count > 1 ? (int)cellItem[1] : 0, cellItem.Count > 3 && (bool)cellItem[3] ? Color.yellow : Color.gray,
                        0, 0, Color.black, false, mLv >= mPower && compEvents >= totalEvents);//道具显示暂时设置为 0
                }

                // This local array shadows the field, which is why the opened rows are added
                // through this.islandsData.
                JArray islandsData = (JArray)data[1];
                // Collects each area id that has at least one opened island, once per id.
                Dictionary<int, bool> tempD = new Dictionary<int, bool>();
                foreach (JArray island in islandsData)
                {
                    int areaId = (int)island[0];
                    bool opened = (bool)island[3];
                    if (opened)
                    {
                        if (!tempD.ContainsKey(areaId))
                        {
                            tempD.Add(areaId, true);
                        }
                        this.islandsData.Add(island);
                    }
                }
                // An opened island marks its area's range opened. If no range row came for that
                // area, an opened placeholder with empty texts is added so Refresh still clears
                // its clouds.
                foreach(int key in tempD.Keys)
                {
                    if (cloudRangesData.ContainsKey(key))
                    {
                        cloudRangesData[key].Opened = true;
                    }
                    else
                    {
                        addCloudRangeData(key, string.Empty, Color.black, string.Empty, Color.gray, 0, Color.black, 0, 0, Color.black, true, false);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the cloud grid and collects the islands and range objects before wiring clicks.
        /// Every descendant whose name contains "_click_", including inactive ones, routes its
        /// click to Click with the mouse position.
        /// </summary>
        public void Start()
        {
            initClouds();
            initIslands();
            initCloudRanges();
            foreach (Transform t in land.GetComponentsInChildren<Transform>(true).Concat(cloudRanges.GetComponentsInChildren<Transform>(true)).Where(c => c.name.Contains("_click_")))
                UIEventListener.Get(t.gameObject).onClick = go => Click(go.name, Input.mousePosition);
        }
        /// <summary>
        /// Opened ranges lose their clouds and hide their board; closed ranges show their board.
        /// Islands are then shown and marked from their stored rows.
        /// </summary>
        public void Refresh()
        {
            foreach (CloudRange cr in cloudRangesData.Values)
            {
                if (cr.Opened)
                {
                    openCloudRange(cr.Id);
                }
                else
                {
                    activeCloudRange(cr.Id, true);
                }
            }
            foreach (JArray islandD in islandsData)
            {
                setIsland(islandD);
            }
        }
        /// <summary>
        /// Island ids are built as "area_worldMap" from row indices 0 and 1, so a row [3, 7, ...]
        /// matches id "3_7".
        /// </summary>
        private JArray getIslandData(string id)
        {
            foreach (JArray islandD in islandsData)
            {
                string gId = islandD[0] + "_" + islandD[1];
                if (gId == id)
                {
                    return islandD;
                }
            }
            return null;
        }
        /// <summary>
        /// Rows with nine or fewer entries are skipped, because index 8 is read below.
        /// </summary>
        private void setIsland(JArray islandData)
        {
            if(islandData != null && islandData.Count > 8)
            {
                string id = islandData[0] + "_" + islandData[1];
                short powerReq = (short)islandData[2];
                bool opened = (bool)islandData[3];
                if (opened)
                {
                    // The island is shown first: AddNoticePanel locates it with GameObject.Find,
                    // which only returns active objects.
                    showIsland(id);
                    RemoveNoticePanel(id);
                    short boss = (short)islandData[4];
                    // The icon is chosen in order: boss 1 gives a sword, any larger boss value an
                    // exclamation, a value of 1 at index 2 a running role when index 8 is true,
                    // and otherwise an axe when index 5 is true.
                    if (boss > 0)
                    {
                        if (boss == 1)
                        {
                            AddNoticePanel(id, AreaNoticeType.Sword);
                        }
                        else
                        {
                            AddNoticePanel(id, AreaNoticeType.Exclamation);
                        }
                    }
                    else if (powerReq == 1)
                    {
                        bool active = (bool)islandData[8];
                        if (active)
                        {
                            AddNoticePanel(id, AreaNoticeType.Running);
                        }
                    }
                    else
                    {
                        bool asset = (bool)islandData[5];
                        if (asset)
                            AddNoticePanel(id, AreaNoticeType.Axe);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same case order as setIsland but broadcasts a request instead of adding an
        /// icon. The screen position is not used.
        /// </summary>
        private void clickIsland(string id, Vector3 screenPosition)
        {
            JArray islandData = getIslandData(id);
            if(islandData != null)
            {
                string gId = islandData[0] + "_" + islandData[1];
                int areaId = (int)islandData[0];
                int worldMapId = (int)islandData[1];
                short powerReq = (short)islandData[2];
                bool opened = (bool)islandData[3];
                if (opened)
                {
                    short boss = (short)islandData[4];
                    if (boss > 0)
                    {
                        Messenger.Broadcast<int /*areaId*/, int /*worldMapId*/>(NotifyTypes.CallAreaEventData, areaId, worldMapId);//小头目
                    }
                    else if (powerReq == 1)
                    {
                        // Sends area, world map, 3 and -1 in one array.
                        Messenger.Broadcast(NotifyTypes.CallAreaHangUpCopyData, new JArray(areaId, worldMapId, 3, -1));
                    }
                    else
                    {
                        bool asset = (bool)islandData[5];
                        // An island with index 5 true requests island info; any other island
                        // requests its golds.
                        if (asset)
                            Messenger.Broadcast<int, int>(NotifyTypes.CallAreaIslandInfo, areaId, worldMapId);
                        else
                            Messenger.Broadcast<int /*areaId*/, int /*worldMapD*/>(NotifyTypes.CallIslandGolds, areaId, worldMapId);
                    }
                }
            }
            
        }
        /// <summary>
        /// Asks for confirmation and broadcasts the unlock only for a known range whose CanLock is
        /// set; other clicks do nothing.
        /// </summary>
        private void clickCloudRange(int worldMapId)
        {
            if (cloudRangesData.ContainsKey(worldMapId))
            {
                CloudRange cr = cloudRangesData[worldMapId];
                if (cr.CanLock)
                {
                    ConfirmCtrl.Show("确认信息", "确认解锁迷雾?", delegate()
                    {
                        Messenger.Broadcast<int>(NotifyTypes.UnlockCloudRange, worldMapId);
                    }, null);
                }
            }
        }
        /// <summary>
        /// Names are matched anywhere in the string. "island_click_3_7" gives island id "3_7", and
        /// "cloudRange_click_12" splits on '_' so that element 2 gives world map id 12.
        /// </summary>
        public void Click(string targetName, Vector3 screenPosition)
        {
            if(targetName.IndexOf("island_click_") >= 0)
            {
                string id = targetName.Replace("island_click_", string.Empty);
                clickIsland(id, screenPosition);
            }
            else if(targetName.IndexOf("cloudRange_click_") >= 0)
            {
                string[] temp = targetName.Split('_');
                int worldMapId = int.Parse(temp[2]);
                clickCloudRange(worldMapId);
            }
        }
        /// <summary>
        /// Hides the area font notice panel and the island info panel through broadcasts.
        /// </summary>
        public void Release()
        {
            Messenger.Broadcast(NotifyTypes.HideAreaFontNoticePanel);
            Messenger.Broadcast(NotifyTypes.HideAreaIslandInfoPanel);
        }
        #endregion
        #region 基础方法
        /// <summary>
        /// Runs only while the grid is empty, so a repeated Start does not duplicate clouds.
        /// </summary>
        private void initClouds()
        {
            if (clouds.Count == 0)
            {
                // Sorting order rises with each cloud, from 3 up to 467, so later rows draw above
                // earlier ones.
                int layer = 2;
                for (int i = 0; i < cloudI; i++)
                {
                    for (int j = 0; j < cloudJ; j++)
                    {
                        GameObject cloud = Statics.GetPrefabClone("Lands/yun");
                        cloud.GetComponent<SpriteRenderer>().sortingOrder = ++layer;
                        cloud.transform.parent = yuns.transform;
                        // For row 1, column 2: x = -3275 + 245 + 2*490 = -2050 and y = 2280 - 154
                        // = 2126. The half-width offset uses integer division.
                        cloud.transform.localPosition = new Vector3(cloudStartX + ((i % 2 == 0) ? 0 : cloudW / 2) + j * cloudW, cloudStartY - i * cloudH, 0f);
                        cloud.name = i + "_" + j;
                        clouds.Add(cloud.name, cloud);
                    }
                }
            }
        }
        /// <summary>
        /// Every island starts hidden and is stored by child name; adding the same name twice would
        /// throw on the dictionary add.
        /// </summary>
        private void initIslands()
        {
            foreach (Transform child in land.transform)
            {
                child.gameObject.SetActive(false);
                islands.Add(child.name, child.gameObject);
            }
        }
        /// <summary>
        /// Every range board starts hidden until Refresh decides whether to show it.
        /// </summary>
        private void initCloudRanges()
        {
            foreach (Transform child in cloudRanges.transform)
            {
                child.gameObject.SetActive(false);
                cloudRangesObjs.Add(child.name, child.gameObject);
            }
        }
        private void removeCloud(string key)
        {
            if (clouds.ContainsKey(key))
            {
                GameObject.Destroy(clouds[key]);
                clouds.Remove(key);
            }
        }
        /// <summary>
        /// Attaches an icon panel 100 units above the island. Any existing panel for that id is
        /// removed first, so the dictionary add does not meet a duplicate key.
        /// </summary>
        public void AddNoticePanel(string id, AreaNoticeType type, int spriteId)
        {
            GameObject island = GameObject.Find("island_" + id);
            if (island != null)
            {
                RemoveNoticePanel(id);
                GameObject noticePanel = Statics.GetPrefabClone("Tools/Prefabs/areaNoticePanel");
                noticePanel.transform.parent = island.transform;
                noticePanel.transform.localPosition = new Vector3(0f, 100f, 0f);
                noticePanel.name = "notice_" + id;
                GameObject action;
                switch (type)
                {
                    case AreaNoticeType.Running:
                        // The role prefab path comes from the role mapping for spriteId;
                        // AddNoticePanel without spriteId passes 1.
                        action = Statics.GetPrefabClone("Roles/" + Mapping.GetRoleMapping(spriteId.ToString()).sprite + "/Role");
                        action.transform.parent = noticePanel.transform;
                        action.transform.localPosition = new Vector3(7f, 25f, 0f);
                        action.transform.localScale = new Vector3(200f, 200f, 1f);
                        if (action.transform.childCount > 0)
                        {
                            SpriteRenderer sr = action.transform.GetChild(0).GetComponent<SpriteRenderer>();
                            // Sorting order 10005 on the cloud layer is far above the clouds'
                            // highest order of 467, so the role draws over them.
                            sr.sortingLayerName = "cloud";
                            sr.sortingOrder = 10005;
                        }
                        break;
                    case AreaNoticeType.Sword:
                        action = Statics.GetPrefabClone("Tools/Prefabs/dao");
                        action.transform.parent = noticePanel.transform;
                        action.transform.localPosition = new Vector3(7f, 56f, 0f);
                        break;
                    case AreaNoticeType.Axe:
                        action = Statics.GetPrefabClone("Tools/Prefabs/futou");
                        action.transform.parent = noticePanel.transform;
                        action.transform.localPosition = new Vector3(7f, 56f, 0f);
                        break;
                    case AreaNoticeType.Exclamation:
                        action = Statics.GetPrefabClone("Tools/Prefabs/tanhao");
                        action.transform.parent = noticePanel.transform;
                        action.transform.localPosition = new Vector3(7f, 56f, 0f);
                        break;
                    default:
                        break;
                }
                // New panels take the current shared scale, so they match panels that have already
                // been rescaled.
                noticePanel.transform.localScale = new Vector3(noticePanleScale, noticePanleScale, 1f);
                noticePanels.Add(noticePanel.name, noticePanel);
            }
        }
        public void AddNoticePanel(string id, AreaNoticeType type)
        {
            AddNoticePanel(id, type, 1);
        }
        /// <summary>
        /// Only an active panel named "notice_" + id is found. The name is read after Destroy,
        /// which is allowed because Unity destroys the object later in the frame.
        /// </summary>
        public void RemoveNoticePanel(string id)
        {
            GameObject noticePanel = GameObject.Find("notice_" + id);
            if (noticePanel != null)
            {
                GameObject.Destroy(noticePanel);
                noticePanels.Remove(noticePanel.name);
            }
        }
        /// <summary>
        /// Notice panels are tweened over 0.5 seconds with a back ease. Only active range boards
        /// are tweened, over 0.2 seconds; inactive ones get the scale when activeCloudRange shows
        /// them.
        /// </summary>
        public void ScaleNoticePanels(float scale)
        {
            noticePanleScale = scale;
            foreach (GameObject panel in noticePanels.Values)
            {
                iTween.ScaleTo(panel, iTween.Hash("x", noticePanleScale, "y", noticePanleScale, "time", 0.5f, "loopType", "none", "easetype", iTween.EaseType.easeInOutBack, "delay", 0));
            }

            foreach (GameObject panel in cloudRangesObjs.Values)
            {
                if (panel.activeSelf)
                {
                    iTween.ScaleTo(panel.transform.GetChild(0).gameObject, iTween.Hash("x", noticePanleScale, "y", noticePanleScale, "time", 0.2f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
                    iTween.ScaleTo(panel.transform.GetChild(1).gameObject, iTween.Hash("x", noticePanleScale, "y", noticePanleScale, "time", 0.2f, "loopType", "none", "easetype", iTween.EaseType.linear, "delay", 0));
                }
            }
        }
        /// <summary>
        /// Works like AddNoticePanel but writes the title, key and value into text children 0, 2
        /// and 3, and stores the panel in the same dictionary so it is rescaled with the others.
        /// </summary>
        public void AddFontPanel(string id, string title, string key, string value)
        {
            GameObject island = GameObject.Find("island_" + id);
            if (island != null)
            {
                RemoveFontPanel(id);
                GameObject fontPanel = Statics.GetPrefabClone("Tools/Prefabs/areaFontPanel");
                fontPanel.transform.parent = island.transform;
                fontPanel.transform.localPosition = new Vector3(0f, 100f, 0f);
                fontPanel.transform.localScale = new Vector3(noticePanleScale, noticePanleScale, 1f);
                fontPanel.name = "fontNotice_" + id;
                fontPanel.transform.GetChild(0).GetComponent<TextMesh>().text = title;
                fontPanel.transform.GetChild(2).GetComponent<TextMesh>().text = key;
                fontPanel.transform.GetChild(3).GetComponent<TextMesh>().text = value;
                noticePanels.Add(fontPanel.name, fontPanel);
            }
        }
        public void RemoveFontPanel(string id)
        {
            GameObject noticePanel = GameObject.Find("fontNotice_" + id);
            if (noticePanel != null)
            {
                GameObject.Destroy(noticePanel);
                noticePanels.Remove(noticePanel.name);
            }
        }
        /// <summary>
        /// Island ids come without the "island_" prefix, which is added here to match the child
        /// names collected by initIslands.
        /// </summary>
        private void showIsland(string id)
        {
            string key = "island_" + id;
            if (islands.ContainsKey(key))
            {
                islands[key].SetActive(true);
            }
        }
        /// <summary>
        /// 添加需要开启的灰色迷雾
        /// </summary>
        private void addCloudRangeData(int id, string title, Color titleColor, string desc, Color descColor, 
        int gold, Color goldColor, int itemIconId, int itemNum, Color itemColor, bool opened, bool canLock)
        {
            string key = "cloudRange_" + id;
            if (cloudRangesObjs.ContainsKey(key) && !cloudRangesData.ContainsKey(id))
            {
                cloudRangesData.Add(id, new CloudRange(id, title, titleColor, desc, descColor, gold, goldColor,
                    itemIconId, itemNum, itemColor, cloudRangesObjs[key], opened, canLock));
            }
        }
        /// <summary>
        /// Deletes every cloud listed in the range's rule, hides its board and marks it opened.
        /// Clouds that are already gone are skipped by removeCloud.
        /// </summary>
        private void openCloudRange(int id)
        {
            if (cloudRangesData.ContainsKey(id))
            {
                CloudRange cr = cloudRangesData[id];
                for (int i = 0; i < cr.CloudIds.Length; i++)
                {
                    removeCloud(cr.CloudIds[i]);
                }
                activeCloudRange(id, false);
                cr.Opened = true;
            }
        }
        /// <summary>
        /// Setting the boards' scale when the range is toggled keeps a newly shown board in step
        /// with the last ScaleNoticePanels call.
        /// </summary>
        private void activeCloudRange(int id, bool active)
        {
            string key = "cloudRange_" + id;
            if (cloudRangesObjs.ContainsKey(key))
            {
                GameObject obj = cloudRangesObjs[key];
                obj.SetActive(active);
                obj.transform.GetChild(0).transform.localScale = new Vector3(noticePanleScale, noticePanleScale, 1f);
                obj.transform.GetChild(1).transform.localScale = new Vector3(noticePanleScale, noticePanleScale, 1f);
            }
        }
 #endregion
    }
}
