/*
 * Shows a confirm dialog with a message, an optional title, OK and Cancel buttons and optional
 * button sprites. Show instantiates the view, UpdateData replaces the model with the given values,
 * and RefreshView fills the labels and plays a scale-up on the background. Each button runs its
 * callback, if any, and then closes the window. A click on the mask closes the window without
 * running any callback, and only when modelHide was true.
 */
using System;
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;


public class ConfirmCtrl : CtrlBase<ConfirmModel, ConfirmCtrl>, ICtrlBase
{
    private UILabel titleLLabel;
    private UILabel contentLabel;
    private UIButton okButton;
    private UIButton cancelButton;
    private UISprite bgSprite;
    /// <summary>
    /// Set from Show's modelHide, which defaults to true; when it is false, the mask click does
    /// nothing and the user must pick a button.
    /// </summary>
    private bool _modelHide = true;

    public ConfirmCtrl()
    {

    }

    protected override void InitLinks()
    {
        bgSprite = GetChildUISprite("Sprite (bg)");
        titleLLabel = GetChildUILabel("TitleLabel");
        contentLabel = GetChildUILabel("ContentLabel");
        okButton = GetChildUIButton("OKButton");
        cancelButton = GetChildUIButton("CancelButton");
    }

    protected override void InitEventListeners()
    {
        EventDelegate.Add(okButton.onClick, OnOkClick);
        EventDelegate.Add(cancelButton.onClick, OnCancelClick);
        UIEventListener.Get(GetChild("Sprite (mask)")).onClick += a =>
        {
            if (_modelHide)
            {
                PopHide();
            }
        };
    }

	void Start ()
	{
	}
	
	void Update () {
	
	}
    public void OnOkClick()
    {
        if (model.dOkCallback != null)
        {
            model.dOkCallback();
        }
    
        PopHide();
    }

    public void OnCancelClick()
    {
        if (model.dCancelCallback != null)
        {
            model.dCancelCallback();
        }

        PopHide();
    }

    private void PopHide()
    {
        Close();
    }

    public void UpdateData(JArray data)
    {
    }

    public void UpdateData(string title, string msg, Action okCallback, Action cancelCallback,string cancelButtonSprite,string okButtonSprite, bool modelHide)
    {
        // Builds a fresh model on each call, so no value from a prior call survives.
        model = new ConfirmModel
        {
            sTitle = title,
            sMsg = msg,
            dOkCallback = okCallback,
            dCancelCallback = cancelCallback,
            sCancelButtonSprite = cancelButtonSprite,
            sOkButtonSprite = okButtonSprite
        };
	    _modelHide = modelHide;
    }

    public void RefreshView()
    {
        contentLabel.text = model.sMsg;
        // Starts at 0.6 scale so the tween at the end can grow it to 1 over 0.25 s with an OutBack
        // overshoot.
        bgSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        // An empty sprite name keeps the prefab's button sprite; MakePixelPerfect resizes the
        // sprite to fit its new image.
        if (!string.IsNullOrEmpty(model.sCancelButtonSprite))
        {
            var buttonSprite = NGUIUtility.GetChildComponent<UISprite>(cancelButton.gameObject, "Sprite");
            buttonSprite.spriteName = model.sCancelButtonSprite;
            buttonSprite.MakePixelPerfect();
        }
        if (!string.IsNullOrEmpty(model.sOkButtonSprite))
        {
            var buttonSprite = NGUIUtility.GetChildComponent<UISprite>(okButton.gameObject, "Sprite");
            buttonSprite.spriteName = model.sOkButtonSprite;
            buttonSprite.MakePixelPerfect();
        }

        
        // An empty or null title is hidden with alpha 0, and the label keeps whatever text it had.
        if (!string.IsNullOrEmpty(model.sTitle))
        {
            titleLLabel.alpha = 1;
            titleLLabel.text = model.sTitle;
        }
        else
        {
            titleLLabel.alpha = 0;
        }
        DOTween.To(() => bgSprite.transform.localScale, ver => { bgSprite.transform.localScale = ver; }, new Vector3(1.0f, 1.0f, 1.0f), 0.25f).SetEase(Ease.OutBack);
    }

    public static void Show(string title, string msg, Action okCallback, Action cancelCallback, string cancelButtonSprite, string okButtonSprite, bool modelHide =true)
    {
        Action<GameObject> afterInstantiate = window =>
        {
            var ctrl = window.GetComponent<ConfirmCtrl>();
            ctrl.UpdateData(title, msg, okCallback, cancelCallback, cancelButtonSprite, okButtonSprite,modelHide);
            ctrl.RefreshView();
        };
        InstantiateView("Views/Common/ConfirmView", afterInstantiate);
    }


    public static void Show(string title, string msg, Action okCallback, Action cancelCallback = null)
    {
        // Both sprite arguments are empty here, so the prefab's button images are kept and
        // modelHide takes its default of true.
        Show(title, msg, okCallback, cancelCallback, string.Empty, string.Empty);
    }

    public static void Show(string msg, Action okCallback, Action cancelCallback = null)
    {
        // The empty title hides the title label.
        Show("", msg, okCallback, cancelCallback);
    }

    void ICtrlBase.DestoryWindow()
    {
        DestoryWindow();
    }
    string ICtrlBase.Id { get { return Id; } }
}
