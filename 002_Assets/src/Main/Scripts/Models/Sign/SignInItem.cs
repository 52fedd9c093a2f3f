/*
 * Drives one entry in the sign-in grid. SignInCtrl creates it, hands it an item and itself through
 * UpdateData, then calls RefreshView. RefreshView picks the hero or the item layout and sets the
 * button by comparing the item's iIndex with the model's iSignInCount. Clicking the claim button
 * records this entry as model.selectedItem and posts a sign-in request, so that
 * SignInCtrl.SignInEcho can reach back into this entry's SignInEcho. Clicks on the picture open a
 * detail window through Messenger, keyed by iRelationId.
 */
using UnityEngine;
using Game;

public class SignInItem : MonoBehaviour
{

    public SignInModel.Item data;

    UIButton button;

    SignInCtrl ctrl;

    void Awake()
    {
        // Cached in Awake, so RefreshView and SignInEcho need a child named Button in both the
        // role prefab and the item prefab.
        button = gameObject.GetChildUIButton("Button");
    }

    /// <summary>
    /// Must run before RefreshView, because every refresh path reads data and ctrl.
    /// </summary>
    public void UpdateData(SignInModel.Item da, SignInCtrl ctr)
    {
        data = da;
        ctrl = ctr;
    }

    /// <summary>
    /// RefreshTipLabel wires this only for today's unclaimed entry. Disabling the button at once
    /// keeps a second post from going out while the first request is pending.
    /// </summary>
    void OnButtonClick()
    {
        ctrl.model.selectedItem = this;
        button.isEnabled = false;
        NetWork.Post(Modules.SignIn, new Newtonsoft.Json.Linq.JArray());
    }

    public void SignInEcho()
    {
        button.isEnabled = false;
        button.GetComponentInChildren<UILabel>().text = "[FF0000]" + Localization.Get("yilingqu") + "[-]";
    }

    public void RefreshView()
    {
        // Hero drops use the role layout; every other drop type uses the item layout with a count
        // label.
        if (data.dropType == DropType.Hero)
        {
            RefreshRoleView();
        }
        else
        {
            RefreshItemView();
        }
    }

    public void RefreshRoleView()
    {
        UI2DSprite rolesprite = gameObject.GetChildComponent<UI2DSprite>("RoleSprite");
        UISprite bgSprite = gameObject.GetChildUISprite("BGSprite");
        bgSprite.spriteName = Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", data.iQuality.ToString(), true).Attributes["sprite"].Value;
        UIEventListener.Get(bgSprite.gameObject).onClick = OnRoleClick;
        Statics.Set2DSpriteToUI2DSprite(rolesprite, data.sIconId, new Vector3(2, 2, 1), 6, 0, 32);
        RefreshTipLabel();
    }

    public void RefreshItemView()
    {
        UILabel numberlabel = gameObject.GetChildUILabel("NumberLabel");
        UISprite iconsprite = gameObject.GetChildUISprite("IconSprite");
        UISprite prefab = gameObject.GetChildUISprite("ItemPrefab");
        prefab.gameObject.AddComponent<UIDragScrollView>().scrollView = ctrl.scrollView;
        UIEventListener.Get(prefab.gameObject).onClick += OnItemClick;
        numberlabel.text = data.iCount.ToString();
        Statics.SetIconIdToUISprite(iconsprite, data.sIconId, false);
        RefreshTipLabel();
    }

    void OnRoleClick(GameObject go)
    {
        Messenger.Broadcast<int>(NotifyTypes.OpenSignInRoleWindow, data.iRelationId);
    }

    void OnItemClick(GameObject go)
    {
        if (data.dropType == DropType.Prop)
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenPropWindow, data.iRelationId);
        }
        else if (data.dropType == DropType.Resource)
        {
            Messenger.Broadcast<int>(NotifyTypes.OpenResourceItemWindow, data.iRelationId);
        }
    }

    void RefreshTipLabel()
    {
        // The sign of num picks the case. With iSignInCount 3, iIndex 2 gives 2 (case 1, an
        // earlier day), iIndex 4 gives 0 (case 0, today) and iIndex 6 gives -2 (case -1, a later
        // day).
        int num = ctrl.model.iSignInCount - data.iIndex + 1;
        switch (num == 0 ? 0 : num / Mathf.Abs(num))
        {
            case 1:
                button.isEnabled = false;
                // Dividing by 255 brings the byte values into Unity's 0 to 1 colour range, about
                // 0.71 grey, which dims an earlier day's entry.
                gameObject.GetChildComponent<UIWidget>("InnerSprite").color = new Color(180, 180, 180, 255) / 255;
                button.GetComponentInChildren<UILabel>().text = "[FF0000]" + Localization.Get("yilingqu") + "[-]";
                break;
            case 0:
                // Today's entry becomes clickable only if the model says nothing was taken today;
                // otherwise it is drawn like a later day.
                if (!ctrl.model.hasGotToday)
                {
                    EventDelegate.Add(button.onClick, OnButtonClick);
                    button.gameObject.GetComponent<UIDragScrollView>().scrollView = ctrl.scrollView;
                    button.GetComponentInChildren<UILabel>().text = "[0088FF]" + Localization.Get("lingqu") + "[-]";
                }
                else
                {
                    button.isEnabled = false;
                    button.GetComponentInChildren<UILabel>().text = "[00FF00]" + Localization.Get("weilingqu") + "[-]";
                }
                break;
            case -1:
                button.isEnabled = false;
                button.GetComponentInChildren<UILabel>().text = "[00FF00]" + Localization.Get("weilingqu") + "[-]";
                break;
        }
    }

}
