/*
 * Snaps the horizontal scroll bar to the nearest tenth once a drag has ended and the bar value has
 * stopped changing between frames.
 */
using UnityEngine;

public class HostWeaponPanelListDrag : MonoBehaviour {

    private float lastHvalue;             // 最近的值
    private bool canChecked;        // 是否可以检查

    private UIProgressBar hBar;

    private float endPro;

    private bool canSet;
    
	void Awake()
	{
		lastHvalue = 0;
        canChecked = false;
        hBar = transform.GetComponent<UIScrollView>().horizontalScrollBar;
        canSet = false;
	}
    
    /// <summary>
    /// Any drag frame cancels settling and any snap in progress.
    /// </summary>
    void OnDrag()
    {
        canChecked = false;
        canSet = false;
        //最后取得的值
        lastHvalue = hBar.value;
    }
    
    void OnDragEnd()
    {
        canChecked = true;

        endPro = 0;
    }
    
	void LateUpdate () 
    {
        if (canChecked)
        {
            if (lastHvalue == hBar.value)
            {
                canChecked = false;
                canSet = true;

                // Rounds twice, first to two decimals and then to one: 0.4372 becomes 0.44 and
                // then 0.4, the target that SpringLerp eases toward.
                endPro = float.Parse(float.Parse(lastHvalue.ToString("0.00")).ToString("0.0"));

                Debug.LogWarning("停止"+lastHvalue+","+ endPro);
            }

            else
            {
                lastHvalue = hBar.value;
            }
        }

        if (canSet)
        {
            hBar.value = NGUIMath.SpringLerp(hBar.value, endPro, 10, RealTime.deltaTime);

            // Snapping stops only when the bar value equals the target exactly.
            if (hBar.value == endPro)
            {
                canSet = false;
            }
        }
	}
}
