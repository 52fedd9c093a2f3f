/*
 * A click on this object adds 1000 copies of item under Grid, labelled List1 to List1000, then
 * repositions the grid and updates the parent scroll view's scrollbars.
 */
using UnityEngine;

public class InfiListDemo : MonoBehaviour
{
    public GameObject item;
    public GameObject Grid;

    private UIGrid grid;
    private UIScrollView sv;

    void Start ()
    {
        grid = Grid.GetComponent<UIGrid>();
        // The scroll view is found by searching upward from Grid.
        sv = NGUITools.FindInParents<UIScrollView>(Grid);
    }
	
	void Update ()
    {
	
	}

    private void OnClick()
    {
        for(int i = 0, size = 1000; i < size; i++)
        {
            GameObject obj = NGUITools.AddChild(Grid, item);
            UILabel lab = obj.GetComponentInChildren<UILabel>();
            lab.text = "List" + (i + 1);
        }
        grid.Reposition();
        sv.UpdateScrollbars(true);
    }
}
