/*
 * Runs the team-edit window: a 5-column grid of 25 drag-drop slots showing the heroes on the
 * lineup, with the remaining heroes held in a reserve list. Show fills both lists from JSON
 * arrays, lays out the grid and slides the window in. The up, down and replace actions open the
 * list editor window. Its echoes come back through ReplaceEcho, UpEcho and DownEcho, which edit
 * both lists and redraw the grid. A sort toggle wiggles the filled slots, and its second press
 * posts the lineup order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using Game;

public class DuiWuEditCtrl : CtrlBase<DuiWuEditModel, DuiWuEditCtrl>, ICtrlBase
{
	UIButton backButton;
	UIButton sortButton;
	UIButton upButton;
	UIButton downButton;
	UIButton teamButton;

	/// <summary>
	/// True while sort mode is on; the sort button's sprite and the disabled state of the other
	/// buttons follow it, and Shake does nothing while it is false.
	/// </summary>
	[HideInInspector]
	public bool sortFlag;

	UILabel xgLabel;
	UILabel sbLabel;
	UILabel fyLabel;
	UILabel wzLabel;

	UIButton fireButton;

	/// <summary>
	/// Grid geometry in local units: each slot is 90 wide with 10 between slots, so one slot step
	/// is 100; GetItemPosition and GetIndexByPosition both depend on these values.
	/// </summary>
	const int spriteWidth = 90;
	const int interval = 10;
	const int startX = 48;
	const int startY = 0;

	[HideInInspector]
	public GameObject itemsTable;
	[HideInInspector]
	public int movingItemCount;
	[HideInInspector]
	public GameObject selectedItem;
	[HideInInspector]
	public GameObject xuanZhongGameObject;
	/// <summary>
	/// Centre of every grid slot, by slot index, rebuilt on each RefreshView.
	/// </summary>
	[HideInInspector]
	public List<Vector3> shangzhenPositionList = new List<Vector3>();

	/// <summary>
	/// Number of unlocked slots, copied from the player's member limit in RefreshView; slots at or
	/// past it show the locked view.
	/// </summary>
	[HideInInspector]
	public int iMaxTeamNumber;
	[HideInInspector]
	public GameObject tipGameObject;
	public GameObject teamStates;

	public DuiWuEditCtrl() { }

	void Start()
	{
		NetWork.Post(Modules.HeartBeatModule, new JArray(), 1f, null);
	}

	void Update()
	{
	}

	protected override void InitLinks()
	{
        backButton = this.GetChildComponent<UIButton>("BackButton");
		sortButton = this.GetChildComponent<UIButton>("SortButton");
		upButton = this.GetChildComponent<UIButton>("UpButton");
		downButton = this.GetChildComponent<UIButton>("DownButton");
		tipGameObject = GetChild("TipSprite");
		itemsTable = GetChild("ItemContainer");
		teamButton = GetChildUIButton("Button");
		fireButton = GetChildUIButton("FireButton");
		teamStates = GetChild("TeamStates");
		xgLabel = NGUIUtility.GetChildComponent<UILabel>(teamStates, "XGLabel");
		sbLabel = NGUIUtility.GetChildComponent<UILabel>(teamStates, "SBLabel");
		fyLabel = NGUIUtility.GetChildComponent<UILabel>(teamStates, "FYLabel");
		wzLabel = NGUIUtility.GetChildComponent<UILabel>(teamStates, "WZLabel");
		// The tip marker starts hidden.
		UpdateAllNotice(false);
    }

	protected override void InitEventListeners()
	{
		EventDelegate.Set(backButton.onClick, OnBack);
		EventDelegate.Set(fireButton.onClick, OnFire);
		EventDelegate.Set(sortButton.onClick, OnSortClick);
		EventDelegate.Set(upButton.onClick, OnUp);
		EventDelegate.Set(downButton.onClick, OnDown);
        EventDelegate.Set(teamButton.onClick, OnTeamClick);
    }

	void OnFire()
	{
		Messenger.Broadcast(NotifyTypes.OpenBatchFireWindow);
	}

	void OnTeamClick()
	{
		Messenger.Broadcast<bool>(NotifyTypes.OpenFireWindow, true);
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	void OnUp()
	{
		// OnUp offers the reserve heroes for the lineup and OnDown offers the lineup heroes for
		// removal. ToList hands the editor a new list holding the same hero objects, and the echo
		// handlers later find those heroes by id in the editor's list.
		Messenger.Broadcast<List<HeroModule>, TeamListEditModel.Type>(NotifyTypes.OpenTeamListEdit, model.beiZhanList.ToList(), TeamListEditModel.Type.MutiUp);
    }

	void OnDown()
	{
		Messenger.Broadcast<List<HeroModule>, TeamListEditModel.Type>(NotifyTypes.OpenTeamListEdit, model.shangZhenList.ToList(), TeamListEditModel.Type.MutiDown);
    }

	void OnReplaceButtonClick()
	{
		if(selectedItem != null)
		{
			// The selected hero goes first, ahead of the whole reserve, so the editor can either
			// take it off or swap it for a reserve hero.
			List<HeroModule> list = new List<HeroModule>();
			list.Add(selectedItem.GetComponent<DragDropCtrl>().data);
			list.AddRange(model.beiZhanList);
			Messenger.Broadcast<List<HeroModule>, TeamListEditModel.Type>(NotifyTypes.OpenTeamListEdit, list, TeamListEditModel.Type.Replace);
		}
	}

	void OnDetailButtonClick()
	{
		if(selectedItem != null)
		{
			Messenger.Broadcast<int>(NotifyTypes.OpenMemberDetailWindow, selectedItem.GetComponent<DragDropCtrl>().data.iId);
		}
	}

	void OnBack()
	{
		SlideOut();
		Messenger.Broadcast(NotifyTypes.BackBtnGuideCallback);
	}

	public void OnSortClick()
	{
		UISprite sprite = NGUIUtility.GetChildComponent<UISprite>(sortButton.gameObject, "Sprite");
		// The first press enters sort mode. The second press leaves it, orders the lineup by
		// iSite, posts the hero ids in that order to OrderSites, stops the wiggle and re-enables
		// the buttons.
		if(sortFlag)
		{
			sprite.spriteName = "text_paixu";
			sortFlag = false;
			model.shangZhenList.Sort((x, y) => {
				return x.iSite.CompareTo(y.iSite);
			});
			NetWork.Post(Modules.OrderSites, new JArray(model.shangZhenList.Select(n => n.iId)));
			RepositionItems(itemsTable);
			EnableButtons(true);
		}
		else
		{
			EnableButtons(false);
			sprite.spriteName = "text_queding";
			sortFlag = true;
			Shake();
		}
		// Any selection highlight is hidden on both presses.
		if(xuanZhongGameObject != null && xuanZhongGameObject.activeInHierarchy)
		{
			xuanZhongGameObject.SetActive(false);
		}
	}

	private void EnableButtons(bool flag)
	{
		backButton.isEnabled = flag;
		fireButton.isEnabled = flag;
		upButton.isEnabled = flag;
		downButton.isEnabled = flag;
		teamButton.isEnabled = flag;
	}

	public void UpdateData(JArray data)
	{
	}

	public void RequestPopertyEcho(JArray propertyData)
	{
		// In propertyData, index 0 is first attack, 1 is defence, 2 is dodge and 3 is king;
		// RefershTeamState shows them on the labels in a different order.
		model.iFirstAttack = (int)propertyData[0];
		model.iDefence = (int)propertyData[1];
		model.iDodge = (int)propertyData[2];
		model.iKing = (int)propertyData[3];
		RefershTeamState();
	}

	public void UpdateData(JArray data, JArray propertyData)
	{
		// Both lists are rebuilt from scratch: a hero with iSite 0 or more joins the lineup, and a
		// negative site puts it in reserve. List order follows data[0], not iSite.
		model.shangZhenList.Clear();
		model.beiZhanList.Clear();
		model.iFirstAttack = (int)propertyData[0];
		model.iDefence = (int)propertyData[1];
		model.iDodge = (int)propertyData[2];
		model.iKing = (int)propertyData[3];
		foreach(JArray obj in (JArray)data[0])
		{
			HeroModule heroData = new HeroModule(obj);
			if(heroData.iSite >= 0)
			{
				model.shangZhenList.Add(heroData);
			}
			else
			{
				model.beiZhanList.Add(heroData);
			}
		}
	}

	public void RefreshView()
	{
		// Needs at least 25 children under itemsTable. Example with 3 lineup heroes and a member
		// limit of 5: slots 0 to 2 show heroes, slots 3 and 4 show empty, and slots 5 to 24 show
		// locked.
		iMaxTeamNumber = PlayerStateCtrl.ctrl.model.iMemberMax;
		// roleCtrls is rebuilt in slot order here; GetChildByIndex and Shake search it.
		model.roleCtrls.Clear();

		shangzhenPositionList.Clear();
		for(int i = 0; i < 25; i ++)
		{
			GameObject itemGameObject = itemsTable.transform.GetChild(i).gameObject;

			Vector3 position = GetItemPosition(i);
			shangzhenPositionList.Add(position);

			DragDropCtrl dragDrop = itemGameObject.GetComponent<DragDropCtrl>();
			if(i < model.shangZhenList.Count)
			{
				HeroModule data = model.shangZhenList[i];
				dragDrop.RefreshRoleView(data);
			}
			else if(i >= model.shangZhenList.Count && i < iMaxTeamNumber)
			{
				dragDrop.RefreshEmptyView();
			}
			else
			{
				dragDrop.RefreshLockView();
			}
			dragDrop.transform.localPosition = position;
			dragDrop.mainCtrl = this;
			dragDrop.iItemIndex = i;
			model.roleCtrls.Add(dragDrop);
		}
		RefershTeamState();
    }

	public void RefershTeamState()
	{
		xgLabel.text = model.iFirstAttack.ToString();
		sbLabel.text = model.iDodge.ToString();
		fyLabel.text = model.iDefence.ToString();
		wzLabel.text = model.iKing.ToString();
	}

	internal void UpdateAllNotice(bool flag)
	{
		tipGameObject.SetActive(flag);
	}

	public Vector3 GetItemPosition(int i)
	{
		// Centre of slot i: column i % 5 and row i / 5, each one step of 100, offset by half a
		// slot. Example for i = 7: x = 48 + 45 + 100 * 2 = 293 and y = -(45 + 100 * 1) = -145.
		return new Vector3(startX + spriteWidth / 2 + (spriteWidth + interval) * (i % 5), -(startY + spriteWidth / 2 + (spriteWidth + interval) * Mathf.FloorToInt(i / 5f)), 0);
	}

	public int GetIndexByPosition(Vector3 pos)
	{
		// Inverse of GetItemPosition. It returns -1 for negative x, for a point above the grid and
		// for the 10-unit gap between rows. A gap between columns counts toward the column on its
		// right, and any x beyond 438 maps to column 4. Example (293, -145): yOffset 145,
		// remainder 45, row 1; unit = (293 - 48 - 90) / 100 = 1.55, ceiling 2; index 2 + 5 = 7.
		int x = 0;
		int y = 0;
		float xOffset = pos.x;
		float yOffset = -pos.y;
		float yModul = yOffset % (spriteWidth + interval);
		if(yModul > spriteWidth || yModul < 0 || xOffset < 0)
		{
			return -1;
		}
		y = Mathf.FloorToInt(yOffset / (spriteWidth + interval));
		if(xOffset < (startX + spriteWidth))
		{
			x = 0;
		}
		else
		{
			float unit = (xOffset - startX - spriteWidth) / (spriteWidth + interval);
			if(unit > 3f)
			{
				x = 4;
			}
			else
			{
				x = Mathf.CeilToInt(unit);
			}
		}
		return x + y * 5;
	}

	public static new void Show(JArray data, JArray propertyData)
	{
		// Order matters: the lists must be filled before RefreshView lays out the grid, and the
		// window slides in only after the grid is drawn.
		Action<GameObject> ready = delegate (GameObject window)
		{
			DuiWuEditCtrl ctrl = window.GetComponent<DuiWuEditCtrl>();
			ctrl.UpdateData(data, propertyData);
			ctrl.RefreshView();
			ctrl.SlideIn();

		};
		InstantiateView("Views/DuiWuEditView/DuiWuEditView", ready, null);
	}

	public void SlideOut()
	{
		ShowAllVisibleWindow();
		// Other windows are shown again before the slide starts, and this window closes only when
		// the slide-down ends; SlideIn hides them only after its slide-up ends.
		Slide(false, Vector3.down, delegate
		{
			Close();
		});
	}

	public void SlideIn()
	{
		NGUITools.BringForward(gameObject);
		Slide(true, Vector3.up, delegate
		{
			HideAllVisibleWindow();

		});
	}

	private void Shake()
	{
		if(!sortFlag)
		{
			return;
		}
		// Only slots whose data is non-null wiggle.
		IEnumerable<DragDropCtrl> children = model.roleCtrls.Where(child => child.data != null);
		foreach(DragDropCtrl child in children)
		{
			child.GetComponent<IOSWiggle>().StartWiggling();
		}
	}

	private void RepositionItems(GameObject con)
	{
		// Stops the wiggle on every wiggling child of the container; positions are not changed
		// here.
		for (int i = 0, imax = con.transform.childCount; i < imax; ++i)
		{
			Transform t = con.transform.GetChild(i);

			IOSWiggle w = t.GetComponent<IOSWiggle>();
			if(w != null && w.isWiggling)
			{
				w.StopWiggling();
			}
		}
	}

	public void MoveItems(int fromIndex, int toIndex)
	{
		// All items are gathered before any item moves, so every lookup by iItemIndex sees the
		// layout as it stood before the shift.
		List<GameObject> goList = new List<GameObject>();
		int maxIndex = Mathf.Max(toIndex, fromIndex);
		int minIndex = Mathf.Min(toIndex, fromIndex);
		// fromIndex and toIndex must differ, because flag is the sign of their difference found by
		// division. Example from 2 to 5: flag 1, cnt 3, and the items at slots 2, 3 and 4 move to
		// 3, 4 and 5; the item at toIndex is not moved here.
		int flag = (toIndex - fromIndex) / Mathf.Abs(toIndex - fromIndex);
		int cnt = maxIndex - minIndex;
		for(int i = 0; i < cnt; i ++)
		{
			int itemIndex = fromIndex + i * flag;
			GameObject child = GetChildByIndex(itemIndex);
			goList.Add(child);
		}
		for(int i = 0; i < cnt; i++)
		{
			int itemIndex = fromIndex + i * flag;
			GameObject go = goList[i];
			DragDropCtrl dragDropCtrl = go.GetComponent<DragDropCtrl>();
			dragDropCtrl.MoveTo(itemIndex + 1 * flag);
		}
	}

	public GameObject GetChildByIndex(int index)
	{
		// Null when no slot control carries that index.
		DragDropCtrl target = model.roleCtrls.FirstOrDefault(n => n.iItemIndex == index);
		return  (target != null) ? target.gameObject : null;
	}

	public void ReplaceEcho(JArray data)
	{
		// Acts only while the list editor is open, and needs selectedItem to be set; the incoming
		// hero's id is read at data[2][2].
		TeamListEditCtrl listCtrl = TeamListEditCtrl.ctrl;
		if(listCtrl != null)
		{
			DragDropCtrl dragCtrl = selectedItem.GetComponent<DragDropCtrl>();
			HeroModule targetHero = dragCtrl.data;
			HeroModule newHero = listCtrl.model.list.FirstOrDefault(n => n.iId == (int)data[2][2]);
			if(newHero != null)
			{
				// The incoming hero takes the outgoing hero's site and list position, and the
				// outgoing hero takes the incoming hero's place in reserve, so both lists keep
				// their lengths. IndexOf finds them because the editor's list was built from this
				// window's lists and holds the same objects.
				newHero.iSite = targetHero.iSite;
				targetHero.iSite = -1;
				int targetHeroIndex = model.shangZhenList.IndexOf(targetHero);
				int newHeroIndex = model.beiZhanList.IndexOf(newHero);
				model.beiZhanList[newHeroIndex] = targetHero;
				model.shangZhenList[targetHeroIndex] = newHero;
				RefreshView();
			}
		}
	}

	//0:好友id 1:军衔等级 2:玩家id 4:上阵英雄id
	public void UpEcho(JArray data)
	{
		TeamListEditCtrl listCtrl = TeamListEditCtrl.ctrl;
		if(listCtrl != null)
		{
			// The id is read at data[0][4]. The hero is appended, so its site is the last lineup
			// index; for example, with 3 heroes already on the lineup it becomes site 3.
			HeroModule newHero = listCtrl.model.list.FirstOrDefault(n => n.iId == (int)data[0][4]);
			if(newHero != null)
			{
				model.shangZhenList.Add(newHero);
				newHero.iSite = model.shangZhenList.Count - 1;
				model.beiZhanList.Remove(newHero);
				RefreshView();
			}
		}
	}

	//0:好友id 1:军衔等级 2:英雄id
	public void DownEcho(JArray data)
	{
		HeroModule targetHero;
		// With the list editor open, the hero is found by the id at data[0][2]; otherwise the
		// selected slot's hero is taken, which needs selectedItem to be set.
		if(TeamListEditCtrl.ctrl != null)
		{
			targetHero = TeamListEditCtrl.ctrl.model.list.FirstOrDefault(n => n.iId == (int)data[0][2]);
		}
		else
		{
			targetHero = selectedItem.GetComponent<DragDropCtrl>().data;
		}
		if(targetHero != null)
		{
			SetSelectedParent(null);
			// The hero goes to the front of the reserve, and SortSite then renumbers the remaining
			// lineup.
			model.beiZhanList.Insert(0, targetHero);
			targetHero.iSite = -1;
			model.shangZhenList.Remove(targetHero);
			SortSite();
			RefreshView();
		}
	}

	private void SortSite()
	{
		// Keeps lineup sites contiguous from 0 in list order. Example: heroes at sites 0, 1 and 2,
		// with site 1 removed, are renumbered 0 and 1.
		for(int i = 0; i < model.shangZhenList.Count; i ++)
		{
			 model.shangZhenList[i].iSite = i;
		}
	}

	public int GetShangZhenItemNumber()
	{
		return model.shangZhenList.Count;
	}

	public void SetSelectedParent(GameObject go)
	{
		selectedItem = go;
	}

	private IEnumerator _RequestLater()
	{
		yield return new WaitForSeconds(0.35f);
		Messenger.Broadcast<bool>(NotifyTypes.OpenDuiWuEditWindow, true);
    }

    public void RequestDataLater()
    {	
		// The coroutine waits 0.35 seconds before broadcasting the open request.
		StartCoroutine(_RequestLater());
    }
}
