/*
 * Shows a sliding window that lists the artifacts not yet equipped, for the hero slot held in the
 * static iHeroId and iIndex. Show creates the view, and its callback fills the model from the
 * server array, draws the list and the count label, then slides the window in. Picking a category
 * broadcasts a request for that category with the same hero and slot. The back button, or
 * ArmArtifactEcho after an arm reply, slides the window out, zeroes the statics and restores the
 * other windows. The list items read iHeroId and iIndex when they post, so both must hold the
 * target hero and slot before a row is clicked.
 */
using UnityEngine;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class UnArmedArtifactListCtrl : CtrlBase<UnArmedArtifactListModel,UnArmedArtifactListCtrl>,ICtrlBase
    {

        /// <summary>
        /// Hero id that every list item reads when posting an arm request; ClearData sets it back
        /// to 0.
        /// </summary>
        public static int iHeroId;
        /// <summary>
        /// Slot index sent along with iHeroId; also set back to 0 by ClearData.
        /// </summary>
        public static int iIndex;

        private AdvenceListContent infiniteList;
        private UIButton BackButton;
        private UILabel ArtifactNumberLabel;
        private UIPopupList CategoryPopup;

        public UnArmedArtifactListCtrl() : base()
        {
        }

        protected override void InitLinks()
        {
            this.infiniteList = this.GetChildComponent<AdvenceListContent>("ScrollViewContent");
            this.BackButton = this.GetChildComponent<UIButton>("BackButton");
            this.ArtifactNumberLabel = this.GetChildComponent<UILabel>("ArtifactNumberLabel");
            this.CategoryPopup = this.GetChildComponent<UIPopupList>("CategoryPopup");
        }

        /// <summary>
        /// Only positions 1, 2 and 4 of the array are read: current count, maximum count, and an
        /// array of per-artifact arrays. The list is cleared first, so each call replaces the rows
        /// instead of adding to them.
        /// </summary>
        public void UpdateData(JArray data)
        {
            this.model.iArtifactCount = (int)data[1];
            this.model.iMaxArtifactCount = (int)data[2];
            this.model.list.Clear();
            foreach (JArray item in (JArray)data[4])
            {
                UnArmedArtifactListModel.Artifact artifact = new UnArmedArtifactListModel.Artifact(item);
                this.model.list.Add(artifact);
            }
        }

        public void RefreshView()
        {
            // The list control takes a List<object>; each element later reaches one row's
            // OnSetItemData.
            this.infiniteList.SetData(this.model.list.Cast<object>().ToList<object>());
            // With 3 artifacts and a maximum of 20, the label reads the localized caption followed
            // by "：3/20".
            this.ArtifactNumberLabel.text = Localization.Get("sqsl") + "：" + this.model.iArtifactCount + "/" +
                                            this.model.iMaxArtifactCount;
        }

        /// <summary>
        /// The callback fills the model, draws it and only then slides in, so the window never
        /// slides in empty.
        /// </summary>
        public static void Show(JArray data)
        {
            Action<GameObject> action = delegate(GameObject window)
            {
                var subCtrl = window.GetComponent<UnArmedArtifactListCtrl>();
                subCtrl.UpdateData(data);
                subCtrl.RefreshView();
                subCtrl.SlideIn();
            };
            InstantiateView("Views/ArtifacView/UnArmedArtifactListView", action, null);
        }

        /// <summary>
        /// The window is brought forward so it stays above the restored windows while it slides
        /// down; it closes only when the slide ends.
        /// </summary>
        public void SlideOut()
        {
            ClearData();
            ShowAllVisibleWindow();
            NGUITools.BringForward(this.gameObject);
            Slide(false, Vector3.down, delegate()
            {
                Close();
            }, 0);
        }

        /// <summary>
        /// Other windows are hidden only after the slide finishes, so they stay visible behind it
        /// during the animation.
        /// </summary>
        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);
            Slide(true, Vector3.up, delegate()
            {
                HideAllVisibleWindow();
            }, 0);
        }


        void Start()
        {
            // Set replaces any handler already on the back button; Add keeps existing popup
            // handlers.
            EventDelegate.Set(this.BackButton.onClick, SlideOut);
            EventDelegate.Add(this.CategoryPopup.onChange, CategoryChange);
        }

        private int counter;

        void CategoryChange()
        {
            // The first change event is skipped and only the second and later ones send a request;
            // counter is never reset.
            if (++counter < 2)
                return;

            // artifactType stays 0 when the trimmed value matches none of the six keys.
            int artifactType = 0;
            switch (this.CategoryPopup.value.Trim()) //没想到好办法进行运行时转换，目前这么硬转
            {
                case "apz":
                    artifactType = 1;
                    break;
                case "adj":
                    artifactType = 2;
                    break;
                case "axg":
                    artifactType = 3;
                    break;
                case "afy":
                    artifactType = 4;
                    break;
                case "asb":
                    artifactType = 5;
                    break;
                case "awz":
                    artifactType = 6;
                    break;
            }

            // The hero and slot are sent unchanged, so the reloaded list targets the same slot.
            Messenger.Broadcast(NotifyTypes.OpenUnArmedArtifactListWindow, artifactType, new JArray(iHeroId, iIndex));
        }

        void Update()
        {
        }

        public void ClearData()
        {
            iHeroId = 0;
            iIndex = 0;
        }

        /// <summary>
        /// SlideOut runs first and zeroes iHeroId and iIndex. The data of the row recorded by the
        /// item click is then passed to the hero list's selected artifact item.
        /// </summary>
        internal void ArmArtifactEcho()
        {
            SlideOut();
            ArtifactHeroListCtrl.ctrl.model.seledtedArtifactItem.ArmArtifactEcho(model.selectedItem.data);
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }

    }
}
