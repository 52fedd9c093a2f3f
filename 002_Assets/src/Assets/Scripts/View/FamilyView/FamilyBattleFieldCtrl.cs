/*
 * Shows the family battle field as a tower of floors, one row per boss, with a countdown, a
 * progress line and a challenged-today marker. Show creates the view. UpdateData then parses the
 * server array into the model, RefreshView fills the labels, restarts the named timer and rebuilds
 * the rows, and SlideIn plays the entry. Floors above progress are locked. The list is reversed so
 * the highest floor sits at the top of the grid, and prize replies map a floor index back to its
 * row through that order. The report window reads this controller's model for its progress values.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;

namespace Game
{
    public class FamilyBattleFieldCtrl : CtrlBase<FamilyBattleFieldModel, FamilyBattleFieldCtrl>, ICtrlBase
    {
        private UILabel TimeLabel;
        private UILabel ProgressLabel;
        private UIGrid grid;
        private UILabel ChallengeLabel;


        #region Unity Methods

        void Start()
        {

        }

        void Update()
        {

        }
        #endregion

        #region MyRegion

        protected override void InitLinks()
        {
            TimeLabel = GetChildUILabel("WidgetContainer/TimeLabel");
            ProgressLabel = GetChildUILabel("WidgetContainer/ProgressLabel");
            grid = GetChildComponent<UIGrid>("WidgetContainer/Scroll View/Grid");
            ChallengeLabel = GetChildComponent<UILabel>("WidgetContainer/ChallengeLabel");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("TeamStates/BackButton").onClick, OnBackClick);
            EventDelegate.Add(GetChildUIButton("TeamStates/RuleButton").onClick, OnRuleButtonClick);
            EventDelegate.Add(GetChildUIButton("TeamStates/ResultButton").onClick, OnResultButtonClick);
        }

        #endregion

        #region EventListeners
        private void OnBackClick()
        {
            // Slides out, then broadcasts a request for the family panel data.
            SlideOut();
            Messenger.Broadcast(NotifyTypes.CallFamilyPanelData);
        }
        private void OnRuleButtonClick()
        {
            // Loads the rules text from the language folder under Resources; if the asset is
            // missing, the button does nothing.
            string folderPath = Mapping.folderPath + Singleton<ConfigMapping>.It.dataLanguagePath;
            TextAsset textAsset = Resources.Load(folderPath + "BattleFieldDescription", typeof(TextAsset)) as TextAsset;
            if (textAsset != null)
            { 
                DescriptionCtrl.Show(Localization.Get("ywcgz"), textAsset.text);
            }
        }

        private void OnResultButtonClick()
        {
            Messenger.Broadcast(NotifyTypes.OpenFamilyBattleReportWindow);
        }
        #endregion

        public void RefreshView()
        {
            ProgressLabel.text = string.Format(Localization.Get("jindu") + "：{0}/{1}", model.progress + 1, model.maxProgress);
            TimeLabel.text =
                string.Format(Localization.Get("tzsysj") + "：{0}", Statics.GetTime(model.time, ":"));
            ChallengeLabel.text = model.hasChallenged ? "[FF0000]" + Localization.Get("jrytz") + "[-]" : "[00FF00]" + Localization.Get("jrwtz") + "[-]";
            // Removing the timer by name first keeps a repeated refresh from leaving two
            // countdowns on the same label.
            Timer.RemoveTimer("FamilyBattleFieldTimer");
            Timer.AddTimer("FamilyBattleFieldTimer", model.time, UpdateTime, OnTimeEnd);

            AddChild();
        }
        private void AddChild() {


            GameObject itemTemplate = Resources.Load("Views/FamilyView/FamilyBattleFieldItem") as GameObject;
            GameObject roofTemplate = Resources.Load("Views/FamilyView/FamilyBattleFieldRoof") as GameObject;


            // Existing rows are reused by position and missing ones are created from the template.
            // Rows beyond the new count are destroyed at the end.
            var lastChildren = grid.GetChildList();
            var scroll = this.GetComponentInChildren<UIScrollView>();

            // The roof is created once and found by name afterwards. Its sprite follows the lock
            // state of the last list entry, which after the reverse is floor index 0.
            Transform roof = scroll.transform.FindChild("FamilyBattleFieldRoof");
            if (roof == null && model.list.Count > 0)
            {
                roof = NGUITools.AddChild(scroll.gameObject, roofTemplate).transform;
                roof.name = "FamilyBattleFieldRoof";
                roof.localPosition = new Vector3(0, 92, 0);
                if (!model.list[model.list.Count - 1].isLocked)
                    roof.GetComponent<UISprite>().spriteName = "talou8";
                else
                    roof.GetComponent<UISprite>().spriteName = "talou3";
            }
            // An empty list hides an existing roof.
            if (model.list.Count <= 0 && roof != null)
            {
                roof.gameObject.SetActive(false);
            }


            for (int i = 0; i < model.list.Count; i++)
            {
                FamilyBattleFieldModel.FamilyBattleFieldItem t = model.list[i];
                GameObject item;
                
                bool isNew = false;
                if (i < lastChildren.Count)
                {
                    item = lastChildren[i].gameObject;
                }
                else
                {
                    item = NGUITools.AddChild(grid.gameObject, itemTemplate);
                    isNew = true;
                }
                FamilyBattleFieldItem baseItem = item.GetComponent<FamilyBattleFieldItem>();

                baseItem.UpdateData(t);
                baseItem.RefreshView();
            }
            // Grid positions must be settled before the scroll position is worked out.
            grid.Reposition();


            scroll.ResetPosition();
            // Scrolls toward the current floor in steps of 162. The first term counts floors above
            // progress; the second caps the move at the tower height less the screen height beyond
            // 465. Example: maxProgress 10, progress 2, screen height 1080 give min(7*162=1134,
            // 1620-615=1005)+32 = 1037.
            var dif = Mathf.Min((model.maxProgress - model.progress - 1) * 162, model.maxProgress * 162 - (Statics.resolution.y - 465)) + 32;
            scroll.MoveRelative(new Vector3(0, dif, 0));



            // Trims rows left over from a longer earlier list.
            for (int i = model.list.Count; i < lastChildren.Count; i++)
            {
                UnityEngine.Object.Destroy(lastChildren[i].gameObject);
            }

        }
        public void UpdateTime(TimerArgs args)
        {
            // Each tick shows the remaining seconds passed in the timer arguments.
            TimeLabel.text =  string.Format(Localization.Get("tzsysj") + "：{0}", Statics.GetTime(args.Second, ":"));
        }
        public void OnTimeEnd(TimerArgs args)
        {
            Messenger.Broadcast(NotifyTypes.OpenFamilyBattleFieldWindow);
        }

        public void UpdateData(JArray data)
        {
            model.hasChallenged = (bool)data[0];
            model.progress = (int)data[1];
            // Integer division drops the remainder, so 90500 becomes 90 before it is used as the
            // timer length.
            model.time = ((int)data[3]) / 1000;
            JArray items = (JArray)data[4];
            model.list = new List<FamilyBattleFieldModel.FamilyBattleFieldItem>();
            int i = 0;
            foreach (JArray t in items)
            {
                FamilyBattleFieldModel.FamilyBattleFieldItem item = new FamilyBattleFieldModel.FamilyBattleFieldItem(t);
                // A floor is open when its index is at most progress: with progress 2, indexes 0
                // to 2 are open and 3 onward are locked.
                item.isLocked = i > model.progress;
                item.index = i;
                // Quality steps up every three floors and cycles through 1 to 5. For example,
                // index 7 gives 7/3 = 2 and 2 % 5 = 2, so quality 3; index 15 wraps back to 1.
                item.quality = 1 + (Mathf.FloorToInt(item.index/3) %5);
                model.list.Add(item);
                i++;
            }
            // Reversing puts the top floor first, matching the grid's top-to-bottom order.
            model.list.Reverse();
        }

        public void SlideOut()
        {
            // Stops the countdown so it cannot fire after the window closes.
            Timer.RemoveTimer("FamilyBattleFieldTimer");
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => CtrlBase<FamilyBattleFieldModel, FamilyBattleFieldCtrl>.Close(), 0f);
        }
        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }
        public static void Show(JArray data)
        {
            Action<GameObject> callback = delegate(GameObject window)
            {
                FamilyBattleFieldCtrl ctrl = window.GetComponent<FamilyBattleFieldCtrl>();
                // Data comes first, then labels and rows, then the slide.
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            bool needBg = false;
            bool cached = false;
            InstantiateView("Views/FamilyView/FamilyBattleFieldView", callback, null, String.Empty, needBg, cached);
        }
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }

        internal void GetMonsterPrizeEcho(JObject jo)
        {
            // data[0][0] holds two counts that become fixed resource entries, followed by a drop
            // list whose rows give icon, name, quality and count, with the type at position 5.
            var data = jo["data"][0][0];
            List<DropModel> list = new List<DropModel>();
            list.Add(new DropModel()
            {
                sIconId = "9002",
                sName = Localization.Get("jinbi"),
                iQuality = -1,
                iCount = (int)data[0],
                dropType = DropType.Resource
            });
            list.Add(new DropModel()
            {
                sIconId = "9030",
                sName = Localization.Get("jingyan"),
                iQuality = -1,
                iCount = (int)data[1],
                dropType = DropType.Resource
            });

            foreach (var d in data[2])
            {
                list.Add(new DropModel()
                {
                    sIconId = (string)d[0],
                    sName = (string)d[1],
                    iQuality = (int)d[2],
                    iCount = (int)d[3],
                    dropType = (DropType)(int)d[5],
                });
            }
            SimplePrizeListCtrl.Show(Localization.Get("hdjl"), list);
            //打开对应箱子
            var postData = jo["postData"];
            // postData[2] holds the floor index. Because the list was reversed, that floor is grid
            // child maxProgress - 1 - index, so index 0 of 10 floors is child 9.
            int index = (int)postData[2];

            Transform trans = grid.GetChild(model.maxProgress - 1 - index);
            if (trans != null)
            {
                // Marks that row's box as opened, which stops its blinking.
                trans.GetComponent<FamilyBattleFieldItem>().GetMonsterPrizeEcho();
            }
        }
    }
}
