/*
 * Lets the player pick a hero for one of two shared slots, MetempsychosisListModel.iZhuDongId and
 * iBeiDongId. The static list type decides which slot this list fills. Show builds the view, loads
 * the heroes and slides the panel in, then hides the other windows. Each hero click updates the
 * slots and slides the panel out, except a click that only clears a slot. Before closing, SlideOut
 * broadcasts the chosen heroes, either as SendReincarnationHero or as SendFusionHero. conAction is
 * installed on MemberContainer and marks each hero button as cancel or confirm by comparing the
 * hero with the slots.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using UnityEngine;

public class MetempsychosisListCtrl : Game.CtrlBase<Game.MetempsychosisListModel, MetempsychosisListCtrl>, Game.ICtrlBase
{
    private UIPanel panel;
    private UIButton backButton;
    private UILabel titleLabel;

    /// <summary>
    /// The cancel sprite marks the hero already sitting in the slot this list type fills. Every
    /// other hero shows the confirm sprite.
    /// </summary>
    const string cancelSprite = "text_quxiao";
    const string confirmSprite = "goumaiqueding";

    /// <summary>
    /// Holds -1 after UpdateData, 0 for a new pick, 1 after clicking the iZhuDongId hero and 2
    /// after clicking the iBeiDongId hero. SlideOut reads it for ZhuTi and BeiRongHe.
    /// </summary>
    private short clickedState;

    private UILabel descLabel;

    private Game.HeroExpAnimationHandler expHandler;

    /// <summary>
    /// Imparter and ZhuTi lists fill iZhuDongId, while Metempsychosis and BeiRongHe fill
    /// iBeiDongId. For example, with type ZhuTi and iZhuDongId 7, hero 7 shows cancel. The hero
    /// matching iBeiDongId still shows confirm.
    /// </summary>
    private Action<Game.MemberContainer> conAction = new Action<Game.MemberContainer>((con) =>
    {
        var sprite = Game.NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
        var h = con.heroData;
        var spriteName = confirmSprite;
        if (h.iId == Game.MetempsychosisListModel.iZhuDongId)
        {
            switch (Game.MetempsychosisListModel.type)
            {
                case Game.MetempsychosisListModel.ListType.Imparter:
                case Game.MetempsychosisListModel.ListType.ZhuTi:
                    spriteName = cancelSprite;
                    break;
            }
        }
        else if (h.iId == Game.MetempsychosisListModel.iBeiDongId)
        {
            switch (Game.MetempsychosisListModel.type)
            {
                case Game.MetempsychosisListModel.ListType.Metempsychosis:
                case Game.MetempsychosisListModel.ListType.BeiRongHe:
                    spriteName = cancelSprite;
                    break;
            }
        }
        sprite.spriteName = spriteName;
    });

    void Start()
    {

    }

    void Update()
    {

    }

    protected override void InitLinks()
    {
        panel = GetChildComponent<UIPanel>("Scroll View");
        backButton = GetChildComponent<UIButton>("BackButton");
        titleLabel = GetChildComponent<UILabel>("TitleLabel");

        descLabel = GetChildComponent<UILabel>("DescLabel");
    }

    protected override void InitEventListeners()
    {
        EventDelegate.Add(backButton.onClick, OnBackClick);
        Messenger.AddListener<Game.MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // When Game.Global.It is null, both the messenger listener and the exp handler listener
        // are left unremoved.
        if (Game.Global.It != null)
        {
            Messenger.RemoveListener<Game.MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
            expHandler.RemoveListener();
        }
    }

    private void OnHeroButtonClick(Game.MemberContainer heroCom)
    {
        var h = heroCom.heroData;

        var button = heroCom.button;
        var sprite = Game.NGUIUtility.GetChildComponent<UISprite>(button.gameObject, "Sprite");
        // Example: type Imparter and iZhuDongId 5. Clicking hero 5 clears the slot, switches its
        // sprite back to confirm and keeps the list open. Under type Metempsychosis, the same
        // click moves hero 5 into iBeiDongId and closes the list.
        if (h.iId == Game.MetempsychosisListModel.iZhuDongId)
        {
            clickedState = 1;
            switch (Game.MetempsychosisListModel.type)
            {
                case Game.MetempsychosisListModel.ListType.Imparter:
                case Game.MetempsychosisListModel.ListType.ZhuTi:
                    Game.MetempsychosisListModel.iZhuDongId = -1;
                    sprite.spriteName = confirmSprite;
                    break;
                case Game.MetempsychosisListModel.ListType.Metempsychosis:
                case Game.MetempsychosisListModel.ListType.BeiRongHe:
                    Game.MetempsychosisListModel.iZhuDongId = -1;
                    // Moving the hero out of the other slot keeps one hero from filling both
                    // slots.
                    Game.MetempsychosisListModel.iBeiDongId = h.iId;
                    SlideOut();
                    break;
            }
        }
        else if (h.iId == Game.MetempsychosisListModel.iBeiDongId)
        {
            clickedState = 2;
            switch (Game.MetempsychosisListModel.type)
            {
                case Game.MetempsychosisListModel.ListType.Metempsychosis:
                case Game.MetempsychosisListModel.ListType.BeiRongHe:
                    Game.MetempsychosisListModel.iBeiDongId = -1;
                    sprite.spriteName = confirmSprite;
                    break;
                case Game.MetempsychosisListModel.ListType.Imparter:
                case Game.MetempsychosisListModel.ListType.ZhuTi:
                    Game.MetempsychosisListModel.iBeiDongId = -1;
                    Game.MetempsychosisListModel.iZhuDongId = h.iId;
                    SlideOut();
                    break;
            }
        }
        else
        {
            // A new hero replaces whatever was in this list type's slot, and the list closes.
            clickedState = 0;
            switch (Game.MetempsychosisListModel.type)
            {
                case Game.MetempsychosisListModel.ListType.Imparter:
                case Game.MetempsychosisListModel.ListType.ZhuTi:
                    Game.MetempsychosisListModel.iZhuDongId = h.iId;
                    break;
                case Game.MetempsychosisListModel.ListType.Metempsychosis:
                case Game.MetempsychosisListModel.ListType.BeiRongHe:
                    Game.MetempsychosisListModel.iBeiDongId = h.iId;
                    break;
            }
            SlideOut();
        }
    }

    private void OnBackClick()
    {
        SlideOut();
    }

    public void UpdateData(JArray data)
    {
        // With -1, closing through the back button without a click broadcasts nothing for ZhuTi
        // and BeiRongHe. Metempsychosis and Imparter still broadcast both slots.
        clickedState = -1;
        // Heroes are appended to model.list. The data shape is [[hero, hero, ...]].
        foreach (var item in (JArray)data[0])
        {
            model.list.Add(new Game.HeroModule((JArray)item));
        }
    }

    public void RefreshView()
    {
        // The static MemberContainer.ac is set before the scroll view receives its data.
        Game.MemberContainer.ac = conAction;
        var scrollView = panel.GetComponentInChildren<AdvenceListContent>();
        scrollView.SetData(model.list.Cast<object>().ToList());

        switch (Game.MetempsychosisListModel.type)
        {
            case Game.MetempsychosisListModel.ListType.Imparter:
                titleLabel.text = Localization.Get("xzcsz");
                break;
            case Game.MetempsychosisListModel.ListType.Metempsychosis:
                titleLabel.text = Localization.Get("xzzsz");
                break;
            case Game.MetempsychosisListModel.ListType.ZhuTi:
                titleLabel.text = Localization.Get("xztpz");
                break;
            case Game.MetempsychosisListModel.ListType.BeiRongHe:
                titleLabel.text = Localization.Get("xzbtsz");
                break;
        }

        // The description label is shown only for the ZhuTi and BeiRongHe lists.
        switch (Game.MetempsychosisListModel.type)
        {
            case Game.MetempsychosisListModel.ListType.Metempsychosis:
            case Game.MetempsychosisListModel.ListType.Imparter:
                descLabel.gameObject.SetActive(false);
                break;
            case Game.MetempsychosisListModel.ListType.ZhuTi:
            case Game.MetempsychosisListModel.ListType.BeiRongHe:
                descLabel.gameObject.SetActive(true);
                break;
        }

        // OnDestroy calls RemoveListener on this handler.
        expHandler = new Game.HeroExpAnimationHandler(model.list, "WeaponMembersCtrlExpAnimation", scrollView);
    }

    public static void Show(JArray data)
    {
        // Each call builds a new view. No open instance is reused.
        Action<GameObject> build = window =>
        {
            var c = window.GetComponent<MetempsychosisListCtrl>();
            c.UpdateData(data);
            c.RefreshView();
            c.SlideIn();
        };
        InstantiateView("Views/MetempsychosisListView/MetempsychosisListView", build);
    }

    public void SlideOut()
    {
        // Brings back the windows that SlideIn's callback hid.
        ShowAllVisibleWindow();

        switch (Game.MetempsychosisListModel.type)
        {
            case Game.MetempsychosisListModel.ListType.Metempsychosis:
            case Game.MetempsychosisListModel.ListType.Imparter:
                // FirstOrDefault returns null when a slot is -1 or holds an id that is not in this
                // list.
                Messenger.Broadcast(Game.NotifyTypes.SendReincarnationHero, model.list.FirstOrDefault(n => n.iId == Game.MetempsychosisListModel.iZhuDongId), model.list.FirstOrDefault(n => n.iId == Game.MetempsychosisListModel.iBeiDongId));
                break;
            case Game.MetempsychosisListModel.ListType.ZhuTi:
            case Game.MetempsychosisListModel.ListType.BeiRongHe:
                // Clicking the iZhuDongId hero sends (null, null), and clicking the iBeiDongId
                // hero sends (iZhuDongId hero, null). A new pick sends both slots. For example,
                // picking hero 9 under ZhuTi sends hero 9 plus the iBeiDongId hero or null.
                if (clickedState == 1)
                {
                    Messenger.Broadcast<Game.HeroModule, Game.HeroModule>(Game.NotifyTypes.SendFusionHero, null, null);
                }
                else if (clickedState == 2)
                {
                    Messenger.Broadcast<Game.HeroModule, Game.HeroModule>(Game.NotifyTypes.SendFusionHero, model.list.FirstOrDefault(n => n.iId == Game.MetempsychosisListModel.iZhuDongId), null);
                }
                else if (clickedState == 0)
                {
                    Messenger.Broadcast(Game.NotifyTypes.SendFusionHero, model.list.FirstOrDefault(n => n.iId == Game.MetempsychosisListModel.iZhuDongId), model.list.FirstOrDefault(n => n.iId == Game.MetempsychosisListModel.iBeiDongId));
                }
                break;
        }

        // The panel closes only after the slide-down animation completes.
        Slide(false, Vector3.down, () =>
        {
            Close();
        });
    }

    public void SlideIn()
    {
        NGUITools.BringForward(gameObject);
        // Other windows are hidden only once the slide-in has finished.
        Slide(true, Vector3.up, () =>
        {
            HideAllVisibleWindow();
        });
    }

    void Game.ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }

    string Game.ICtrlBase.Id
    {
        get
        {
            return Id;
        }
    }
}
