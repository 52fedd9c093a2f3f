/*
 * Carries one tool entry for a family main view: its name, status, opened flag and message, each
 * copied from the constructor.
 */
namespace Game
{
    class FamilyMainToolItemModel
    {
        public string ToolName;
        public int Status;
        public bool Opened;
        public string Msg;

        public FamilyMainToolItemModel(string toolName , int status , bool opened , string msg)
        {

            ToolName = toolName;
            Status = status;
            Opened = opened;
            Msg = msg;
        }
    }
}
