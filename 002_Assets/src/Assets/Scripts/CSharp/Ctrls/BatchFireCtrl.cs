/*
 * Runs a paged window for marking HeroModule entries for removal in one request. The static Show
 * instantiates the view, UpdateData fills model.list, and Start builds the pages through
 * RefreshView. Each page holds 25 entries and is built lazily, one entry per frame, then cached in
 * pagerList. Swipes, indicator clicks and refreshes all go through SetPage, which slides pages in
 * and out. The fire button posts the marked iId values, and OnBatchFireEchoUpdate drops those
 * entries locally and from FireCtrl before rebuilding.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using System.Collections.Generic;

namespace Game
{
    public class BatchFireCtrl : CtrlBase<BatchFireModel, BatchFireCtrl>, ICtrlBase
    {
        #region const && static variables
        private UIButton fireButton;
        private UIButton backButton;
        private UIPanel panel;
        private UIGrid grid;
        public UIScrollView scrollView;
        private GameObject currentPageIndexer;
        private GameObject currentPageObject;
        private UIGrid pagerGrid;
        private UIButton allButton;

        /// <summary>
        /// -1 means no page is shown yet; SetPage then skips the slide animation.
        /// </summary>
        private int currentPage = -1;
        /// <summary>
        /// Pairs a page index with its built grid object, so revisiting a page reuses it.
        /// </summary>
        private class Pager
        {
            public int pageIndex;
            public GameObject pageGameObject;
        }
        private List<Pager> pagerList = new List<Pager>();
        /// <summary>
        /// One select-all flag per page. False means the next SelectAll marks every entry on that
        /// page; true means it unmarks them.
        /// </summary>
        private List<bool> selectStates = new List<bool>();

        #endregion
        #region override Functions

        void Start()
        {
            RefreshView();
        }

        void Update()
        {

        }

        protected override void InitLinks()
        {
            panel = GetChildComponent<UIPanel>("ScrollPanel");
            scrollView = panel.GetComponent<UIScrollView>();
            grid = panel.gameObject.GetChildComponent<UIGrid>("Grid");
            fireButton = GetChildUIButton("OKButton");
            backButton = GetChildUIButton("BackButton");
            allButton = GetChildUIButton("AllButton");
            pagerGrid = GetChildComponent<UIGrid>("PagerGrid");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(fireButton.onClick, OnFireClick);
            EventDelegate.Add(backButton.onClick, OnBackClick);
            EventDelegate.Add(allButton.onClick, SelectAll);
        }

        void OnBackClick()
        {
            SlideOut();
        }

        void OnFireClick()
        {
            // With nothing marked, only an alert appears. Otherwise the confirm text picks one of
            // two wording keys by count, and confirming posts a JArray of the marked iId values.
            if (model.listToBeRemoved.Count == 0)
            {
                AlertCtrl.Show(Localization.Get("tishi"), Localization.Get("jiegu1"), null);
            }
            else
            {
                ConfirmCtrl.Show(Localization.Get("tishi"),
                                 string.Format(Localization.Get("jiegu2"),
                                               model.listToBeRemoved.Count > 1 ? Localization.Get("zhexie") : Localization.Get("gai")),
                                 () => NetWork.Post(Modules.BatchFire,
                                                    new JArray(from n in model.listToBeRemoved
                                                               select n.iId)));
            }
        }

        public void OnBatchFireEchoUpdate()
        {
            foreach (var itemToBeRemoved in model.listToBeRemoved)
            {
                // Removal is by reference, since the marked items are the same objects held in
                // model.list.
                model.list.Remove(itemToBeRemoved);
            }

            if (FireCtrl.ctrl != null)
            {
                var fireModel = FireCtrl.ctrl.model;
                foreach (var itemToBeRemoved in model.listToBeRemoved)
                {
                    // FireCtrl holds its own entries, so they are matched by iId, and ids not
                    // found there are skipped.
                    var list = fireModel.list.FirstOrDefault(n => n.iId == itemToBeRemoved.iId);
                    if (list != null)
                    {
                        fireModel.list.Remove(list);
                    }
                }
            }
            // Cleared only after both loops above have read it.
            model.listToBeRemoved.Clear();

            OnBatchFireEchoRefresh();
        }

        public void OnBatchFireEchoRefresh()
        {
            foreach (var item in pagerList)
            {
                // Only page objects that still have children are destroyed, but every cache entry
                // is dropped, so pages rebuild from the updated list.
                if (item.pageGameObject != null && item.pageGameObject.transform.childCount > 0)
                {
                    NGUITools.Destroy(item.pageGameObject);
                }
            }
            pagerList.Clear();
            RefreshView();
        }


        public void UpdateData(JArray data)
        {
            if (data.Count > 0)
            {
                // Only data[0] is read, as an array of per-entry arrays. Empty data leaves
                // model.list unchanged; otherwise entries are appended, and isUp or isHost entries
                // are skipped.
                JArray array = (JArray)data[0];
                foreach (var item in array)
                {
                    var ins = new HeroModule((JArray)item);
                    if (ins.isUp || ins.isHost)
                    {
                        continue;
                    }
                    model.list.Add(ins);
                }
            }
        }
        #endregion

        #region Member Functions

        void OnFriendLongPress(HeroModule hero)
        {
            // Reached by SendMessageUpwards from a BatchFireRole long press.
            Messenger.Broadcast(NotifyTypes.OpenMemberDetailWindow, hero.iId);
        }
        #endregion
        public GameObject CreatePage(int index)
        {
            GameObject grid = Statics.GetUIView("Views/BatchFireView/Grid") as GameObject;
            GameObject gridObj = NGUITools.AddChild(scrollView.gameObject, grid);
            gridObj.name = "grid" + index;

            GameObject memberItem = Global.It.LoadPrefabs("Views/BatchFireView/Role") as GameObject;
            // The page index selects a 25-entry window; for example, index 2 covers entries 50 to
            // 74, and the last page may hold fewer.
            var list = model.list.Skip(index * 25).Take(25);
            foreach (var heroData in list)
            {
                GameObject child = NGUITools.AddChild(gridObj.gameObject, memberItem);
                UISprite bgSprite = child.gameObject.GetComponent<UISprite>();
                bgSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", heroData.iQuality.ToString(), true).InnerText;

                UI2DSprite roleSprite = child.gameObject.GetChildComponent<UI2DSprite>("2D Sprite");
                Statics.Set2DSpriteToUI2DSprite(roleSprite, heroData.sIconId, new Vector3(2, 2, 1));

                var batchFireRole = child.GetComponent<BatchFireRole>();
                batchFireRole.heroData = heroData;
                batchFireRole.ctrl = this;
            }
            pagerList.Add(new Pager { pageIndex = index, pageGameObject = gridObj });
            return gridObj;
        }

        public int CreatePageBar()
        {
            pagerGrid.gameObject.DestroyChildren();
            // Page count rounds up: 51 entries give 3 pages, 0 entries give 0.
            int maxPageCount = Mathf.CeilToInt((float)model.list.Count / 25);
            // Indicators exist only for two or more pages, so Next, which counts them, stays put
            // on a single page.
            if (maxPageCount > 1)
            {
                GameObject pager = Statics.GetUIView("Views/BatchFireView/Pager") as GameObject;
                for (int i = 0; i < maxPageCount; i++)
                {
                    GameObject pagerObj = NGUITools.AddChild(pagerGrid.gameObject, pager);
                    // Named by index so OnPageBarClick can parse the page number back.
                    pagerObj.name = i.ToString();
                    UIEventListener.Get(pagerObj).onClick = OnPageBarClick;
                }
            }

            pagerGrid.repositionNow = true;

            return maxPageCount;

        }

        IEnumerator CreatePageStepByStep(int index, int direction, bool ani)
        {
            WaitingCtrl.Show(6, string.Empty);

            GameObject grid = Statics.GetUIView("Views/BatchFireView/Grid") as GameObject;
            GameObject gridObj = NGUITools.AddChild(scrollView.gameObject, grid);
            // Kept inactive until Show, so it is not drawn while half built.
            gridObj.SetActive(false);

            if (ani)
            {
                // Starts 550 units off on the side it enters from. Direction -1 (forward) parks it
                // at +550, and Show slides it back to 0.
                gridObj.transform.localPosition = new Vector3(-direction * 550, 0, 0);
            }
            gridObj.name = "grid" + index;

            GameObject memberItem = Global.It.LoadPrefabs("Views/BatchFireView/Role") as GameObject;
            var list = model.list.Skip(index * 25).Take(25);
            foreach (var heroData in list)
            {
                GameObject child = NGUITools.AddChild(gridObj.gameObject, memberItem);
                UISprite bgSprite = child.gameObject.GetComponent<UISprite>();
                bgSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", heroData.iQuality.ToString(), true).InnerText;

                UI2DSprite roleSprite = child.gameObject.GetChildComponent<UI2DSprite>("2D Sprite");
                Statics.Set2DSpriteToUI2DSprite(roleSprite, heroData.sIconId, new Vector3(2, 2, 1));

                var batchFireRole = child.GetComponent<BatchFireRole>();
                batchFireRole.heroData = heroData;
                batchFireRole.ctrl = this;
                // Adding one entry per frame spreads the instantiation cost while the waiting
                // indicator is up.
                yield return null;
            }
            pagerList.Add(new Pager { pageIndex = index, pageGameObject = gridObj });
            WaitingCtrl.Close(string.Empty);

            // The old page slides out only after the new one is fully built, so both move
            // together.
            if (currentPageObject != null)
            {
                ScrollOldPage(currentPageObject, direction, index);
            }
            currentPageObject = gridObj;
            Show(direction, ani);
        }

        public void OnSwipeLeft()
        {
            Next();
        }

        public void OnSwipeRight()
        {
            Previous();
        }


        void Next()
        {
            int maxPageCount = pagerGrid.GetChildList().Count;
            if (currentPage < maxPageCount - 1)
            {
                SetPage(currentPage + 1);
            }
        }

        void Previous()
        {
            if (currentPage > 0)
            {
                SetPage(currentPage - 1);
            }
        }

        void OnPageBarClick(GameObject pager)

        {
            var pagerIndex = Convert.ToInt16(pager.name);
            SetPage(pagerIndex);
        }

        void SetPageBar(int pageIndex)
        {
            List<Transform> pagerList = pagerGrid.GetChildList();

            if (pagerList.Count > 1)
            {
                if (currentPageIndexer != null)
                {
                    UISprite sprite = currentPageIndexer.GetComponent<UISprite>();
                    sprite.color = new Color(128.0f, 128.0f, 128.0f, 255.0f) / 255.0f;
                }

                currentPageIndexer = pagerList[pageIndex].gameObject;
                UISprite newPageSprite = currentPageIndexer.GetComponent<UISprite>();
                newPageSprite.color = new Color(255.0f, 255.0f, 255.0f, 255.0f) / 255.0f;
            }
        }

        void SetPage(int pageIndex)
        {
            bool ani = true;
            var direction = 0;
            // RefreshView sets currentPage to -1 first, so a rebuild never returns here.
            if (currentPage == pageIndex)
            {
                return;
            }
            Pager pager = pagerList.FirstOrDefault(n => n.pageIndex == pageIndex);
            if (currentPage >= 0)
            {
                // Forward moves pages left (-1), backward moves them right (+1).
                direction = (pageIndex > currentPage ? -1 : 1);
                GameObject oldPageObj = currentPageObject;
                // A cached page slides the old one out now; for an uncached page,
                // CreatePageStepByStep does it after building.
                if (pager != null)
                {
                    ScrollOldPage(oldPageObj, direction, pageIndex);
                }
            }
            else
            {
                // First display marks the indicator at once and shows the page without animation.
                SetPageBar(pageIndex);
                ani = false;
            }

            // Set before the coroutine starts, so a repeated call for the same page returns early
            // instead of building it twice.
            currentPage = pageIndex;

            if (selectStates.Count > 0)
            {
                // The button label follows this page's flag; with no pages, the button is hidden.
                RefreshSelectButton(selectStates[pageIndex]);
            }
            else
            {
                allButton.gameObject.SetActive(false);
            }
            if (pager == null)
            {
                StartCoroutine(CreatePageStepByStep(pageIndex, direction, ani));
            }
            else
            {
                currentPageObject = pager.pageGameObject;
                if (ani)
                {
                    currentPageObject.transform.localPosition = new Vector3(-direction * 550, 0, 0);
                }

                Show(direction, ani);
            }
        }

        private void Show(int direction, bool ani)
        {
            if (!currentPageObject.activeSelf)
            {
                currentPageObject.SetActive(true);
            }
            currentPageObject.GetComponent<UIGrid>().Reposition();

            if (ani)
            {
                // Relative move: a page parked at -direction·550 ends at 0.
                currentPageObject.transform.DOLocalMoveX(direction * 550, 0.3f).OnComplete(() => { }).SetRelative(true);
            }
        }


        void ScrollOldPage(GameObject go, int direction, int pageIndex)
        {
            // Moves the old page a further 550 the same way, then hides it. The indicator updates
            // only then, 0.3 s after the call.
            go.transform.DOLocalMoveX(direction * 550, 0.3f).OnComplete(() =>
            {
                go.gameObject.SetActive(false);
                SetPageBar(pageIndex);
            }).SetRelative(true);
        }

        public void RefreshView()
        {
            int maxCount = CreatePageBar();
            selectStates.Clear();
            for (int i = 0; i < maxCount; i++)
            {
                selectStates.Add(false);
            }
            // Keeps the shown page, clamped to the new last one. For example, index 2 with 2 pages
            // left becomes 1.
            var cur = currentPage;
            var page = 0;
            if (cur != -1)
            {
                page = Mathf.Min(cur, maxCount - 1);
            }

            // Reset so SetPage treats this as a first display.
            currentPage = -1;
            SetPage(page);
            // The scroll view reset waits one frame, until the page objects created in this call
            // exist.
            StartCoroutine(RefreshLatter());
        }

        private void RefreshSelectButton(bool state)
        {
            allButton.GetComponentInChildren<UILabel>().text = state ? Localization.Get("quxiaoquanxuan") : Localization.Get("quanxuan");
        }

        public static void Show(JArray data)
        {
            Action <GameObject> com = window =>
            {
                BatchFireCtrl ctrl = window.GetComponent<BatchFireCtrl>();
                ctrl.UpdateData(data);
                ctrl.SlideIn();
            };
            InstantiateView("Views/BatchFireView/BatchFireView", com);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => {
                Close(string.Empty);
                // After closing, FireCtrl is asked to refresh if open; otherwise DuiWuEditCtrl is,
                // if open.
                if (FireCtrl.ctrl != null)
                {
                    FireCtrl.ctrl.RefreshListLater();
                }
                else if (DuiWuEditCtrl.ctrl != null)
                {
                    DuiWuEditCtrl.ctrl.RequestDataLater();

                }
            });
        }

        public void SelectAll()
        {
            // Applies the page flag to each entry (false marks, true unmarks), then flips the flag
            // and updates the label.
            var grid = currentPageObject.GetComponent<UIGrid>();
            var childList = grid.GetChildList();
            foreach(var child in childList)
            {
                var role = child.GetComponent<BatchFireRole>();
                role.Select(selectStates[currentPage]);
            }
            selectStates[currentPage] = !selectStates[currentPage];

            RefreshSelectButton(selectStates[currentPage]);
        }

        IEnumerator RefreshLatter()
        {
            yield return null;
            scrollView.ResetPosition();
        }

        private void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            // Other windows are hidden only after the slide-in finishes; SlideOut restores them.
            Slide(true, Vector3.up, () => HideAllVisibleWindow());
        }

        #region Interface Members

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
