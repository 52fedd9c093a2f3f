/*
 * Popup listing login servers: a "recent" grid holding up to two entries from
 * LoginModel.latelyList, and a scrollable grid with every server in ctrl.model.allList. Show
 * activates it, shows the mask, starts polling the server list and lays out the rows. Hide clears
 * the mask handler and deactivates the object, which also stops the poll through OnDisable. Rows
 * are ServerItem clones reused by child index, and surplus children are destroyed. selectedServer
 * tracks the one highlighted row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Game;
using DG.Tweening;

public class ServerListContainer : MonoBehaviour {
	public UIWidget serverItem;
	public UIScrollView scrollView;
	public UIGrid grid;
	public UIGrid LatelyGrid;
	public LoginViewCtrl ctrl;
	public UIWidget LatelyWidget;
	public UISprite background;
	// Use this for initialization
	void Start () {
		var widget = GetComponent<UIWidget> ();
		int cheight = 306;
		// Puts the panel's top edge 306 units below the top of the screen: half the resolution
		// height, minus 306, minus half the widget height. A 1080 screen and a 366 widget give 540
		// - 306 - 183 = 51.
		float y = Statics.resolution.y / 2f - cheight - widget.height / 2f;
		transform.localPosition = new Vector3(0, y, 0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool IsVisible {
		get {
			return gameObject.activeSelf;
		}
	}

	void popAni() {
		transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		// Scales from 0.6 up to 1 over 0.25 seconds with an InBack ease.
		DOTween.To(() => transform.localScale, ver => transform.localScale = ver, new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InBack);
	}

	public void OnMaskClick(GameObject go) {
		Hide ();
		ctrl.serverContainer.LocalShow (ctrl.serverContainer.currentServer);
	}

	/// <summary>
	/// Polls every 10 seconds. If the panel has been deactivated when the response arrives, the
	/// callback returns before restarting, so the loop ends.
	/// </summary>
	IEnumerator RefreshServers() {
		yield return new WaitForSeconds (10f);
		NetWork.PostWithoutModule(NetWork.CenterHost + "/serverlist.pf", new JObject() 
			{{"gameid",Global.GameId.ToString()},{"channelid",Global.ChannelId.ToString()}},
			(jn) => 
			{
				if (gameObject == null || !gameObject.activeSelf) {return;}
				ctrl.serverContainer.UpdateData(jn);
				RefreshView();
				StartCoroutine ("RefreshServers");//必须启动自身协程，否则已经结束
			},null,true);
	}

	void OnDisable() {
		StopCoroutine ("RefreshServers");
	}

	void OnDestory() {
		StopCoroutine ("RefreshServers");
	}

	public void RefreshView() {
		var list = LoginModel.latelyList;
		var widget = GetComponent<UIWidget> ();
		float y = Statics.resolution.y;
		if (list == null || list.Count == 0) {
			LatelyWidget.gameObject.SetActive(false);
			int background_height = 366;
			widget.height = background_height;
			background.height = background_height;
		} else {
			// At most two recent servers are shown, and the panel grows from 366 to 534 to make
			// room for them.
			int n = Mathf.Min(list.Count,2);
			int background_height = 534;
			widget.height = background_height;
			background.height = background_height;
			LatelyWidget.transform.localPosition = new Vector3(0,widget.height / 2 - 45,0);
			for(int i=0;i<n;i++) {
				var server = list[i];
				// Each recent entry is swapped for its current copy in allList so name and status
				// are fresh. Entries no longer in allList are skipped, and their slot keeps
				// whatever it showed before.
				var finser = Enumerable.FirstOrDefault(ctrl.model.allList,m=>m.serverId == server.serverId);
				if(finser != null) {
					server = finser;
				}
				else continue;
				var go = GetServerItem(LatelyGrid,i);
				if (go == null) {
					go = NGUITools.AddChild(LatelyGrid.gameObject,serverItem.gameObject);
				}
				var serveritem = go.GetComponent<ServerItem>();
				serveritem.RefreshChildLabel(server,ctrl);
				if(i == 0) {
					SetSelected(serveritem);
				}
			}
			var trlist = LatelyGrid.GetChildList();
			int trcount = trlist.Count;
			var childList = new List<GameObject>();
			// Children at index list.Count and beyond are gathered first and destroyed afterwards,
			// so trlist is never indexed while it is shrinking.
			for (int i = list.Count; i < trcount; i++)
			{
				childList.Add(trlist[i].gameObject);
			}
			foreach (GameObject o in childList)
			{
				trlist.Remove(o.transform);
				Destroy(o);
			}
			childList.Clear();
			LatelyGrid.repositionNow = true;
		}
		// Same placement formula as Start, repeated because the widget height may have just
		// changed.
		transform.localPosition = new Vector3(0, y / 2f - 306 - widget.height / 2f, 0);
		
		for(int i=0;i<ctrl.model.allList.Count;i++) {
			var seraver = ctrl.model.allList[i];
			var go = GetServerItem(grid,i);
			if (go == null) {
				go = NGUITools.AddChild(grid.gameObject,serverItem.gameObject);
			}
			var serveritem = go.GetComponent<ServerItem>();
			serveritem.RefreshChildLabel(seraver,ctrl);
			var dragScrollView = go.GetComponent<UIDragScrollView>();
			if (dragScrollView == null) {
				dragScrollView = go.AddComponent<UIDragScrollView>();
			}
			dragScrollView.scrollView = scrollView;
			// The first full-list row is selected only when latelyList is null. An empty but
			// non-null list leaves the selection untouched.
			if(i == 0 && list == null) {
				SetSelected(serveritem);
			}
		}
		var trlist2 = grid.GetChildList();
		int trcount2 = trlist2.Count;
		var childList2 = new List<GameObject>();
		for (int i = ctrl.model.allList.Count; i < trcount2; i++)
		{
			childList2.Add(trlist2[i].gameObject);
		}
		foreach (GameObject o in childList2)
		{
			trlist2.Remove(o.transform);
			Destroy(o);
		}
		childList2.Clear();
		grid.repositionNow = true;
		// Runs after the grid is flagged for repositioning, so the scroll view snaps back to its
		// start for the new content.
		scrollView.ResetPosition ();
	}

	/// <summary>
	/// Returns null when the grid has no child at this index, and the caller then adds a new clone.
	/// </summary>
	GameObject GetServerItem(UIGrid grid,int index) {
		var list = grid.GetChildList ();
		if (list.Count > index) {
			return list[index].gameObject;
		}
		return null;
	}

	public void Show() {
		gameObject.SetActive (true);
		ctrl.ShowMask ();
		// Started by name so that StopCoroutine("RefreshServers") in OnDisable can stop it.
		StartCoroutine("RefreshServers");
		UIEventListener.Get (ctrl.mask.gameObject).onClick = OnMaskClick;
		RefreshView ();
		// The pop tween starts one frame later through _popAni, after RefreshView has laid out the
		// rows.
		StartCoroutine (_popAni ());
	}


	ServerItem selectedServer;

	/// <summary>
	/// Clears the previous highlight first, so at most one row is marked at a time.
	/// </summary>
	public void SetSelected(ServerItem serverItem) {
		if (selectedServer != null) {
			selectedServer.SetSelected(false);
		}
		serverItem.SetSelected(true);
		selectedServer = serverItem;
	}

	IEnumerator _popAni() {
		yield return null;
		popAni ();
	}

	public void Hide() {
		// Removes the mask handler so that a later mask click does not reach OnMaskClick while the
		// list is hidden.
		UIEventListener.Get (ctrl.mask.gameObject).onClick = null;
		gameObject.SetActive (false);
	}
}
