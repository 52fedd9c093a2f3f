/*
 * Shows one partner portrait in the boss window: a background sprite chosen by quality, with the
 * role image on it. Clicking the portrait broadcasts a request to open the member detail window
 * for this partner and the current boss.
 */
using UnityEngine;

namespace Game
{
    public class FamilyMonsterPartner : MonoBehaviour
    {

        private FamilyMonsterModel.FamilyMonsterPartner data;

        private UISprite RoleBG;

        void Awake()
        {
            RoleBG = GetComponent<UISprite>();
            UIEventListener.Get(RoleBG.gameObject).onClick += OnRoleClick;
        }

        // Use this for initialization
        void Start()
        {
            RefreshView();
        }

        void OnRoleClick(GameObject go)
        {
            Messenger.Broadcast<int, string>(NotifyTypes.OpenFriendMemberDetailWindow, data.iId, FamilyMonsterCtrl.ctrl.model.monster.id);
        }

        public void UpdateData(object item)
        {
            this.data = (FamilyMonsterModel.FamilyMonsterPartner)item;
        }

        public void RefreshView()
        {
            // Quality is looked up as a string key, e.g. 3 becomes "3".
            RoleBG.spriteName = Singleton<BGQualityMapping>.It.Get(data.iQuality.ToString()).sprite;
            Statics.AddRole(RoleBG.gameObject, data.sIconId);
        }


    }
}
