/*
 * Main experience pool window. It shows the pool total and hands import and export off to other
 * windows through Messenger broadcasts. Show passes the server array to UpdateData, writes the
 * label and slides in, hiding other windows once the slide ends. SlideOut shows those windows
 * again and closes. ExpExporterCtrl reads model.exp from this window's static ctrl as the amount
 * that can be exported.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class ExperiencePoolCtrl : CtrlBase<ExperiencePoolModel, ExperiencePoolCtrl>, ICtrlBase
    {
        private UIButton backButton;
        [HideInInspector] public ExchangeItem selectedItem;
        private UILabel label;

        public ExperiencePoolCtrl()
        {
        }

        protected override void InitLinks()
        {
            backButton = this.GetChildComponent<UIButton>("BackButton");
            label = this.GetChildComponent<UILabel>("ExperiencePoolSprite/ExpSprite/Label");
        }

        public void UpdateData(JArray data)
        {
            // Reads the total as a long from data[0]. A value that cannot convert to a number
            // makes the cast throw.
            model.exp = (long)data[0];
        }

        public void RefreshView()
        {
            // The localized caption is followed by a full-width colon and the total, for example
            // caption + "：12345".
            label.text = string.Format(Localization.Get("xianyoujingyan") + "：{0}", model.exp);
        }

        void Start()
        {

        }

        void Update()
        {
        }

        public void SlideOut()
        {
            // Shows the windows that SlideIn hid again before this one slides out.
            ShowAllVisibleWindow();

            NGUITools.BringForward(this.gameObject);

            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, SlideOut);

            // The Import and Export buttons are looked up only here and are not kept in fields.
            EventDelegate.Add(GetChildUIButton("Import").onClick, OnImport);

            EventDelegate.Add(GetChildUIButton("Export").onClick, OnExport);
        }
        /// <summary>
        /// 导入经验
        /// </summary>
        private void OnImport()
        {
            Messenger.Broadcast(NotifyTypes.OpenImportExpList);
        }

        /// <summary>
        /// 导出经验
        /// </summary>
        private void OnExport()
        {
            Messenger.Broadcast(NotifyTypes.OpenExportExpList);
        }

        void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);

            Slide(true, Vector3.up, delegate
            {
                HideAllVisibleWindow();
            });
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> onLoad = delegate (GameObject window)
            {
                var ctl = window.GetComponent<ExperiencePoolCtrl>();

                ctl.UpdateData(data);
                ctl.RefreshView();
                ctl.SlideIn();
            };

            InstantiateView("Views/ExperiencePoolView/ExperiencePoolView", onLoad);
        }

        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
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
