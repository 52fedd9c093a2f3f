/*
 * Keeps a pool of row objects indexed like the data. SetData creates missing rows from the
 * template, activates and fills the first dataList.Count rows, hides the rest, re-clamps index and
 * lays the rows out again. RemoveItem and getItemList use the same pool. Rows beyond the data
 * count stay hidden and are reused by the next SetData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 数据列表：按数据为每行克隆一个列表项（itemPrefab，未指定时用第一个子节点作模板），
/// 调用其BaseListItem.OnSetItemData，再由UIGrid/UITable排列。多余的行隐藏以备复用。
/// </summary>
public class AdvenceListContent : MonoBehaviour
{
    public GameObject itemPrefab;

    private GameObject template;
    private List<object> dataList = new List<object>();
    private readonly List<GameObject> rows = new List<GameObject>();
    private int _index;

    //当前显示在最上面的数据行号
    public int index
    {
        get { return _index; }
        // Clamped to 0..Count-1, or to 0 for an empty list. With 5 rows, setting 9 stores 4.
        set { _index = Mathf.Clamp(value, 0, Mathf.Max(0, dataList.Count - 1)); }
    }

    private GameObject GetTemplate()
    {
        if (template == null)
        {
            template = itemPrefab;
            if (template == null && transform.childCount > 0)
            {
                template = transform.GetChild(0).gameObject;
                // A child used as the template is hidden, so it never shows as a data row.
                template.SetActive(false);
            }
        }
        return template;
    }

    public void SetData(List<object> data)
    {
        // The list is copied, so later changes to the caller's list do not reach the view until
        // SetData runs again.
        dataList = data != null ? data.ToList() : new List<object>();
        GameObject prefab = GetTemplate();
        if (prefab == null)
        {
            Debug.LogWarning(name + ": AdvenceListContent has no item template");
            return;
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            if (i >= rows.Count)
            {
                rows.Add(null);
            }
            if (rows[i] == null)
            {
                rows[i] = NGUITools.AddChild(gameObject, prefab);
            }
            GameObject row = rows[i];
            row.name = prefab.name + "_" + i;
            row.SetActive(true);
            BaseListItem item = row.GetComponent<BaseListItem>();
            if (item != null)
            {
                item.OnSetItemData(i, dataList[i]);
            }
        }
        for (int i = dataList.Count; i < rows.Count; i++)
        {
            if (rows[i] != null)
            {
                rows[i].SetActive(false);
            }
        }
        // Re-applies the clamp, because the data count may have shrunk.
        index = _index;
        Reposition();
    }

    private void Reposition()
    {
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
            return;
        }
        UITable table = GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
    }

    public BaseListItem[] getItemList()
    {
        return rows.Take(dataList.Count).Where(n => n != null).Select(n => n.GetComponent<BaseListItem>()).Where(n => n != null).ToArray();
    }

    public void RemoveItem(object data)
    {
        if (dataList.Remove(data))
        {
            SetData(dataList);
        }
    }
}
