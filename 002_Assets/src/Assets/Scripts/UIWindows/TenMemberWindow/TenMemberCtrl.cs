/*
 * Shows the results of a ten-hero recruit. Show only fills the model from the server array and
 * brings the view forward. Start then wires the slot, back and rechoose buttons, draws the heroes
 * and plays a white flash. The flash hides the content, reveals it at full white, fades out and
 * clears RecruitModel.isRequesting. A slot click maps the slot's name to a hero and opens that
 * hero's detail window.
 */
using DG.Tweening;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    public class TenMemberCtrl : CtrlBase<TenMemberModel, TenMemberCtrl>, ICtrlBase
    {
        public UIGrid grid;
        public UILabel label;

        /// <summary>
        /// RefreshView runs here, so the model must already be filled by the time Start runs.
        /// </summary>
        private void Start()
        {
            grid = GetComponentInChildren<UIGrid>();
            label = this.GetChildComponent<UILabel>("ReChooseButton/PericLabel");
            List<Transform> array = grid.GetChildList();
            for (int i = 0; i < array.Count; i++)
            {
                Transform item = array[i];
                UIEventListener.Get(item.gameObject).onClick += OnRoleClick;
            }
            EventDelegate.Add(this.GetChildComponent<UIButton>("BackButton").onClick, () => { OnBack(); });
            // Rechoose requests the ten-member window again instead of closing this one.
            EventDelegate.Add(this.GetChildComponent<UIButton>("ReChooseButton").onClick, () => { Messenger.Broadcast(NotifyTypes.OpenTenMemberWindow); });
            RefreshView();
            PlayAlphaAnimation();
        }

        public void UpdateData(JArray data)
        {
            model.list = new List<HeroModule>();
            JArray jarray = (JArray)data[0];
            foreach (JArray var in jarray)
            {
                // Each hero entry holds two arrays that are passed together to HeroModule.
                model.list.Add(new HeroModule((JArray)var[0],(JArray)var[1]));
            }
            model.diamondCost = (int)data[1];
            model.fragmentsCost = (int)data[2];
            model.lastFreeTimes = (int)data[3];
        }

        public void RefreshView()
        {
            List<Transform> array = grid.GetChildList();
            for (int i = 0; i < array.Count; i++)
            {
                Transform item = array[i];
                // Slots beyond the number of heroes are left unchanged.
                if (model.list.Count > i)
                {
                    item.GetComponent<UISprite>().spriteName = Singleton<BGQualityMapping>.It.Get(model.list[i].iQuality.ToString()).sprite;
                    Statics.AddRole(item.gameObject, model.list[i].sIconId, 3);
                }
            }

            label.text = string.Format(Localization.Get("nxzmc"), model.diamondCost);
        }

        private void OnBack()
        {

            // The recruit list is reopened only while a recruit controller exists.
            if (RecruitCtrl.ctrl != null)
            {
                Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
            }

            Close();
        }

        private void PlayAlphaAnimation()
        {
            SetVisible(false);

            GameObject whiteSprite = GetChild("MaskSprite2");
            UISprite sp = whiteSprite.GetComponent<UISprite>();
            // Timing: a 0.5 s fade to white, then the content is shown, then a 0.5 s fade back and
            // the mask is deactivated, about one second in all.
            sp.alpha = 0;

            DOTween.To(() => sp.alpha, a => sp.alpha = a, 1, 0.5f).OnComplete(() =>
            {
                SetVisible(true);
                DOTween.To(() => sp.alpha, a => sp.alpha = a, 0, 0.5f).OnComplete(() =>
               {
                   whiteSprite.gameObject.SetActive(false);
                   // The requesting flag is cleared only after the whole reveal has finished.
                   RecruitModel.isRequesting = false;
               });
            });
        }

        private void SetVisible(bool show)
        {
            foreach (Transform item in transform)
            {
                if (item.name == "MaskPanel")
                {
                    // The mask panel stays active at depth 24 whatever show is, while every other
                    // child follows show.
                    item.GetComponent<UIPanel>().depth = 24;
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(show);
                }
            }
        }

        public void OnRoleClick(GameObject go)
        {
            // Slot names are 1-based numbers, so a slot named 3 opens list index 2; a non-numeric
            // name makes Convert.ToInt16 throw.
            int index = Convert.ToInt16(go.name) - 1;
            HeroModule role = model.list[index];
            Messenger.Broadcast(NotifyTypes.OpenMemberDetailWindow2, role.iId,WindowType.Recruit);
        }

        public static void Show(JArray data)
        {
            System.Action<GameObject> loaded = delegate (GameObject window)
            {
                var view = window.GetComponent<TenMemberCtrl>();
                view.UpdateData(data);

                NGUITools.BringForward(view.gameObject);
            };

            InstantiateView("Views/TenMemberView/TenMemberView", loaded);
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
}
