/*
 * Model for the unequipped artifact list: counts, the selected item and the parsed rows.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class UnArmedArtifactListModel : ModelBase
    {
        //未佩戴的神器，行与神器列表相同
        public class Artifact : ArtifactListModel.Artifact
        {
            /// <summary>
            /// Each row is parsed by the base artifact constructor.
            /// </summary>
            public Artifact(JArray data) : base(data)
            {
            }
        }

        public int iArtifactCount;
        public int iMaxArtifactCount;
        public UnArmedArtifactListItem selectedItem;
        public List<Artifact> list = new List<Artifact>();
    }
}
