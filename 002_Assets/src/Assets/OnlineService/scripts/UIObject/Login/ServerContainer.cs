/*
 * Runs the login panel that shows the chosen game server and lets the player enter it, pick
 * another or log out. Show hides the login/register panel, shows the stored account name and posts
 * to the center host for the server list. Its callback activates the panel, stores the list on the
 * model, chooses a server from the remembered recent list or the first listed server, and redraws
 * the label and status sprite. Play records the chosen server in the recent list in PlayerPrefs,
 * points NetWork at its address and broadcasts the login notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Server = Game.LoginModel.Server;

public class ServerContainer : MonoBehaviour
{
	public UIButton ChooseButton;

	public LoginViewCtrl ctrl;

	public Server currentServer;

	public UIButton PlayButton;

	public UILabel ServerLabel;

	public UISprite TypeSprite;

	private void Start()
	{
		// Set replaces any earlier handler, so running Start again does not add a second handler.
		EventDelegate.Set(PlayButton.onClick, Play);
		EventDelegate.Set(ChooseButton.onClick, OnChooseClick);
		EventDelegate.Set(ctrl.logoutButton.onClick, OnLoginOut);
	}

	public void Play()
	{
		// If no server is chosen or ServerItem.Response returns false, a popup is shown and login
		// does not go ahead.
		if (currentServer == null || !ServerItem.Response(currentServer))
		{
			PopMessageCtrl.Show("服务器维护中，请选择其他服务器登录");
			return;
		}
		// The server is saved as recent before the host is switched and login is broadcast.
		AddLocalServer(currentServer);
		NetWork.WebHost = currentServer.serveraddress;
		Messenger.Broadcast(NotifyTypes.Login, ctrl.model.loginId);
	}

	private void OnLoginOut()
	{
		LoginViewCtrl.LoginOut();
		ctrl.HideInfoAboutLogin();
		if (ctrl.boardContainer.IsVisible) ctrl.boardContainer.Close();
		Close();
		ctrl.ServerListContainer.Hide();
		ctrl.buttonsContainer.Show();
	}

	private void OnEnable()
	{
		GetComponent<UIWidget>().UpdateAnchors();
		transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		// Scales the panel from 0.6 up to 1 over 0.25 seconds with an InBack ease; the anchors are
		// updated first.
		DOTween.To(() => { return transform.localScale; }, (Vector3 ver) => { transform.localScale = ver; }, new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InBack);
		PlayButton.gameObject.SetActive(true);
	}

	public void AddLocalServer(Server server)
	{
		var latelyList = LoginModel.latelyList;

		var old = latelyList;

		if (old == null)
		{
			server.time = DateTime.Now.ToString("yyyyMMddHHmmss");
			latelyList = new List<Server>
			{
				server,
			};
		}
		else
		{
			// Entries are matched by serverId, so a server already in the list is updated in place
			// and not added twice.
			var localServer = old.FirstOrDefault((n) => { return n.serverId == server.serverId; });
			if (localServer == null)
			{
				while (old.Count >= 2) latelyList.RemoveAt(latelyList.Count - 1);
				server.time = DateTime.Now.ToString("yyyyMMddHHmmss");
				latelyList.Add(server);
			}
			else
			{
				localServer.time = DateTime.Now.ToString("yyyyMMddHHmmss");
				localServer.serveraddress = server.serveraddress;
				localServer.status = server.status;
				localServer.servername = server.servername;
			}
		}


		var json = JsonConvert.SerializeObject(latelyList, Formatting.None);
		// Each double quote is stored with a backslash in front of it.
		json = json.Replace("\"", "\\\"");

		PlayerPrefs.SetString("ServerList", json);
	}

	private void OnChooseClick()
	{
		Hide();
		ctrl.ServerListContainer.Show();
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
	}

	private void Close()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		ctrl.LoginAndRegisterCtrl.Hide();

		var username = string.Empty;
		// For any other accountType value, the username stays empty.
		switch ((AccountType) PlayerPrefs.GetInt("accountType"))
		{
			case AccountType.QQ:
				username = PlayerPrefs.GetString("qqusername");
				break;
			case AccountType.WeiXin:
				username = PlayerPrefs.GetString("weixinusername");
				break;
			case AccountType.Self:
				username = PlayerPrefs.GetString("username");
				break;
		}

		ctrl.usernmameLabel.text = "账户: " + username;

		ServerLabel.text = "加载中...";

		var jObject = new JObject
		              {
			              {"gameid", Global.GameId.ToString()},
			              {"channelid", Global.ChannelId.ToString()},
		              };

		NetWork.PostWithoutModule(NetWork.CenterHost + "/serverlist.pf", jObject,
			                          jn =>
			                          {
				                          gameObject.SetActive(true);

				                          // If the nested data is missing, the panel stays active
				                          // but keeps the loading text and the old currentServer.
				                          var jToken = jn["data"]["data"];
				                          if (jToken == null) return;

				                          ctrl.model.allList =
					                          JsonConvert.DeserializeObject<List<Server>>(jToken.ToString(Formatting.None));

				                          var localList = LoginModel.latelyList;

				                          if (localList == null || localList.Count == 0)
				                          {
					                          currentServer = ctrl.model.allList[0];
				                          }
				                          else
				                          {
					                          var index = 0;

					                          Server newServer = null;

					                          // Walks the recent list in stored order and stops at
					                          // the first entry whose serverId is in the new list.
					                          // For example, if recent is [A, B] and A is no
					                          // longer listed, B is chosen.
					                          while (index < localList.Count && newServer == null)
					                          {
						                          newServer = ctrl.model.allList.FirstOrDefault(n =>
							                          {
								                          return n.serverId == localList[index].serverId;
							                          });

						                          index++;
					                          }

					                          currentServer = newServer ?? ctrl.model.allList[0];
				                          }

				                          RefreshView();

				                          ctrl.ShowInfoAboutLogin();
			                          }, null);
	}

	public void RefreshView()
	{
		ServerLabel.text = currentServer.servername;
		// Status values 0 to 5 each map to their own sprite; any other value uses the default
		// sprite.
		TypeSprite.spriteName = GetStatusSprite(currentServer.status);
		TypeSprite.MakePixelPerfect();
	}

	private static string GetStatusSprite(int status)
	{
		var spriteName = string.Empty;
		switch (status)
		{
			case 0:
				spriteName = "zhunbei";
				break;
			case 1:
				spriteName = "changtong";
				break;
			case 2:
				spriteName = "huobao";
				break;
			case 3:
				spriteName = "yongji";
				break;
			case 4:
				spriteName = "tuijian";
				break;
			case 5:
				spriteName = "xinfu";
				break;
			default:
				spriteName = "weihuzhong";
				break;
		}
		return spriteName;
	}
}
