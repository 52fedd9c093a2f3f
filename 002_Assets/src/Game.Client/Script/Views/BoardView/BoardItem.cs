/*
 * Fills one board entry's title and content labels and lets the entry drag the given scroll view.
 * A UIDragScrollView is added only when none is attached, so repeated updates reuse the same
 * component.
 */
using UnityEngine;

namespace Game
{
    public class BoardItem : MonoBehaviour
    {
        public void UpdateData(InnerBoardModel.BoardItemData data, UIScrollView scrollView)
        {
            gameObject.GetChildUILabel("TitleLabel").text = data.sTitle;
            gameObject.GetChildUILabel("ContentLabel").text = data.sContent;
            UIDragScrollView drag = gameObject.GetComponent<UIDragScrollView>();
            if (drag == null)
            {
                drag = gameObject.AddComponent<UIDragScrollView>();
            }
            drag.scrollView = scrollView;
        }
    }
}
