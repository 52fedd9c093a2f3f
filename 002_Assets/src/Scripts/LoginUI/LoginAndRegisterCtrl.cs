/*
 * Pops up the tabbed panel, tab 1 for login and tab 2 for register, over the mask owned by
 * LoginViewCtrl. A click on the mask closes it and brings back the entry buttons.
 */
using DG.Tweening;
using Game;
using UnityEngine;

public class LoginAndRegisterCtrl : MonoBehaviour
{
    public UIToggle Tab1Toggle;
    public UIToggle Tab2Toggle;

    private void OnEnable()
    {
        this.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        // Each activation restarts the pop-in: scale 0.6 tweened to 1 over 0.25 seconds with
        // InBack easing.
        DOTween.To(() => this.transform.localScale, ver => this.transform.localScale = ver, new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
        LoginViewCtrl.loginViewCtrl.HideMask();
    }

    /// <summary>
    /// 显示显示登录面板
    /// </summary>
    internal void Show()
    {
        this.gameObject.SetActive(true);
        LoginViewCtrl.loginViewCtrl.ShowMask();
        Bind();
    }

    //绑定遮罩层的按钮事件
    public void Bind()
    {
        // onClick is assigned, not added, so each Show replaces whatever handler the mask had.
        UIEventListener.Get(LoginViewCtrl.loginViewCtrl.mask.gameObject).onClick = OnMaskClick;
    }

    //遮罩层点击
    public void OnMaskClick(GameObject go)
    {
        // Hide runs first so the mask is gone before the entry buttons reappear.
        Hide();
        LoginViewCtrl.loginViewCtrl.buttonsContainer.Show();
    }

    /// <summary>
    /// 显示登录面板
    /// </summary>
    public void ShowLoginView()
    {
        this.Show();
        this.Tab1Toggle.value = true;
    }

    /// <summary>
    /// 显示注册面板
    /// </summary>
    public void ShowRegisterView()
    {
        this.Show();
        this.Tab2Toggle.value = true;
    }
}
