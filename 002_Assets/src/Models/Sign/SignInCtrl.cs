/*
 * Controls the sign-in window. The static Show takes the server's JArray and either creates the
 * view on first use or reuses the open one. UpdateData then fills the shared SignInModel, and
 * RefreshView rebuilds the grid of SignInItem entries. Each entry keeps a reference back to this
 * controller for its scrollView and model. After a claim, SignInEcho updates the entry stored in
 * model.selectedItem and the counters. UpdateData must run before RefreshView, which reads
 * model.list, model.iSignInCount and canRetroactive.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{

    public class SignInCtrl : CtrlBase<SignInModel, SignInCtrl>, ICtrlBase
    {

        UILabel nameLabel;

        UILabel timesLabel;

        UISprite bgSprite;

        UI2DSprite roleSprite;

        UIButton retroactiveBtn;

        UIGrid grid;

        /// <summary>
        /// Public so that each SignInItem can point its drag handlers at this scroll view; it is
        /// assigned in InitLinks.
        /// </summary>
        [HideInInspector]
        public UIScrollView scrollView;

        /// <summary>
        /// Filled from element 3 of the server data; it decides whether RefreshView shows the
        /// retroactive button.
        /// </summary>
        bool canRetroactive = false;

        protected override void InitLinks()
        {
            nameLabel = GetChildUILabel("NameLabel");
            timesLabel = GetChildUILabel("TimesLabel");
            bgSprite = GetChildUISprite("BGSprite");
            roleSprite = GetChildUI2DSprite("RoleSprite");
            scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
            retroactiveBtn = GetChildUIButton("retroactiveBtn");
            grid = scrollView.gameObject.GetChildComponent<UIGrid>("Grid");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
            UIEventListener.Get(retroactiveBtn.gameObject).onClick += OnClick;
        }

        void OnBackClick()
        {
            SlideOut();
        }

        /// <summary>
        /// Only the retroactive button is hooked to this handler, so the name switch has one case.
        /// </summary>
        void OnClick(GameObject e)
        {
            switch (e.name)
            {
                case "retroactiveBtn":
                    Messenger.Broadcast(NotifyTypes.GetRetroactiveData);
                    break;
            }
        }

        void OnHeroClick(GameObject go)
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenSignInRoleWindow, model.hero.iRelationId);
        }

        public void RefreshView()
        {
            if (model.hero != null)
            {
                nameLabel.text = model.hero.sName;
                timesLabel.text = model.hero.iCount.ToString();
                bgSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", model.hero.iQuality.ToString(), true).Attributes["sprite"].Value;
                Statics.Set2DSpriteToUI2DSprite(roleSprite, model.hero.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
                UIEventListener.Get(bgSprite.gameObject).onClick = OnHeroClick;
            }
            GameObject itemPrefab = Global.It.LoadPrefabs("Views/SignInView/Item") as GameObject;
            GameObject rolePrefab = Global.It.LoadPrefabs("Views/SignInView/RoleItem") as GameObject;
            // At most 20 entries are built, however long the list is.
            int count = Mathf.Min(model.list.Count, 20);
            // Unity defers Destroy to the end of the frame, so the old children stay under the
            // grid until then. The reposition in _refresh waits a frame, until they are gone.
            foreach (Transform child in grid.transform)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < count; i++)
            {
                SignInModel.Item li = model.list[i];
                GameObject itemGo;
                if (li.dropType == DropType.Hero)
                {
                    itemGo = NGUITools.AddChild(grid.gameObject, rolePrefab);
                }
                else
                {
                    itemGo = NGUITools.AddChild(grid.gameObject, itemPrefab);
                }
                itemGo.name = i.ToString();
                SignInItem item = itemGo.gameObject.AddComponent<SignInItem>();
                item.UpdateData(li, this);
                item.RefreshView();
            }
            StartCoroutine(_refresh());
            // Shows the remaining count, e.g. 30 entries and 12 sign-ins show 18. This runs after
            // the hero branch, so it is the value the label keeps.
            timesLabel.text = (model.list.Count - model.iSignInCount).ToString();
            StartCoroutine(SlideIn());
            retroactiveBtn.gameObject.SetActive(canRetroactive);
        }

        IEnumerator _refresh()
        {
            // Waiting one frame lets the destroyed children go and the new ones register before
            // the grid lays out and the scroll view resets.
            yield return null;
            grid.repositionNow = true;
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Requires model.selectedItem to have been set by SignInItem.OnButtonClick. Raising
        /// iSignInCount and setting hasGotToday keep a later RefreshView from offering another
        /// claim today.
        /// </summary>
        public void SignInEcho()
        {
            model.selectedItem.SignInEcho();
            model.iSignInCount++;
            model.hasGotToday = true;
            timesLabel.text = (model.list.Count - model.iSignInCount).ToString();
            Messenger.Broadcast(NotifyTypes.OpenPlayerStateWindow);
        }

        public void UpdateData(JArray data)
        {
            // Expected layout: [0] sign-in count, [1] taken-today flag, [2] entries each given as
            // [int, JArray], [3] retroactive flag.
            JArray arr = (JArray)data[2];
            model.hasGotToday = (bool)data[1];
            canRetroactive = (bool)data[3];
            int count = arr.Count;
            model.list = new List<SignInModel.Item>();
            for (int i = 0; i < count; i++)
            {
                model.list.Add(new SignInModel.Item((JArray)arr[i][1], (int)arr[i][0]));
            }
            model.iSignInCount = (int)data[0];
        }

        /// <summary>
        /// Other windows are shown again before the slide, so they sit behind the panel as it
        /// leaves; Close runs when the slide-out ends.
        /// </summary>
        public void SlideOut()
        {
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, () => { Close(); });
        }

        /// <summary>
        /// Brings the window to the front, waits 0.1 s, then slides it up. Other windows are hidden
        /// only once the slide ends.
        /// </summary>
        IEnumerator SlideIn()
        {
            NGUITools.BringForward(gameObject);
            yield return new WaitForSeconds(0.1f);
            OnSceen();
            Slide(true, Vector3.up, () => { HideAllVisibleWindow(); });
        }

        public static void Show(JArray data)
        {
            // The first call creates the view and runs the update from the creation callback.
            // Later calls refresh the open window in place, and RefreshView starts SlideIn again.
            if (ctrl == null)
            {
                Action<GameObject> action = (window) =>
                {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                };
                InstantiateView("Views/SignInView/SignInView", action);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }

    }
}
