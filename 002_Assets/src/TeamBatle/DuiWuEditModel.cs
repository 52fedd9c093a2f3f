/*
 * Holds team-edit state: four aggregate stat values, the active and reserve hero lists, and the
 * drag-drop controls. All the lists start empty.
 */
using System.Collections.Generic;

namespace Game
{
    public class DuiWuEditModel : ModelBase
    {
        public int iFirstAttack;
        public int iDefence;
        public int iDodge;
        public int iKing;

        public List<HeroModule> shangZhenList = new List<HeroModule>();
        public List<HeroModule> beiZhanList = new List<HeroModule>();
        public List<DragDropCtrl> roleCtrls = new List<DragDropCtrl>();
    }
}
