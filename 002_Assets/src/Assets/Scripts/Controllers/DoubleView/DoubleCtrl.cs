/*
 * Drives a popup that offers a random double purchase. Show instantiates the view prefab, binds
 * the shared RandomDoubleModel and spawns a separate Faily object. While the board is hidden, a
 * click on the window root stops that object's animation and slides its Role child to a fixed
 * spot, and the price board fades in only when that move ends. OK sends the purchase request. The
 * echo handler and Cancel both run PopHide, which fades out the board and Faily, then closes the
 * window and destroys Faily.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
    public class DoubleCtrl : CtrlBase<RandomDoubleModel, DoubleCtrl>, ICtrlBase
    {
        #region UIWidgets
        UISprite bgSprite;
        UIButton cancelButton;
        UILabel contentLabel;
        UIButton okButton;

        #endregion
        GameObject faily;
        GameObject maskSprite;
        void Awake()
        {
            base.Awake();
            // The board starts hidden and appears only after the Faily move started in OnMaskClick
            // completes.
            bgSprite.gameObject.SetActive(false);
        }

        public void UpdateData(JArray data)
        {
        }

        #region override methods
        public override void HideWindow()
        {
            base.HideWindow();
            // faily is instantiated without a parent, so its visibility is set here by hand to
            // follow the window.
            faily.gameObject.SetActive(false);
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            faily.gameObject.SetActive(true);
        }
        #endregion

        public void RefreshView()
        {
            ShowFaily();
        }

        void ShowFaily()
        {
            var go = Resources.Load("Views/DoubleView/Faily");
            // Created outside this window's hierarchy, so PopHide destroys it on its own.
            faily = Instantiate(go) as GameObject;
        }

        void ShowBoard()
        {
            bgSprite.gameObject.SetActive(true);
            // The localized text is split on '|'. Part 0 is a fixed lead. Parts 1 and 2 are format
            // strings for type 0 and type 1, each filled with cost and then remaining time. Any
            // other type shows the lead alone.
            var tArr = Localization.Get("sbwenzi").Split('|');
            var content = tArr[0];
            switch (model.type)
            {
                case 0:
                    content += string.Format(tArr[1], model.cost, model.ramineTime);
                    break;
                case 1:
                    content += string.Format(tArr[2], model.cost, model.ramineTime);
                    break;
            }
            contentLabel.text = content;
            // Fades from fully transparent to opaque over 0.5 s.
            bgSprite.alpha = 0;
            DOTween.To(() => bgSprite.alpha, (ver) => bgSprite.alpha = ver, 1, 0.5f).SetEase(Ease.InBack);
        }

        #region NGUIListeners
        protected override void InitLinks()
        {
            bgSprite = GetChildUISprite("Sprite (bg)");
            maskSprite = GetChild("Sprite (mask)");
            contentLabel = GetChildUILabel("ContentLabel");
            okButton = GetChildUIButton("OKButton");
            cancelButton = GetChildUIButton("CancelButton");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(okButton.onClick, OnOkClick);
            EventDelegate.Add(cancelButton.onClick, OnCancelClick);
            // The listener sits on the window root, so clicks that reach the root act as mask
            // clicks.
            UIEventListener.Get(gameObject).onClick += OnMaskClick;
        }

        void OnMaskClick(GameObject go)
        {
            // Because of the board check, the slide runs only until the board is shown; after
            // that, mask clicks do nothing.
            if (faily != null && !this.bgSprite.gameObject.activeSelf)
            {
                var fBody = NGUIUtility.GetChildComponent<iTweenEvent>(faily, "Role");
                fBody.Stop();
                // The pixel offset is divided by half the UIRoot active height. With an active
                // height of 640 the target is (174,126,0)/320 = (0.54375, 0.39375, 0).
                fBody.transform.DOMove(new Vector3(174, 126, 0) / (Global.It.UIParentTransform.GetComponent<UIRoot>().activeHeight / 2), 1f).OnComplete(OnFailyEnd);
            }
        }

        void OnFailyEnd()
        {
            ShowBoard();   
        }

        public void OnOkClick()
        {
            // Only sends the request; the window stays open until BuyRandomDoubleEcho runs
            // PopHide.
            NetWork.Post(Modules.BuyRandomDouble, new JArray(model.type),1f, null, false);
        }

        public void OnCancelClick()
        {
            //检查是否弹出提示对话框
            if (CtrlBase<AlertModel, AlertCtrl>.ctrl != null && CtrlBase<AlertModel, AlertCtrl>.ctrl.gameObject.activeSelf)
            {
                // While an alert window is active, Cancel is ignored.
                return;
            }
            PopHide();

        }

        void PopHide()
        {
            // Both fades run side by side for 0.5 s. Close waits for the board fade, and the Faily
            // object is destroyed when its Body material fade ends.
            DOTween.To(() => bgSprite.alpha, (ver) => bgSprite.alpha = ver, 0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Close();
            });
            NGUIUtility.GetChild(faily, "Body", false).renderer.material.DOFade(0, 0.5f).OnComplete(() =>
            {
                Destroy(faily);
            });
        }
        #endregion

        #region Static methods

        public void UpdateData()
        {
            // Binds the controller to the shared singleton model, which ShowBoard later reads for
            // type, cost and ramineTime.
            model = Singleton<RandomDoubleModel>.It;
        }

        public static void Show()
        {
            Action<GameObject> initAction = (window) =>
            {
                var ctrl = window.GetComponent<DoubleCtrl>();
                //显式刷新一次
                ctrl.UpdateData();
                ctrl.RefreshView();
            };
            InstantiateView("Views/DoubleView/DoubleView", initAction);
        }
        #endregion
        #region lua
        internal void BuyRandomDoubleEcho()
        {
            PopHide(); 
        }
        #endregion


        #region 实现接口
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
