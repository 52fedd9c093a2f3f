/*
 * Runs the weapon-upgrade member list. Show instantiates the view, UpdateData turns each hero
 * array into a HeroModule tagged for the weapon-upgrade window, and RefreshView fills the list
 * content, the team state display and the experience animation handler before SlideIn. Clicks on
 * hero buttons arrive as a global message; this window records the member and opens the host or
 * hero weapon panel by broadcast. Resource changes refresh the team state, and
 * RefreshSelectedMember posts a request for the selected member's data.
 */
using UnityEngine;
using System;
using System.Linq;

public class WeaponMembersCtrl : Game.CtrlBase<Game.WeaponMembersModel, WeaponMembersCtrl>, Game.ICtrlBase
{
    UIGrid memberGrid;
    UIPanel panel;
    UIButton editButton;
    UIButton backButton;
    public UILabel chuZhanLabel { get; set; }

    Game.TeamStates teamStates;
    public Game.MemberContainer selectedMember;

    Game.HeroExpAnimationHandler expHandler;//添加武器面板的动画

    void Start()
    {

    }

    void Update()
    {

    }

    protected override void InitLinks()
    {
        chuZhanLabel = GetChildUILabel("ChuZhanLabel");
        panel = GetChildComponent<UIPanel>("ScrollPanel");
        backButton = GetChildComponent<UIButton>("BackButton");
        teamStates = GetChildComponent<Game.TeamStates>("TeamStates");
    }

    protected override void InitEventListeners()
    {
        EventDelegate.Add(backButton.onClick, OnBackClick);
        Messenger.AddListener<Game.MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);

        Messenger.AddListener<Game.PlayerModel>(Game.NotifyTypes.ResourceChange, OnResourceChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Listeners are removed only while Game.Global.It exists; expHandler is assigned in
        // RefreshView.
        if (Game.Global.It != null)
        {
            Messenger.RemoveListener<Game.MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
            Messenger.RemoveListener<Game.PlayerModel>(Game.NotifyTypes.ResourceChange, OnResourceChange);

            expHandler.RemoveListener();
        }
    }

    void OnResourceChange(Game.PlayerModel mo)
    {
        teamStates.RefreshView(mo);
    }

    void OnHeroButtonClick(Game.MemberContainer heroCom)
    {
        // The message is global, so buttons outside this window are ignored.
        if (!heroCom.transform.IsChildOf(transform)) return;
        selectedMember = heroCom;

        Game.HeroModule heroModule = heroCom.heroData;

        if (heroModule.isHost)
        {
            Messenger.Broadcast<int>(Game.NotifyTypes.CallHostWeaponPanel, heroModule.iId);
        }

        else
        {
            Messenger.Broadcast<int>(Game.NotifyTypes.CallHeroWeaponPanel, heroModule.iId);
        }
    }

    void OnBackClick()
    {
        SlideOut();
    }

    public void UpdateData(Newtonsoft.Json.Linq.JArray data)
    {
        // Appends to model.list without clearing it first.
        foreach (Newtonsoft.Json.Linq.JArray heroData in (Newtonsoft.Json.Linq.JArray)data[0])
        {
            Game.HeroModule module = new Game.HeroModule(heroData);
            module.belongWindowType = Game.WindowType.WeaponUpgrade;
            model.list.Add(module);
        }
    }

    public void RefreshSelectedMember()
    {
        // The payload nests the hero id in an inner array, as [[iId]].
        if (selectedMember != null)
            Game.NetWork.Post(Game.Modules.RequestMemberData, new Newtonsoft.Json.Linq.JArray() { new Newtonsoft.Json.Linq.JArray(selectedMember.heroData.iId) }, 1, null);
    }

    public void RefreshView()
    {
        Action<Game.MemberContainer> action = (con) =>
            {
                UISprite mask = Game.NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
                mask.spriteName = "wuqishengji";
                mask.MakePixelPerfect();
            };

        // Set before SetData fills the list; the action swaps each container's button mask sprite
        // and resizes it to pixel size.
        Game.MemberContainer.ac = action;

        AdvenceListContent content = panel.GetComponentInChildren<AdvenceListContent>();
        content.SetData(model.list.Cast<object>().ToList());


        teamStates.RefreshView(Game.PlayerModel.instance);

        //添加武器面板的动画
        expHandler = new Game.HeroExpAnimationHandler(model.list, "WeaponMembersCtrlExpAnimation", content);
    }

    public static void Show(Newtonsoft.Json.Linq.JArray data)
    {
        Action<GameObject> callBack = (window) =>
        {
            WeaponMembersCtrl membersCom = window.GetComponent<WeaponMembersCtrl>();
            membersCom.UpdateData(data);
            membersCom.RefreshView();

            membersCom.SlideIn();
        };

        InstantiateView("Views/WeaponView/WeaponMembersView", callBack);
    }


    public void SlideOut()
    {
        ShowAllVisibleWindow();
        Slide(false, Vector3.down, () =>
        {
            Close();
        });
    }

    public void SlideIn()
    {
        // Brings the window forward before sliding up; other windows are hidden only after the
        // slide finishes, and SlideOut restores them before sliding down.
        NGUITools.BringForward(gameObject);
        Slide(true, Vector3.up, () =>
        {
            HideAllVisibleWindow();
        });
    }

}
