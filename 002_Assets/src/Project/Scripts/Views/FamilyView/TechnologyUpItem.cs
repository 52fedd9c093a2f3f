/*
 * Card for a family monster. It places the monster's role with the sleep animation, takes the
 * background sprite from the quality mapping for the boss quality, and shows the name and power.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Game;


public class MonstetInfo : Game.UIMerthodExtension
{
    public Game.FamilyMonsterModel.FamilyMonster data;
    private UISprite RoleBG;
    private UILabel NameLabel;
    private UILabel PowerLabel;

    void Awake()
    {
        RoleBG = GetChildUISprite("FamilyMonster");
        NameLabel = GetChildUILabel("NameLabel");
        PowerLabel = GetChildUILabel("Power/PowerLabel");
    }

    private void OnRoleClick(GameObject go)
    {
    }

    /// <summary>
    /// The card draws with whatever data holds at start; UpdateData assigns new data and redraws.
    /// </summary>
    void Start()
    {
        RefreshView();
    }


    void Update()
    {

    }
    public void UpdateData(FamilyMonsterModel.FamilyMonster da)
    {
        data = da;
        RefreshView();
    }

    private void RefreshView()
    {
        Statics.AddRole(RoleBG.gameObject, data.iconId,(int) Role.RoleAni.sleep);
        RoleBG.spriteName = Singleton<QualityMapping>.It.Get(FamilyMonsterModel.bossQuality.ToString()).sprite;
        NameLabel.text = data.name;
        PowerLabel.text = data.power.ToString();
    }

}
