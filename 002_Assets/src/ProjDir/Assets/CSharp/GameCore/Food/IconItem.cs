/*
 * Shows one food slot. FoodCtrl attaches it and hands it an entry; it then shows the count and
 * icon, toggles a highlight and reports clicks up to its window.
 */
using UnityEngine;

namespace Game.Food
{
	public class IconItem : MonoBehaviour
	{
		UILabel numberLabel;

		UISprite selectedSprite;

		UISprite iconSprite;

		public FoodModel.Food fd;
		
		private void Awake()
		{
			numberLabel = NGUIUtility.GetChildUILabel(gameObject, "NumberLabel");
			selectedSprite = NGUIUtility.GetChildUISprite(gameObject, "SelectedSprite");
			iconSprite = NGUIUtility.GetChildUISprite(gameObject, "IconSprite");
			// The highlight starts hidden; its active state is the selection flag read by
			// isSelected.
			selectedSprite.gameObject.SetActive(false);
		}
		
		private void Update()
		{
		}

		public void UpdateData(FoodModel.Food data)
		{
			this.fd = data;
		}

		public void RefreshView()
		{
			numberLabel.text = fd.iCount.ToString();
			// The sprite name comes from ItemMapping by icon id; the atlas is swapped only when
			// Statics.ItemAtlase is set.
			iconSprite.spriteName = Singleton<ItemMapping>.It.Get(fd.sIconId, true).sprite;
			if(Statics.ItemAtlase != null) {
				iconSprite.atlas = Statics.ItemAtlase;
			}
		}

		public bool isSelected
		{
			get {
				return selectedSprite.gameObject.activeSelf;
			}
		}

		public void Select(bool flag)
		{
			selectedSprite.gameObject.SetActive(flag);
		}

		public void OnClick()
		{
			// The message climbs to an ancestor's OnIconClick, such as FoodCtrl's, and is dropped
			// if no ancestor has one.
			gameObject.SendMessageUpwards("OnIconClick", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
