/*
 * Draws one union ranking row. It serves as a list cell through OnSetItemData and as the player's
 * own row, which RankCtrl fills by calling UpdateData and then RefreshView. Ranks 1 to 3 get a
 * medal sprite and an empty rank label; ranks above 3 and -1 get a text label instead. For list
 * rows, ranks 1 to 3 also get a ribbon title and a visible circle. Clicking the activity label
 * opens FamilyBriefCtrl with the union's details.
 */
using UnityEngine;

public class UnionRankItem : BaseListItem {
    [HideInInspector]
    public Game.RankModel.UnionRankItem data;

    #region UI声明开始
    private UILabel RankLabel;
    private UILabel NameLabel;
    private UILabel ActivityLabel;
    private UISprite RankSprite;
    private UISprite Circle;
    private UISprite TopTitle;
    #endregion


		
    void Awake()
    {
        RankLabel = Game.NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "RankLabel");
        NameLabel = Game.NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "Name/NameLabel");
        ActivityLabel = Game.NGUIUtility.GetChildComponent<UILabel>(base.gameObject, "Activity/ActivityLabel");
        RankSprite = Game.NGUIUtility.GetChildComponent<UISprite>(base.gameObject, "Rank");
        Circle = Game.NGUIUtility.GetChildComponent<UISprite>(base.gameObject, "Circle");
        TopTitle = Game.NGUIUtility.GetChildComponent<UISprite>(base.gameObject, "TopTitle");
        UIEventListener.Get(ActivityLabel.gameObject).onClick += new UIEventListener.VoidDelegate(OnClick);
    }
		
    void Update()
    {
    }

    public void UpdateData(object rank)
    {
        data = (Game.RankModel.UnionRankItem)rank;
    }

    public void RefreshView()
    {
        string rankText = string.Empty;
        // TopTitle and Circle are changed only for list rows, so the own row keeps whatever the
        // prefab shows.
        switch (data.rankNumber)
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
        // -1 shows as "1000+". Rank 57 gives "No.[FFFFFF]57[-]", where the bracket tags are NGUI
        // colour markup. Rank 0 and negatives other than -1 fall to the else branch and get an
        // empty label.
        if (data.rankNumber > 3 || data.rankNumber == -1)
        {
            if (data.inList)
            {
                Circle.alpha = 0f;
            }
            if (data.rankNumber == -1)
            {
                rankText = "1000+";
            }
            else
            {
                rankText = data.rankNumber.ToString();
            }
            RankLabel.text = string.Format("No.[FFFFFF]{0}[-]", rankText);
        }
        else
        {
            RankLabel.text = string.Empty;
            if (data.inList)
            {
                Circle.alpha = 1f;
            }
        }
        NameLabel.text = data.name;
        // A localized prefix is joined to the activity value by a full-width colon.
        ActivityLabel.text = string.Format(Localization.Get("jsthyd") + "：{0}", data.activity);
    }
		
    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }

    private void OnClick(GameObject go)
    {
        // The format arguments are, in order, name, rank, chief name, member count and notice, so
        // the localized string's {0} to {4} must follow that order.
        FamilyBriefCtrl.Show(string.Format(Localization.Get("jzxx"), data.name, data.rankNumber, data.chiefName, data.memberCount, data.notice));
    }
}
