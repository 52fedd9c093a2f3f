/*
 * Shows short floating text messages that rise and fade out. Show reuses the open window or
 * instantiates one. For a new window, UpdateData must create the label list and RefreshView must
 * load the label prefab before AddMessage can run. Each message gets its own label from the
 * prefab. When a label's fade ends, the first listed label is removed, and the window closes once
 * none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game {
    public class PopMessageCtrl : CtrlBase<PopMessageModel, PopMessageCtrl>, ICtrlBase {
        private GameObject labelPrefab;

        private UIPanel panel;
        public PopMessageCtrl() {
        }

        protected override void InitLinks() {
            panel = this.gameObject.GetComponent<UIPanel>();
            // A high depth and sorting order keep these messages drawn above panels with lower
            // values.
            panel.depth = 1500;
            panel.sortingOrder = 10;
        }


        protected override void InitEventListeners() {
        }

        public void UpdateData(JArray data) {
            model.list = new List<UILabel>();
        }

        public void RefreshView() {
            labelPrefab = Global.It.LoadPrefabs("Views/Common/PopMessage/PopMessageLabel") as GameObject;
        }

        private void AddMessage(string msg) {
            var label = NGUITools.AddChild(gameObject, labelPrefab);
            var uiLabel = label.GetComponent<UILabel>();
            // A label moves 50 units up in 0.2 s while scaling from 0.2 to 1, then after a 1 s
            // delay moves another 150 up and fades to alpha 0.2 over 1.5 s.
            var startPosition = label.transform.localPosition + new Vector3(0, 50, 0);
            var endPosition = startPosition + new Vector3(0, 150, 0);

            uiLabel.text = msg;
            var twPos = label.AddComponent<TweenPosition>();
            twPos.duration = 0.2f;
            twPos.from = label.transform.localPosition;
            twPos.to = startPosition;
            var twScale = label.AddComponent<TweenScale>();
            twScale.duration = 0.2f;
            twScale.from = new Vector3(0.2f, 0.2f, 0.2f);
            twScale.to = new Vector3(1f, 1f, 1f);
            var twPos2 = label.AddComponent<TweenPosition>();
            twPos2.delay = 1.0f;
            twPos2.duration = 1.5f;
            twPos2.from = startPosition;
            twPos2.to = endPosition;
            var twAlpha = label.AddComponent<TweenAlpha>();
            twAlpha.delay = 1.0f;
            twAlpha.duration = 1.5f;
            twAlpha.from = 1.0f;
            twAlpha.to = 0.2f;

            twAlpha.AddOnFinished(OnLabelFadeOut);
            model.list.Add(uiLabel);
        }

        private void OnLabelFadeOut() {
            // Every label finishes fading 2.5 s after being added, so fades end in the order the
            // labels were added and the first list entry belongs to the label that just finished.
            var label = model.list.FirstOrDefault();
            if (label != null) {
                UnityEngine.Object.Destroy(label);
                model.list.Remove(label);
                if (model.list.Count == 0) {
                    Close();
                }
            }
        }

        public static void Show(string msg) {
            Show(msg, string.Empty);
        }

        public override void HideWindow()
        {
        }

        public static void Show(string msg, string color) {
            var popCtrl = ctrl;
            // Wraps the text in an NGUI color tag; for example, color ff0000 and msg Hi give
            // [ff0000]Hi[-], while an empty or null color leaves the text plain.
            var message = string.IsNullOrEmpty(color) ? msg : string.Format("[{0}]{1}[-]", color, msg);
            if (popCtrl == null) {
                Action<GameObject> afterInstantiate = window => {
                    var pmc = window.GetComponent<PopMessageCtrl>();
                    pmc.UpdateData(null);
                    pmc.RefreshView();
                    pmc.AddMessage(message);
                };
                InstantiateView("Views/Common/PopMessage/PopMessageView", afterInstantiate);
            } else {
                popCtrl.AddMessage(message);
            }
        }


        void ICtrlBase.DestoryWindow() {
            DestoryWindow();
        }

        string ICtrlBase.Id {
            get { return Id; }
        }
    }
}
