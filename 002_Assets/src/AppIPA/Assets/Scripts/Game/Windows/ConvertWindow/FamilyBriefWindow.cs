/*
 * Shows a text message in a scrollable popup. Show instantiates the view and passes the message to
 * RefreshView, which sets the label, resets the scroll view and plays the pop-in animation on the
 * background. A click on the mask plays the pop-out animation and closes the window only once that
 * animation completes.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class FamilyBriefCtrl : CtrlBase<ModelBase, FamilyBriefCtrl>, ICtrlBase
{
    private UILabel contentLabel;
    private UISprite bgSprite;
    private GameObject mask;
    public FamilyBriefCtrl()
    {

    }

    protected override void InitLinks()
    {
        bgSprite = GetChildUISprite("BG");
        contentLabel = GetChildUILabel("Content");
        mask = GetChild("Mask");
    }


    protected override void InitEventListeners()
    {
        UIEventListener.Get(mask.gameObject).onClick = a =>
        {
            PopHide();
        };
    }

    private void PopHide()
    {
        bgSprite.gameObject.PopAnimate(false, () =>
        {
            Close();
        });
    }

    public void UpdateData(JArray data)
    {
    }

    public void RefreshView()
    {
    }

    public void RefreshView(string message)
    {
        contentLabel.text = message;
        // Resets the scroll view so the new text is seen from its start, not at the previous
        // scroll offset.
        GetComponentInChildren<UIScrollView>().ResetPosition();
        bgSprite.gameObject.PopAnimate(true);
    }

    public static void Show(string msg)
    {
        Action<GameObject> afterInstantiate = window =>
        {
            var ctrl = window.GetComponent<FamilyBriefCtrl>();
            ctrl.RefreshView(msg);
        };
        InstantiateView("Views/RankView/FamilyBriefView", afterInstantiate);
    }

    void ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }
    string ICtrlBase.Id { get { return Id; } }
}
