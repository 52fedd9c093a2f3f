/*
 * Renders one server row in the login server list, colouring its labels by status and wiring click
 * and press handlers to the owning LoginViewCtrl. RefreshChildLabel stores the controller and
 * renames the GameObject to the server id. Both handlers parse that name back into an id and look
 * the server up in ctrl.model.allList, so RefreshChildLabel must run before any input arrives.
 * Response gates both handlers: a press highlights the row, and a click closes the list and shows
 * that server.
 */
using UnityEngine;
using System;
using System.Linq;


namespace Game {
	public class ServerItem : MonoBehaviour {
		public UILabel serverLabel;
		public UILabel typeLabel;
		public UISprite chooseSprite;
		[HideInInspector]
		public LoginViewCtrl ctrl;

		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void RefreshChildLabel(LoginModel.Server server, LoginViewCtrl inCtrl) {
			ctrl = inCtrl;
			SetSelected(false);
			
			var statusColor = GetStatusColor(server.status);
			
			typeLabel.text = server.statusStr;
			// The handlers rely on this name: Convert.ToInt64(go.name) turns it back into the id,
			// so server 1005 gives an object named "1005".
			name = server.serverId.ToString();
			UIEventListener.Get (gameObject).onClick = OnServerLabelClick;
			UIEventListener.Get (gameObject).onPress = OnServerLabelPress;
			serverLabel.text = server.servername;
			SetServerColor(statusColor);
		}

		public void SetServerColor(Color color) {
			typeLabel.color = serverLabel.color = color;
		}

		void OnServerLabelClick(GameObject go) {
			var serverId = Convert.ToInt64 (go.name);
			var server = Enumerable.FirstOrDefault(ctrl.model.allList,n=>n.serverId == serverId);
			if (server != null && Response(server)) {
				ctrl.ServerListContainer.Hide();
				ctrl.serverContainer.LocalShow(server);
			}
		}

		/// <summary>
		/// Status 0 is selectable only when the player is flagged as a test user, any negative
		/// status never is, and every positive status always is.
		/// </summary>
		public static bool Response(LoginModel.Server server)
		{
			if (server.status == 0)
			{
				if (PlayerModel.instance.bTestUserFlag)
				{
					return true;
				}
				return false;
			}
			if (server.status < 0)
			{
				return false;
			}
			return true;
		}

		void OnServerLabelPress (GameObject go,bool state) {
			var serverId = Convert.ToInt64 (go.name);
			var server = Enumerable.FirstOrDefault(ctrl.model.allList,n=>n.serverId == serverId);
			// Only the press-down edge (state true) moves the highlight; the release is ignored.
			if(server != null && Response(server)&&state) {
				ctrl.ServerListContainer.SetSelected(go.GetComponent<ServerItem>());
			}
		}

		public void SetSelected(bool flag) {
			chooseSprite.spriteName = flag ? "xuanzhetiao" : string.Empty;
		}

		/// <summary>
		/// Statuses 0 to 5 each map to a fixed hex string; any other value, negatives included,
		/// falls to the default entry.
		/// </summary>
		static Color GetStatusColor(int status) {
			string colorstr = string.Empty;
			switch(status) {
			case 0:
				colorstr = "FFF600";
				break;
			case 1:
				colorstr = "00FF00";
				break;
			case 2:
				colorstr = "FF6000";
				break;
			case 3:
				colorstr = "FA2C05";
				break;
			case 4:
				colorstr = "02C2FC";
				break;
			case 5:
				colorstr = "82FB01";
				break;
			default:
				colorstr = "FFFFFF";
				break;
			}
			return ColorX.HexToRGB (colorstr);
		}

	}
}
