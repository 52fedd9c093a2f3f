/*
 * Static Show methods wrap their setup in actions passed to call. That method loads the view once
 * and replays queued actions on the new window, so callers can configure the mask before it
 * exists. SetHole cuts the screen into the hole and four blocking strips and records the hole's
 * top-left corner. Descriptions, pointer and role panel are then placed relative to that corner
 * through relative. All clicks go through OnClick, and Hide drops pending setup and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    /// <summary>
    /// 新手引导遮罩：镂空区域、说明文字、指示手指。坐标以屏幕左上角为原点
    /// </summary>
    class ClipBlockPanelCtrl : CtrlBase<ModelBase, ClipBlockPanelCtrl>, ICtrlBase
    {
        private UISprite hole;
        private UISprite passArea;
        private List<UISprite> blocks;
        private UISprite descBg;
        private UILabel descLabel;
        private UISprite pointer;
        private GameObject guideRole;
        private GameObject roleDesc;
        private UILabel roleDescLabel;
        private UILabel roleNameLabel;
        private UI2DSprite roleSprite;
        private UISprite advSprite;
        private UIButton closeBtn;

        /// <summary>
        /// When false, clicks on the hole and blocks do nothing; the close button still works.
        /// </summary>
        private bool blockClick;
        private Action onClick;
        private Action onHoleClick;
        /// <summary>
        /// Hole's top-left corner, measured from the screen's top-left, set by SetHole and read by
        /// relative.
        /// </summary>
        private float holeLeft;
        private float holeTop;

        //界面异步加载，加载完成前的调用先排队
        private static List<Action<ClipBlockPanelCtrl>> pending = new List<Action<ClipBlockPanelCtrl>>();
        /// <summary>
        /// True while the view is loading; calls made meanwhile are queued, so they run after the
        /// earlier ones, in order.
        /// </summary>
        private static bool loading;

        protected override void InitLinks()
        {
            hole = GetChildUISprite("hole");
            passArea = GetChildUISprite("passArea");
            blocks = new List<UISprite> { GetChildUISprite("blockTop"), GetChildUISprite("blockBottom"), GetChildUISprite("blockLeft"), GetChildUISprite("blockRight") };
            descBg = GetChildUISprite("descBg");
            descLabel = GetChildUILabel("descLabel");
            pointer = GetChildUISprite("pointer");
            guideRole = GetChild("guideRole");
            roleDesc = GetChild("roleDesc");
            roleDescLabel = GetChildUILabel("roleDescLabel");
            roleNameLabel = GetChildUILabel("roleNameLabel");
            roleSprite = GetChildUI2DSprite("roleSprite");
            advSprite = GetChildUISprite("advSprite");
            closeBtn = GetChildUIButton("closeBtn");
            // The extras start hidden; each Set method shows its own part.
            foreach (GameObject go in new GameObject[] { passArea.gameObject, descBg.gameObject, pointer.gameObject, guideRole, roleDesc, advSprite.gameObject })
            {
                go.SetActive(false);
            }
        }

        protected override void InitEventListeners()
        {
            // The hole, close button and all four blocks share one handler.
            UIEventListener.Get(hole.gameObject).onClick += OnClick;
            UIEventListener.Get(closeBtn.gameObject).onClick += OnClick;
            foreach (UISprite block in blocks)
            {
                UIEventListener.Get(block.gameObject).onClick += OnClick;
            }
        }

        public void OnClick(GameObject go)
        {
            if (go == closeBtn.gameObject)
            {
                // The close button ends the guide whatever blockClick is.
                GuideHandler.End();
            }
            else if (blockClick)
            {
                // A hole click prefers onHoleClick; block clicks, and hole clicks without
                // onHoleClick, use onClick.
                Action callback = go == hole.gameObject && onHoleClick != null ? onHoleClick : onClick;
                if (callback != null)
                {
                    callback();
                }
            }
        }

        //按左上角坐标和宽高摆放控件(NGUI控件以中心定位)
        private void place(UIWidget widget, float left, float top, float width, float height)
        {
            widget.width = (int)width;
            widget.height = (int)height;
            // Converts to NGUI's centre-based, y-up local space: on a 1280x720 screen, left 100,
            // top 200, width 300 and height 100 give (-390, 110).
            widget.transform.localPosition = new Vector3(left + width * 0.5f - Statics.resolution.x * 0.5f, Statics.resolution.y * 0.5f - top - height * 0.5f, 0f);
        }

        //相对镂空区域左上角的位置
        private Vector3 relative(Vector3 pos)
        {
            // pos.x goes right and pos.y goes up from the hole's corner: with the hole at left
            // 100, top 200 on 1280x720, pos (50, -20) gives (-490, 140).
            return new Vector3(holeLeft + pos.x - Statics.resolution.x * 0.5f, Statics.resolution.y * 0.5f - holeTop + pos.y, 0f);
        }

        public void SetHole(Vector3 dir, float x, float y, float w, float h, bool block, Action click, Action holeClick, float px, float py, float pw, float ph)
        {
            float screenW = Statics.resolution.x;
            float screenH = Statics.resolution.y;
            holeLeft = x;
            // With dir down, y counts from the bottom edge: on a 720-high screen, y 500 gives a
            // top of 220.
            holeTop = dir == Vector3.down ? screenH - y : y;
            blockClick = block;
            onClick = click;
            onHoleClick = holeClick;
            place(hole, holeLeft, holeTop, w, h);
            // The four strips fill the screen around the hole. For a 1280x720 screen and a hole at
            // (100, 200) sized 300x100 they are: top 0,0,1280,200; bottom 0,300,1280,420; left
            // 0,200,100,100; right 400,200,880,100.
            place(blocks[0], 0f, 0f, screenW, holeTop);
            place(blocks[1], 0f, holeTop + h, screenW, screenH - holeTop - h);
            place(blocks[2], 0f, holeTop, holeLeft, h);
            place(blocks[3], holeLeft + w, holeTop, screenW - holeLeft - w, h);
            // The pass area is shown only when both its width and height are positive; it is still
            // sized when hidden.
            passArea.gameObject.SetActive(pw > 0 && ph > 0);
            place(passArea, holeLeft + px, holeTop + py, pw, ph);
        }

        public void SetDesc(string desc, Vector3 pos, int w, int h)
        {
            descBg.gameObject.SetActive(true);
            descBg.width = w;
            descBg.height = h;
            descBg.transform.localPosition = relative(pos);
            descLabel.text = desc;
        }

        public void SetPointer(Vector3 pos, Vector3 angles, Vector3 move)
        {
            pointer.gameObject.SetActive(true);
            // Kills the earlier tween so repeated calls do not stack movement.
            pointer.transform.DOKill();
            pointer.transform.localPosition = relative(pos);
            pointer.transform.localEulerAngles = angles;
            // Moves by move relative to the start point and back, 0.4 s each way, looping forever.
            pointer.transform.DOLocalMove(move, 0.4f).SetRelative(true).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        public void SetRoleDesc(string desc, string actionIndex, string spriteId, string roleName, Vector3 pos, int w, int h)
        {
            roleDesc.SetActive(true);
            roleDesc.transform.localPosition = relative(pos);
            roleDesc.GetComponent<UIWidget>().width = w;
            roleDesc.GetComponent<UIWidget>().height = h;
            roleDescLabel.text = desc;
            roleNameLabel.text = roleName;
            // actionIndex must parse as an int; otherwise int.Parse throws FormatException.
            Statics.Set2DSpriteToUI2DSprite(roleSprite, spriteId, new Vector3(2, 2, 1), 6, int.Parse(actionIndex));
        }

        private static void call(Action<ClipBlockPanelCtrl> action)
        {
            // Runs at once only when a window exists and no load is in progress; otherwise the
            // action joins the queue.
            if (ctrl != null && !loading)
            {
                action(ctrl);
                return;
            }
            pending.Add(action);
            if (!loading)
            {
                // Only the first queued call starts the load; later ones just queue.
                loading = true;
                InstantiateView("Views/GuideView/ClipBlockPanelView", window =>
                {
                    loading = false;
                    // An empty queue means Hide ran during the load, so the new window is closed
                    // at once.
                    if (pending.Count == 0)
                    {
                        Close();
                    }
                    // Queued actions run in call order on the loaded window.
                    pending.ForEach(a => a(ctrl));
                    pending.Clear();
                });
            }
        }

        public static void Show(Vector3 dir, float x, float y, float w, float h, bool blockClick, Action onClick, Action onHoleClick, float passX = 0, float passY = 0, float passW = 0, float passH = 0)
        {
            // The pass area defaults to zero size, so it stays hidden unless given.
            call(c => c.SetHole(dir, x, y, w, h, blockClick, onClick, onHoleClick, passX, passY, passW, passH));
        }

        public static void ShowDesc(string desc, Vector3 pos, int w, int h)
        {
            call(c => c.SetDesc(desc, pos, w, h));
        }

        public static void ShowPointer(Vector3 pos, Vector3 angles, Vector3 move)
        {
            call(c => c.SetPointer(pos, angles, move));
        }

        public static void ShowRoleDesc(string desc, string actionIndex, string spriteId, string roleName, Vector3 pos, int w, int h)
        {
            call(c => c.SetRoleDesc(desc, actionIndex, spriteId, roleName, pos, w, h));
        }

        public static void ShowGuideRole()
        {
            call(c => c.guideRole.SetActive(true));
        }

        public static void ShowAdvSprite(string spriteName)
        {
            call(c =>
            {
                c.advSprite.gameObject.SetActive(true);
                c.advSprite.spriteName = spriteName;
            });
        }

        public static void SetCloseBtnActive(bool active)
        {
            call(c => c.closeBtn.gameObject.SetActive(active));
        }

        public static void SetAllBlocksColor(Color color)
        {
            call(c => c.blocks.ForEach(b => b.color = color));
        }

        public static void Hide()
        {
            // Clearing the queue also makes a load in progress close its window when it arrives.
            pending.Clear();
            if (ctrl != null)
            {
                // Stops the pointer's endless tween before the window goes.
                ctrl.pointer.transform.DOKill();
                Close();
            }
        }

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
