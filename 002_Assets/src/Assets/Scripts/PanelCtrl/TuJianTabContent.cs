/*
 * Shows hero cards for one quality tab at a time. Start subscribes every toggle under tabGrid to
 * OnTabChange. When a toggle turns on, its GameObject name is parsed as a QualityType, the grid is
 * emptied, list is filtered and the title shows owned and total counts. AddHeros then fills the
 * grid over several frames. UpdateDate must give list a value before any tab turns on, because
 * RefreshTab reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;

public partial class TuJianTabContent : UIMerthodExtension
{
    public List<TuJianModel.Hero> list;
    public UIGrid tabGrid;

    private UIScrollView scrollView;
    private UIGrid grid;
    private GameObject heroPrefab;
    private UILabel titleLabel;
    private int counter;
    private List<string> myQualityTypes;
    private string qualitySprite;

    void Awake()
    {
        scrollView = GetChildComponent<UIScrollView>("Scroll View");
        titleLabel = GetChildComponent<UILabel>("TitleLabel");
        grid = scrollView.gameObject.GetChildComponent<UIGrid>("Grid");
        heroPrefab = Statics.GetUIView("Views/TuJianView/TuJianRole") as GameObject;
    }

    void Start()
    {
        foreach (Transform toggle in tabGrid.transform)
        {
            var tog = toggle.GetComponent<UIToggle>();
            // onChange fires when a toggle turns on and when it turns off, so OnTabChange only
            // acts on the one now on.
            EventDelegate.Add(tog.onChange, OnTabChange);
        }
    }

    public void Clear()
    {
        list = null;
    }

    void Update()
    {
    }


    public void UpdateDate(List<TuJianModel.Hero> li)
    {
        list = li;
    }

    public void RefreshView()
    {
        StartCoroutine(_RefreshView());
    }

    void OnTabChange()
    {
        var toggle = UIToggle.current;
        if (toggle.value)
        {
            // Enum.Parse throws if a toggle's name is not a QualityType member name.
            var quality = (QualityType)Enum.Parse(typeof(QualityType), toggle.name);
            this.RefreshTab(quality);
        }
    }

    void RefreshTab(QualityType quality)
    {
        // Stopping by name works because AddHeros is started with the string overload below.
        // Without it, cards from the previous tab would keep being added.
        StopCoroutine("AddHeros");
        foreach (Transform item in grid.transform)
        {
            Destroy(item.gameObject);
        }
        var data = list.Where(n => {
            if (quality == Game.QualityType.Gold)
            {
                // The Gold tab also lists FlashGold heroes.
                return n.quality == Game.QualityType.Gold || n.quality == Game.QualityType.FlashGold;
            }
            else
            {
                return n.quality == quality;
            }
        }).ToList();

        var xmlNode = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", ((int)quality).ToString());
        // With 3 owned heroes out of 10 shown, the counts read "(3/10)" after the quality text and
        // the localized word.
        this.titleLabel.text = string.Format("{0}" + Localization.Get("huoban") + "({1}/{2})", xmlNode.InnerText, data.Where(n => n.isMine).Count(), data.Count);
        var mapping = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", ((int)quality).ToString());
        this.qualitySprite = mapping.Attributes["sprite"].Value;
        StartCoroutine("AddHeros", data);
    }

    /// <summary>
    /// 分片显示TuJianRole
    /// </summary>
    IEnumerator AddHeros(List<TuJianModel.Hero> li)
    {
        int counter = 0;
        foreach (var heroData in li)
        {
            ++counter;
            var hero = NGUITools.AddChild(grid.gameObject, heroPrefab);
            var src = hero.GetComponent<TuJianRole>();
            src.UpdateData(heroData, qualitySprite, scrollView);
            grid.Reposition();
            scrollView.ResetPosition();
            // Yields one frame after every sixth card. For example, 14 heroes are added as 6, 6
            // and then 2 across three frames.
            if (counter % 6 == 0)
            {
                yield return null;
            }
        }
        yield return null;
    }

    IEnumerator _refreshTabGrid()
    {
        yield return null;
        this.tabGrid.Reposition();
    }
}
