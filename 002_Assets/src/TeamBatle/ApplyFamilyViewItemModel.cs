/*
 * Carries one family entry for an apply view: its id, name, level, leader and member counts, plus
 * a status and message. The constructor copies each argument into its field.
 */
namespace Game
{
    class ApplyFamilyViewItemModel
    {
        public string Id;
        public string FamilyName;
        public int LV;
        public string LeaderName;
        public int MemberCurrentNum;
        public int MemberMaxNum;
        public int Status;
        public string Msg;

        /// <summary>
        /// Status defaults to 0 and msg to an empty string when omitted.
        /// </summary>
        public ApplyFamilyViewItemModel(string id , string familyName , int lv , string leaderName , int memberCurrentNum , int memberMaxNum , int status = 0 , string msg = "")
        {

            Id = id;
            FamilyName = familyName;
            LV = lv;
            LeaderName = leaderName;
            MemberCurrentNum = memberCurrentNum;
            MemberMaxNum = memberMaxNum;
            Status = status;
            Msg = msg;
        }
    }
}
