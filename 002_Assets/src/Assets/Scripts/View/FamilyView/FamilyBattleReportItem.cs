/*
 * Draws one row of the family battle report. OnSetItemData stores the row and redraws it.
 * Participants show the boss name, damage and a kill mark, with the name and damage lines lowered.
 * Everyone else shows a fixed not-joined text with those lines centred and the boss name and kill
 * mark hidden.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Game;

namespace Game
{  
public class FamilyBattleReportItem : BaseListItem
{
        private UILabel PlayerNameLabel;
        private UILabel HurtLabel;
        private FamilyBattleReportModel.FamilyBattleReportItem data;
        private UISprite KillSprite;
        private UILabel BossNameLabel;
        private UISprite NameSprite;
    private void Awake()
    {
        BossNameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "BossNameLabel");
        NameSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "NameSprite");
        PlayerNameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "PlayerNameLabel");
        HurtLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "HurtLabel");
        KillSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "KillSprite");
    }

    public void UpdateData(object item)
    {
        data = (FamilyBattleReportModel.FamilyBattleReportItem)item;
    }
    public void RefreshView()
    {

        PlayerNameLabel.text = data.playerName;
        var p1 = NameSprite.transform.localPosition;
        var p2 = HurtLabel.transform.localPosition;
            if (data.joinFlag)
            {
                BossNameLabel.gameObject.SetActive(true);
                // Only y changes, to -16, leaving room for the boss name. The else branch resets
                // it to 0, so reused rows do not keep the old offset.
                NameSprite.transform.localPosition = new Vector3(p1.x, -16, p1.z);
                HurtLabel.transform.localPosition = new Vector3(p2.x, -16, p2.z);
                // hurtPercent is a fraction, so 0.25 shows as 25 inside the percent brackets.
                HurtLabel.text = string.Format(Localization.Get("zcsh")+"：{0}（{1}%）", data.hurtNumber, data.hurtPercent * 100);
                BossNameLabel.text = data.bossName;
                if (data.killFlag)
                {
                    KillSprite.gameObject.SetActive(true);
                }
                else
                {
                    KillSprite.gameObject.SetActive(false);
                }
            }
            else {
                KillSprite.gameObject.SetActive(false);
                NameSprite.transform.localPosition = new Vector3(p1.x, 0, p1.z);
                HurtLabel.transform.localPosition = new Vector3(p2.x, 0, p2.z);
                HurtLabel.text = Localization.Get("wcyzd");

                BossNameLabel.gameObject.SetActive(false);
            }
        
        
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }
}
}
