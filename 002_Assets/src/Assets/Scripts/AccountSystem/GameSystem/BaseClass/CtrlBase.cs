/*
 * Base class for NGUI window controllers: each subclass W pairs a panel with a model T and
 * registers itself with the WindowManager reached through Global.It. InstantiateView either reuses
 * a panel already under the UI root or loads and instantiates a prefab. It then assigns an id and
 * calls InitRelations, which snapshots the windows open at that moment and registers the new one.
 * Static ctrl returns the most recently registered W, so subclasses' static Show and Hide work on
 * the newest instance. Close destroys a window or, for root-resident panels, unregisters and
 * deactivates it. Slide and the hide/show helpers let a window cover and later restore the windows
 * beneath it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class CtrlBase<T, W> : UIMerthodExtension
        where T : ModelBase, new()
        where W : CtrlBase<T, W>, ICtrlBase
    {
        private static List<string> anchorConvereted = new List<string>();
        /// <summary>
        /// Snapshot of every window registered before this one, filled by InitRelations; it is a
        /// copy, so later registrations do not change it.
        /// </summary>
        public List<ICtrlBase> parentWindows = new List<ICtrlBase>();
        /// <summary>
        /// Subset of parentWindows whose GameObjects were active when this window opened, excluding
        /// PlayerStateCtrl; these are the windows hidden and re-shown around this one. Stays null
        /// until InitRelations runs.
        /// </summary>
        public List<ICtrlBase> currentVisibleWindows;

        public List<ICtrlBase> parentWindowsExceptHeader
        {
            get { return parentWindows.Where(n => !(n is PlayerStateCtrl)).ToList(); }
        }

        /// <summary>
        /// This instance typed as W, set in Awake and used to register and unregister with the
        /// manager; cleared by DestoryWindow.
        /// </summary>
        private W _ctrl = null;

        public T model = new T();
        /// <summary>
        /// True when the panel was found already under the UI root rather than instantiated; Close
        /// then deactivates it instead of destroying it, so a later InstantiateView with
        /// exitedInRoot can reuse it.
        /// </summary>
        private bool existedInUIRoot = false;
        /// <summary>
        /// Window id given by InstantiateView, either the caller's id or a generated one;
        /// WindowManager.Get looks windows up by it.
        /// </summary>
        private string _id = null;

        public string Id
        {
            get { return _id; } 
        }

        //通过static引用页面控制器ctrl对象
        public static W ctrl
        {
            // Resolves to the last registered W, or null when none is registered. Because
            // InitRelations registers before the init handler runs, code inside an InstantiateView
            // handler already sees the new window here.
            get
            {
                return Global.It.WindowMgr.GetLastOne<W>();
            }
        }
        //实例化页面控制器初始化
        protected void Awake()
        {
            // Awake runs when the panel is instantiated or first activated, before InstantiateView
            // assigns the id. Links are resolved before listeners are attached because subclasses'
            // listeners use the linked widgets.
            _ctrl = (W)this;
            InitLinks();
            InitEventListeners();
        }
        private void InitRelations()
        {
            // Without Global.It the window is neither registered nor given parent windows, leaving
            // currentVisibleWindows null.
            if (Global.It != null)
            {
                // The snapshot is taken before Registere so the window does not list itself among
                // its parents.
                parentWindows = Global.It.WindowMgr.GetCurrentWindows();
                currentVisibleWindows = parentWindowsExceptHeader.Where(n => ((MonoBehaviour) n).gameObject.activeSelf).ToList();
                Global.It.WindowMgr.Registere(_ctrl);
            }
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void InitEventListeners()
        {
        }

        /// <summary>
        /// 初始化连接view的数据连接
        /// </summary>
        protected virtual void InitLinks()
        {
            
        }

        //加载一个页面prefab代话资源
        public static void InstantiateView(string res, Action<GameObject> initHandler = null, Transform parentTransform = null, string id = "",bool createdInOffScreen=false,bool exitedInRoot=false)
        {
            // Reuse path: the panel is looked up by the resource name as a child of the UI root,
            // so res must match that child's name; it is reactivated rather than reloaded.
            if (exitedInRoot)
            {
                var existedPanel = Global.It.UIParentTransform.gameObject.GetChildComponent<W>(res);
                existedPanel.existedInUIRoot = exitedInRoot;
                existedPanel._id = string.IsNullOrEmpty(id)? NGUIUtility.GenerateID():id;
                if (!existedPanel.gameObject.activeSelf)
                {
                    existedPanel.gameObject.SetActive(true);
                }
                existedPanel.InitRelations();

                if (initHandler != null)
                {
                    initHandler(existedPanel.gameObject);
                }
            }
            else
            {
                // Load path: the prefab is loaded through Global.It.LoadPrefabs and everything
                // below runs in this callback, so initHandler fires only after loading and not at
                // all when the asset is null.
                Action<UnityEngine.Object> onLoaded = (asset) =>
                {
                    if (asset != null)
                    {
                        var uiPanel = (asset as GameObject).GetComponent<UIPanel>();
                        var resolution = Statics.resolution;
                        bool needConverAnchor = anchorConvereted.Contains(res);

                        var obj = UnityEngine.Object.Instantiate(asset) as GameObject;
                        // A null parentTransform falls back to the UI root.
                        Transform parent = parentTransform ?? Global.It.UIParentTransform;

                        var objUIPanel = obj.GetComponent<UIPanel>();
                        var objWin = objUIPanel.GetComponent<W>();
                        objWin.existedInUIRoot = false;
                        // Off-screen creation parents and anchors the panel like the normal path,
                        // then shifts it 1000 units left with OffSceen so it is built out of view.
                        if (createdInOffScreen)
                        {
                            NGUIUtility.SetParent(parent, obj.transform);
                            objUIPanel.SetAnchor(parent.gameObject);  
                            objWin.OffSceen();
                        }
                        else
                        {
                            NGUIUtility.SetParent(parent, obj.transform);
                            objUIPanel.SetAnchor(parent.gameObject);                            
                        }

                        // An empty id is replaced by a generated one, so Close with an id can
                        // target this specific instance.
                        objWin._id = string.IsNullOrEmpty(id)? NGUIUtility.GenerateID():id;
                        // InitRelations runs before initHandler so the handler can reach this
                        // window through the static ctrl and through the manager.
                        objWin.InitRelations();

                        if (initHandler != null)
                        {
                            initHandler(obj);
                        }
                    }
                };
                Global.It.LoadPrefabs(res, onLoaded);
            }
        }

        public void OffSceen()
        {
            var panel = this.GetComponent<UIPanel>();
            // Shifts both horizontal anchors and the local x position by -1000; calling it twice
            // moves the panel 2000 to the left.
            panel.leftAnchor.absolute -= 1000;
            panel.rightAnchor.absolute -= 1000;
            panel.transform.localPosition = new Vector3(-1000, 0, 0);
        }

        public void OnSceen()
        {
            var panel = this.GetComponent<UIPanel>();
            // Sets anchors and position to zero rather than subtracting the OffSceen shift, so any
            // earlier non-zero offsets are replaced.
            panel.leftAnchor.absolute = 0;
            panel.rightAnchor.absolute = 0;
            panel.transform.localPosition = new Vector3(0, 0, 0);
        }

        //窗口隐藏回调函数,隐藏窗口前先隐藏可视窗口集合
        public void HideAllVisibleWindow()
        {
            if (currentVisibleWindows == null)
            {
                return;
            }
            currentVisibleWindows.ForEach(n =>
            {
                // n != null compares the interface reference; Equals(null) is also true for a
                // destroyed Unity object, so destroyed windows are skipped.
                if (n != null && !n.Equals(null))
                {
                    n.HideWindow();
                }
            });
        }
        public void ShowAllVisibleWindow()
        {
            // Expects currentVisibleWindows to be set, that is, InitRelations to have run.
            currentVisibleWindows.ForEach(n =>
            {
                if (n != null && !n.Equals(null))
                {
                    n.ShowWindow();
                }
            });
        }
        public void DestoryWindow()
        {
            // Destroy is deferred to the end of the frame, so the GameObject still exists while
            // the window is unregistered below.
            UnityEngine.Object.Destroy(this.gameObject);
            if (Global.It!=null)
            {
                Global.It.WindowMgr.UnRegistere(_ctrl);
            }
            _ctrl = null;
            System.GC.Collect();
        }

        //关闭一个窗口
        public static void Close(string Id = "")
        {
            // With an id, only the matching window closes; Get returns null when no window has
            // that id or it is not a W, and then nothing happens. With no id, every registered W
            // closes.
            if (!string.IsNullOrEmpty(Id))
            {
                var ctrl = Global.It.WindowMgr.Get<W>(Id);
                if (ctrl != null)
                {
                    // Instantiated windows are destroyed; panels found in the UI root are only
                    // unregistered and deactivated so they stay available for reuse.
                    if (!ctrl.existedInUIRoot)
                    {
                        ((ICtrlBase)ctrl).DestoryWindow();
                    }
                    else 
                    {
                        if (Global.It != null)
                        {
                            Global.It.WindowMgr.UnRegistere(ctrl);
                            ctrl.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // Get returns a new list, so unregistering inside the loop does not disturb the
                // iteration.
                List<W> panels = Global.It.WindowMgr.Get<W>();
                foreach (var ctrl in panels)
                {
                    if (!ctrl.existedInUIRoot)
                    {
                        ((ICtrlBase)ctrl).DestoryWindow();
                    }
                    else
                    {
                        if (Global.It != null)
                        {
                            Global.It.WindowMgr.UnRegistere(ctrl);
                            ctrl.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public void ReAnchor()
        {
            NGUIUtility.ReAnchor(this.gameObject);
        }

        public virtual void HideWindow()
        {
            this.gameObject.SetActive(false);
        }
        public virtual void ShowWindow()
        {
            this.gameObject.SetActive(true);
        }
        public void PopAnimate(bool showFlag, TweenCallback onComplete)
        {
            this.gameObject.PopAnimate(showFlag, onComplete);
        }
        public void Slide(bool slideIn, Vector3 direction, EventDelegate.Callback onComplete,float delayTime=0)
        {
            //----得到预制狂宽高  
            //得到prefab的大小  
            var panel = this.GetComponent<UIPanel>();
            // The panel's view size gives the slide distance: one full width or height.
            Vector2 resolution = panel.GetViewSize();
            float width = resolution.x;
            float height = resolution.y;

            // Earlier slide tweens are removed first so a new slide does not run alongside an
            // unfinished one; tweens in other groups are left alone.
            TweenPosition[] tweens = this.gameObject.GetComponents<TweenPosition>();
            foreach (var tween in tweens)
            {
                if (tween.tweenGroup == (int)TweenGroupTypes.Slider)
                {
                    Destroy(tween);
                }
            }
            
            var tweener = this.gameObject.AddComponent<TweenPosition>();
            tweener.tweenGroup = (int)TweenGroupTypes.Slider;
            tweener.duration = 0.25f;

            // Direction names the motion. Sliding in, the tween starts one view size opposite the
            // direction and ends at the origin; e.g. with a 1280x720 view and Vector3.up, width
            // becomes 0 and height -720, so it starts 720 below the current y and rises to 0. A
            // direction other than the four axes keeps both offsets and slides diagonally.
            if (slideIn)
            {
                if (direction == Vector3.left)
                {
                    height = 0;
                }
                else if (direction == Vector3.right)
                {
                    height = 0;
                    width = -width;
                }
                else if (direction == Vector3.up)
                {
                    height = -height;
                    width = 0;
                }
                else if (direction == Vector3.down)

                {
                    width = 0;
                }

                tweener.from = new Vector3(this.transform.position.x + width, this.transform.position.y + height, this.transform.position.z);
                tweener.to = new Vector3(0, 0, 0);
                if (onComplete != null) 
                    tweener.SetOnFinished(onComplete);
            }
            else
            {

                // Sliding out, the tween moves from the current position by one view size along
                // the direction; e.g. Vector3.down with a 720 high view ends 720 below the current
                // y.
                if (direction == Vector3.left)
                {
                    height = 0;
                    width = -width;
                }
                else if (direction == Vector3.right)
                {
                    height = 0;
                }
                else if (direction == Vector3.up)
                {
                    width = 0;
                }
                else if (direction == Vector3.down)
                {
                    height = -height;
                    width = 0;
                }


                tweener.from = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
                tweener.to = new Vector3(this.transform.position.x + width, this.transform.position.y + height, this.transform.position.z);
                if (onComplete != null) tweener.SetOnFinished(onComplete);
            }

            // The delay, the 0.25 s duration and the finished callback all belong to this one
            // tween; onComplete runs when it ends.
            tweener.delay = delayTime;
            tweener.PlayForward();
        }
    }
}
