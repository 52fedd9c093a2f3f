/*
 * Renders one row of the power leaderboard list. The list base calls OnSetItemData, which casts
 * the row object to RankModel.PowerRankItem and redraws through RefreshView. Clicking the role
 * portrait opens the friend or stranger info window for the row's id, depending on isFriend.
 * RefreshView chooses between a top-three rank sprite and a numeric rank label, and shows the
 * rank-change badge only on the player's own row.
 */
using UnityEngine;

/// <summary>
/// 战力榜item
/// </summary>
public class PowerRankItem : BaseListItem {

    [HideInInspector]
    public Game.RankModel.PowerRankItem data;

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

    void Awake()
    {
        RankLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "RankLabel");
        // The Compare child is optional here: when it is absent, its parts stay null and
        // RefreshView skips the change badge.
        CompareObj = Game.NGUIUtility.GetChild(gameObject, "Compare");
        if (CompareObj != null)
        {
            CompareSprite = Game.NGUIUtility.GetChildComponent<UISprite>(CompareObj, "Sprite");
            CompareNumberLabel = Game.NGUIUtility.GetChildComponent<UILabel>(CompareObj, "Number");
        }
        RoleBG = Game.NGUIUtility.GetChildComponent<UISprite>(gameObject, "Role");
        Circle = Game.NGUIUtility.GetChildComponent<UISprite>(gameObject, "Circle");
        TopTitle = Game.NGUIUtility.GetChildComponent<UISprite>(gameObject, "TopTitle");
        NameLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "Name/NameLabel");
        PowerLabel = Game.NGUIUtility.GetChildComponent<UILabel>(gameObject, "Power/ZhanLiLabel");
        RankSprite = Game.NGUIUtility.GetChildComponent<UISprite>(gameObject, "Rank");
        // The portrait click is wired once per instance; OnRoleClick reads data, so OnSetItemData
        // must have run first.
        UIEventListener.Get(RoleBG.gameObject).onClick += OnRoleClick;
    }
    void OnRoleClick(GameObject go)
    {
        if (data.isFriend)
        {
            Messenger.Broadcast<string, string>(Game.NotifyTypes.OpenFriendInfoWindow, data.id, string.Empty);
        }
        else
        {
            Messenger.Broadcast<string, string>(Game.NotifyTypes.OpenStrangerFriendInfoWindow, data.id, string.Empty);
        }
    }

    void Update()
    {

    }

    public void UpdateData(object rank)
    {
        // An object of any other non-null type throws InvalidCastException here.
        data = (Game.RankModel.PowerRankItem)rank;
    }

    public void RefreshView()
    {
        Game.Statics.AddRole(RoleBG.gameObject, data.iconid, 8);
        var customRank = string.Empty;
        int rank = data.rankNumber;
        // Ranks 1 to 3 get the matching no1 to no3 sprite and every other rank clears it. TopTitle
        // is set only for list rows, so the own-entry row's TopTitle is left as it is.
        switch (rank)
        {
            case 1:
                RankSprite.spriteName = "no1";
                if (data.inList)
                {
                    TopTitle.spriteName = "paihangcaidai1";
                }
                break;
            case 2:
                RankSprite.spriteName = "no2";
                if (data.inList)
                {
                    TopTitle.spriteName = "paihangcaidai2";
                }
                break;
            case 3:
                RankSprite.spriteName = "no3";
                if (data.inList)
                {
                    TopTitle.spriteName = "paihangcaidai3";
                }
                break;
            default:
                RankSprite.spriteName = string.Empty;
                if (data.inList)
                {
                    TopTitle.spriteName = string.Empty;
                }
                break;
        }
        // Ranks above 3 and the -1 marker are shown as text with NGUI colour markup, e.g. 57 gives
        // No.[FFFFFF]57[-] and -1 gives No.[FFFFFF]1000+[-]; list rows also hide Circle. Ranks 1
        // to 3, and any other value such as 0, clear the text and show Circle on list rows.
        if (data.rankNumber > 3 || data.rankNumber == -1)
        {
            if (data.inList)
            {
                Circle.alpha = 0;
            }
            if (data.rankNumber == -1)
            {
                customRank = "1000+";
            }
            else
            {
                customRank = data.rankNumber.ToString();
            }
            RankLabel.text = string.Format("No.[FFFFFF]{0}[-]", customRank);
        }
        else
        {
            RankLabel.text = string.Empty;
            if (data.inList)
            {
                Circle.alpha = 1;
            }
        }
        NameLabel.text = data.name;
        PowerLabel.text = data.power.ToString();
        // The change badge is shown only on the player's own row when changeNumber is
        // non-negative, and it displays the absolute value.
        if (data.isMe && CompareObj != null && data.changeNumber >= 0)
        {
            if (!CompareObj.activeSelf)
            {
                CompareObj.SetActive(true);
            }
            CompareNumberLabel.text = Mathf.Abs(data.changeNumber).ToString();
            if (data.changeNumber >= 0)
            {
                CompareSprite.spriteName = "gongxianjiantou";
            }
            else
            {
                CompareSprite.spriteName = "xuexijiantou";
            }
        }
    }
    /// <summary>
    /// Entry point from the list: the base bookkeeping runs first, then the data is stored and the
    /// row is redrawn.
    /// </summary>
    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }
}
