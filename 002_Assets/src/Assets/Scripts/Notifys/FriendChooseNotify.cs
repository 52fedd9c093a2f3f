/*
 * Routes friend and union list echoes to the player-chooser window, and only when that window
 * exists. It also opens that window on request. The chosen tab is written to the static
 * FriendChooseModel.tabToShow before Show is called, so the value is already set when the window
 * opens.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class FriendChooseNotify
    {
        static void _beginRequestFriend(JObject js)
        {
            if (FriendChooseCtrl.ctrl != null)
            {
                FriendChooseCtrl.ctrl.ChooseFriendListEcho(js);
            }
        }

        static void _beginRequestUnion(JObject js)
        {
            if (FriendChooseCtrl.ctrl != null)
            {
                FriendChooseCtrl.ctrl.ChooseUnionListEcho(js);
            }
        }

        static void _openChoosePlayerWin(FriendChooseModel.Tabs tabtoShow)
        {
            FriendChooseModel.tabToShow = tabtoShow;
            FriendChooseCtrl.Show();
        }

        public static void Init()
        {
            Messenger.AddListener<JObject>(NotifyTypes.ChooseFriendListEcho, _beginRequestFriend);
            Messenger.AddListener<JObject>(NotifyTypes.ChooseUnionListEcho, _beginRequestUnion);
            // The tab enum is the only payload; no network request is made when opening.
            Messenger.AddListener<FriendChooseModel.Tabs>(NotifyTypes.OpenChoosePlayerWin, _openChoosePlayerWin);
        }
    }
}
