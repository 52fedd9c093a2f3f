/*
 * Runs a scrolling banner of queued text messages. Show appends messages to every open marquee
 * window that is not shrinking away, or instantiates a new one when there is none. RefreshView
 * then runs Init once, which unrolls the banner and starts a coroutine that scrolls each queued
 * message across in order. When the queue is empty the banner shrinks, isGoingToEnd marks that
 * phase so Show will not feed it, and the window closes.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class MarqueeModel:ModelBase
    {
        /// <summary>
        /// Set by Init so that RefreshView starts the banner only once per window.
        /// </summary>
        public bool inited;
        /// <summary>
        /// True only while the banner shrinks at the end; Show skips such windows and opens a new
        /// one instead.
        /// </summary>
        public bool isGoingToEnd;
        public List<string> messages = new List<string>();
        public float speed = 60;
    }

	public class MarqueeCtrl : CtrlBase<MarqueeModel,MarqueeCtrl>, ICtrlBase
    {
        public UILabel marqueeLabel;
        public UISprite marqueeSprite;
        public MarqueeCtrl() { 
        }

	    void Start ()
	    {
	    }

        protected override void InitLinks()
        {
        }

        protected override void InitEventListeners()
        {
        }

        void Update() {
        }

        public void UpdateData(JArray data)
        {
        }

        public void UpdateData(List<string> data)
        {
            model.messages.AddRange(data);
        }
              
        public void RefreshView()
        {
            if (!model.inited)
            {
                Init();
            }
        }


        void Init() {

            model.inited = true;

            GetComponent<UIPanel>().sortingOrder = 3;

            var size = Statics.resolution;
            marqueeLabel.transform.localPosition = new Vector3(320,0,0);
            marqueeSprite.transform.localPosition = new Vector3(0, size.y / 2 - 140, 0);
            // A Y scale of 0 collapses the banner so the next tween can unroll it to full height
            // in 0.2 s.
            marqueeSprite.transform.localScale = new Vector3(1, 0, 1);

            marqueeSprite.transform.DOScaleY(1, 0.2f);
            // The 0.4 s delay lets the 0.2 s unroll finish before the first message moves.
            StartCoroutine(_StartMarquee(0.4f));
        }

        IEnumerator _StartMarquee(float delay) { 

            yield return new WaitForSeconds(delay);

            // Messages that Show appends while one is scrolling join this queue and are shown in
            // the same run.
            while(model.messages.Count > 0){
                var message = model.messages[0];
                model.messages.RemoveAt(0);
                marqueeLabel.transform.localPosition = new Vector3(320, 0, 0);
                marqueeLabel.text = message;
                var width = marqueeLabel.width;
                // Example: a width of 600 and a speed of 60 give a relative move of -1240 over 10
                // s, from x 320 to x -920; the duration scales with the label's width only.
                var myTween = marqueeLabel.transform.DOLocalMoveX(-width-640, width/model.speed).SetRelative(true).SetEase(Ease.Linear);
                yield return myTween.WaitForCompletion();

                yield return new WaitForSeconds(0.2f);
            }

            model.isGoingToEnd = true;

            var tween = marqueeSprite.transform.DOScaleY(0, 0.2f);

            yield return tween.WaitForCompletion();

            model.isGoingToEnd = false;

            if(model.messages.Count == 0)
            {
                Close();
            }
         
        }

        public override void HideWindow()
        {
        }

        public override void ShowWindow()
        {
        }

        public static void Show(List<string> msg) {
            var allGos = Global.It.WindowMgr.Get<MarqueeCtrl>();
            var found = false;
            for (var i = 0; i < allGos.Count; i++) {
                var v = allGos[i];
                if (v.model.isGoingToEnd == false)
                {
                    found = true;
                    v.UpdateData(msg);
                }
            }
            if (!found)
            {
                Action<GameObject> afterInstantiate = window =>
                {
                    var ctrl = window.GetComponent<MarqueeCtrl>();
                    ctrl.UpdateData(msg);
                    ctrl.RefreshView();
                };
                InstantiateView("Views/Common/MarqueeView", afterInstantiate);
            }
        }
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        string ICtrlBase.Id { get { return Id; } }
    }
}
