/*
 * Subclasses override OnSetItemData; the base ignores the data.
 */
using UnityEngine;

/// <summary>
/// AdvenceListContent列表项的基类，列表为每一行调用OnSetItemData(行号, 数据)
/// </summary>
public class BaseListItem : MonoBehaviour
{
    public virtual void OnSetItemData(int index, object obj)
    {
    }
}
