/*
 * Controls the artifact upgrade panel. Each Show call creates a new panel, loads the JArray into
 * the model, syncs the selected item in the artifact list, draws current and next stats, and
 * slides in. The raise button posts an upgrade request for the artifact id; the back button slides
 * out and closes. ArtifactUpgradeEcho broadcasts OpenArtifactUpgradeWindow with the artifact id.
 */
using System;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class UpgradeArtifactCtrl : CtrlBase<UpgradeArtifactModel, UpgradeArtifactCtrl>, ICtrlBase
    {
        private UILabel LevelLabel;
        private UILabel NameLabel;

        private UILabel XGLabel;
        private UILabel FYLabel;
        private UILabel WZLabel;
        private UILabel SBLabel;
        private UILabel PowerRaiseLabel;

        private UIButton RaiseButton;


        private UILabel CurArtifactLabel;
        private UILabel NextArtifactLabel;

        private UIButton BackButton;
        private UILabel MaxLabel;

        public UpgradeArtifactCtrl()
        {
            
        }

        protected override void InitLinks()
        {
            RaiseButton = this.GetChildComponent<UIButton>("RaiseButton");

            LevelLabel = this.GetChildComponent<UILabel>("LevelLabel");
            NameLabel = this.GetChildComponent<UILabel>("NameLabel");

            XGLabel = this.GetChildComponent<UILabel>("XGLabel");
            FYLabel = this.GetChildComponent<UILabel>("FYLabel");
            WZLabel = this.GetChildComponent<UILabel>("WZLabel");
            SBLabel = this.GetChildComponent<UILabel>("SBLabel");
            PowerRaiseLabel = this.GetChildComponent<UILabel>("PowerRaiseLabel");

            CurArtifactLabel = this.GetChildComponent<UILabel>("CurArtifactLabel");
            NextArtifactLabel = this.GetChildComponent<UILabel>("NextArtifactLabel");
            BackButton = this.GetChildComponent<UIButton>("BackButton");

            MaxLabel = this.GetChildComponent<UILabel>("MaxLabel");
        }

        private void OnRaiseClick()
        {
            var artifact = model.artifact;
            // Posts the upgrade for the current model's artifact id; nothing on the panel changes
            // here.
            NetWork.Post(
                    Modules.ArtifactUpgrade,
                    new JArray(artifact.iId),
                    1f);
        }

        public void UpdateData(JArray data)
        {
            model.artifact = new UpgradeArtifactModel.Artifact(data);

            //取得已拥有神器ITEM数据同步
            var seledtedArtifactItem = ArtifactHeroListCtrl.ctrl.model.seledtedArtifactItem;
            // Requires an open ArtifactHeroListCtrl with a selected item. The quality comes from
            // that item's data, not from the JArray, and the new model is then passed to the
            // item's DeepCopy before the item and its parent ArtifactHeroItem are redrawn.
            var seledtedArtifactData = seledtedArtifactItem.data;
            model.artifact.iQuality = seledtedArtifactData.iQuality;

            seledtedArtifactData.DeepCopy(model.artifact);
            seledtedArtifactItem.RefreshView();
            seledtedArtifactItem.GetComponentInParent<ArtifactHeroItem>().RefreshProps();
        }

        public void RefreshView()
        {
            var artifact = model.artifact;
            // NGUI colour tags colour the text; e.g. level 3 not at max reads Lv 3 → Lv 4 with the
            // second part green, and at max reads Lv 3 followed by max in red.
            LevelLabel.text = "Lv " + artifact.iLevel +
                              (artifact.bMaxFlag ? "（[FF0000]max[-]）" : " → [00FF00]Lv " + (artifact.iLevel + 1) + "[-]");

            XGLabel.text = "+" + artifact.iFirstAttack +(artifact.bMaxFlag ? "" : " → [00FF00]+" + artifact.iNextFirstAttack + "[-]");
            SBLabel.text = "+" + artifact.iDodge + (artifact.bMaxFlag ? "" : " → [00FF00]+" + artifact.iNextDodge + "[-]");
            FYLabel.text = "+" + artifact.iDefense + (artifact.bMaxFlag ? "" : " → [00FF00]+" + artifact.iNextDefense + "[-]");
            WZLabel.text = "+" + artifact.iKing + (artifact.bMaxFlag ? "" : " → [00FF00]+" + artifact.iNextKing);
            // The addition is a fraction shown as a percentage; e.g. 0.5 gives 50%.
            PowerRaiseLabel.text = (artifact.fPowerAddition*100).ToString() + "%" +(artifact.bMaxFlag ? "" : " → [00FF00]" + artifact.fNextPowerAddition*100 + "%");

            NameLabel.text = artifact.sName;
            // Current power is shown in red when below the cost of the next level.
            if (artifact.lCurArtifactPower < artifact.CostArtifactPower)
            {
                CurArtifactLabel.text = "[FF0000]" + artifact.lCurArtifactPower+"[-]";
            }
            else
            {
                CurArtifactLabel.text = artifact.lCurArtifactPower.ToString();
            }


            // At max level the raise button is hidden; otherwise it is shown and enabled only when
            // bOKFlag is set.
            if (artifact.bMaxFlag)
            {
                MaxLabel.gameObject.SetActive(true);
                RaiseButton.gameObject.SetActive(false);
            }
            else
            {
                MaxLabel.gameObject.SetActive(false);
                RaiseButton.gameObject.SetActive(true);
                RaiseButton.isEnabled = model.artifact.bOKFlag;
            }
            NextArtifactLabel.text = artifact.CostArtifactPower.ToString();
        }

        public static void Show(JArray data)
        {
            // Uses the created window's own component instead of static ctrl.
            Action<GameObject> onCreated = (window) =>
            {
                var lastOne = window.GetComponent<UpgradeArtifactCtrl>();
                lastOne.UpdateData(data);
                lastOne.RefreshView();
                lastOne.SlideIn();
            };
            InstantiateView("Views/ArtifacView/UpgradeArtifactView", onCreated);
        }

        public void SlideOut()
        {
            // Covered windows are restored before sliding out; Close with no id then closes every
            // UpgradeArtifactCtrl.
            ShowAllVisibleWindow();
            NGUITools.BringForward(gameObject);
            Slide(false, Vector3.down, () => { Close(); });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(gameObject);
            Slide(true, Vector3.up, () => { HideAllVisibleWindow(); });
        }

        void Start()
        {
            // Start runs after Awake, so the buttons linked in InitLinks exist; EventDelegate.Set
            // replaces any earlier handlers.
            EventDelegate.Set(BackButton.onClick, SlideOut);
            EventDelegate.Set(RaiseButton.onClick, OnRaiseClick);
        }

        // Update is called once per frame
        void Update()
        {
        }

        internal void ArtifactUpgradeEcho()
        {
            Messenger.Broadcast(NotifyTypes.OpenArtifactUpgradeWindow, model.artifact.iId);
        }

        /// <summary>
        /// Forwarding members let WindowManager close and identify the window.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            this.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return this.Id; }
        }
    }
}
