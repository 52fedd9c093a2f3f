/*
 * Carries one member row for a family members view. The constructor copies each argument into its
 * field.
 */
namespace Game
{
    class FamilyMembersViewItemModel
    {
        public string Id;
        public string NickName;
        public string Seat;
        public int Score;
        public string JoinDate;
        public string LoginDate;
        public FamilySeatType SeatType;
        public bool IsFirend;

        /// <summary>
        /// When omitted, the dates default to empty strings, the seat type to Member, and the
        /// friend flag to false.
        /// </summary>
        public FamilyMembersViewItemModel(string id , string nickName , string seat , int score , string joinDate = "" , string loginDate = "" , FamilySeatType seatType = FamilySeatType.Member, bool isFirend = false)
        {

            Id = id;
            NickName = nickName;
            Seat = seat;
            Score = score;
            JoinDate = joinDate;
            LoginDate = loginDate;
            SeatType = seatType;
            IsFirend = isFirend;
        }
    }
}
