/*
 * Handles one team slot in a team edit screen. The slot shows a role, an empty place or a lock,
 * chosen by whether data is set and whether the slot index is below the controller's maximum team
 * size. Outside sort mode, a press held past 0.5 s calls the controller's OnSortClick; in sort
 * mode, role slots can be dragged. While dragging, a pause of more than 0.3 s over another valid
 * slot swaps the slots through the main controller, and releasing snaps the item to its current
 * index. Each slot tween is counted in movingItemCount, so no new drag starts until all of them
 * finish.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class DragDropCtrl : UIDragDropItem
    {
        private enum State
        {
            role,
            empty,
            locked,
        }


        [HideInInspector] public int iItemIndex; //槽点位置.
        [HideInInspector] public DuiWuEditCtrl mainCtrl;

        private UIButton button;
        private bool isDraging;

        private Vector3 previousPos;
        private float fStillTime;
        private Transform _transform;
        private Vector3 stillPos;

        public HeroModule data;

        private bool adjustedDepth;

        private bool longTapEnabled = false;
        private bool longTapCheckEnabled = false;
        private float pressDownTime;
        /// <summary>
        /// Example: with iMaxTeamNumber 4, slot 3 without data is empty and slot 4 without data is
        /// locked; any slot holding data is a role.
        /// </summary>
        private State state
        {
            get
            {
                if (data == null)
                {
                    if (iItemIndex < mainCtrl.iMaxTeamNumber)
                        return State.empty;
                    return State.locked;
                }
                return State.role;
            }
        }

        protected override void Start()
        {
            base.Start();
            _transform = transform;
            button = GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, OnItemClick);
            UIEventListener.Get(gameObject).onPress = OnItemPress;
        }

        protected override void Update()
        {
            base.Update();
            CheckLongStill();
            CheckLongTap();
        }


        private void CheckLongTap()
        {
            if (longTapCheckEnabled)
            {
                // Fires once per press. The check flag is cleared, and longTapEnabled is set so
                // that OnItemClick swallows the click that follows the release.
                if (Time.time - pressDownTime > 0.5f)
                {
                    longTapCheckEnabled = false;
                    longTapEnabled = true;
                    mainCtrl.OnSortClick();
                }
            }
        }

        private void CheckLongStill()
        {
            var localPosition = _transform.localPosition;
            if (isDraging)
            {
                // The item counts as still only while its position exactly equals the one stored
                // on an earlier frame; any change stores the new position instead of adding time.
                if (previousPos == localPosition)
                {
                    fStillTime += Time.deltaTime;

                    if (fStillTime > 0.3)
                    {
                        // stillPos remembers where the last swap was tried, so resting on one spot
                        // calls LongStill once rather than every 0.3 s.
                        if (stillPos != previousPos)
                        {
                            LongStill();
                            stillPos = new Vector3(previousPos.x, previousPos.y, previousPos.z);
                        }
                        fStillTime = 0;
                    }
                }
                else
                {
                    previousPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
                }
            }
        }

        private void LongStill()
        {
            var targetIndex = mainCtrl.GetIndexByPosition(_transform.localPosition);
            // -1 means no slot lies under the item; its own index needs no swap.
            if (targetIndex == -1 || targetIndex == iItemIndex) return;
            // Targets at or beyond GetShangZhenItemNumber are ignored.
            if (targetIndex >= mainCtrl.GetShangZhenItemNumber()) return;
            mainCtrl.MoveItems(targetIndex, iItemIndex);
            // Only the index is adopted here, since the item is still following the drag; the
            // release later snaps it to this slot.
            iItemIndex = targetIndex;
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            // Snaps to the slot last taken in LongStill, or back to the starting slot if no swap
            // happened.
            MoveTo(iItemIndex);
            // 松开的时候才开始晃动
            GetComponent<IOSWiggle>().StartWiggling();
            base.OnDragDropRelease(surface);

            isDraging = false;
        }

        protected override void OnDragDropStart()
        {
            // A drag is refused while any slot tween is running, outside sort mode, or on a slot
            // without a role; clearing mDragging cancels the base drag.
            if (mainCtrl.movingItemCount != 0 || !mainCtrl.sortFlag || state != State.role)
            {
                mDragging = false;
                return;
            }
            base.OnDragDropStart();
            // 拖拽的时候停止晃动
            GetComponent<IOSWiggle>().StopWiggling();

            // Raised by 100 so the dragged item draws above the other slots; OnMoveEnd lowers it
            // by the same amount after the snap.
            NGUITools.AdjustDepth(gameObject, 100);
            adjustedDepth = true;

            isDraging = true;
        }

        public void MoveTo(int index)
        {
            // Each MoveTo is matched by a decrement in OnMoveEnd, which keeps OnDragDropStart
            // blocked until every snap finishes.
            mainCtrl.movingItemCount++;
            Vector3 resultPosition = mainCtrl.shangzhenPositionList[index];
            iItemIndex = index;
            // The role's site is kept equal to the slot index, so data must be set when this runs.
            data.iSite = index;
            DOTween.Kill(gameObject);
            transform.DOLocalMove(resultPosition, 0.3f).OnComplete(OnMoveEnd).SetEase(Ease.Unset);
           

        }

        private void OnMoveEnd()
        {
            if (adjustedDepth)
            {
                NGUITools.AdjustDepth(gameObject, -100);
                adjustedDepth = false;
            }
            mainCtrl.movingItemCount--;
        }

        private void OnItemPress(GameObject go, bool state)
        {
            if (mainCtrl.sortFlag)
            {
                // Presses on empty or locked slots are ignored in both modes.
                if (data == null) return;
                DOTween.Kill(gameObject);
                if (state)
                    gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.25f);
                else
                    gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
            }
            else
            {
                if (data == null) return;
                // Releasing before 0.5 s clears the flag, so CheckLongTap never fires for a short
                // press.
                longTapCheckEnabled = state;
                if (state)
                {
                    pressDownTime = Time.time;
                }
            }
        }

        private void OnItemClick()
        {
            if (longTapEnabled)
            {
                longTapEnabled = false;
                return;
            }
            switch (state)
            {
                case State.role:
                    mainCtrl.SetSelectedParent(gameObject);
                    Messenger.Broadcast(NotifyTypes.OpenTeamEditRoleWindow, data.iId);
                    break;
                case State.empty:
                    mainCtrl.SetSelectedParent(gameObject);
                    // Opens the list editor with a new list built from the model's beiZhanList.
                    Messenger.Broadcast(NotifyTypes.OpenTeamListEdit, mainCtrl.model.beiZhanList.ToList(), TeamListEditModel.Type.SingleUP);
                    break;
            }
        }

        public void RefreshRoleView(HeroModule item)
        {
            var roleBtnImg = GetComponent<UIButton>();
            data = item;
            roleBtnImg.normalSprite = Singleton<BGQualityMapping>.It.Get(item.iQuality.ToString()).sprite;

            NGUIUtility.GetChild(gameObject, "LockSprite", false).SetActive(false);

            var tpSprite = NGUIUtility.GetChild(gameObject, "TPSprite", false);
            // The TP badge shows only when both breakthroughLevel and perfectMix are nonzero.
            bool tpOver = item.breakthroughLevel != 0 && item.perfectMix != 0;
            tpSprite.SetActive(tpOver);
            if (tpOver)
            {
                var tpLabel = NGUIUtility.GetChildComponent<UILabel>(tpSprite, "TPLabel");
                tpLabel.text = item.breakthroughPer;
            }
            var modelImg = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "Role");
            HeroMapping.Hero roleMapping = Mapping.GetRoleMapping(item.sIconId);
            Sprite[] sprites = Statics.GetAllSprite(roleMapping.sprite);
            // Uses the second sprite of the role sheet. MakePixelPerfect sets its native size and
            // width and height are then doubled, so a 60 by 80 sprite ends at 120 by 160. With one
            // sprite or fewer, the previous image stays.
            if (sprites.Length > 1)
            {
                modelImg.sprite2D = sprites[1];
                UIWidget tager = modelImg.GetComponent<UIWidget>();
                tager.MakePixelPerfect();
                tager.width = tager.width * 2;
                tager.height = tager.height * 2;
            }
        }

        public void RefreshEmptyView()
        {
            var roleBtnImg = GetComponent<UIButton>();
            roleBtnImg.normalSprite = "renwupinzhidise kong";
            var modelImg = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "Role");
            modelImg.sprite2D = null;
            NGUIUtility.GetChild(gameObject, "TPSprite", false).SetActive(false);
            NGUIUtility.GetChild(gameObject, "LockSprite", false).SetActive(false);
            // With data cleared, state reports empty or locked, which blocks dragging and changes
            // what a click opens.
            data = null;
        }

        public void RefreshLockView()
        {
            NGUIUtility.GetChild(gameObject, "LockSprite", false).SetActive(true);
            NGUIUtility.GetChild(gameObject, "TPSprite", false).SetActive(false);
            var modelImg = NGUIUtility.GetChildComponent<UI2DSprite>(this.gameObject, "Role");
            modelImg.sprite2D = null;
            data = null;
        }
    }
}
