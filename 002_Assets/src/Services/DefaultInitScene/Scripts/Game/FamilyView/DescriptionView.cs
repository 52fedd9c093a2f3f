/*
 * Full-screen text panel that shows a title and a scrollable body. Unlike the other panels, Show
 * does not check for an existing instance: each call instantiates a new view, and the callback
 * takes the DescriptionCtrl from that window. The callback fills the model, copies it into the
 * labels, and slides the panel in. The body label stays inactive until the slide-in ends. The back
 * button slides the panel out and closes it.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class DescriptionCtrl : CtrlBase<DescriptionModel, DescriptionCtrl>, ICtrlBase
    {
        UILabel TitleLabel;
        UILabel ContentLabel;

        void Start()
        {

        }

        void Update()
        {

        }


        protected override void InitLinks()
        {
            TitleLabel = GetChildUILabel("TitleLabel");
            ContentLabel = GetChildUILabel("Scroll View/Label");
            // Kept hidden until SlideIn completes, so the body text does not appear during the
            // slide.
            ContentLabel.gameObject.SetActive(false);
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
        }

        void OnBackClick()
        {
            SlideOut();
        }

        public void RefreshView()
        {
            // Reads whatever UpdateData last stored in model.
            TitleLabel.text = model.title;
            ContentLabel.text = model.content;
        }

        public void UpdateData(JArray data)
        {

        }

        public void UpdateData(string t, string c)
        {
            model.title = t;
            model.content = c;
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            // Brought forward so the panel stays above the windows that ShowAllVisibleWindow has
            // just restored while it slides down.
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, delegate()
            {
                Close();
            },0);

        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, delegate()
            {
                // The label is activated before ResetPosition, so the scroll view is reset with
                // the text content active.
                ContentLabel.gameObject.SetActive(true);
                GetComponentInChildren<UIScrollView>().ResetPosition();
                // Other windows are hidden only after the slide finishes.
                HideAllVisibleWindow();
            },0);

        }

        public static void Show(string title, string content)
        {
            Action<GameObject> onCreate = delegate(GameObject window)
            {
                // Takes the component from the window just created rather than from the static
                // ctrl, so each new view gets its own text.
                var ctrl = window.GetComponent<DescriptionCtrl>();
                ctrl.UpdateData(title, content);
                ctrl.RefreshView();
                ctrl.SlideIn();
            };
            InstantiateView("Views/FamilyView/DescriptionView", onCreate);
        }



        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return Id;
            }
        }
    }
}
