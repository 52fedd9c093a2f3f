/*
 * One opponent slot in the ladder window. RefreshView stores a TianTiModel.Hero and shows its
 * rank, power, name and portrait. Clicking the portrait broadcasts the hero's id, and the fight
 * button posts TianTiFight only when TianTiCtrl.ctrl.CheckFight allows it.
 */
using Game;
using UnityEngine;
using Newtonsoft.Json.Linq;
public class TianTiRole : UIMerthodExtension
{
    private TianTiModel.Hero data;
    GameObject roleBg;
    UILabel NameLabel;
    UILabel PowerLabel;
    UILabel RankLabel;
    UIButton FightButton;

    void Awake()
    {
        roleBg = GetChild("RoleBG");
        NameLabel = GetChildUILabel("NameLabel");
        PowerLabel = GetChildUILabel("PowerLabel");
        RankLabel = GetChildUILabel("RankLabel");
        FightButton = GetChildUIButton("FightButton");
        // Both handlers read data, so they rely on RefreshView having stored a hero before the
        // first click.
        UIEventListener.Get(roleBg).onClick += OnTianTiRoleClick;
        EventDelegate.Add(FightButton.onClick, OnFight);
    }
    void OnTianTiRoleClick(GameObject go)
    {
        Messenger.Broadcast(NotifyTypes.OpenTianTiPlayerPartner,data.id);
    }
    void OnFight()
    {
        // CheckFight may instead open a cost prompt and return false, and then no request is sent.
        if (TianTiCtrl.ctrl.CheckFight())
        {
            JArray args = new JArray(data.id);
            NetWork.Post(Modules.TianTiFight, args);
        }
    }

    public void RefreshView(TianTiModel.Hero da)
    {      
       data = da;
       RankLabel.text = string.Format(Localization.Get("paiming") + "：{0}", data.rank);
       PowerLabel.text = data.power.ToString();
       NameLabel.text = data.name;     
       Statics.AddRole(roleBg, data.iconId, 9);

    }
}
