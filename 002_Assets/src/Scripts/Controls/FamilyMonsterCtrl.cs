/*
 * Shows the family boss window: a monster panel, a "No.N BOSS" title, a grid of partner rows built
 * from a server array, and buttons to go back or to fight. Show loads the view, UpdateData fills
 * the model, RefreshView paints it, and SlideIn animates the window in and rebuilds the grid again
 * once the slide finishes. A named coroutine builds the grid one row per frame, reusing existing
 * children and destroying any left over. SlideOut shows the other windows again and closes this
 * one after sliding down.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class FamilyMonsterCtrl : CtrlBase<FamilyMonsterModel, FamilyMonsterCtrl>, ICtrlBase
    {
        private UILabel TitleLabel;
        private UIGrid grid;
        /// <summary>
        /// Component on the "Monster" child; RefreshView hands it model.monster.
        /// </summary>
        private MonstetInfo monsterInfo;
        private UIButton fightButton;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

		protected override void InitLinks() 
	    {
            TitleLabel = GetChildUILabel("TitleSprite/TitleLabel");
            grid = GetChildComponent<UIGrid>("ItemContainer");
            monsterInfo = GetChildComponent<MonstetInfo>("Monster");
            fightButton = GetChildComponent<UIButton>("Button");
	    }
	
	    protected override void InitEventListeners() 
		{
            EventDelegate.Add(GetChildUIButton("BackButton").onClick, OnBackClick);
            EventDelegate.Add(fightButton.onClick, OnFight);
	    }

        private void OnBackClick()
        {
            SlideOut();
        }

        private void OnFight()
        {
            // Posts an empty argument array, so the request carries no boss or partner data of its
            // own.
            NetWork.Post(Modules.FightFamilyMonster, new JArray(), 1, null);
        }

        public void RefreshView()
        {
            monsterInfo.UpdateData(model.monster);
            // bossNumber is static on the model, so every instance shares it; e.g. 3 gives "No.3
            // BOSS".
            TitleLabel.text = string.Format("No.{0} BOSS", FamilyMonsterModel.bossNumber);
            DoAddChild();
        }

        private void DoAddChild()
        {
            // Stopping by name before starting means a second call restarts the row build from the
            // first entry instead of running two builds over the same grid. Unity only stops by
            // name a coroutine that was started by name, which is why both calls use the string
            // form.
            this.StopCoroutine("AddChild");
            this.StartCoroutine("AddChild");
        }

        private System.Collections.IEnumerator AddChild()
        {
            GameObject prefab = Statics.GetUIView("Views/FamilyView/FamilyMonsterPartner") as GameObject;
            // Captured once before the loop, so rows added below are not in this list and the
            // cleanup loop only touches children that existed when the build started.
            List<Transform> children = grid.GetChildList();
            for (int i = 0; i < model.list.Count; i++)
            {
                FamilyMonsterModel.FamilyMonsterPartner data = model.list[i];
                GameObject item;

                // Existing rows are reused by position and only the shortfall is instantiated;
                // e.g. with 2 children and 4 entries, rows 0–1 are reused and 2 new ones are
                // added.
                if (i < children.Count)
                {
                    item = children[i].gameObject;
                }
                else
                {
                    item = NGUITools.AddChild(grid.gameObject, prefab);
                }
                FamilyMonsterPartner src = item.GetComponent<FamilyMonsterPartner>();
                src.UpdateData(data);
                src.RefreshView();
                // Repositioning after each row and yielding one frame spreads the work across
                // frames, so the grid fills in one row at a time.
                grid.Reposition();
                yield return null;
            }
            // Removes surplus rows; e.g. 5 existing children and 3 entries destroy children 3 and
            // 4.
            for (int i = model.list.Count; i < children.Count; i++) {
                Destroy(children[i].gameObject);
            }
        }

        public void UpdateData(JArray data)
        {
            // Position 5 of the server array holds the partner list; the whole array then goes to
            // FamilyMonster, which reads its other positions.
            JArray list = (JArray)data[5];
            // A fresh list replaces the old one, so partners from an earlier load never mix with
            // the new ones.
            model.list = new List<FamilyMonsterModel.FamilyMonsterPartner >();
            foreach (var item in list)
            {
                model.list.Add(new FamilyMonsterModel.FamilyMonsterPartner((JArray)item));
            }
            model.monster = new FamilyMonsterModel.FamilyMonster(data);
        }

        public void SlideOut()
        {
            ShowAllVisibleWindow();
            NGUITools.BringForward(this.gameObject);
            Slide(false, Vector3.down, () =>
            {
                Close();
            });
        }

        public void SlideIn()
        {
            NGUITools.BringForward(this.gameObject);
            Slide(true, Vector3.up, () =>
            {
                HideAllVisibleWindow();
                // The grid is rebuilt after the slide even though Show already called RefreshView;
                // DoAddChild's stop-and-restart keeps this to one running build.
                DoAddChild();
            });
        }
        public static void Show(JArray data)
        {
            // Order matters: UpdateData must fill the model before RefreshView reads model.monster
            // and model.list.
            InstantiateView("Views/FamilyView/FamilyMonsterView", (GameObject window) =>
            {
                FamilyMonsterCtrl ctrl = window.GetComponent<FamilyMonsterCtrl>();
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.SlideIn();
            });
        }

        #region ICtrlBase 成员

        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
        #endregion
	}
}
