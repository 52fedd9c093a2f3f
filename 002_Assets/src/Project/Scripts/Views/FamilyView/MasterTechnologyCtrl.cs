/*
 * Holds and shows the master technology upgrade window. Show loads the view; UpdateData then
 * decodes a positional JArray into MasterTechnologyModel, and SlideIn animates the window up and
 * redraws it through TechnologyInfo, TechnologyUpDesc and MasterTechnologyItem. The technology's
 * name is looked up by windowType in the list held by the open FamilyTechnologyCtrl. SlideOut
 * shows the other windows again and closes this one once it has slid down.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Game;

namespace Game
{
    /// <summary>
    /// Window data. Each description property stores the raw text and, on every read, prepends a
    /// localized heading and a full-width colon.
    /// </summary>
    public class MasterTechnologyModel : ModelBase
    {
        public TechnologyUpItem up;
        public int level;
        public int curP, maxP;
        public int activity;
        public string name;

        /// <summary>
        /// Donation option handed to MasterTechnologyItem. MasterTechnologyCtrl never fills gain,
        /// so it stays 0, and it sets type and windowType to the same value.
        /// </summary>
        public class TechnologyUpItem
        {
            public int type;
            public int cost;
            public int gain;
            public int speed;
            public int donateTimes;
            public int windowType;
            public List<DropModel> droplist;
            public int maxDonateTimes;
        }

        string _curDesc;
        public string curDesc
        {
            get
            {
                return Localization.Get("dqdj") + "：" + this._curDesc;
            }
            set
            {
                this._curDesc = value;
            }
        }
        string _nextDesc;
        public string nextDesc
        {
            get
            {
                return Localization.Get("xydj") + "：" + this._nextDesc;
            }
            set
            {
                this._nextDesc = value;
            }
        }
        string _conDesc;
        public string conDesc
        {
            get
            {
                return Localization.Get("sjyq") + "：" + this._conDesc;
            }
            set
            {
                this._conDesc = value;
            }
        }
        public int windowType;
    }

    public class MasterTechnologyCtrl : CtrlBase<MasterTechnologyModel, MasterTechnologyCtrl>,ICtrlBase
    {
        private UILabel ActivityLabel;
        private TechnologyUpDesc upgrade;
        private TechnologyInfo info;
        private MasterTechnologyItem item;

        //注册连接
        protected override void InitLinks()
        {
            var container = GetChild("WidgetContainer");
            ActivityLabel = container.GetChildUILabel("ActivityLabel");
            info = container.GetChildComponent<TechnologyInfo>("info");
            upgrade = container.GetChildComponent<TechnologyUpDesc>("upgrade");
            item = container.GetChildComponent<MasterTechnologyItem>("center");
        }

        //注册处理单击事件处理器
        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
        }

        private void OnBackClick()
        {
            SlideOut();
            
        }
        //刷新视图
        public void RefreshView()
        {
            ActivityLabel.text = string.Format("{0}",model.activity);
            info.RefreshView(model.name, model.level, model.curP, model.maxP);
            upgrade.RefreshView(model.curDesc, model.nextDesc, model.conDesc);
            item.RefreshView(model.up);
        }

        public void UpdateData(JArray data, int dataType)
        {
            // windowType must be set before the one-argument overload runs, because that overload
            // uses it for the name lookup and copies it into the donation option.
            model.windowType = dataType;
            UpdateData(data);
        }

        //更新数据
        public void UpdateData(JArray data)
        {
            // Fixed slots are read: 0 level, 1 current points, 2 max points, 3 description array,
            // 4 cost, 5 drop list, 6 speed, 7 donate count, 8 activity, 9 max donate count. A
            // shorter array throws when it is indexed.
            model.activity = (int)data[8];
            model.level = (int)data[0];
            model.curP = (int)data[1];
            model.maxP = (int)data[2];
            // The name is replaced only while the list window is open and holds an entry with this
            // id; otherwise model.name keeps its earlier value.
            var tech = FamilyTechnologyCtrl.ctrl != null ? FamilyTechnologyCtrl.ctrl.model.list.FirstOrDefault(n => n.id == model.windowType) : null;
            if (tech != null)
                model.name = tech.name;
            var _jArray = (JArray)data[3];
            int _count = _jArray.Count;
            // Descriptions fill in order. One entry sets curDesc and sets both nextDesc and
            // conDesc to the ymj text. Two entries set curDesc and nextDesc and leave conDesc as
            // it was. Three entries set all of them. An empty array changes none.
            if (_count >= 1)
            {
                model.curDesc = (string)_jArray[0];
                if (_count >= 2)
                {
                    model.nextDesc = (string)_jArray[1];
                    if (_count >= 3)
                    {
                        model.conDesc = (string)_jArray[2];
                    }
                }
                else
                {
                    model.nextDesc = Localization.Get("ymj");
                    model.conDesc = Localization.Get("ymj");
                }
            }
            // Because type and windowType both take the window type, the donate request carries
            // the same value twice.
            model.up = new MasterTechnologyModel.TechnologyUpItem { cost = (int)data[4], speed = (int)data[6], donateTimes = (int)data[7],maxDonateTimes = (int)data[9] , type = model.windowType, windowType = model.windowType};
            model.up.droplist = new List<DropModel>();
            // Each inner array of slot 5 becomes one DropModel, in server order.
            foreach (var item in (JArray)data[5])
            {
                model.up.droplist.Add(new DropModel((JArray)item));
            }

        }
        //滑动出去
        public void SlideOut()
        {
            // The other windows are shown before the slide starts, so they are already visible
            // beneath this one as it leaves; Close runs only when the slide ends.
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
        //滑动进来
        public void SlideIn()
        {
            // Other windows are hidden, and the view is redrawn, only after the slide-in
            // completes; by then UpdateData has filled the model.
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }
        //显示
        public static void Show(JArray data, int dataType)
        {
            System.Action<GameObject> onViewLoadComplete = window =>
            {
                var ctrl = window.GetComponent<MasterTechnologyCtrl>();
                ctrl.UpdateData(data, dataType);
                ctrl.SlideIn();
            };
            InstantiateView("Views/FamilyView/MasterTechnologyUpView", onViewLoadComplete);
        }

        internal void MasterTechnologyUpEcho()
        {
            // Broadcasts OpenMasterTechnology with the current windowType, then posts an empty
            // heartbeat request with no reply handler.
            Messenger.Broadcast<int>(NotifyTypes.OpenMasterTechnology, model.windowType);
            NetWork.Post(Modules.HeartBeatModule, new JArray(), echo: null);
        }

        /// <summary>
        /// 手动释放
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }        
        /// <summary>
        /// id
        /// </summary>
        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
