/*
 * Family technology list window. Show loads the view, UpdateData decodes the activity number and
 * one item model per technology, and SlideIn redraws the list once the slide ends.
 * FamilyTechnologyUpCtrl and MasterTechnologyCtrl read the static ctrl and model.list to find a
 * technology's name by id, so those names are found only while this window exists.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 家族技能部分
    /// </summary>
    public class FamilyTechnologyCtrl : CtrlBase<FamilyTechnologyModel, FamilyTechnologyCtrl>,ICtrlBase
    {
        private UILabel ActivityLabel;
        private UIScrollView scrollView;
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
            ActivityLabel = GetChildUILabel("ActivityLabel");
            scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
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
            ActivityLabel.text = string.Format("{0}",model.activityNumber);
            // Cell prefab; new cells are cloned from it only when the list is longer than the set
            // of existing cells.
            var item = Resources.Load("Views/FamilyView/FamilyTechnologyItem") as GameObject;
            // Existing cells are reused in order, and any surplus ones are removed after the loop.
            var olditems = scrollView.GetComponentsInChildren<FamilyTechnologyItem>();
            for(int i = 0;i < model.list.Count;i ++)
            {
                var data = model.list[i];
                GameObject itemGo;
                if(i < olditems.Length)
                {
                    itemGo = olditems[i].gameObject;
                }
                else
                {
                    itemGo = NGUITools.AddChild(scrollView.gameObject,item);
                }
                // Two-column grid, 280 apart horizontally and 120 vertically. Index 0 sits at
                // (-140, 0), 1 at (140, 0) and 3 at (140, -120).
                itemGo.transform.localPosition = new Vector3(-140 + (i % 2)*280, - Mathf.FloorToInt(i / 2f) * 120,0);
                itemGo.GetComponent<FamilyTechnologyItem>().UpdateData(data);
                itemGo.GetComponent<FamilyTechnologyItem>().RefreshView();
            }
            // For example, with 5 old cells and 3 entries, cells 3 and 4 are destroyed.
            for(int i = model.list.Count;i < olditems.Length;i ++)
            {
                Object.Destroy(olditems[i].gameObject);
            }
            // Returns the scroll view to its start after the content changes.
            scrollView.ResetPosition();
        }
        //更新数据
        public void UpdateData(JArray data)
        {
            // Slot 1 holds the technology arrays and slot 0 the activity number. The list is
            // replaced on each call, not merged.
            var jArray = (JArray)data[1];
            model.list = new List<FamilyTechnologyModel.FamilyTechnologyItem>();
            foreach(var item in jArray)
            {
                model.list.Add(new FamilyTechnologyModel.FamilyTechnologyItem((JArray)item));
            }
            model.activityNumber = (int)data[0];
            
        }

        //滑动出去
        public void SlideOut()
        {   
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
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                RefreshView();
            });
        }
        //显示
        public static void Show(JArray data)
        {
            System.Action<GameObject> onViewLoadComplete = window =>
            {
                var ctrl = window.GetComponent<FamilyTechnologyCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            InstantiateView("Views/FamilyView/FamilyTechnologyView", onViewLoadComplete);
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
