/*
 * Shows one artifact slot on a hero's artifact panel and reacts to taps on it. UpdateData binds
 * the slot to an artifact record, its owning ArtifactHeroItem and its slot index, then draws it.
 * The click handler and ArmArtifactEcho both read those bound values, so UpdateData has to run
 * first. Tapping an empty slot, or asking to swap from a filled slot's detail view, stores this
 * item as the hero list model's selected slot and broadcasts a request for the unarmed-artifact
 * list. ArmArtifactEcho then copies the chosen artifact into the slot, redraws it and has the
 * parent recompute its properties.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;

namespace Game
{
    public class ArtifactItem : MonoBehaviour
    {
        public ArtifactHeroListModel.Artifact data;
        public UILabel NameLabel;
        public UILabel LevelLabel;
        public UISprite BGSprite;
        public UISprite TipSprite;
        public UISprite Icon;
        /// <summary>
        /// Owning hero row: its data.iId is sent with slot requests, and its RefreshProps is called
        /// after arming.
        /// </summary>
        private ArtifactHeroItem ParentItem;
        /// <summary>
        /// Position of this slot within the parent, sent as the second element of the request
        /// array.
        /// </summary>
        private int index;

        private void Start()
        {
            UIEventListener.Get(gameObject).onClick = OnArtifactClick;
        }

        private void Update()
        {

        }

        private void OnArtifactClick(GameObject go)
        {
            // Closed slots ignore taps, so only Empty and Normal slots lead to the artifact
            // picker.
            switch (data.state)
            {
                case ArtifactHeroListModel.State.Empty:
                    ArtifactHeroListCtrl.ctrl.model.seledtedArtifactItem = this;
                    // The payload is [hero id, slot index], so hero 12, slot 2 sends [12, 2].
                    Messenger.Broadcast<int, JArray>(NotifyTypes.OpenUnArmedArtifactListWindow, 0, new JArray(ParentItem.data.iId, index));                    
                    break;
                case ArtifactHeroListModel.State.Closed:
                    break;
                case ArtifactHeroListModel.State.Normal:
                    ArtifactHeroListCtrl.ctrl.model.seledtedArtifactItem = this;
                    // A filled slot opens its details first and passes them a callback that sends
                    // the same picker request as an empty slot.
                    ArtifactDetailCtrl.Show(data, () =>
                     {
                         Messenger.Broadcast<int, JArray>(NotifyTypes.OpenUnArmedArtifactListWindow, 0, new JArray(ParentItem.data.iId, index));
                     });
                    break;
                default:
                    break;
            }
        }

        public void ArmArtifactEcho(UnArmedArtifactListModel.Artifact dat)
        {
            // Overwrites the slot's record field by field with the picked artifact before
            // redrawing it and updating the parent.
            data.iId = dat.iId;
            data.iLevel = dat.iLevel;
            data.sName = dat.sName;
            data.sIconId = dat.sIconId;
            data.iFirstAttack = dat.iFirstAttack;
            data.iDefense = dat.iDefense;
            data.iDodge = dat.iDodge;
            data.iKing = dat.iKing;
            data.iQuality = dat.iQuality;
            data.fPowerAddition = dat.fPowerAddition;
            RefreshView();
            ParentItem.RefreshProps();
        }

        public void RefreshView()
        {
            // Empty and Closed both blank the slot and differ only in whether the tip sprite
            // shows; any other state draws the full artifact.
            switch (data.state)
            {
                case ArtifactHeroListModel.State.Empty:
                    BGSprite.spriteName = "renwupinzhidise kong";
                    TipSprite.gameObject.SetActive(false);
                    NameLabel.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(false);
                    LevelLabel.gameObject.SetActive(false);
                    break;
                case ArtifactHeroListModel.State.Closed:
                    BGSprite.spriteName = "renwupinzhidise kong";
                    TipSprite.gameObject.SetActive(true);
                    NameLabel.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(false);
                    LevelLabel.gameObject.SetActive(false);
                    break;
                default:
                    Icon.gameObject.SetActive(true);
                    NameLabel.gameObject.SetActive(true);
                    LevelLabel.gameObject.SetActive(true);
                    Icon.spriteName = data.sIconId;
                    NameLabel.text = data.sName;
                    TipSprite.gameObject.SetActive(false);
                    LevelLabel.text = "Lv" + data.iLevel;
                    // The background sprite name is looked up in the mapping file by the
                    // artifact's quality number.
                    BGSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "bg_qualities/bg_quality", (data.iQuality.ToString())).InnerText;
                    Statics.SetIconIdToUISprite(Icon, data.sIconId);
                    break;
            }
        }

        public void UpdateData(ArtifactHeroListModel.Artifact da, ArtifactHeroItem parent, int indexForParent)
        {
            data = da;
            ParentItem = parent;
            index = indexForParent;
            RefreshView();
        }
    }
}
