/*
 * Carries the single artifact that the transform confirmation dialog shows.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class ArtifactTransformConfirmModel : ModelBase
    {
        public ArtifactListModel.Artifact artifact;
    }

}
