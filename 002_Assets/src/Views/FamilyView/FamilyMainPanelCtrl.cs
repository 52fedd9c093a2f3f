/*
 * Drives the family main window. Show either creates the view and fills it in the instantiation
 * callback, or refills an open window in place. UpdateData parses the server array into header
 * fields and rebuilds four tool entries. RefreshView writes the header labels and lays the entries
 * out as a grid of FamilyMainToolItemHandler children, which it creates once and reuses after
 * that. Button clicks are routed by GameObject name to messages, a network post or Hide.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class FamilyMainPanelCtrl : CtrlBase<ModelBase, FamilyMainPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private UIButton eventBtn;
        private UIButton infoBtn;
        private UIButton descBtn;

        private UILabel scoreLabel;
        private UILabel msgLabel;
        private UILabel windowTitleLabel;
        private UIPanel listPanel;

        private AdvenceListContent content;
        private List<FamilyMainToolItemModel> list;

        private string id;
        private int score;
        private string msg;
        private string familyName;
        private int position;
        private int fightCurrentNum;
        private int fightMaxNum;
        /// <summary>
        /// True for position 2 or 3, using the position last parsed by UpdateData; it is sent with
        /// the event-window broadcast.
        /// </summary>
        private bool isChief
        {
            get
            {
                return position == 3 || position == 2;
            }
        }

        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            eventBtn = GetChildUIButton("eventBtn");
            infoBtn = GetChildUIButton("infoBtn");
            descBtn = GetChildUIButton("descBtn");

            scoreLabel = GetChildUILabel("scoreLabel");
            msgLabel = GetChildUILabel("msgLabel");
            windowTitleLabel = GetChildUILabel("windowTitleLabel");
            listPanel = GetChildUIPanel("listPanel");

            content = NGUIUtility.GetChildComponent<AdvenceListContent>(gameObject, "ScrollViewContent");
            list = new List<FamilyMainToolItemModel>();
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(eventBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(infoBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(descBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            if (!e.GetComponent<UIButton>().isEnabled)
                return;

            // Dispatch is by GameObject name, so a button renamed in the prefab falls through the
            // switch and does nothing.
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "eventBtn":
                    Messenger.Broadcast<FamilyEventModel.Tab,bool>(NotifyTypes.OpenFamilyEventWindow,FamilyEventModel.Tab.FamilyEvent,isChief);
                    break;
                case "infoBtn":
                    Messenger.Broadcast(NotifyTypes.CallFamilyMembersData);
                    break;
                case "descBtn":
                    NetWork.Post(Modules.FamilySeatsDescData, new JArray());
                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            // The array layout is fixed: 0 id, 1 message, 2 score, 3 family name, 4 position, 5
            // and 6 current and maximum fight counts. A missing index or a non-numeric value at 2,
            // 4, 5 or 6 throws.
            id = data[0].ToString();
            score = (int)data[2];
            msg = data[1].ToString();
            position = (int)data[4];
            familyName = data[3].ToString();
            fightCurrentNum = (int) data[5];
            fightMaxNum = (int) data[6];
            // Cleared and refilled with exactly four entries on each call, and RefreshView relies
            // on that count. With 3 fights done out of 5, the first entry's name ends in "(3/5)".
            list.Clear();
            // The second arguments run 1 to 4, the same values FamilyMainToolItemHandler.OnClick
            // switches on through Status.
            list.Add(new FamilyMainToolItemModel(string.Format(Localization.Get("ywc") + "({0}/{1})",fightCurrentNum,fightMaxNum), 1,true, Localization.Get("jzkd")));
            list.Add(new FamilyMainToolItemModel(Localization.Get("mbys"), 2,true, Localization.Get("jzkd")));
            list.Add(new FamilyMainToolItemModel(Localization.Get("jzsd"), 3,true, Localization.Get("jzkd")));
            list.Add(new FamilyMainToolItemModel(Localization.Get("jzkj"), 4,true, Localization.Get("jzkd")));
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            UIScrollView sv = listPanel.GetComponent<UIScrollView>();
            scoreLabel.text = string.Format(Localization.Get("jzhy") + ": {0}", score);
            msgLabel.text = msg;
            windowTitleLabel.text = familyName;
            // Children are created only on the first refresh. Later calls reuse them by child
            // index, so the panel must hold no other children and the order of list must stay
            // fixed.
            if (listPanel.transform.childCount == 0)
            {
                Vector2 viewSize = listPanel.GetViewSize();
                var startX = -viewSize.x*0.5f;
                var startY = viewSize.y*0.5f;

                for (var i = 0; i < list.Count; i++)
                {
                    // Two columns: even indexes sit at x = -132 and odd ones at 132. startY begins
                    // at half the view height and drops 120 after each odd index, so with a view
                    // 400 high, items 0 and 1 sit at y = 200 and items 2 and 3 at y = 80.
                    startX = i % 2 == 0 ? -132 : 132;
                    GameObject listItem = Statics.GetPrefabClone("Views/FamilyView/FamilyMainToolItem");
                    listItem.name = "FamilyMainPanelItem_" + i;
                    listItem.transform.parent = listPanel.transform;
                    listItem.transform.localScale = Vector3.one;
                    listItem.transform.localPosition = new Vector3(startX, startY, 0);
                    var fcvi = listItem.GetComponent<FamilyMainToolItemHandler>();
                    fcvi.UpdateData(list[i]);
                    fcvi.RefreshView();

                    if (i % 2 != 0)
                        startY -= 120;
                }

                // A coroutine cannot start on an inactive object. ResetPosition waits one frame so
                // it runs after the new children are in place.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(RefreshLately(sv));
                }
            }
            else
            {
                for (var i = 0; i < list.Count; i++)
                {
                    var fcvi = listPanel.transform.GetChild(i).GetComponent<FamilyMainToolItemHandler>();
                    fcvi.UpdateData(list[i]);
                    fcvi.RefreshView();
                }
            }
        }

        private IEnumerator RefreshLately(UIScrollView sv)
        {
            yield return null;
            sv.ResetPosition();
        }

        public static void Show(JArray data)
        {
            // When no instance exists, the view is created and the callback fills it and slides it
            // up. HideAllVisibleWindow runs only once the slide completes.
            if (ctrl == null)
            {
                System.Action<GameObject> action = window =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, () =>
                    {
                        ctrl.HideAllVisibleWindow();
                    });
                };
                InstantiateView("Views/FamilyView/FamilyMainPanelView", action);
            }
            else
            {
                // An open window is refilled without another slide.
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                // The other windows are restored before this one slides down, and Close runs only
                // after the slide finishes.
                ctrl.ShowAllVisibleWindow();
                NGUITools.BringForward(ctrl.gameObject);
                ctrl.Slide(false, Vector3.down, () =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// Explicit ICtrlBase members forward to the inherited DestoryWindow and Id.
        /// </summary>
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
