/*
 * Binds one temple hero slot. RefreshView stores the hero and shows its price, portrait and
 * quality background. A click on the background marks this slot as the temple's selected hero and
 * broadcasts the hero id, price and type as an int.
 */
using UnityEngine;
using Game;

public class TempleHeroScript : UIMerthodExtension
{

    private UISprite roleBGSprite;
    private UI2DSprite roleSprite;
    private UILabel priceLabel;

    public TempleModel.heroData heroData;

    private void Awake()
    {
        roleBGSprite = GetChildUISprite("RoleBGSprite");
        roleSprite = GetChildUI2DSprite("RoleSprite");
        priceLabel = GetChildUILabel("Label");
        UIEventListener.Get(roleBGSprite.gameObject).onClick += OnRoleClick;
    }

    private void OnRoleClick(GameObject go)
    {
        // Slots that never received data do nothing when clicked.
        if (heroData!=null)
        {
            TempleCtrl.ctrl.model.selectedHero = this;
            Messenger.Broadcast(NotifyTypes.OpenTempleMemberWindow,heroData.iHeroId,heroData.iPrice,(int)heroData.type);
        }
    }


    public void RefreshView(TempleModel.heroData da)
    {
        heroData = da;
        priceLabel.text = heroData.iPrice.ToString();
        Statics.Set2DSpriteToUI2DSprite(roleSprite, heroData.sIconId, new Vector3(2, 2, 1),6,0,32);
        // The background sprite name comes from the sprite attribute of the quality entry in the
        // mapping XML.
        var info = Game.Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", heroData.iQuality.ToString());
        roleBGSprite.spriteName = info.Attributes["sprite"].Value;
    }


    private void Update()
    {

    }

}
