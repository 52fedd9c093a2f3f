using UnityEngine;
using LitJson;
using Ghost.Json;
using Newtonsoft.Json.Linq;
using Ghost.Utils;
using DG.Tweening;
using CSharpLua.LuaPattern;

namespace Game
{
    public class ArtifactTransformConfirmModel : ModelBase
    {
        public ArtifactListModel.Artifact artifact;
    }

}
