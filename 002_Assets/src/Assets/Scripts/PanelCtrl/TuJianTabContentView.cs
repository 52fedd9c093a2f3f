/*
 * Coroutine that hides the quality tabs the list does not contain, then selects the first
 * remaining tab once the tab grid has refreshed.
 */
using System.Collections;
using System.Linq;
using Game;
using UnityEngine;

public partial class TuJianTabContent
{
    // 只显示已有品质的页签，并选中第一个
    IEnumerator _RefreshView()
    {
        // FlashGold entries count as Gold, so both share the Gold tab. Tab objects are matched by
        // name against these enum names, which is why Enum.Parse below can read first.name back.
        myQualityTypes = list.Select(n => (n.quality == QualityType.FlashGold ? QualityType.Gold : n.quality).ToString()).Distinct().ToList();
        UIToggle first = null;
        foreach (Transform item in tabGrid.transform)
        {
            bool has = myQualityTypes.Contains(item.name);
            item.gameObject.SetActive(has);
            if (has && first == null)
            {
                first = item.GetComponent<UIToggle>();
            }
        }
        yield return StartCoroutine(_refreshTabGrid());
        if (first == null)
        {
            yield break;
        }
        // Setting value on a toggle that is already on does not change it, so the tab content is
        // refreshed directly instead.
        if (first.value)
        {
            RefreshTab((QualityType)System.Enum.Parse(typeof(QualityType), first.name));
        }
        else
        {
            first.value = true;
        }
    }
}
