/*
 * Shows one recruit option from a RecruitModel.MenuList and forwards clicks to the recruit
 * windows. UpdateData stores the entry, and RefreshView fills cost, description and sprite and
 * starts a free-recruit countdown keyed by recruit type; OnDestroy removes that countdown. OnClick
 * records the button on RecruitCtrl so AfterRecruit can later update its cost.
 */
using UnityEngine;
using Game;

public class RecruitButton : MonoBehaviour {
    public UILabel CostLabel;
    public UILabel DesLabel;

    public GameObject TimeObj;
    public UILabel TimeLabel;

    public UIButton BgButton;

    public RecruitModel.MenuList data;

    public void UpdateData(RecruitModel.MenuList da) {
        data = da;
    }

    public void RefreshView() {
        DesLabel.text = data.sDesc;
        BgButton.normalSprite = data.sSpriteName;
        // Free text takes priority over cost. Type 4 uses a count-only format, and the others show
        // resource name and count.
        if(data.freeFlag) {
            CostLabel.text = Localization.Get("mfcqyc");
        } else if (data.iType == 4) {
            CostLabel.text = string.Format(Localization.Get("nxzmc"), data.iResourceNumber);
        } else {
            CostLabel.text = string.Format(Localization.Get("zmc"), data.sResourceName, data.iResourceNumber);
        }
        if(data.iTimeSeconds >0) {
            TimeObj.SetActive(true);
            TimeLabel.text = string.Format(Localization.Get("nhmf"), Statics.GetTime(data.iTimeSeconds, ":"));
            // Any timer under the same key is removed first. Each tick writes the remaining
            // seconds back into the shared MenuList entry.
            Timer.RemoveTimer("countFreeRecruit" + data.iType);
            Timer.AddTimer("countFreeRecruit" + data.iType, data.iTimeSeconds, t => {
                data.iTimeSeconds = t.Second;
                TimeLabel.text = string.Format(Localization.Get("nhmf"), Statics.GetTime(data.iTimeSeconds, ":"));
            }, t => {
                Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
            });
        } else {
            TimeObj.SetActive(false);
        }
        if (!data.openFlag) {
            BgButton.isEnabled = false;
        }
    }


    void OnDestroy() {
        if (data != null) {
            Timer.RemoveTimer("countFreeRecruit" + data.iType);
        }
    }

    public void RefreshRecruitButton(int num) {
        // Only gold-cost buttons take the new number.
        if (data.resourceType == Resource.Gold) {
            CostLabel.text = num.ToString();
        }
    }

    void OnClick() {
        // Clicks are ignored while the static request flag is set.
        if (!RecruitModel.isRequesting) {
            RecruitCtrl.ctrl.selectedRecruitButton = this;
            if (data.iType == 4) {
                Messenger.Broadcast(NotifyTypes.OpenTenMemberWindow);
            } else {
                Messenger.Broadcast<int, int>(NotifyTypes.OpenRecruitResultWindow, data.iType, (int)data.resourceType);
            }
        }
    }
}
