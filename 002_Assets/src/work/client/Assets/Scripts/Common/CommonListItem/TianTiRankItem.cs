/*
 * Fills one row of a ranking list from a TianTiRankModel.TianTiRankItem. OnSetItemData stores the
 * object through UpdateData and then redraws through RefreshView, so data is always set before it
 * is drawn. Awake looks up the child widgets by name once. RefreshView then picks medal and ribbon
 * sprites for ranks 1 to 3 and shows a text rank for the other ranks.
 */
using UnityEngine;
using Game;

public class TianTiRankItem : BaseListItem
{
    [HideInInspector]
    public TianTiRankModel.TianTiRankItem data;
    UILabel RankLabel;
    UISprite CompareSprite;
    UILabel CompareNumberLabel;
    UISprite RoleBG;
    UILabel NameLabel;
    UILabel PowerLabel;
    GameObject CompareObj;

    UISprite Circle;
    UISprite TopTitle;
    UISprite RankSprite;
    UILabel FamilyLabel;
    void Awake()
    {
        // Lookups go by child name, and "Power/ZhanLiLabel" is a nested path, so renaming or
        // moving these children in the prefab means the fields no longer resolve.
        RankLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
        RoleBG = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Role");
        Circle = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Circle");
        TopTitle = NGUIUtility.GetChildComponent<UISprite>(gameObject, "TopTitle");
        NameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
        FamilyLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "FamilyLabel");
        PowerLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "Power/ZhanLiLabel");
        RankSprite = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Rank");
    }

    public void UpdateData(object rank)
    {
        // This is a direct cast, so any other element type throws InvalidCastException. Null
        // leaves data null, and RefreshView then fails on its first field access.
        data = (TianTiRankModel.TianTiRankItem)rank;
    }

    public void RefreshView()
    {
        Statics.AddRole(RoleBG.gameObject, data.iconid, 8);
        string rankNumber = string.Empty;
        // Ranks 1, 2 and 3 each get their own sprite pair; any other value, including -1 and 0,
        // clears both sprites so a reused row keeps no old medal.
        switch (data.rankNumber)
        {
            case 1:
                RankSprite.spriteName = "no1";
                TopTitle.spriteName = "paihangcaidai1";
                break;
            case 2:
                RankSprite.spriteName = "no2";
                TopTitle.spriteName = "paihangcaidai2";
                break;
            case 3:
                RankSprite.spriteName = "no3";
                TopTitle.spriteName = "paihangcaidai3";
                break;
            default:
                RankSprite.spriteName = string.Empty;
                TopTitle.spriteName = string.Empty;
                break;
        }
        // A rank of -1 is shown as "1000+". For example, rank 12 becomes "No.[FFFFFF]12[-]", where
        // the brackets are NGUI colour markup around the number. Zero and negative ranks other
        // than -1 go to the else branch, which shows the circle with no text.
        if (data.rankNumber > 3 || data.rankNumber == -1)
        {
            Circle.alpha = 0;
            if (data.rankNumber == -1)
            {
                rankNumber = "1000+";
            }
            else
            {
                rankNumber = data.rankNumber.ToString();
            }
            RankLabel.text = string.Format("No.[FFFFFF]{0}[-]", rankNumber);
        }
        else
        {
            RankLabel.text = string.Empty;
            Circle.alpha = 1;
        }
        NameLabel.text = data.name;
        FamilyLabel.text = data.familyName;
        PowerLabel.text = data.power.ToString();
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }


}
