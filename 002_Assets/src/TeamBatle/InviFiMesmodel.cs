/*
 * Two view row types built by plain constructors that copy their arguments: an invitation task
 * with progress and state, and an invited friend with a server name and description.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    class InvitationListViewItemModel
    {
        public int Id;
        public string Title;
        public string Desc;
        public int Current;
        public int Max;
        public int State;
        public bool IsOver;
    
        public InvitationListViewItemModel(int id , string title , string desc , int current , int max , int state, bool isOver){

            Id = id;
            Title = title;
            Desc = desc;
            Current = current;
            Max = max;
            State = state;
            IsOver = isOver;
        }
    }

    class InvitedFirendViewItemModel
    {

        public string NickName;
        public string ServerName;
        public string Desc;

        public InvitedFirendViewItemModel(string nichName , string serverName , string desc)
        {

            NickName = nichName;
            ServerName = serverName;
            Desc = desc;
        }
    }
}
