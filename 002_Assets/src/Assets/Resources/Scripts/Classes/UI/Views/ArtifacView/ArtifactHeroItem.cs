/*
 * Shows one hero row in the artifact list: up to two artifact slots, an on-stage marker, a
 * background chosen by quality, the hero's role image, the name and the summed stats.
 * OnSetItemData receives the row data from the list and redraws the row.
 */
using UnityEngine;

namespace Game
{
    public class ArtifactHeroItem : BaseListItem
    {
        public ArtifactHeroListModel.HeroItem data;
        public GameObject[] Artifacts;
        public UILabel XGLabel;
        public UILabel SBLabel;
        public UILabel FYLabel;
        public UILabel WZLabel;
        public UILabel NameLabel;
        public UISprite RoleBgSprite;
        public UISprite ShangZhenSprite;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void RefreshView()
        {
            // Only two slots are shown, so Artifacts needs at least two entries. With one artifact
            // in the list, slot 0 is filled and slot 1 is hidden.
            for (int i = 0; i < 2; i++)
            {
                if (i + 1 > data.list.Count)
                {
                    Artifacts[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    Artifacts[i].gameObject.SetActive(true);

                    var item = Artifacts[i].GetComponent<ArtifactItem>();
                    // Each slot gets its artifact, this row and its slot index.
                    item.UpdateData(data.list[i], this, i);
                    item.RefreshView();
                }
            }
            ShangZhenSprite.gameObject.SetActive(data.IsUp);
            RoleBgSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", data.iQuality.ToString(), true).Attributes["sprite"].Value;
            Statics.AddRole(RoleBgSprite.gameObject, data.sIconId,30);
            NameLabel.text = data.sName;
            RefreshProps();
        }

        /// <summary>
        /// Sums the stats again from the artifact list, so the labels stay right after an artifact
        /// in the list changes.
        /// </summary>
        public void RefreshProps()
        {
            data.ResetPropValues();
            XGLabel.text = "+" + data.iFirstAttack.ToString();
            SBLabel.text = "+" + data.iDodge.ToString();
            FYLabel.text = "+" + data.iDefense.ToString();
            WZLabel.text = "+" + data.iKing.ToString();
        }

        /// <summary>
        /// The list passes each HeroItem as an object; any other type makes this cast throw.
        /// </summary>
        public override void OnSetItemData(int index, object obj)
        {
            data = (ArtifactHeroListModel.HeroItem)obj;
            RefreshView();
        }
    }
}
