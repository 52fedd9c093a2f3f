/*
 * Export rows: hero fields plus selection and tween state that ExpExporterCtrl writes and
 * SelectHeroItem reads each frame.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class ExpExporterModel : ModelBase
    {
        public class HeroData : HeroModule
        {
            public bool selectState;
            public float sliderValue;
            public bool sliderAnimationFlag;
            public bool refreshAfterAnimation;
            public int addedLevel;
            public HeroData(JArray data) : base(data)
            {

            }
        }

        public List<HeroData> list = new List<HeroData>();
    }
}
