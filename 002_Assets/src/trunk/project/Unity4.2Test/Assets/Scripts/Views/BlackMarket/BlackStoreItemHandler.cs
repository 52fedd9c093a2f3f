/*
 * Draws one black-market row holding up to four artifact slots, the child sprites item0 to item3.
 * The row's model supplies a list of artifact JObjects, and each slot with an entry shows its
 * quality frame, icon, level, name, price icon and price. Slots without an entry are hidden.
 * Clicking a slot takes its index from the object's name and broadcasts that slot's JObject so the
 * info panel can open.
 */
using UnityEngine ;
using System;
using System.Collections.Generic ;
using Newtonsoft.Json.Linq;

namespace Game
{
	internal class BlackStoreItemHandler : BaseListItem
	{
		/// <summary>
		/// Set in OnSetItemData; OnClick and refreshView both read it.
		/// </summary>
		BlackStoreItemModel model;
		List<UISprite> itemsList;
		
		public BlackStoreItemHandler ()
		{
		}
		
		/// <summary>
		/// Slots are added in name order, so list position i matches the digit in "itemi". The
		/// click handlers are attached once here.
		/// </summary>
		void Awake ()
		{
			itemsList = new List<UISprite>();
			itemsList.Add (this.gameObject.GetChildUISprite ("item0"));
			itemsList.Add (this.gameObject.GetChildUISprite ("item1"));
			itemsList.Add (this.gameObject.GetChildUISprite ("item2"));
			itemsList.Add (this.gameObject.GetChildUISprite ("item3"));
			foreach (UISprite item in itemsList) {
				UIEventListener.Get (item.gameObject).onClick += OnClick;
			}
		}

		private void OnClick (GameObject e)
		{
			if (e.name.IndexOf ("item")>=0) {
				// For "item2", removing "item" leaves "2", so index is 2.
				int index = int.Parse (e.name.Replace ("item", string.Empty));
				// A click on a slot with no entry does nothing; with 2 entries, item2 and item3
				// are ignored.
				if (model.ItemsList.Count>index) {
					Messenger.Broadcast<JObject> (NotifyTypes.ShowBlackStoreItemInfoPanel, model.ItemsList [index]);
				}
			}
		}

		public override void OnSetItemData (int index, object obj)
		{
			// Runs the base handling first, then stores the model, then redraws.
			base.OnSetItemData (index, obj);
			updateData (index,obj);
			refreshView ();
		}

		private void updateData (int index, object obj)
		{
			model = (BlackStoreItemModel)obj;
		}

		private void refreshView ()
		{
			for (int i=0; i<itemsList.Count; i++) {
				UISprite item = itemsList [i];
				// With 3 entries, item0 to item2 are filled and item3 is hidden.
				if (model.ItemsList.Count>i) {
					item.gameObject.SetActive (true);
					JObject artifactData = model.ItemsList [i];
					// The quality value selects a node under qualities/quality, and its "sprite"
					// attribute names the frame sprite.
					item.gameObject.GetChildUISprite ("qualitySprite").spriteName
							= Mapping.GetMapping (Mapping.XmlFile.Mapping,"qualities/quality",artifactData ["quality"].ToString (),true).Attributes["sprite"].Value;
					Statics.SetIconIdToUISprite (item.gameObject.GetChildUISprite ("iconSprite"), artifactData ["iconId"].ToString (), false);
					item.gameObject.GetChildUILabel ("LvLabel").text = "Lv" + artifactData ["lv"].ToString ();
					item.gameObject.GetChildUILabel ("nameLabel").text = artifactData ["name"].ToString ();
					UISprite priceTypeSprite = item.gameObject.GetChildUISprite ("priceTypeSprite");
					// The price type selects a node under ArtifactPriceType/type; its "spriteName"
					// attribute names the currency icon, which is then resized to the pixel size
					// of that image.
					priceTypeSprite.spriteName = Mapping.GetMapping (Mapping.XmlFile.Mapping,"ArtifactPriceType/type",artifactData ["priceType"].ToString (),true).Attributes["spriteName"].Value;
					priceTypeSprite.MakePixelPerfect ();
					item.gameObject.GetChildUILabel ("priceLabel").text = artifactData ["price"].ToString ();
				} else {
					item.gameObject.SetActive (false);
				}
			}
		}
	}
}
