/*
 * Shows a popup listing the player's ores and a fixed set of player resources. Show instantiates
 * the view and, through the static ctrl, runs UpdateData, RefreshView, OffSceen and SlideIn in
 * that order. UpdateData fills the ore list from the server array and adds resource entries from
 * PlayerModel totals, and RefreshView adds one grid child per entry. Clicking the border or the
 * drag area slides the window out, closes it and re-enables the player panel's info button.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Game;

namespace Game {
    public class ResourceInfoCtrl : CtrlBase<ResourceInfoModel, ResourceInfoCtrl>, ICtrlBase {
        UIScrollView scrollView;
        UIGrid grid;
        UISprite borderSprite;
        UIWidget dragWidget;

        protected override void InitLinks() {
            scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
            grid = this.GetChildComponent<UIGrid>("Grid");
            borderSprite = this.GetChildComponent<UISprite>("BorderSprite");
            dragWidget = this.GetChildComponent<UIWidget>("DragScroll");
        }

        protected override void InitEventListeners() {
            // Either click slides the window out through CloseResourceWindow, which ignores its
            // GameObject argument.
            UIEventListener.Get(borderSprite.gameObject).onClick += CloseResourceWindow;
            UIEventListener.Get(dragWidget.gameObject).onClick += CloseResourceWindow;
        }
        public void CloseResourceWindow(GameObject go) {
            SlideOut();
        }
        
        // Use this for initialization
        void Start() {
        }
        
        // Update is called once per frame
        void Update() {
        }

        public void RefreshView() {
            GameObject go = (GameObject)Statics.GetUIView("Views/ResourceInfoView/ItemContainerSprite");
            foreach (ResourceInfoModel.Ore oe in model.oreList) {
                var obj = NGUITools.AddChild(grid.gameObject, (GameObject)go);
                var nameLabel = NGUIUtility.GetChildComponent<UILabel>(obj, "NameLabel");
                var numLabel = NGUIUtility.GetChildComponent<UILabel>(obj, "NumLabel");
                // A count of -1 marks an unknown ore. A placeholder sprite and text replace its
                // art and name, the count is hidden, and the name label moves to y = 0 (a label at
                // y 12 gets 12 + -12).
                if(oe.iCount == -1) {
                    var iconSprite = NGUIUtility.GetChildComponent<UISprite>(obj, "IconSprite");
                    iconSprite.spriteName = "weizhiwupin";
                    nameLabel.text = "？？？";
                    numLabel.gameObject.SetActive(false);
                    nameLabel.transform.localPosition += new Vector3(0, - nameLabel.transform.localPosition.y, 0);
                } else {
                    var iconSpirit2d = NGUIUtility.GetChildComponent<UI2DSprite>(obj, "Icon2DSprite");
                    // Known ores load their 2D sprite from the Resources path in sSrc.
                    iconSpirit2d.sprite2D = Resources.Load<Sprite>(oe.sSrc);
                    nameLabel.text = oe.sName;
                }
                // The count text is set in both cases; for unknown ores the label is already
                // hidden.
                numLabel.text = oe.iCount.ToString();
            }
            foreach (ResourceInfoModel.Resource rs in model.resourceList) {
                var obj = NGUITools.AddChild(grid.gameObject, (GameObject)go);
                var iconSprite = NGUIUtility.GetChildComponent<UISprite>(obj, "IconSprite");
                var nameLabel = NGUIUtility.GetChildComponent<UILabel>(obj, "NameLabel");
                var numLabel = NGUIUtility.GetChildComponent<UILabel>(obj, "NumLabel");
                if (rs.iCount == -1) {
                    iconSprite.spriteName = "weizhiwupin";
                    nameLabel.text = "？？？";
                    numLabel.gameObject.SetActive(false);
                    nameLabel.transform.localPosition += new Vector3(0, -nameLabel.transform.localPosition.y, 0);
                } else {
                    iconSprite.spriteName = rs.sSrc;
                }
                // Name and count are assigned after the branch for both cases, so an unknown
                // resource shows sName rather than the placeholder text.
                nameLabel.text = rs.sName;
                numLabel.text = rs.iCount.ToString();
            }
        }

        public void UpdateData(JArray data) {
            // data[0] must be an array of ore arrays, and each becomes an Ore.
            var oreData = (JArray)data[0];
            foreach (JToken token in oreData) {
                model.oreList.Add(new ResourceInfoModel.Ore((JArray)token));
            }
            // Resource entries come from PlayerModel totals, not the server array. Convert.ToInt32
            // throws OverflowException if a total is outside the int range.
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 7, iCount = System.Convert.ToInt32(PlayerModel.instance.lGoldMan) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 6, iCount = System.Convert.ToInt32(PlayerModel.instance.lDetonator) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 8, iCount = System.Convert.ToInt32(PlayerModel.instance.lHeroFragment) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 10, iCount = System.Convert.ToInt32(PlayerModel.instance.lSoul1) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 11, iCount = System.Convert.ToInt32(PlayerModel.instance.lSoul2) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 12, iCount = System.Convert.ToInt32(PlayerModel.instance.lSoul3) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 13, iCount = System.Convert.ToInt32(PlayerModel.instance.lSoul4) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 14, iCount = System.Convert.ToInt32(PlayerModel.instance.FamilyCoin) });
            model.resourceList.Add(new ResourceInfoModel.Resource { iType = 15, iCount = System.Convert.ToInt32(PlayerModel.instance.TianTiCoin) });

        }

        public void SlideOut() {
            AudioManager.PlaySound("Menu", 1);
            ShowAllVisibleWindow();
            Slide(false, Vector3.down, delegate { 
				Close();
				// Close runs before the info button is re-enabled, and both run after the
				// slide-out finishes.
				CtrlBase<PlayerModel, PlayerStateCtrl>.ctrl.infoBtn.isEnabled = true;
			});
        }
		
		/// <summary>
		/// Waits one frame, then repositions the grid and resets the scroll view. It waits another
		/// 0.15 seconds before the sound and slide-in; on completion it re-enables the info button
		/// and hides the other windows.
		/// </summary>
		IEnumerator _SliderIn() {
			yield return null;
			
			grid.repositionNow = true;
			scrollView.ResetPosition();
			
			yield return new WaitForSeconds(0.15f);
			
			AudioManager.PlaySound("Menu", 1);
			NGUITools.BringForward(gameObject);
			Slide(true, Vector3.up, () => {
				CtrlBase<PlayerModel, PlayerStateCtrl>.ctrl.infoBtn.isEnabled = true;
				HideAllVisibleWindow();
			});
		}
		
        public void SlideIn() {
			// The coroutine runs on the static ctrl instance.
			ctrl.StartCoroutine( _SliderIn() );
        }

        public void ShowLater() {
            OnSceen();
            SlideIn();
        }

        public static void Show(JArray data) {
            var callback = new System.Action<GameObject>(window => {
                // Uses the static ctrl rather than the window argument.
                ctrl.UpdateData(data);
                ctrl.RefreshView();
                ctrl.OffSceen();
                ctrl.SlideIn();
            });
            InstantiateView("Views/ResourceInfoView/ResourceInfoView", callback);
        }
        #region ICtrlBase implementation

        void ICtrlBase.DestoryWindow () {
            DestoryWindow ();
        }

        string ICtrlBase.Id {
            get {
                return Id;
            }
        }

        #endregion
    }
}
