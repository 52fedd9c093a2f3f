/*
 * Shows a scrollable panel with one description string taken from a JSON array. On first use, Show
 * creates the view, fills it, slides it up and hides the other visible windows once the slide
 * ends. If the view already exists, Show only refills it. UpdateData must come before RefreshView,
 * which copies the stored text into the label. Hide reverses this: it restores the other windows,
 * slides the panel down and closes it.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;

namespace Game
{
    class SecondZhuHunDescCtrl : CtrlBase<ModelBase,SecondZhuHunDescCtrl> , ICtrlBase
    {
        private UIButton backBtn;
        private UIPanel listPanel;
        private UILabel descLabel;

        /// <summary>
        /// Text held between UpdateData and RefreshView.
        /// </summary>
        private string desc;

        public SecondZhuHunDescCtrl()
            : base()
        {

        }
        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            listPanel = GetChildUIPanel("listPanel");
            descLabel = GetChildUILabel("descLabel");
        }
        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }
        void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="data">ctrl_zhuhun_descInfo</param>
        public void UpdateData(JArray data)
        {
            // Only the first element is read, so an empty array throws and any further elements
            // are ignored.
            desc = data[0].ToString();
        }
        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);

            Vector2 listPanelVS = listPanel.GetViewSize();
            // Half the visible height, so a 400-high view places the label at y = 200.
            float viewH = listPanelVS.y * 0.5f;

            descLabel.text = desc;
            descLabel.transform.localPosition = new Vector3(0, viewH, 0);

            UIScrollView scrollView = listPanel.GetComponent<UIScrollView>();
            // Moves the scroll view back to its start position after the text changes.
            scrollView.ResetPosition();
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                System.Action<GameObject> p_cb01 = window =>
                    {
                        ctrl.UpdateData(data);
                        ctrl.RefreshView();
                        ctrl.Slide(true, Vector3.up, () =>
                            {
                                ctrl.HideAllVisibleWindow();
                            });
                    };
                InstantiateView(
                    "Views/ZhuHunView/SecondZhuHunDescView", p_cb01
                    );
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
                // Other windows are restored before the slide starts, while the close waits until
                // the slide finishes.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close(string.Empty);
                });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
