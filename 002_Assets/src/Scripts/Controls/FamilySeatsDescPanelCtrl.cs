/*
 * Shows a scrollable panel holding one message, taken from the first element of a server array.
 * Show creates the view on first use and slides it in, or just updates the text when the panel is
 * already open; Hide slides it down and closes it. RefreshView centres the label vertically in the
 * panel and resets the scroll position one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    class FamilySeatsDescPanelCtrl : CtrlBase<ModelBase, FamilySeatsDescPanelCtrl>, ICtrlBase
    {
        #region UI字段
        UIButton backBtn;
        UIPanel listPanel;
        UILabel textLabel;
        #endregion

        #region 数据字段
        string msg;
        #endregion

        #region 继承的方法

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            listPanel = GetChildUIPanel("listPanel");
            textLabel = GetChildUILabel("textLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
        }
        #endregion
        void OnClick(GameObject e)
        {
            // Only the back button is wired to this handler, so the switch has a single case.
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
            }
        }
        #region 数据操作

        public void UpdateData(JArray data)
        {
            // Only element 0 is read; any further elements are ignored.
            msg = data[0].ToString();
        }
        #endregion

        #region 界面操作
        public void RefreshView()
        {
            NGUITools.BringForward(this.gameObject);

            //label在panel中垂直方向上的居中设置
            Vector2 viewSize = listPanel.GetViewSize();
            // Half the panel's view height; e.g. a view 400 units tall places the label at y =
            // 200.
            float yPosition = viewSize.y / 2;

            textLabel.text = msg;
            textLabel.transform.localPosition = new Vector3(textLabel.transform.localPosition.x, yPosition, textLabel.transform.localPosition.z);
            StartCoroutine(_rf());
        }
        IEnumerator _rf()
        {
            // Waiting one frame lets the new text and position take effect before the scroll view
            // resets against them.
            yield return null;
            // Requires the label's direct parent to carry a UIScrollView.
            textLabel.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        #endregion
        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                // The callback uses the static ctrl rather than the loaded window, so ctrl must
                // already be set when the view finishes loading.
                System.Action<GameObject> loadCallback = (GameObject window) =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/FamilyView/FamilySeatsDescPanelView", loadCallback);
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
                // Other windows are shown again before the slide starts, and Close runs only in
                // the slide's callback.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        #region ICtrlBase 成员

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
