/*
 * Shows a popup listing the ways to act on an entry, each with a cost and an experience gain. Show
 * parses data[0] into WorshipType options. RefreshView then adds one prefab row per option under
 * the grid and starts a coroutine that lays the grid out and pops the background in. The
 * remaining-tries label is read from the open WorshipCtrl's model. The rows send requests using
 * the static id field. The Worship echo posts a heartbeat and closes the popup.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
namespace Game
{
	public class WorshipTypeModel:ModelBase
	{
		public class WorshipType
		{
			public int iId;
			public string iconId;
			public int cost;
			int costType;
			public int getExp;
			/// <summary>
			/// Expects [iId, costType, cost, getExp, iconId] in that order.
			/// </summary>
			public WorshipType(JArray data)
			{
				iId = (int)data[0];
				costType = (int)data[1];
				cost =(int) data[2];
				getExp =(int) data[3];
				iconId = (string) data[4];

			}

			public string costTypeStr
			{
				get{
					// Resolves the numeric cost type to a display name through ResourceMapping on
					// each read.
					return Singleton<ResourceMapping>.It.Get(costType.ToString(),true).name;
				}

			}
		}
		/// <summary>
		/// Static, so one value is shared by every popup; WorshipTypeItem reads it when posting.
		/// </summary>
		public static string id;
		public  List<WorshipType> list;
	}
	public class WorshipTypeCtrl : CtrlBase<WorshipTypeModel,WorshipTypeCtrl>,ICtrlBase
	{
		UIScrollView scrollView;
		UIGrid grid;
		UISprite maskSprite;
		UISprite bgSprite;
		UILabel timesLabel;
		void Start()
		{
		}
		
		void Update()
		{
		}

		protected override void InitLinks ()
		{
			maskSprite = this.GetChildComponent<UISprite> ("MaskSprite");
			bgSprite =this.GetChildComponent<UISprite> ("BGSprite");
			timesLabel = bgSprite.gameObject.GetChildComponent<UILabel>("TimesLabel");
			scrollView = this.GetChildComponent<UIScrollView>("Scroll View");
			// The grid is expected to be the first child of the scroll view.
			grid = scrollView.transform.GetChild(0).GetComponent<UIGrid>();
		}

		protected override void InitEventListeners ()
		{
			// Clicking the mask and clicking the back button both close the popup the same way.
			UIEventListener.Get (maskSprite.gameObject).onClick += SlideOut;
			UIEventListener.Get (GetChild ("BackButton")).onClick += SlideOut;
		}
		void SlideOut(GameObject go)
		{

			bgSprite.gameObject.PopAnimate(false,()=>{
				Close();
			});
		}
		public void UpdateData(JArray data)
		{
			JArray par0 = (JArray)data[0];
			model.list = new List<WorshipTypeModel.WorshipType>();
			foreach(var par  in par0)
			{
				model.list.Add(new WorshipTypeModel.WorshipType((JArray)par));
			}

		}
		public void RefreshView()
		{
			// Reads the live WorshipCtrl instance, so that window must exist when this popup
			// refreshes.
			timesLabel.text = string.Format(Localization.Get("sycs")+"：{0}",CtrlBase<WorshipModel, WorshipCtrl>.ctrl.model.lastTimes);
			GameObject go = Global.It.LoadPrefabs("Views/FamilyView/WorshipTypeItem") as GameObject;
			for(int i =0;i< model.list.Count;i++)
			{
				WorshipTypeModel.WorshipType one = model.list[i];
				// Rows are appended and existing children are not removed, so a second RefreshView
				// would add duplicate rows.
				GameObject item = NGUITools.AddChild(grid.gameObject,go);
				WorshipTypeItem gii = item.GetComponent<WorshipTypeItem>();
				gii.UpdateData(this,one);
				gii.RefreshView();
			}
			StartCoroutine(SliderIn());
		}

		IEnumerator SliderIn()
		{
			NGUITools.AdjustDepth(gameObject,100);
			// Waiting one frame means Reposition and ResetPosition run after the rows added this
			// frame are in place.
			yield return null;
			grid.Reposition();
			scrollView.ResetPosition();
			bgSprite.gameObject.PopAnimate(true);

		}

		internal void WorshipEcho(JArray jArray)
		{
			NetWork.Post(Modules.HeartBeatModule,new JArray(),1,null);
			// Passes null because SlideOut does not use its GameObject argument.
			SlideOut(null);
		}

		public static void Show(JArray data)
		{
			Action<GameObject> WindowBinding = (window) => {
				var ctrl = window.GetComponent<WorshipTypeCtrl>();
				ctrl.UpdateData(data);
				ctrl.RefreshView();
			};
			InstantiateView("Views/FamilyView/WorshipTypeView",WindowBinding);
		}

        #region ICtrlBase implementation
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }
        string ICtrlBase.Id
        {
            get
            {
                return base.Id;
            }
        }
        #endregion
	}
}
