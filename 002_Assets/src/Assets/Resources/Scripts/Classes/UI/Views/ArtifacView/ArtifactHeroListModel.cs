/*
 * Holds the data behind the artifact screens, parsed from JArrays. Artifact describes one slot: id
 * 0 means empty, -1 means closed, and any other id is a real artifact with level, name, icon, four
 * stats, power bonus and quality. HeroItem describes a hero with an icon, name, site, quality and
 * a list of artifact slots, and totals the four stats of the artifacts in that list.
 * seledtedArtifactItem keeps an ArtifactItem chosen elsewhere.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class ArtifactHeroListModel : ModelBase
    {
        public ArtifactItem seledtedArtifactItem;
        public enum State
        {
            Empty,
            Closed,
            Normal
        }
        public class Artifact
        {
            public int iId;
            public int iLevel;
            public string sName, sIconId;
            public int iFirstAttack, iDefense, iDodge, iKing;
            public float fPowerAddition;
            public int iQuality;
            /// <summary>
            /// The id is read first because state depends on it. For an empty or closed slot the
            /// rest is not read, so an array like [-1] is enough and every stat stays 0.
            /// </summary>
            public Artifact(JArray data)
            {
                iId = (int)data[0];
                if (state != State.Normal) return;
                iLevel = (int)data[1];
                sName = (string)data[2];
                sIconId = (string)data[3];
                iFirstAttack = (int)data[4];
                iDefense = (int)data[5];
                iDodge = (int)data[6];
                iKing = (int)data[7];
                fPowerAddition = (float)data[8];
                iQuality = (int)data[9];
            }

            public Artifact()
            {

            }

            /// <summary>
            /// Worked out from iId on each read, so changing iId changes the state.
            /// </summary>
            public State state
            {
                get
                {
                    switch (iId)
                    {
                        case 0:
                            return State.Empty;
                        case -1:
                            return State.Closed;
                        default:
                            return State.Normal;
                    }
                }
            }

            /// <summary>
            /// Copies every field one by one; the two strings are shared with the source.
            /// </summary>
            public void DeepCopy(Artifact source)
            {
                this.iId = source.iId;
                this.iLevel = source.iLevel;
                this.sName = source.sName;
                this.sIconId = source.sIconId;
                this.iFirstAttack = source.iFirstAttack;
                this.iDefense = source.iDefense;
                this.iDodge = source.iDodge;
                this.iKing = source.iKing;
                this.fPowerAddition = source.fPowerAddition;
                this.iQuality = source.iQuality;
            }
        }

        public class HeroItem
        {
            public int iId;
            public string sIconId;
            public string sName;
            public int iSite;
            public int iFirstAttack, iDefense, iDodge, iKing;
            public int iQuality;
            public List<Artifact> list;
            /// <summary>
            /// Expects [id, icon, name, site, artifact arrays, quality]; quality is read before the
            /// artifacts are parsed.
            /// </summary>
            public HeroItem(JArray data)
            {
                iId = (int)data[0];
                sIconId = (string)data[1];
                sName = (string)data[2];
                iSite = (int)data[3];
                list = new List<Artifact>();
                var arr = (JArray)data[4];

                iQuality = (int)data[5];
                foreach (var i in (JArray)arr)
                {
                    var atrf = new Artifact((JArray)i);
                    list.Add(atrf);
                    // Empty and closed slots are kept in the list so the slot positions stay the
                    // same, but they add nothing to the totals.
                    if (atrf.state != State.Normal) continue;
                    iFirstAttack += atrf.iFirstAttack;
                    iDefense += atrf.iDefense;
                    iDodge += atrf.iDodge;
                    iKing += atrf.iKing;
                }

            }

            /// <summary>
            /// A site of -1 means the hero is not on stage; every other value counts as on stage.
            /// </summary>
            public bool IsUp
            {
                get
                {
                    return iSite != -1;
                }
            }

            /// <summary>
            /// Sets the totals back to zero and adds up every artifact in the list. Empty and
            /// closed slots still add nothing, since their constructor left their stats at zero.
            /// </summary>
            public void ResetPropValues()
            {
                iFirstAttack = 0;
                iDefense = 0;
                iDodge = 0;
                iKing = 0;
                foreach (var atrf in list)
                {
                    iFirstAttack += atrf.iFirstAttack;
                    iDefense += atrf.iDefense;
                    iDodge += atrf.iDodge;
                    iKing += atrf.iKing;
                }
            }
        }

        /// <summary>
        /// One entry per hero, replaced by each call to ArtifactHeroListCtrl.UpdateData.
        /// </summary>
        public List<HeroItem> list;

    }

}
