/*
 * Writes the fight power into PowerLabel and the members as in-team/max into MemberLabel, taken
 * from a PlayerModel or from raw values. For example, 3 and 5 show "3/5".
 */
using UnityEngine;

namespace Game
{
	// 队伍状态：战斗力和出战人数
	public class TeamStates : MonoBehaviour
	{
		public void RefreshView(PlayerModel mo)
		{
			RefreshView(mo.lFightPower, mo.iMemberInTeam, mo.iMemberMax);
		}

		public void RefreshView(long fightPower, int memberInTeam, int memberMax)
		{
			NGUIUtility.GetChildUILabel(gameObject, "PowerLabel").text = fightPower.ToString();
			NGUIUtility.GetChildUILabel(gameObject, "MemberLabel").text = memberInTeam + "/" + memberMax;
		}
	}
}
