/*
 * Endlessly scrolls two side-by-side sprite tiles to the left. Awake places child 0 at x=0 and
 * child 1 one tile width to its right. Update moves the parent left by step.x × 30 units per
 * second.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    private float tileWidth;
    public Vector3 step = new Vector3(0, 0, 0);
    public float offsetY;

    void Awake()
    {
        tileWidth = transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
        var your_prefab_1 = transform.GetChild(0);
        var your_prefab_2 = transform.GetChild(1);

        your_prefab_1.localPosition = new Vector3(0, offsetY, 0);
        your_prefab_2.localPosition = new Vector3(tileWidth, offsetY, 0);
    }

    void Update()
    {
        var pos = transform.localPosition;
        Vector3 v = new Vector3(pos.x - Time.deltaTime * step.x * 30, pos.y, pos.z);
        // Once the parent has travelled a full tile width it jumps back to zero, where the second
        // tile has taken the first one's place.
        if (Mathf.Abs(v.x) >= tileWidth)
        {
            v = Vector3.zero;
        }
        transform.transform.localPosition = v;
    }
}
