/*
 * Shows a slide-in screen listing heroes and their artifacts. Show instantiates the view, and its
 * callback parses the heroes in UpdateData, passes them to the scrolling list in RefreshView and
 * calls SlideIn, which slides the screen up and then hides the other visible windows. SlideOut
 * shows those windows again, slides the screen down and closes it. The buttons and the category
 * popup only broadcast messages, to open the artifact list, the turntable panel or this list again
 * with a category type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{

    public class ArtifactHeroListCtrl : CtrlBase<ArtifactHeroListModel, ArtifactHeroListCtrl>, ICtrlBase
    {
        AdvenceListContent infiniteList;
        UIButton BackButton, GetArtifactButton, CheckArtifactButton;
        UIPopupList CategoryPopup;
        /// <summary>
        /// Counts category change notifications so that the first one can be ignored.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// The buttons and popup used here must already be linked by InitLinks when Start runs.
        /// </summary>
        void Start()
        {
            EventDelegate.Set(BackButton.onClick, SlideOut);
            EventDelegate.Set(GetArtifactButton.onClick, GetArtifact);
            EventDelegate.Set(CheckArtifactButton.onClick, CheckArtifact);
            CategoryPopup.onChange.Add(new EventDelegate(CategoryChange));
        }

        void CategoryChange()
        {
            // The counter goes up on every call, so the first notification returns and all later
            // ones go on.
            if((counter++) < 1)return;
            int ltype=0;
            // An unrecognized value sends type 0.
            switch (CategoryPopup.value.Trim())
            {
                case "apz":
                    ltype = 1;
                    break;
                case "azl":
                    ltype = 2;
                    break;
                case "adj":
                    ltype = 3;
                    break;
                case "ajxdj":
                    ltype = 4;
                    break;
                case "awqdj":
                    ltype = 5;
                    break;
            }
            // Asks for the hero list window to be opened again for the chosen category instead of
            // filtering the current list.
            Messenger.Broadcast<int>(NotifyTypes.OpenArtifactHeroListWindow, ltype);
        }

        void CheckArtifact()
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenArtifactListWindow, 0);
        }

        void GetArtifact()
        {
            Messenger.Broadcast(NotifyTypes.CallArtifactTurntablePanel);
        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void InitLinks()
        {
            infiniteList = GetChildComponent<AdvenceListContent>("ScrollViewContent");
            BackButton = GetChildComponent<UIButton>("BackButton");
            GetArtifactButton = GetChildComponent<UIButton>("GetArtifactButton");
            CheckArtifactButton = GetChildComponent<UIButton>("CheckArtifactButton");
            CategoryPopup = GetChildComponent<UIPopupList>("CategoryPopup");
        }

        protected override void InitEventListeners()
        {

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Global.It != null)
            {
                
            }
        }

        void OnBackClick()
        {
            SlideOut();
        }

        public void UpdateData(JArray data)
        {
            // Replaces the list on each call; every entry of data[0] must itself be an array, or
            // the foreach cast throws.
            model.list = new List<ArtifactHeroListModel.HeroItem>();
            foreach (JArray arr in (JArray)data[0])
            {
                model.list.Add(new ArtifactHeroListModel.HeroItem(arr));
            }
        }

        public void RefreshView()
        {
            // The list control takes plain objects, so the heroes are cast before they are passed
            // in.
            infiniteList.SetData(model.list.Cast<object>().ToList());
        }
        public static void Show(JArray data)
        {
            var onCreateWindow = new System.Action<GameObject>((window) =>
            {
                var ctrl = window.GetComponent<ArtifactHeroListCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            });
            InstantiateView(@"Views/ArtifacView/ArtifactHeroListView",
                onCreateWindow, null, string.Empty, false);

        }

        /// <summary>
        /// Shows the other windows again before sliding out, so they are visible behind this screen
        /// as it moves down.
        /// </summary>
        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }
        /// <summary>
        /// The other windows are hidden only after the slide finishes, so they stay visible while
        /// the screen comes up.
        /// </summary>
        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
            });
        }
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }

    }
}
