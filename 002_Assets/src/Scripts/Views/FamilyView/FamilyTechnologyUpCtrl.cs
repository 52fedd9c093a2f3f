/*
 * Family technology upgrade window with two donation options. Show loads the view;
 * UpdateData(data, dataType) records the technology id and decodes a positional JArray into
 * FamilyTechnologyUpModel; SlideIn then redraws TechnologyInfo, TechnologyUpDesc and the left and
 * right TechnologyUpItem widgets after the slide. The name comes from the open
 * FamilyTechnologyCtrl list. The library button opens the master window for the same id, and
 * SlideOut asks the list window to reopen if it exists.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Same layout as MasterTechnologyModel, but with two donation options and no drop list. The
    /// description getters prepend a localized heading and a full-width colon.
    /// </summary>
    public class FamilyTechnologyUpModel:ModelBase
    {
        /// <summary>
        /// up1 feeds the left widget and up2 the right one.
        /// </summary>
        public TechnologyUpItem up1, up2;
        public int level;
        public int curP, maxP;
        public int activity;
        public string name;
        /// <summary>
        /// type is sent with the donate request. windowType is the id matched against the list
        /// entries.
        /// </summary>
        public class TechnologyUpItem
        {
            public int type;
            public int cost;
            public int gain;
            public int speed;
            public int donateTimes;
            public int maxDonateTimes;
            public int windowType;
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
    /// <summary>
    /// 家族技能提升
    /// </summary>
    public class FamilyTechnologyUpCtrl : CtrlBase<FamilyTechnologyUpModel, FamilyTechnologyUpCtrl>,ICtrlBase
    {
        private UILabel ActivityLabel;
        private UISlider slider;
        private UILabel ProgressLabel;
        private TechnologyUpDesc upgrade;
        private TechnologyInfo info;
        private UILabel LevelLabel;
        private TechnologyUpItem leftItem;
        private TechnologyUpItem rightItem;
        //创建控制器时，在InitLink之后调用
        private void Start()
        {

        }

        //每帧调用
        private void Update()
        {

        }

        //注册连接
        protected override void InitLinks()
        {
            var container = GetChild("WidgetContainer");
            ActivityLabel = container.GetChildUILabel("ActivityLabel");
            info = container.GetChildComponent<TechnologyInfo>("info");
            upgrade = container.GetChildComponent<TechnologyUpDesc>("upgrade");
            leftItem = container.GetChildComponent<TechnologyUpItem>("left");
            rightItem = container.GetChildComponent<TechnologyUpItem>("right");
            

        }

        //注册处理单击事件处理器
        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
            EventDelegate.Add(GetChildUIButton("LibButton").onClick, OnLibClick);
        }

        private void OnBackClick()
        {
            SlideOut();
            
        }
        private void OnLibClick()
        {
            // Opens the master technology window for the same technology by broadcasting its id.
            Messenger.Broadcast<int>(NotifyTypes.OpenMasterTechnology, model.windowType);
        }
        //刷新视图
        public void RefreshView()
        {
            info.RefreshView(model.name, model.level, model.curP, model.maxP);
            
            upgrade.RefreshView(model.curDesc, model.nextDesc, model.conDesc);

            leftItem.RefreshView(model.up1);
            rightItem.RefreshView(model.up2);
            ActivityLabel.text = model.activity.ToString();
        }

        public void UpdateData(JArray data, int dataType)
        {
            // Must run before the other overload, which uses windowType for the name lookup and
            // copies it into both options.
            model.windowType = dataType;
            UpdateData(data);
        }

        //更新数据
        public void UpdateData(JArray data)
        {
            // Slots: 0 activity, 1 level, 2 current points, 3 max points, 4 descriptions, 5 and 8
            // the right option's donate count and maximum, 6 and 7 the left and right option
            // arrays (cost, speed, gain), 9 and 10 the left option's donate count and maximum.
            model.activity = (int)data[0];
            model.level = (int)data[1];
            model.curP = (int)data[2];
            model.maxP = (int)data[3];
            // The name is updated only while the list window is open and contains this id.
            var tech = FamilyTechnologyCtrl.ctrl != null ? FamilyTechnologyCtrl.ctrl.model.list.FirstOrDefault(n => n.id == model.windowType) : null;
            if (tech != null)
                model.name = tech.name;
            var jArray = (JArray)data[4];
            int count = jArray.Count;
            // One entry sets both nextDesc and conDesc to the ymj text. Two entries leave conDesc
            // at its earlier value. Three entries set all of them. An empty array changes nothing.
            if (count >= 1)
            {
                model.curDesc = (string)data[4][0];
                if (count >= 2)
                {
                    model.nextDesc = (string)data[4][1];
                    if (count >= 3)
                    {
                        model.conDesc = (string)data[4][2];
                    }
                }
                else
                {
                    model.nextDesc = Localization.Get("ymj");
                    model.conDesc = Localization.Get("ymj");
                }
            }
            
            var jArray2 = (JArray)data[6];
            // The left option is sent with type 3. For example, jArray2 [100, 5, 20] gives cost
            // 100, speed 5 and gain 20.
            model.up1 = new FamilyTechnologyUpModel.TechnologyUpItem { cost = (int)jArray2[0], speed = (int)jArray2[1], gain = (int)jArray2[2],donateTimes = (int)data[9],maxDonateTimes = (int)data[10],type = 3,windowType = model.windowType};
            var jArray3 = (JArray)data[7];
            // The right option is sent with type 1.
            model.up2 = new FamilyTechnologyUpModel.TechnologyUpItem { cost = (int)jArray3[0], speed = (int)jArray3[1], gain = (int)jArray3[2],donateTimes = (int)data[5],maxDonateTimes = (int)data[8],type = 1, windowType = model.windowType};

        }
        //滑动出去
        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            // The list is asked to reopen only if its controller still exists, and this happens
            // before this window slides away.
            if(FamilyTechnologyCtrl.ctrl != null)
                Messenger.Broadcast(NotifyTypes.OpenFamilyTechnologyList);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
        //滑动进来
        public void SlideIn()
        {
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
                var ctrl = window.GetComponent<FamilyTechnologyUpCtrl>();
                ctrl.UpdateData(data, dataType);
                ctrl.SlideIn();
            };
            InstantiateView("Views/FamilyView/FamilyTechnologyUpView", onViewLoadComplete);
        }

        internal void TechnologyUpEcho()
        {
            // Broadcasts OpenFamilyTechnologyUp for the current id, then posts an empty heartbeat
            // request with no reply handler.
            Messenger.Broadcast<int>(NotifyTypes.OpenFamilyTechnologyUp, model.windowType);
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
