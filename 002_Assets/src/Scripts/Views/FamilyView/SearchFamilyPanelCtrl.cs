/*
 * Search panel for families. All three buttons route through one OnClick handler, keyed by object
 * name: back slides the panel out, create broadcasts CreateNewFamily with the diamond count given
 * to Show, and search broadcasts SearchFamily with the typed name. Searched fills a single result
 * item from the reply and shows it. The static Show, Hide and Searched act through the static
 * ctrl, so Show does nothing while the panel is open, and the other two do nothing while it is
 * closed.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    internal class SearchFamilyPanelCtrl : CtrlBase<ModelBase,SearchFamilyPanelCtrl>,ICtrlBase
    {
        private UIButton backBtn;
        private UIButton createBtn;
        private UIButton searchBtn;
        private UIInput nameInput;
        private UISprite applyFamilyViewItem;
        private ApplyFamilyViewItemHandler pplyFamilyViewItemHandler;
        /// <summary>
        /// This field hides the inherited model. It holds the last search result and stays null
        /// until a search answers, which keeps the result item hidden.
        /// </summary>
        private ApplyFamilyViewItemModel model;
        private int _diamond;
        
        protected override void InitLinks()
        {
            backBtn = GetChildUIButton("backBtn");
            createBtn = GetChildUIButton("createBtn");
            searchBtn = GetChildUIButton("searchBtn");
            nameInput = this.GetChildComponent<UIInput>("nameInput");
            applyFamilyViewItem = GetChildUISprite("ApplyFamilyViewItem"); 
            pplyFamilyViewItemHandler = applyFamilyViewItem.GetComponent<ApplyFamilyViewItemHandler>();
            // The result item starts hidden; only RefreshView shows it, and only after a result
            // has arrived.
            applyFamilyViewItem.gameObject.SetActive(false);
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(backBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(createBtn.gameObject).onClick += OnClick;
            UIEventListener.Get(searchBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            if (!e.GetComponent<UIButton>().isEnabled) return;
            switch (e.name)
            {
                case "backBtn":
                    Hide();
                    break;
                case "createBtn":            
                    Messenger.Broadcast(NotifyTypes.CreateNewFamily, _diamond);
                    break;
                case "searchBtn":
                    // An empty name shows a localized prompt instead of searching. A name made
                    // only of spaces passes this check.
                    if (nameInput.value != string.Empty)
                    {
                        Messenger.Broadcast(NotifyTypes.SearchFamily, nameInput.value);
                    }
                    else
                    {
                        PopMessageCtrl.Show(Localization.Get("srjzmc"));
                    }
                    break;
            }
        }
        public void UpdateData(int diamond)
        {
            _diamond = diamond;
        }

        public void UpdateData(JArray data)
        {
            // The result is data[0], a six-slot array mapped in order to the item model. The two
            // remaining constructor arguments are 0 and an empty string.
            var jArray = (JArray) data[0];
            model = new ApplyFamilyViewItemModel(jArray[0].ToString(), jArray[1].ToString(), (int) jArray[2],
                jArray[3].ToString(), (int) jArray[4], (int) jArray[5],0,string.Empty);
        }

        public void RefreshView()
        {
            NGUITools.BringForward(gameObject);
            if (model != null)
            {
                applyFamilyViewItem.gameObject.SetActive(true);
                pplyFamilyViewItemHandler.UpdateData(model);
                pplyFamilyViewItemHandler.RefreshView();
            }
        }

        public static void Show(int diamond)
        {
            // A second Show while the panel is open is ignored, and the diamond count is not
            // updated.
            if (ctrl == null)
            {
                System.Action<GameObject> onViewLoadComplete = window =>
                {
                    // Reads the static ctrl rather than the window argument, so it depends on the
                    // controller being registered by the time the view has loaded.
                    ctrl.UpdateData(diamond);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up,()=>{ctrl.HideAllVisibleWindow();});
                };
                InstantiateView("Views/FamilyView/SearchFamilyPanelView", onViewLoadComplete);
            }
        }
        public static void Hide()
        {   
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                // Other windows are restored first; the panel closes once it has slid down.
                ctrl.Slide(false,Vector3.down,()=>{Close();});
            }
            
        }

        public static void Searched(JArray data)
        {
            // A result that arrives after the panel has closed is dropped.
            if (ctrl != null)
            {
               ctrl.UpdateData(data);
               ctrl.RefreshView();
            }
        }
        /// <summary>
        /// 手动释放
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }        
        /// <summary>
        /// id
        /// </summary>
        string ICtrlBase.Id
        {
            get
            {
                return this.Id;
            }
        }
    }
}
