/*
 * Draws one floor row of the battle field tower and handles its two taps. UpdateData stores the
 * row and RefreshView draws it, and OnSetItemData does both. RefreshView picks the row sprite from
 * quality, hides boss details on locked floors, and shows either the boss or its killer. Tapping
 * the boss requests its info, and tapping a box in the Opening state claims its prize. Update
 * blinks that box until GetMonsterPrizeEcho marks it Opened.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Game;

public class FamilyBattleFieldItem : BaseListItem
{
    private UILabel NoLabel;
    private UILabel NameLabel;
    private FamilyBattleFieldModel.FamilyBattleFieldItem data;



    private UISprite RoleBG;
    private UISprite Box;
    private UISprite NameBox;
    private UISprite BoxBG;
    /// <summary>
    /// Seconds since the last blink swap; reset once it passes 0.3.
    /// </summary>
    private float blinkTime;
    private void Awake()
    {
        NoLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "No.Label");
        NameLabel = NGUIUtility.GetChildComponent<UILabel>(gameObject, "NameLabel");
        RoleBG = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Role");
        Box = NGUIUtility.GetChildComponent<UISprite>(gameObject, "Box");
        BoxBG = NGUIUtility.GetChildComponent<UISprite>(gameObject, "BoxBG");
        NameBox = NGUIUtility.GetChildComponent<UISprite>(gameObject, "NameBox");

        // Handlers are added once in Awake; reused rows keep them and only swap their data.
        UIEventListener.Get(RoleBG.gameObject).onClick += OnRoleClick;
        UIEventListener.Get(Box.gameObject).onClick += OnBoxClick;
    }

    private void OnRoleClick(GameObject go)
    {
        // Stores a one-based floor number and the quality in static fields before posting the info
        // request for this boss id.
        FamilyMonsterModel.bossNumber = data.index + 1;
        FamilyMonsterModel.bossQuality = data.quality;
        NetWork.Post(Modules.FamilyMonsterInfo, new JArray(data.id), 1f, null, false);
    }
    private void OnBoxClick(GameObject go)
    {
        // Closed and Opened boxes ignore taps. Only Opening posts the prize request, keyed by
        // floor index.
        if (data.boxStatus == FamilyBattleFieldModel.BoxStatus.Opening)
        {
            NetWork.Post(Modules.GetMonsterPrize, new JArray(data.index), 1f, null, false);
        }
    }

    public void UpdateData(object item)
    {
        data = (FamilyBattleFieldModel.FamilyBattleFieldItem)item;
    }
    public void RefreshView()
    {
        NoLabel.text = string.Format("No.{0}", data.index + 1);
        // The box sprite is set even for locked floors, before the lock branch hides the other
        // parts.
        RefreshBox(data.boxStatus);
        if (data.isLocked)
        {
            NameBox.gameObject.SetActive(false);
            BoxBG.gameObject.SetActive(false);
            RoleBG.gameObject.SetActive(false);
            GetComponent<UISprite>().spriteName = "talou2";
        }
        else
        {
            BoxBG.gameObject.SetActive(true);
            NameBox.gameObject.SetActive(true);
            // Quality runs 1 to 5 as the controller produces it; other values leave the row sprite
            // unchanged.
            switch (data.quality)
            {
                case 1:
                    GetComponent<UISprite>().spriteName = "talou1";
                    break;
                case 2:
                    GetComponent<UISprite>().spriteName = "talou4";
                    break;
                case 3:
                    GetComponent<UISprite>().spriteName = "talou5";
                    break;
                case 4:
                    GetComponent<UISprite>().spriteName = "talou6";
                    break;
                case 5:
                    GetComponent<UISprite>().spriteName = "talou7";
                    break;
            }
            // A killed boss hides its portrait and widens the name box to hold the killer's name.
            // A live boss gets the narrow box beside its portrait.
            if (data.isKilled)
            {
                RoleBG.gameObject.SetActive(false);
                NameLabel.text = string.Format(Localization.Get("bjs"), data.killerName);
                NameBox.width = 242;
                NameBox.transform.localPosition = new Vector3(-61, 0, 0);
            }
            else
            {
                RoleBG.gameObject.SetActive(true);
                NameBox.width = 130;
                NameBox.transform.localPosition = new Vector3(-117, 0, 0);
                NameLabel.text = data.name;
                RoleBG.spriteName = Singleton<QualityMapping>.It.Get(data.quality.ToString(), true).sprite;
                Statics.AddRole(RoleBG.gameObject, data.iconId, 3);
            }
        }
    }

    public override void OnSetItemData(int index, object obj)
    {
        base.OnSetItemData(index, obj);
        UpdateData(obj);
        RefreshView();
    }




    private void RefreshBox(FamilyBattleFieldModel.BoxStatus boxStatus)
    {
        switch (boxStatus)
        {
            case FamilyBattleFieldModel.BoxStatus.Closed:
                Box.spriteName = "zhanlipinbaoxiang1";
                break;
            case FamilyBattleFieldModel.BoxStatus.Opening:
                Box.spriteName = "zhanlipinbaoxiang2";
                break;
            case FamilyBattleFieldModel.BoxStatus.Opened:
                Box.spriteName = "zhanlipinbaoxiang4";
                break;
        }
    }

    internal void GetMonsterPrizeEcho()
    {
        // Setting Opened also stops the blinking in Update.
        data.boxStatus = FamilyBattleFieldModel.BoxStatus.Opened;
        RefreshBox(data.boxStatus);
    }

    private void Update()
    {
        // data is null until the first UpdateData, so this check keeps Update idle before a row is
        // filled.
        if (data != null && data.boxStatus == FamilyBattleFieldModel.BoxStatus.Opening)
        {
            blinkTime += Time.deltaTime;
            if (blinkTime > 0.3f)
            {
                blinkTime = 0;
                // Swaps between the two sprites each time the 0.3 second threshold passes.
                if (Box.spriteName == "zhanlipinbaoxiang2")
                {
                    Box.spriteName = "zhanlipinbaoxiang3";
                }
                else
                {
                    Box.spriteName = "zhanlipinbaoxiang2";
                }
            }
        }
    }
}
