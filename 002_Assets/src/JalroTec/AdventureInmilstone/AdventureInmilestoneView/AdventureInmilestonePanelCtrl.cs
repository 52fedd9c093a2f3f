/*
 * Controls the AdventureInmilestone panel. Show loads the view when no controller exists yet and,
 * once it has loaded, fills the list, brings the panel forward and slides it in, then hides other
 * windows. If the panel is already open, Show just refills it. UpdateData turns each server row
 * into an AdventureInmilestoneItemModel and hands the list to the scroll content. Hide restores
 * the other windows and closes after sliding down.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using Object = UnityEngine.Object;

namespace Game
{
/// <summary>
/// 历程碑控制
/// </summary>
    class AdventureInmilestonePanelCtrl : CtrlBase<ModelBase, AdventureInmilestonePanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private AdvenceListContent content;
        private List<AdventureInmilestoneItemModel> list;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");
            list = new List<AdventureInmilestoneItemModel>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            
            // Clicks on a disabled button are ignored before the button name is checked.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // data[0] holds the rows. Each row is [id, drop list whose first element is used,
            // title, current, max, isOver].
            JArray info = (JArray)data[0];
            // Clearing first means each update replaces the list rather than appending to it.
            list.Clear();
            for (int i = 0; i < info.Count; i++)
            {
                JArray item = (JArray) info[i];
                list.Add(new AdventureInmilestoneItemModel((int)item[0], (JArray)item[1][0], item[2].ToString(), (int)item[3], (int)item[4], (bool)item[5]));
            }
            // The content takes untyped objects, so the models are cast to object before being
            // passed in.
            content.SetData(list.Cast<object>().ToList());
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
        }

        public static void Show(JArray data)
        {
            // A null ctrl means no panel exists yet, so it is loaded and slides in. Otherwise the
            // open panel is refilled without a new slide.
            if (ctrl == null)
            {
                System.Action<GameObject> onLoaded = delegate (GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () => ctrl.HideAllVisibleWindow());
                };

                InstantiateView("Views/ActivityView/AdventureInmilestonePanelView", onLoaded);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                // Hidden windows are shown again first; Close runs only after the downward slide
                // completes.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () => Close());
            }
        }

        void  ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}
