/*
 * Shows a tooltip with a prop's full description in the inventory. The first Show call runs Init.
 * Show then places BG at the target's world position, sets the text, sizes BG's collider to the
 * inventory panel's clip region and pops it in. Clicking BG pops it out and deactivates the
 * tooltip.
 */
using DG.Tweening;
using Game;
using UnityEngine;

public class PackDesc : MonoBehaviour {

    private Transform BG;
    private UIPanel Panel;
    private UILabel Label;

	// Use this for initialization
	void Start () {
	    
	}


    void Init()
    {
        BG = transform.FindChild("BG");
        Label = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "Label");
        Panel = CtrlBase<InventoryModel, InventoryCtrl>.ctrl.GetComponent<UIPanel>();
        UIEventListener.Get(BG.gameObject).onClick += Hide;
    }
    void SetDragArea()
    {
        BoxCollider col = BG.GetComponent<BoxCollider>();
        Vector4 range = Panel.finalClipRegion;
        // The collider covers the panel's clip rectangle: its center is the clip's x and y minus
        // BG's offset, and its size is the clip's z and w. A clip of (0,0,600,800) with BG at
        // (100,50) gives a center of (-100,-50) and a size of 600×800.
        col.center = new Vector3(range.x, range.y, 0) - BG.transform.localPosition;
        col.size = new Vector3(range.z, range.w, 0);
    }


    public void Show(GameObject target, string message)
    {
        if (BG == null)
        {
            Init();
        }
        gameObject.SetActive(true);
        // BG's position and scale are reset first, because the conversion below uses BG's own
        // world-to-local matrix.
        BG.transform.localPosition = new Vector3(0, 0, 0);
        BG.transform.localScale = Vector3.one;
        Vector3 worldPos = target.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(0, 0, 0));
        BG.transform.localPosition = BG.transform.worldToLocalMatrix.MultiplyPoint(worldPos);
        Label.text = message;
        SetDragArea();
        BG.gameObject.PopAnimate();
    }


    void Hide(GameObject go)
    {
        BG.gameObject.PopAnimate(false, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
