/*
 * Shows the received-mail list and lets the player delete mails in bulk. Each Show call rebuilds
 * the row models from server data with UpdateData, then RefreshView puts the panel back into
 * normal mode. Pressing deleteAllBtn switches to selection mode, where rows show checkboxes and
 * write their Selected flag back to their model. The delete buttons collect ids from the models,
 * ask for confirmation, and hand the ids to whoever listens for DeleteMails. The panel does not
 * remove any rows itself; new content arrives through another Show call.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Game
{
    class ReceiveMailPanelCtrl : CtrlBase<ModelBase, ReceiveMailPanelCtrl>, ICtrlBase
    {
        UILabel windowTitleLabel;
        UIButton backBtn;
        UIButton cancelBtn;
        UIButton deleteAllBtn;
        UIButton deleteSureBtn;
        UIButton deleteViewedBtn;
        UILabel noticeLabel;

        /// <summary>
        /// Scrolling list that receives the models as plain objects through SetData; it is fed
        /// again after every mode change so that each row picks up the current CanSelect.
        /// </summary>
        AdvenceListContent content;

        /// <summary>
        /// One model per mail, rebuilt by UpdateData; the delete buttons read Selected and Readed
        /// from these entries.
        /// </summary>
        List<ReceiveMailViewItemModel> list;
        string windowTitle;

        protected override void InitLinks()
        {
            windowTitleLabel = GetChildUILabel("windowTitleLabel");
            backBtn = GetChildUIButton("backBtn");
            cancelBtn = GetChildUIButton("cancelBtn");
            // The confirm-delete, cancel and delete-read buttons start hidden; setSelect(false) in
            // RefreshView sets the same state again anyway.
            cancelBtn.gameObject.SetActive(false);
            deleteAllBtn = GetChildUIButton("deleteAllBtn");
            deleteSureBtn = GetChildUIButton("deleteSureBtn");
            deleteSureBtn.gameObject.SetActive(false);
            deleteViewedBtn = GetChildUIButton("deleteViewedBtn");
            deleteViewedBtn.gameObject.SetActive(false);
            noticeLabel = GetChildUILabel("noticeLabel");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");

            list = new List<ReceiveMailViewItemModel>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(deleteAllBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(deleteSureBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(deleteViewedBtn.gameObject).onClick += OnClick;
        }

        /// <summary>
        /// Dispatches by GameObject name, so the child objects in the view must keep exactly these
        /// names.
        /// </summary>
        void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "cancelBtn":
                    setSelect(false);
                    break;
                case "deleteAllBtn":
                    setSelect(true);
                    break;
                case "deleteSureBtn":
                    // The ids are collected before the dialog opens and the lambda captures this
                    // array, so ticking more boxes while the dialog is open does not change what
                    // gets deleted.
                    JArray selectedArray = getListSelectedIdArray();
                    // With nothing selected, a popup message is shown and no confirmation is
                    // asked.
                    if (selectedArray.Count > 0)
                    {
                        ConfirmCtrl.Show(Localization.Get("scyj"), Localization.Get("scsyyj"), () =>
                        {
                            Messenger.Broadcast<JArray>(NotifyTypes.DeleteMails, selectedArray);
                        }, null);
                    }
                    else
                    {
                        PopMessageCtrl.Show(Localization.Get("myxzyj"));
                    }
                    
                    break;
                case "deleteViewedBtn":
                    // Targets every mail whose Readed flag is set, whether or not its box is
                    // ticked.
                    JArray readedArray = getListReadedIdArray();
                    if (readedArray.Count > 0)
                    {
                        ConfirmCtrl.Show(Localization.Get("scydyj"), Localization.Get("scsyydyj"), () =>
                        {
                            Messenger.Broadcast<JArray>(NotifyTypes.DeleteMails, readedArray);
                        }, null);
                    }
                    else
                    {
                        PopMessageCtrl.Show(Localization.Get("myydyj"));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switches between normal mode (false) and selection mode (true) by swapping the title,
        /// the visible buttons and the notice label, then updating every row.
        /// </summary>
        void setSelect(bool canSelect)
        {
            if (!canSelect)
            {
                windowTitle = Localization.Get("sx");
                windowTitleLabel.text = windowTitle;
                cancelBtn.gameObject.SetActive(false);
                deleteAllBtn.gameObject.SetActive(true);
                deleteSureBtn.gameObject.SetActive(false);
                backBtn.gameObject.SetActive(true);
                deleteViewedBtn.gameObject.SetActive(false);
                noticeLabel.gameObject.SetActive(false);
            }
            else
            {
                windowTitle = Localization.Get("plsc");
                windowTitleLabel.text = windowTitle;
                cancelBtn.gameObject.SetActive(true);
                deleteAllBtn.gameObject.SetActive(false);
                deleteSureBtn.gameObject.SetActive(true);
                backBtn.gameObject.SetActive(false);
                deleteViewedBtn.gameObject.SetActive(true);
                noticeLabel.gameObject.SetActive(true);
            }
            // Selected is left as it is here, so boxes ticked before a cancel are still ticked on
            // re-entering selection mode. Only UpdateData creates fresh unselected models.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].CanSelect = canSelect;
            }
            // The whole list is sent again so that every row redraws with the new CanSelect.
            content.SetData(list.Cast<object>().ToList());
        }

        /// <summary>
        /// Joins the selected ids with commas and trims the trailing comma; for example, ids 3 and
        /// 7 give "3,7," and then "3,7". It returns an empty string when nothing is selected.
        /// </summary>
        string getListSelectedIdStr()
        {
            string selectedStr = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Selected)
                {
                    selectedStr += list[i].Id + ",";
                }
            }
            if (selectedStr != string.Empty)
            {
                selectedStr = selectedStr.Remove(selectedStr.Length - 1, 1);
            }
            return selectedStr;
        }

        JArray getListSelectedIdArray()
        {
            JArray selectedArray = new JArray();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Selected)
                {
                    selectedArray.Add(list[i].Id);
                }
            }
            return selectedArray;
        }

        /// <summary>
        /// Same joining as the selected-id string, but it keeps mails whose Readed flag is set.
        /// </summary>
        string getListReadedIdStr()
        {
            string readedStr = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Readed)
                {
                    readedStr += list[i].Id + ",";
                }
            }
            if (readedStr != string.Empty)
            {
                readedStr = readedStr.Remove(readedStr.Length - 1, 1);
            }
            return readedStr;
        }

        JArray getListReadedIdArray()
        {
            JArray readedArray = new JArray();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Readed)
                {
                    readedArray.Add(list[i].Id);
                }
            }
            return readedArray;
        }

        /// <summary>
        /// data[0] holds one array per mail. Index 0 is read as an int id; indexes 1, 2 and 4 are
        /// passed as strings. The last argument is true only when index 3 equals 1. The view is not
        /// touched until RefreshView runs.
        /// </summary>
        public  void UpdateData(JArray data)
        {
            JArray infoData = (JArray)data[0];
            windowTitle = Localization.Get("sx");
            list.Clear();
            for (int i = 0; i < infoData.Count; i++)
            {
                JArray ja = (JArray)infoData[i];
                list.Add(new ReceiveMailViewItemModel((int)ja[0], ja[1].ToString(), ja[2].ToString(), ja[4].ToString(), false, false, (int)ja[3] == 1));
            }
        }

        /// <summary>
        /// Brings the panel to the front and always resets it to normal mode, so a refresh leaves
        /// any ongoing selection.
        /// </summary>
        public  void RefreshView()
        {
            NGUITools.BringForward(gameObject);

            windowTitleLabel.text = windowTitle;
            setSelect(false);
        }

        /// <summary>
        /// On first use the view is created and filled only inside the instantiate callback, after
        /// ctrl exists. On later calls the open panel is refilled in place and does not slide
        /// again.
        /// </summary>
        public new static void Show(JArray data)
        {
            if (ctrl == null)
            {
                InstantiateView("Views/MailView/ReceiveMailPanelView", window =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();

                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        // Other visible windows are hidden only after the slide-in finishes.
                        ctrl.HideAllVisibleWindow();
                    });
                });
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        /// <summary>
        /// Other windows are restored before the slide-down starts; Close runs once the slide
        /// completes.
        /// </summary>
        public new static void Hide()
        {

            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }
    }
}
