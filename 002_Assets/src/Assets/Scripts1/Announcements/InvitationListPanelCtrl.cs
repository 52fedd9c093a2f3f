/*
 * Shows the player's own invitation code and a scrollable list of invitation rewards, with buttons
 * to enter a code, share the player's own code or open the invited-friends panel. Show hands a
 * server JArray to UpdateData, which rebuilds the item models and gives them to the list content.
 * RefreshView then applies the gotCode state to the code-entry button. MakeSetGotCode lets other
 * code change that state later without new list data, but only while the panel exists.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class InvitationListPanelCtrl : CtrlBase<ModelBase, InvitationListPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;

        private UIButton inputCodelBtn;

        private UIButton invitFirendBtn;

        private UIButton invitedFirendBtn;

        private AdvenceListContent content;

        private List<InvitationListViewItemModel> list;

        /// <summary>
        /// Holds data[1] or the last value passed to MakeSetGotCode, and decides how SetGotCode
        /// styles the code-entry button.
        /// </summary>
        private bool gotCode;

        /// <summary>
        /// The player's own code from data[0], used by the share button.
        /// </summary>
        private string codeStr;

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            inputCodelBtn = GetChildUIButton("inputCodelBtn");
            invitFirendBtn = GetChildUIButton("invitFirendBtn");
            invitedFirendBtn = GetChildUIButton("invitedFirendBtn");
            content = NGUIUtility.GetChildComponent<AdvenceListContent>(base.gameObject, "ScrollViewContent");
            list = new List<InvitationListViewItemModel>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(inputCodelBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(invitFirendBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(invitedFirendBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            // A click on any button whose isEnabled reports false is dropped before any action
            // runs.
            if (!e.GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "inputCodelBtn":
                    PromptCtrl.Show(new PromptModel
                    {
                        sMsg = Localization.Get("sryqm"),
                        sPlaceHolder = Localization.Get("cazt"),
                        sTitle = Localization.Get("yqm"),
                        dOkCallback = delegate (string sys)
                        {
                            // The prompt's OK callback posts the typed text as it is, with no
                            // local check.
                            NetWork.Post(Modules.ReceiveInvitation, new JArray(sys), 1f, null, false);
                        }
                    });
                    break;
                case "invitFirendBtn":
                    // codeStr is inserted into the localized share format and is also passed on
                    // its own; the callback only shows a localized message.
                    CopyCodeCtrl.Show(string.Empty, string.Format(Localization.Get("yqmformat"), codeStr), codeStr, delegate (string code)
                    {
                        PopMessageCtrl.Show(Localization.Get("yqmfz"));
                    });
                    break;
                case "invitedFirendBtn":
                    // This sends a broadcast instead of opening a panel directly, and the click
                    // does nothing more here.
                    Messenger.Broadcast(NotifyTypes.CallInvitedFirendPanel);
                    break;
            }
        }

        /// <summary>
        /// Layout: 0 is the player's own code, 1 is the got-code flag, and 2 is an array of reward
        /// entries, each of which is itself an array read by position.
        /// </summary>
        public void UpdateData(JArray data)
        {
            this.gotCode = (bool)data[1];
            this.codeStr = data[0].ToString();
            JArray jArray = (JArray)data[2];
            // The shared list is cleared first, so repeated Show calls replace the entries instead
            // of adding to them.
            list.Clear();
            for (int i = 0; i < jArray.Count; i++)
            {
                JArray jArray2 = (JArray)jArray[i];
                // Entry element 2 is passed twice, once minus one, so an entry with 5 there gives
                // 4 and 5.
                list.Add(new InvitationListViewItemModel((int)jArray2[0], jArray2[4].ToString(), jArray2[5].ToString(), (int)jArray2[2] - 1, (int)jArray2[2], 0, (bool)jArray2[3]));
            }
            // The list content takes plain objects, so the typed models are cast before they are
            // passed on.
            content.SetData(list.Cast<object>().ToList());
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            SetGotCode(this.gotCode);
        }

        /// <summary>
        /// When true, the enabled flag is turned off and the button is tinted grey (0.5, 0.5, 0.5);
        /// when false, the flag is turned on and the tint is white. The default and disabled colors
        /// change together, so the tint does not depend on which state the button shows.
        /// </summary>
        public void SetGotCode(bool got)
        {
            gotCode = got;
            if (gotCode)
            {
                inputCodelBtn.enabled = false;
                inputCodelBtn.defaultColor = new Color(0.5f, 0.5f, 0.5f);
                inputCodelBtn.disabledColor = new Color(0.5f, 0.5f, 0.5f);
            }
            else
            {
                inputCodelBtn.enabled = true;
                inputCodelBtn.defaultColor = new Color(1f, 1f, 1f);
                inputCodelBtn.disabledColor = new Color(1f, 1f, 1f);
            }
        }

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
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/ActivityView/InvitationListPanelView", onCreatedFunc);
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
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(slideIn: false, Vector3.down, delegate
                {
                    Close();
                });
            }
        }

        public static void MakeSetGotCode(bool got) 
        {
            if (ctrl!=null) 
            {
                ctrl.SetGotCode(got);
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id => Id;

    }
}
