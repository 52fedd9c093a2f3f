/*
 * Shows a text panel, either a notice board or an agreement, on top of the login view's shared
 * mask. Show stores the type, shows the mask, raises it to depth 19, sends mask clicks to the
 * button handler and resets the scroll position one frame later. Closing hides the panel and puts
 * the mask back to depth 0. For Board it hides the mask and acts on the login model's forceStatus;
 * for Agree it calls Bind. The login view is reached through the static
 * LoginViewCtrl.loginViewCtrl.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
    public class BoardContainer : MonoBehaviour
    {
        public enum Type
        {
            Board,
            Agree
        }
        public UILabel label;
        public UIButton button;
        public UIScrollView scrollView;
        public LoginViewCtrl ctrl;
        /// <summary>
        /// Set by Show and read by OnButtonClick; until Show runs it holds the first value, Board.
        /// </summary>
        Type type;


        void Start()
        {
            EventDelegate.Add(button.onClick, OnButtonClick);
        }

        void Update()
        {

        }

        public void RefreshView(BoardModel md)
        {
            label.text = md.Content;
        }

        void OnButtonClick()
        {
            Close();
            // Undoes the depth set in Show.
            LoginViewCtrl.loginViewCtrl.mask.depth = 0;
            switch (type)
            {
                case Type.Board:
                    // Close has just shown the mask; Board hides it again here, while Agree leaves
                    // it shown.
                    LoginViewCtrl.loginViewCtrl.HideMask();
                    LoginModel model = LoginViewCtrl.loginViewCtrl.model;
                    // Status 0 logs in at once; 1 shows an alert whose action opens updateAddress
                    // and quits; 2 offers the same action as an optional confirm. Other values do
                    // nothing more.
                    switch (model.forceStatus)
                    {
                        case 0:
                            ctrl.AutoLogin();
                            break;
                        case 1:
                            AlertCtrl.Show(Localization.Get("gxbb"), () =>
                            {
                                Application.OpenURL(model.updateAddress);
                                Application.Quit();
                            });
                            break;
                        case 2:
                            ConfirmCtrl.Show("", Localization.Get("gxbb"), () =>
                            {
                                Application.OpenURL(model.updateAddress);
                                Application.Quit();
                            }, null, "tiaoguo", "gengxin", false);
                            // AutoLogin runs right after the confirm is shown, without waiting for
                            // the user's choice.
                            ctrl.AutoLogin();
                            break;
                    }
                    break;
                case Type.Agree :
                    ctrl.LoginAndRegisterCtrl.Bind();
                    break;
            }

        }

        public void Close()
        {
            LoginViewCtrl.loginViewCtrl.ShowMask();
            gameObject.SetActive(false);
        }

        public bool IsVisible { get { return gameObject.activeSelf; } }

        public void Show(Type tp)
        {
            type = tp;
            LoginViewCtrl.loginViewCtrl.ShowMask();
            LoginViewCtrl.loginViewCtrl.mask.depth = 19;
            // Replaces any earlier click handler on the shared mask, so tapping outside acts like
            // the button.
            UIEventListener.Get(LoginViewCtrl.loginViewCtrl.mask.gameObject).onClick = OnMaskClick;
            gameObject.SetActive(true);
            StartCoroutine(_Show());
        }

        public void OnMaskClick(GameObject go)
        {
            OnButtonClick();
        }

        IEnumerator _Show()
        {
            yield return null;
            scrollView.ResetPosition();
        }
    }
}
