/*
 * Drives the window that lists the player's artifacts, with their count against the cap, the total
 * artifact power and a batch transform action. Show instantiates the view, fills the model from a
 * server array, binds the list to the scrolling content and slides the window in, hiding other
 * windows once it arrives. Each list row is an ArtifactListItem: a row's button records itself as
 * model.selectedItem and opens the transform confirmation. TranformArtifactEcho later uses that
 * selection to drop the artifact from the list and credit its power. Changing the category popup
 * asks for the window again with a sort order code.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using System.Linq;

namespace Game
{
    public class ArtifactListCtrl : CtrlBase<ArtifactListModel, ArtifactListCtrl>, ICtrlBase
    {
        private AdvenceListContent infiniteList;
        private UIButton BackButton;
        private UILabel ArtifactNumberLabel;
        private UILabel ArtifactPowerLabel;
        private UIButton TransformButton;
        private UIPopupList CategoryPopup;

        protected override void InitLinks()
        {
            infiniteList = GetChildComponent<AdvenceListContent>("ScrollViewContent");
            BackButton = GetChildComponent<UIButton>("BackButton");
            TransformButton = GetChildComponent<UIButton>("TransformButton");
            ArtifactNumberLabel = GetChildComponent<UILabel>("ArtifactNumberLabel");
            ArtifactPowerLabel = GetChildComponent<UILabel>("ArtifactPowerLabel");
            CategoryPopup = GetChildComponent<UIPopupList>("CategoryPopup");
        }

        /// <summary>
        /// Expects [power, count, max count, relic value as long, array of artifact arrays]; the
        /// list is rebuilt from scratch on each call.
        /// </summary>
        public void UpdateData(JArray data)
        {
            model.iArtifactPower = (int)data[0];
            model.iArtifactCount = (int)data[1];
            model.iMaxArtifactCount = (int)data[2];
            model.convertRelic = (long)data[3];
            model.list.Clear();
            foreach (JArray item in (JArray)data[4])
            {
                ArtifactListModel.Artifact temp = new ArtifactListModel.Artifact(item);
                model.list.Add(temp);
            }
        }

        public void RefreshView()
        {
            // The scrolling list takes plain objects, so each Artifact is cast before being handed
            // over; rows get them back through OnSetItemData.
            infiniteList.SetData(model.list.Cast<object>().ToList());
            // Shows count over cap, so 3 of 20 becomes the localized prefix followed by "：3/20".
            ArtifactNumberLabel.text = Localization.Get("sqsl") + "：" + model.iArtifactCount + "/" + model.iMaxArtifactCount;
            ArtifactPowerLabel.text = Localization.Get("yysl") + "：" + model.iArtifactPower;
        }

        public static void Show(JArray data)
        {
            Action<GameObject> OnInstantiate = (window) =>
            {
                var ctrl = window.GetComponent<ArtifactListCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            InstantiateView("Views/ArtifacView/ArtifactListView", OnInstantiate);
        }

        public void SlideOut()
        {
            ClearData();
            // Other windows are restored before the slide-out so they show beneath it, and Close
            // runs only after the animation ends.
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, delegate
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, delegate
            {
                HideAllVisibleWindow();
            });
        }

        private void Start()
        {
            EventDelegate.Set(BackButton.onClick, SlideOut);
            EventDelegate.Set(TransformButton.onClick, TransformButtonClick);
            EventDelegate.Add(CategoryPopup.onChange, CategoryChange);
        }

        private Int32 counter = 0;
        void CategoryChange()
        {
            // The first onChange call is swallowed; only later selections trigger a broadcast.
            if (counter++ < 1)
            {
                return;
            }
            var order = GetOrder();
            Messenger.Broadcast<int>(NotifyTypes.OpenArtifactListWindow, order);
        }

        public Int32 GetOrder()
        {
            var Order = 0;
            // Unrecognized popup values give order 0, and the six known keys give 1 through 6.
            switch (CategoryPopup.value.Trim())
            {
                case "apz":
                    Order = 1;
                    break;
                case "adj":
                    Order = 2;
                    break;
                case "axg":
                    Order = 3;
                    break;
                case "afy":
                    Order = 4;
                    break;
                case "asb":
                    Order = 5;
                    break;
                case "awz":
                    Order = 6;
                    break;
            }
            return Order;
        }

        void TransformButtonClick()
        {
            System.Action callMethod = delegate
            {
                NetWork.Post(Modules.BatchTransformArtifacts, new JArray(), 1f, null, false);
            };
            // The confirmation text includes convertRelic, and the batch request itself carries no
            // arguments.
            ConfirmCtrl.Show(string.Format(Localization.Get("zhsq"), model.convertRelic), callMethod, null);
        }

        void Update()
        {

        }

        public void ClearData()
        {

        }

        internal void TranformArtifactEcho()
        {
            // Relies on model.selectedItem having been set by a row click. It removes that row's
            // artifact, lowers the count by one and adds the artifact's power to the total, so a
            // total of 100 plus an artifact worth 30 becomes 130.
            model.list.Remove(model.selectedItem.data);
            model.iArtifactCount--;
            model.iArtifactPower += model.selectedItem.data.iArtifactPower;
            RefreshView();
        }

        void ICtrlBase.DestoryWindow()
        {
            base.DestoryWindow();
        }

        string ICtrlBase.Id { get { return Id; } }
    }


}
