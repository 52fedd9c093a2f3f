/*
 * Drives the team members window. Show instantiates the view prefab, and its load callback fills
 * the model from a server JArray, binds the hero list and resource panel, and slides the window
 * in. Clicking a hero card that belongs to this window records that card as the selected hero. It
 * then asks another window to open, passing a callback that redraws only that card. Resource
 * changes arrive through Messenger and refresh the state panel; the listeners added in
 * InitEventListeners are removed in OnDestroy.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using UnityEngine;

public class TeamMembersCtrl : CtrlBase<TeamMembersModel, TeamMembersCtrl>, ICtrlBase
{
    private UIGrid memberGrid;
    private UIPanel panel;
    private UIButton editButton;
    private UIButton backButton;
    private TeamStates teamStates;

    /// <summary>
    /// Assigned to the static MemberContainer.ac in RefreshView, so any container that invokes that
    /// hook sets its child named Sprite to the sprite named juexing.
    /// </summary>
    private System.Action<MemberContainer> conAction = (MemberContainer con) =>
    {
        UISprite sprite = NGUIUtility.GetChildComponent<UISprite>(con.button.gameObject, "Sprite");
        sprite.spriteName = "juexing";
    };


    protected override void InitLinks()
    {
        memberGrid = this.GetChildComponent<UIGrid>("Grid");
        panel = this.GetChildComponent<UIPanel>("ScrollPanel");
        editButton = this.GetChildComponent<UIButton>("EditButton");
        backButton = this.GetChildComponent<UIButton>("BackButton");
        teamStates = this.GetChildComponent<TeamStates>("TeamStates");
    }

    protected override void InitEventListeners()
    {
        EventDelegate.Add(editButton.onClick, OnEditClick);
        EventDelegate.Add(backButton.onClick, OnBackClick);
        Messenger.AddListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
        Messenger.AddListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Global.It != null)
        {
            Messenger.RemoveListener<MemberContainer>("OnHeroButtonClick", OnHeroButtonClick);
            Messenger.RemoveListener<PlayerModel>(NotifyTypes.ResourceChange, OnResourceChange);
        }
    }

    private void OnResourceChange(PlayerModel mo)
    {
        teamStates.RefreshView(mo);
    }

    private void OnHeroButtonClick(MemberContainer heroCom)
    {
        // The message goes to every listener, so cards outside this window's hierarchy are ignored
        // here.
        if (!heroCom.transform.IsChildOf(transform)) return;
        HeroModule hero = heroCom.heroData;
        model.selectedHero = heroCom;
        // The awake confirm window receives this callback; when it invokes it, only the selected
        // card is redrawn rather than the whole list.
        System.Action roleChangeCallback = RefreshSelectedRoleView;
        Messenger.Broadcast(NotifyTypes.OpenMembersAwakeConfirmWindow, hero, roleChangeCallback);
    }

    private void RefreshSelectedRoleView()
    {
        model.selectedHero.RefreshView();
    }

    private void OnEditClick()
    {
        Messenger.Broadcast(NotifyTypes.OpenDuiWuEditWindow, false);
    }

    private void OnBackClick()
    {
        SlideOut();
    }

    public void UpdateData(JArray data)
    {
        //heroes
        foreach (JArray rawData in data[0])
        {
            // Each entry of the first array element is one hero's raw array, appended to whatever
            // model.list already holds.
            model.list.Add(new HeroModule(rawData));
        }
    }

    public void RefreshView()
    {
        MemberContainer.ac = conAction;
        // The list component is looked up under the scroll panel on each refresh and receives the
        // heroes as plain objects.
        AdvenceListContent concon = panel.GetComponentInChildren<AdvenceListContent>();
        concon.SetData(model.list.Cast<object>().ToList());
        teamStates.RefreshView(PlayerModel.instance);
    }

    private void OnJueXingClick()
    {

    }

    public static void Show(JArray data)
    {
        System.Action<GameObject> loaded = delegate (GameObject window)
        {
            TeamMembersCtrl view = window.GetComponent<TeamMembersCtrl>();
            view.UpdateData(data);
            view.RefreshView();
            view.SlideIn();
        };
        InstantiateView("Views/TeamMembersView/View", loaded);
    }

    public void SlideOut()
    {
        ShowAllVisibleWindow();
        Slide(false, Vector3.down, delegate
        {
            Close();
        });
    }

    public void SlideIn()
    {
        NGUITools.BringForward(gameObject);
        Slide(true, Vector3.up, delegate { HideAllVisibleWindow(); });
    }



    void ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }

    string ICtrlBase.Id
    {
        get
        {
            return Id;
        }
    }
}
