/*
 * Shows a quiz question with up to four lettered answers, lets the player pick one by tapping its
 * background, and marks the correct answer once the question is answered. Show passes a server
 * JArray to UpdateData, which unpacks it into fields, and RefreshView then writes those fields to
 * the labels and marks, always in that order. Tapping an answer posts its index to the server and
 * changes no local state. Hide restores the windows that Show hid, then slides this window down
 * and closes it.
 */
using Game;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class AnswerQuestionCtrl : CtrlBase<ModelBase, AnswerQuestionCtrl>, ICtrlBase
    {
        private UIButton backBtn;

        private UILabel questionLabel;

        private UISprite answerBg;

        /// <summary>
        /// Letter prefixes use the same index as answerLabels and rightMarks, so position i in all
        /// three lists describes the same answer slot.
        /// </summary>
        private List<string> answerMarks;

        private List<UILabel> answerLabels;

        private List<UISprite> rightMarks;

        private UISprite answerBg0;

        private UISprite answerBg1;

        private UISprite answerBg2;

        private UISprite answerBg3;

        private UILabel descLabel;

        private UILabel noticeLabel;

        private bool answered;

        private string msg;

        private JArray answers;

        private string desc;

        private string notice;

        private int rightIndex;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("BackButton");
            questionLabel = GetChildUILabel("questionLabel");
            answerBg = GetChildUISprite("answerBg");

            answerMarks = new List<string> { "A: ", "B: ", "C: ", "D: " };
            answerLabels = new List<UILabel> { GetChildUILabel("answer0Label"), GetChildUILabel("answer1Label"), GetChildUILabel("answer2Label"), GetChildUILabel("answer3Label") };
            rightMarks = new List<UISprite> { GetChildUISprite("rightmark0"), GetChildUISprite("rightmark1"), GetChildUISprite("rightmark2"), GetChildUISprite("rightmark3") };
            answerBg0 = GetChildUISprite("answerBg0");
            answerBg1 = GetChildUISprite("answerBg1");
            answerBg2 = GetChildUISprite("answerBg2");
            answerBg3 = GetChildUISprite("answerBg3");

            descLabel = GetChildUILabel("descLabel");
            noticeLabel = GetChildUILabel("noticeLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(answerBg0.gameObject).onClick += OnClick;
            UIEventListener.Get(answerBg1.gameObject).onClick += OnClick;
            UIEventListener.Get(answerBg2.gameObject).onClick += OnClick;
            UIEventListener.Get(answerBg3.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "BackButton":
                    Hide();
                    break;
                default:
                    // Taps count only while answered is false, and only UpdateData changes
                    // answered.
                    if (!answered && e.name.IndexOf("answerBg") >= 0)
                    {
                        // The slot index comes from the object name: removing "answerBg" from
                        // "answerBg2" leaves "2", so 2 is posted.
                        int num = int.Parse(e.name.Replace("answerBg", string.Empty));
                        NetWork.Post(Modules.StartAnswerQuestion, new JArray(num), 1f, null, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads a fixed positional layout: 0 is the answered flag, 1 is a value formatted into the
        /// localized reward description, 2 is the index of the right answer, 3 is the notice text,
        /// 4 is the question text and 6 is the array of answer strings.
        /// </summary>
        public void UpdateData(JArray data)
        {
            this.answered = (bool)data[0];
            this.msg = data[4].ToString();
            this.answers = (JArray)data[6];
            this.desc = string.Format(Localization.Get("datijianglimiaoshu"), data[1].ToString());
            this.notice = data[3].ToString();
            // rightIndex is zero-based and is compared directly with the loop index i in
            // RefreshView.
            this.rightIndex = (int)data[2];
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            questionLabel.text = msg;
            // The loop length follows the answer count from the data, while index i addresses the
            // four-slot lists, so slots past that count keep their earlier text and mark state.
            for (int i = 0; i < answers.Count; i++)
            {
                if (answerLabels[i] != null && answers[i] != null)
                {
                    answerLabels[i].text = answerMarks[i] + answers[i].ToString();
                }
                if (rightMarks[i] != null)
                {
                    // The right mark appears only after the question is answered, so an unanswered
                    // question reveals nothing even though rightIndex is already known.
                    if (answered && rightIndex == i)
                    {
                        rightMarks[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        rightMarks[i].gameObject.SetActive(false);
                    }
                }
            }
            descLabel.text = desc;
            noticeLabel.text = notice;
        }

        /// <summary>
        /// On the first call this creates the view and fills it in the creation callback; if the
        /// window already exists it only refreshes the contents and does not slide.
        /// </summary>
        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                Action<GameObject> onCreatedFunc = delegate (GameObject window)
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(slideIn: true, Vector3.up, delegate
                    {
                        // Other visible windows are hidden only after the slide-in completes, so
                        // they stay visible behind the moving panel.
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/ActivityView/AnswerQuestionView", onCreatedFunc);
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
                // Hidden windows are restored before the slide-out starts, and Close runs only
                // when the slide-out ends.
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(slideIn: false, Vector3.down, delegate
                {
                    Close();
                });
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id => Id;

    }
}
