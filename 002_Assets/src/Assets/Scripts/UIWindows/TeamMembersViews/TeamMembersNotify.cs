/*
 * Opens the team member overview by posting a request, then showing the window from the echo data.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TeamMembersNotify
    {
        public static void Init()
        {
            // 打开队员一览
            Messenger.AddListener(NotifyTypes.OpenTeamMembersWindow, () =>
            {
                NetWork.Post(Modules.CallTeamMembers, new JArray());
            });

            // 队员一览数据返回
            Messenger.AddListener<JObject>(NotifyTypes.CallTeamMembersEcho, (jn) =>
            {
                // An echo that arrives while the window is already open is ignored; it does not
                // refresh the window.
                if (TeamMembersCtrl.ctrl == null)
                {
                    TeamMembersCtrl.Show((JArray)jn["data"]);
                }
            });
        }
    }
}
