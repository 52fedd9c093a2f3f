/*
 * Registers the message-bus listeners for the friends features: the friends window and its lists,
 * adding and deleting friends, gifts, friend info pages and friend PK battles. Open requests
 * either create a window directly or store ids in static model fields and then post a request.
 * Each echo hands its data to the controller held in a static ctrl field. A PK starts from
 * OpenPKBattleWindow or OpenRevengePKBattleWindow, which posts FriendFight. FriendFightEcho then
 * opens the battle window with a callback that either shows the winner window or passes lastTimes
 * to the friends window.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class FriendsNotify
    {
        public static void Init()
        {
			Messenger.AddListener<FriendsModel.Tabs>(NotifyTypes.OpenFriendsWindow, tab =>
			{
				FriendsCtrl.Create(tab);
			});

			Messenger.AddListener<JObject>(NotifyTypes.MyFrinedsInfoEcho, jo =>
			{
                FriendsCtrl.ctrl.MyFrinedsInfoEcho((JArray)jo["data"]);
			});

			Messenger.AddListener<JObject>(NotifyTypes.RecmondFriendsListEcho, jo =>
			{
                FriendsCtrl.ctrl.RecmondFriendsListEcho((JArray)jo["data"]);
			});

			Messenger.AddListener<JObject>(NotifyTypes.SearchFriendsListEcho, jo =>
			{
                FriendsCtrl.ctrl.SearchFriendsListEcho((JArray)jo["data"]);
			});

			Messenger.AddListener<JObject>(NotifyTypes.EventNoticeListEcho, jo =>
			{
                FriendsCtrl.ctrl.EventNoticeListEcho((JArray)jo["data"]);
			});

			Messenger.AddListener<JObject>(NotifyTypes.AddFriendEcho, jo =>
			{
				FriendsCtrl friendsCtrl = FriendsCtrl.ctrl;
                OtherFriendCtrl otherFriendCtrl = OtherFriendCtrl.ctrl;
				FamilyAddFirendPanelCtrl familyaddfriendctrl = FamilyAddFirendPanelCtrl.ctrl;

				// The add-friend echo goes to the first active receiver: the friends window, then
				// the other-friend window. If neither is active but the family add-friend panel
				// exists, a broadcast asks it to reload, and the echo data is not passed on.
				if (friendsCtrl != null && friendsCtrl.gameObject.activeSelf)
				{
                    friendsCtrl.AddFriendEcho((JArray)jo["data"]);
				}
                else if (otherFriendCtrl != null && otherFriendCtrl.gameObject.activeSelf)
                {
                    otherFriendCtrl.AddFriendEcho((JArray)jo["data"]);
                }
				else if (familyaddfriendctrl != null)
				{
					Messenger.Broadcast (NotifyTypes.CallFamilyAddFirendData);
				}
            });

			Messenger.AddListener<JObject>(NotifyTypes.HandleFreindRequestEcho, jo =>
			{
                FriendsCtrl.ctrl.HandleFreindRequestEcho(jo);
			});

			Messenger.AddListener<JObject>(NotifyTypes.PKFreindRequestEcho, jo =>
			{
                FriendsCtrl.ctrl.PKFreindRequestEcho(jo);
			});

			Messenger.AddListener<JObject>(NotifyTypes.ReceiveGiftEcho, jo =>
			{
                FriendsCtrl.ctrl.ReceiveGiftEcho(jo);
			});

			Messenger.AddListener<string>(NotifyTypes.OpenGiftListWindow, pId =>
			{
                GiftListModel.sId = pId;
                NetWork.Post(Modules.GiftList, new JArray(), 1f, null, false);
			});

			Messenger.AddListener<JObject>(NotifyTypes.GiftListEcho, jo =>
			{
                GiftListCtrl.Show((JArray)jo["data"]);
			});

            Messenger.AddListener<JObject>(NotifyTypes.SendGiftEcho, jo =>
			{
                GiftListCtrl.ctrl.SendGiftEcho((JArray)jo["data"]);
                // Both controllers get this echo: the gift list receives the data array and the
                // friends window receives the whole object.
                FriendsCtrl.ctrl.SendGiftEcho(jo);
			});

			Messenger.AddListener<JObject>(NotifyTypes.FriendFightEcho, jo =>
			{
                // The battle window calls this with the result; it reads the echo captured by the
                // closure, not fresh data.
                System.Action<bool> cb = winFlag =>
                {
                    JArray fightInfo = (JArray)jo["data"];
                    JArray saveInfo = (JArray)jo["postData"];
                    // When postData has exactly four entries, the fourth is parsed from a string
                    // into lastTimes; any other length, such as three entries, gives -1.
                    int lastTimes = saveInfo.Count == 4 ? System.Convert.ToInt32((string)saveInfo[3]) : -1;
                    if (winFlag)
                    {
                        // The winner model is built from data entries 1 to 3: entry 1 as an array
                        // and entries 2 and 3 as ints.
                        PKWinnerModel winModel = new PKWinnerModel((JArray)fightInfo[1], (int)fightInfo[2], (int)fightInfo[3], lastTimes);
                        Messenger.Broadcast<PKWinnerModel>(NotifyTypes.OpenPKWinnerWindow, winModel);
                    }
                    else
                    {
                        FriendsCtrl.ctrl.AfterPKFriend(lastTimes);
                    }
                };
				JArray battleInfo = (JArray)jo["data"][0];
                int[] battleType = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                // Element 4 of the first data entry is replaced with a random value as a string;
                // integer Random.Range excludes its upper bound, so an index from 0 to 9 gives a
                // value from "1" to "10".
                battleInfo[4] = battleType[UnityEngine.Random.Range(0, battleType.Length)].ToString();
                Messenger.Broadcast<JArray, System.Action<bool>>(NotifyTypes.OpenBattleWindow, battleInfo, cb);
			});

            Messenger.AddListener<JObject>(NotifyTypes.FriendPKWordsEcho, jo =>
			{
                PKWinnerCtrl.ctrl.SendPKWordsEcho();
			});

			Messenger.AddListener<JObject>(NotifyTypes.DelFriendEcho, jo =>
			{
                DelFriendsCtrl.ctrl.DelFriendEcho();
			});

			Messenger.AddListener<JObject>(NotifyTypes.FriendInfoEcho, jo =>
			{
                OtherFriendCtrl.Show((JArray)jo["data"][0], true);
			});

			Messenger.AddListener<string,string>(NotifyTypes.OpenFriendInfoWindow, (friendId,fightPower) =>
			{
				// The friend and stranger info handlers differ only in this flag: true for
				// friends, false for strangers.
				OtherFriendModel.showAddFriendButton = true;
                OtherFriendModel.sFriendId = friendId;
                OtherFriendModel.fightPower = fightPower;
                // The argument is a nested array holding 1 and the id, e.g. [[1, friendId]].
                JArray postInfo = new JArray() { new JArray() {1, friendId } };
                NetWork.Post(Modules.FriendInfo, postInfo, 1f, null, false);
			});

			Messenger.AddListener<string,string>(NotifyTypes.OpenStrangerFriendInfoWindow, (friendId,fightPower) =>
			{
				OtherFriendModel.showAddFriendButton = false;
                OtherFriendModel.sFriendId = friendId;
                OtherFriendModel.fightPower = fightPower;
                JArray postInfo = new JArray() { new JArray() {1,friendId } };
                NetWork.Post(Modules.FriendInfo, postInfo, 1f, null, false);
			});

            // 获取好友设置信息回调
			Messenger.AddListener<JObject>(NotifyTypes.FriendSettingInfoEcho, jn =>
			{
                FriendsCtrl.ctrl.GetFriendsSettingInfoEcho((JArray)jn["data"]);
			});

            // 修改好友设置回调
			Messenger.AddListener<JObject>(NotifyTypes.ChangeFriendSettingEcho, jn =>
			{
                FriendsCtrl.ctrl.ChangeFriendSettingEcho((JArray)jn["data"]);
			});

            Messenger.AddListener<JObject>(NotifyTypes.FriendListForDelEcho, jn =>
            {
                DelFriendsCtrl.Show((JArray)jn["data"][0]);
            });

            Messenger.AddListener(NotifyTypes.OpenDelFriendsWindow, () =>
            {
                // The argument is an array holding one empty array.
                NetWork.Post(Modules.FriendListForDel, new JArray() { new JArray() }, 1f, null, false);
            });

            // 切磋好友（好友列表的PK按钮）与复仇（消息列表的反击按钮）
            Messenger.AddListener<string>(NotifyTypes.OpenPKBattleWindow, friendId =>
            {
                // The target id is stored in a static field before the post, and it is set on both
                // the challenge and revenge paths.
                PKWinnerModel.sFriendIdToPK = friendId;
                NetWork.Post(Modules.FriendFight, new JArray(friendId));
            });

            Messenger.AddListener<string, int>(NotifyTypes.OpenRevengePKBattleWindow, (friendId, messageId) =>
            {
                PKWinnerModel.sFriendIdToPK = friendId;
                // The revenge variant posts the message id as a string second element.
                NetWork.Post(Modules.FriendFight, new JArray(friendId, messageId.ToString()));
            });
        }
    }
}
