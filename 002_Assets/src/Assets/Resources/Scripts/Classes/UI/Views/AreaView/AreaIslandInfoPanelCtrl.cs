/*
 * Shows a small popup describing the owner of an area island: it reads a JArray holding a
 * position, a direction string and a nested owner array, then fills the name and info labels, puts
 * a role model under the icon node, moves the panel and turns on the marker for that direction.
 * Show closes any open panel, clears the fading flag and instantiates the view; its creation
 * callback runs UpdateData before RefreshView, because RefreshView only reads the fields
 * UpdateData set. FadeOut fades the panel to transparent over 0.2 seconds and closes it when the
 * fade ends, with isFading stopping a second fade from starting.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Game
{
    class AreaIslandInfoPanelCtrl : CtrlBase<AreaModel, AreaIslandInfoPanelCtrl>, ICtrlBase
    {
        UILabel nameLbl;
        GameObject icon;
        UILabel info1Lbl;
        UILabel info2Lbl;
        UILabel info3Lbl;
        UILabel dialogLbl;
        UISprite markLeft;
        UISprite markLeftTop;
        UISprite markLeftBottom;
        UISprite markRight;
        UISprite markRightTop;
        UISprite markRightBottom;
        UISprite markUp;
        UISprite markDown;
        Vector3 position;
        string dir;
        string ownerId;
        string ownerName;
        string spriteId;
        int badgeNum;
        int power;
        string timeStr;
        string dialogMsg;

        protected override void InitLinks()
        {
            nameLbl = GetChildUILabel("name");
            icon = GetChild("icon");
            info1Lbl = GetChildUILabel("info1");
            info2Lbl = GetChildUILabel("info2");
            info3Lbl = GetChildUILabel("info3");
            dialogLbl = GetChildUILabel("dialog");
            markLeft = GetChildUISprite("markLeft");
            markLeftTop = GetChildUISprite("markLeftTop");
            markLeftBottom = GetChildUISprite("markLeftBottom");
            markRight = GetChildUISprite("markRight");
            markRightTop = GetChildUISprite("markRightTop");
            markRightBottom = GetChildUISprite("markRightBottom");
            markUp = GetChildUISprite("markUp");
            markDown = GetChildUISprite("markDown");
        }

        public void UpdateData(JArray data)
        {
            // The first two entries become x and y, and z is left at 0; the panel is placed there
            // by RefreshView.
            position = new Vector3((float)data[0], (float)data[1]);
            dir = data[2].ToString();
            // The owner array is read at indexes 2, 3, 4, 6, 7, 8 and 9, so it needs at least ten
            // entries or the indexer throws.
            var personData = (JArray)data[3];
            ownerId = personData[2].ToString();
            ownerName = personData[3].ToString();
            spriteId = personData[4].ToString();
            badgeNum = (int)personData[8];
            power = (int)personData[7];
            timeStr = personData[9].ToString();
            dialogMsg = personData[6].ToString();
        }

        public void RefreshView()
        {
            nameLbl.text = ownerName;
            // Only the first child is removed, so the icon node is assumed to hold at most one
            // role model from an earlier refresh.
            if (icon.transform.childCount > 0)
            {
                GameObject.Destroy(icon.transform.GetChild(0).gameObject);
            }
            // When no prefab is found the icon node stays empty, but the labels and markers are
            // still updated.
            var role = Statics.GetRolePrefab(spriteId);
            if (role != null)
            {
                role.transform.parent = icon.transform;
                // Layer 5 is Unity's built-in UI layer; it is copied to the role's first child so
                // that child also renders with the UI.
                role.layer = 5;
                role.transform.localPosition = Vector3.zero;
                role.transform.localScale = Vector3.one;
                if (role.transform.childCount > 0)
                {
                    role.transform.GetChild(0).gameObject.layer = role.layer;
                }
            }
            info1Lbl.text = string.Format("徽章: {0}", badgeNum);
            info2Lbl.text = string.Format("战力: {0}", power);
            info3Lbl.text = timeStr;
            dialogLbl.text = dialogMsg;
            transform.localPosition = position;
            markLeft.transform.gameObject.SetActive(false);
            markLeftTop.transform.gameObject.SetActive(false);
            markLeftBottom.transform.gameObject.SetActive(false);
            markRight.transform.gameObject.SetActive(false);
            markRightTop.transform.gameObject.SetActive(false);
            markRight.transform.gameObject.SetActive(false);
            markRightBottom.transform.gameObject.SetActive(false);
            markDown.transform.gameObject.SetActive(false);
            markUp.transform.gameObject.SetActive(false);
            // A direction not listed here leaves every marker hidden, because all of them were
            // switched off just above.
            switch (dir)
            {
                case "left":
                    markLeft.transform.gameObject.SetActive(true);
                    break;
                case "leftTop":
                    markLeftTop.transform.gameObject.SetActive(true);
                    break;
                case "leftBottom":
                    markLeftBottom.transform.gameObject.SetActive(true);
                    break;
                case "right":
                    markRight.transform.gameObject.SetActive(true);
                    break;
                case "rightTop":
                    markRightTop.transform.gameObject.SetActive(true);
                    break;
                case "rightBottom":
                    markRightBottom.transform.gameObject.SetActive(true);
                    break;
                case "up":
                    markUp.transform.gameObject.SetActive(true);
                    break;
                case "down":
                    markDown.transform.gameObject.SetActive(true);
                    break;

            }

        }

        /// <summary>
        /// Static, so it is shared by every panel: it stays true from fadeOut until the next Show
        /// resets it.
        /// </summary>
        static bool isFading = false;
        public static void Show(JArray data)
        {
            Close();
            isFading = false;
            var onCreateWindow = new System.Action<GameObject>((window) =>
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            });
            InstantiateView(@"Views/AreaView/AreaIslandInfoPanelView",
                onCreateWindow, null, string.Empty, false);
        }

        /// <summary>
        /// Adds a new TweenAlpha component each time it runs, so isFading is set first to keep
        /// FadeOut from stacking tweens.
        /// </summary>
        private void fadeOut()
        {
            isFading = true;
            TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
            ta.from = 1f;
            ta.to = 0f;
            ta.AddOnFinished(() =>
            {
                Close();
            });
            ta.duration = 0.2f;
            ta.PlayForward();
        }

        /// <summary>
        /// Does nothing when no panel exists or a fade is already running.
        /// </summary>
        public static void FadeOut()
        {
            if (ctrl != null && !isFading)
            {
                ctrl.fadeOut();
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
