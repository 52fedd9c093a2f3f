/*
 * Calls HostWeaponPanelCtrl.CheckWeaponScrollHandler with false when a drag starts, and with true
 * on drag end or click.
 */
using Game;
using UnityEngine;

public class HostWeaponItemAction : MonoBehaviour
{
    private void OnDragStart()
    {
        HostWeaponPanelCtrl.CheckWeaponScrollHandler(false);
    }

    private void OnDragEnd()
    {
        HostWeaponPanelCtrl.CheckWeaponScrollHandler(true);
    }

    private void OnClick()
    {
        HostWeaponPanelCtrl.CheckWeaponScrollHandler(true);
    }
}
