/*
 * Forwards list drag start, drag end and every LateUpdate to HostWeaponPanelCtrl's static
 * handlers.
 */
using UnityEngine;

public class HostWeaponPanelListAction : MonoBehaviour {

	void OnDragStart()
	{
		Game.HostWeaponPanelCtrl.CheckWeaponScrollHandler(false);
	}

	void OnDragEnd()
	{
		Game.HostWeaponPanelCtrl.CheckWeaponScrollHandler(true);
	}

	void LateUpdate()
	{
		Game.HostWeaponPanelCtrl.ActionHandler();
	}
}
