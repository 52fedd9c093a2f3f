/*
 * Shows the confirmation dialog for forging the host weapon to its next level. UpdateData takes
 * the hero id, the material list and the target level, and RefreshView lays out one resource item
 * per material with its owned and required counts. If any material falls short, the forging button
 * is hidden and a notice is shown instead. Confirming plays a forging animation and sound, and the
 * animation's callback broadcasts UpgradeHostWeapon for the hero; the block button closes the
 * dialog.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class HostWeaponUpgradeConfirmCtrl : CtrlBase<WeaponModel, HostWeaponUpgradeConfirmCtrl>, ICtrlBase
    {
        private UILabel titleLbl;

        private UIPanel listPanel;

        private UIButton forgingBtn;

        private UIButton block;

        private UILabel noticeLbl;

        private UILabel needLabel;

        private int heroId;

        private JArray listData;
        private int weaponLV;

        protected override void InitLinks()
        {
            titleLbl = GetChildUILabel("title");

            listPanel = GetChildUIPanel("list");

            forgingBtn = GetChildUIButton("forgingBtn");

            block = GetChildUIButton("block");

            noticeLbl = GetChildUILabel("notice");

            needLabel = GetChildUILabel("needLabel");
        }

        protected override void InitEventListeners()
        {
            UIEventListener.Get(forgingBtn.gameObject).onClick += BtnClick;

            UIEventListener.Get(block.gameObject).onClick += BtnClick;
        }

        public void BtnClick(GameObject e)
        {
            switch (e.name)
            {
                case "forgingBtn":
                    // The broadcast sits inside the animation callback, so the upgrade is
                    // requested only when ForgingAnimationPanelCtrl invokes it.
                    ForgingAnimationPanelCtrl.Show(()=> {
                        Messenger.Broadcast<int>(NotifyTypes.UpgradeHostWeapon, heroId);
                    },1, "duanzaodonghuadiban", 430, 258, "duanzaodonghua", 10);

                    AudioManager.PlaySound("Mine", 1, "ForgingAnimationSound");

                    break;
                case "block":
                    Hide();

                    break;
            }
        }

        public void UpdateData(JArray data)
        {
            heroId = (int)data[0];

            listData = (JArray)data[1];

            weaponLV = (int)data[2];
        }

        public void RefreshView()
        {
            UIPanel panel = listPanel;
 
            JArray itemData;
            GameObject child;

            Vector2 panelSize = panel.GetViewSize();

            float x = -103;
            float y = panelSize.y/2;

            int i_row;
            int i_column;

            UISprite icon;

            bool lack = false;

            bool lackHost = false;

            // Each entry supplies the icon id at [0], the required count at [2] and the owned
            // count at [3].
            for (int i = 0; i < listData.Count; i++)
            {
                itemData = (JArray)listData[i];

                child = Statics.GetPrefabClone("Views/WeaponView/ResourceItemView");
                child.transform.parent = panel.transform;

                // Items fill two columns 190 apart and rows 50 apart, starting from the top of the
                // view: entry 3 lands in row 1, column 1, at x = 87 and y = top - 50.
                i_row = i / 2;
                i_column = i%2;

                child.transform.localPosition = new Vector3(x+i_column*190, y-i_row*50);
                child.transform.localScale = Vector3.one;

                icon = child.transform.GetChild(0).GetComponent<UISprite>();

                Statics.SetIconIdToUISprite(icon, itemData[0].ToString(),true);

                icon.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);

                // A material is short when the owned count is below the required count; equal
                // counts are enough.
                lack = (int)itemData[3] < (int)itemData[2]?true:false;

                child.transform.GetChild(1).GetComponent<UILabel>().text = string.Format("["+(lack?"FF0000":"00FF00")+"]{0}[-]/{1}", itemData[3].ToString(), itemData[2].ToString());

                // One short material blocks forging for the whole list.
                if (lack)
                {
                    lackHost = true;
                }
            }

            // Reset after the items are added, so the scroll view starts at its initial position
            // for the new content.
            panel.GetComponent<UIScrollView>().ResetPosition();

            if (lackHost)
            {
                forgingBtn.gameObject.SetActive(false);
                noticeLbl.gameObject.SetActive(true);
            }

            else
            {
                forgingBtn.gameObject.SetActive(true);
                noticeLbl.gameObject.SetActive(false);
            }

            needLabel.text = string.Format(Localization.Get("xyss"), weaponLV);
        }

        public static void Show(JArray data)
        {
            // Closes any open instance first, so a second Show replaces the dialog instead of
            // stacking a new one.
            Close();

            Action<GameObject> callBack = (window) =>
            {
                ctrl.UpdateData(data);

                ctrl.RefreshView();
            };

            InstantiateView("Views/WeaponView/HostWeaponUpgradeConfirmView", callBack);
        }

        public static void Hide()
        {
            Close();
        }
    }
}
