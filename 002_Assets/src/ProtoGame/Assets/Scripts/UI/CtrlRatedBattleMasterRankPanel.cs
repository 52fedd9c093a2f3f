/*
 * Shows a master-league ranking panel. UpdateData turns each row of data[0] into a
 * RatedBattleRankItemModel, hands the list to an AdvenceListContent, and fixes the league icon and
 * name; RefreshView then applies that icon and name. Show loads the view and slides it in on first
 * use, or reuses the open instance. Hide restores the other windows, slides the panel out and
 * closes it.
 */
namespace Game
{
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    internal class RatedBattleMasterRankPanelCtrl : CtrlBase<ModelBase, RatedBattleMasterRankPanelCtrl>, ICtrlBase
    {
        private UIButton backBtn;
        private AdvenceListContent content;
        private UISprite iconSprite;
        private string iconId;
        private string leagueName;
        private UILabel leagueNameLabel;
        private List<RatedBattleRankItemModel> list;
        private JArray listData;

        protected override void InitEventListeners()
        {
            UIEventListener.Get(this.backBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClick);
        }

        protected override void InitLinks()
        {
            this.backBtn = base.GetChildUIButton("backBtn");
            this.iconSprite = base.GetChildUISprite("iconSprite");
            this.leagueNameLabel = base.GetChildUILabel("leagueNameLabel");
            // GameObject.Find searches the whole scene by name and returns only active objects, so
            // this lookup is not limited to this window.
            this.content = GameObject.Find("MasterScrollViewContent").GetComponent<AdvenceListContent>();
            this.list = new List<RatedBattleRankItemModel>();
        }

        private void OnClick(GameObject e)
        {
            string name = e.name;
            if (name != null)
            {
                if (!(name == "backBtn"))
                {
                    return;
                }
                Hide();
            }
        }

        public void RefreshView()
        {
            NGUITools.BringForward(base.gameObject);
            this.iconSprite.spriteName = this.iconId;
            this.iconSprite.MakePixelPerfect();
            // MakePixelPerfect resets the sprite to its native size, and the scale then doubles
            // it.
            this.iconSprite.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
            this.leagueNameLabel.text = this.leagueName;
        }

        public static void Show(JArray data)
        {
            if (ctrl == null)
            {
                InstantiateView("Views/RatedBattleView/RatedBattleMasterRankPanelView", delegate (GameObject window) {
                    ctrl.UpdateData(data);
                    ctrl.RefreshView();
                    ctrl.Slide(true, Vector3.up, delegate () {
                        ctrl.HideAllVisibleWindow();
                    }, 0f);
                }, null, string.Empty, false, false);
            }
            else
            {
                ctrl.UpdateData(data);
                ctrl.RefreshView();
            }
        }

        public static void Hide()
        {
            if (ctrl != null)
            {
                ctrl.ShowAllVisibleWindow();
                ctrl.Slide(false, Vector3.down, delegate () {
                    RatedBattleMasterRankPanelCtrl.Close(string.Empty);
                    
                }, 0f);
            }
        }

        public void UpdateData(JArray data)
        {
            // The same list is cleared and refilled, so repeated updates do not accumulate rows.
            this.list.Clear();
            JArray array = (JArray) data[0];
            int count = array.Count;
            for (int i = 0; i < count; i++)
            {
                JArray json = (JArray) array[i];
                // Each row is positional, and its seven values go to the model constructor in
                // order. The explicit casts throw if a field has a different JSON type.
                this.list.Add(new RatedBattleRankItemModel(json[0].ToString(), (int) json[1], json[2].ToString(), (int) json[3], (bool) json[4], (bool) json[5], (int) json[6]));
            }
            // The rows are pushed to the list here, before RefreshView applies the icon and name.
            this.content.SetData(list.Cast<object>().ToList());
            this.iconId = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", "26005", true).Attributes["spriteName"].Value;
            this.leagueName = Localization.Get("dslm");
        }

        void ICtrlBase.DestoryWindow()
        {
            base.DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
