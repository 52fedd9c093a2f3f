/*
 * Fills one row of a battle-report list from a TianTiReportModel.TianTiReportItem. OnSetItemData
 * stores the object, then RefreshView redraws the row. The win and lose sprites are chosen from
 * winFlag, and the rank-change arrow and number are cleared when rankChange is zero.
 */
using UnityEngine;
using Game;

public class TianTiReportItem : BaseListItem
{
    [HideInInspector]
    public TianTiReportModel.TianTiReportItem data;
    UILabel RankLabel;
    UISprite CompareSprite;
    UILabel CompareNumberLabel;
    UISprite RoleBG;
    UILabel NameLabel;
    UILabel PowerLabel;
    GameObject CompareObj;

    UISprite TopTitle;
    UISprite ReportSprite;
    UILabel FamilyLabel;
    UISprite Arrow;
    UILabel TimeLabel;
    void Awake()
    {
        RankLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
        RoleBG = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Role");
        Arrow = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Arrow");
        TopTitle = NGUIUtility.GetChildComponent<UISprite>(gameObject, "TopTitle");
        NameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
        FamilyLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "FamilyLabel");
        TimeLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "TimeLabel");
        PowerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Power/ZhanLiLabel");
        ReportSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Report");
    }

    void Update()
    {

    }

    public void UpdateData(object rank)
    {
        // This is a direct cast, so a different element type throws InvalidCastException, and null
        // makes RefreshView fail on its first field access.
        data = (TianTiReportModel.TianTiReportItem)rank;
    }

    public void RefreshView()
    {
        Statics.AddRole(RoleBG.gameObject, data.iconid, 8);
        // winFlag picks both the title sprite and the arrow sprite. The arrow is only assigned for
        // a nonzero change, and the block below clears it for zero, so a reused row never keeps a
        // previous arrow.
        if (data.winFlag)
        {
            if(data.rankChange != 0)
            {
                Arrow.spriteName = "gongxianjiantou"; 
            }
            TopTitle.spriteName = "shenglibiaoshi";
        }
        else
        {
            if(data.rankChange != 0)
            {
                Arrow.spriteName = "xuexijiantou";
            }
            TopTitle.spriteName = "shibaibiaoshi";
        }
        if(data.rankChange == 0)
        {
            Arrow.spriteName = string.Empty;
            RankLabel.text = string.Empty;
        }
        else
        {
            // The signed value is shown as is, so a change of -5 gives "-5"; no plus sign is added
            // to positive values.
            RankLabel.text = data.rankChange.ToString();
        }
        NameLabel.text = data.name;
        FamilyLabel.text = data.familyName;
        PowerLabel.text = data.power.ToString();
        // time is computed from the stored milliseconds on every read, not cached.
        TimeLabel.text = data.time;
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }


}
