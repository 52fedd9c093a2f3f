/*
 * One hero card in the collection grid: UpdateData fills the name and quality frame and links the
 * card to the list's scroll view so dragging it scrolls the list. It also starts a coroutine that
 * adds the role image two frames later. Clicking the card broadcasts a request to open the hero
 * detail window for this hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;


namespace Game
{
    public class TuJianRole : UIMerthodExtension
    {
      
        [HideInInspector]
        public UISprite bg;
        [HideInInspector]
        public UILabel nameLabel;
        private TuJianModel.Hero hd;

		void Awake ()
        {
			bg = GetChildUISprite("BGSprite");
			nameLabel = GetChildUILabel("NameLabel");
            UIEventListener.Get(bg.gameObject).onClick = OnRoleClick;
		}
        void OnRoleClick(GameObject go)
        {
            Messenger.Broadcast<int, WindowType>(NotifyTypes.OpenHeroDetailWindow, hd.iHeroId, WindowType.TuJian);
        }
        IEnumerator _Start()
        {
            yield return null;
            yield return null;
            Statics.AddRole(bg.gameObject, hd.sIconId, 30);
            UI2DSprite u2d = NGUIUtility.GetChildComponent<UI2DSprite>(bg.gameObject,"Body");
            if (!hd.isMine)
            {
                // Dividing by 255 gives about 0.5 grey at full alpha, which dims heroes the player
                // does not own.
                u2d.color = new Color(128.0f, 128.0f, 128.0f, 255.0f) / 255.0f;
            }
        }
        void Update ()
        {
		
		}

		public void UpdateData(TuJianModel.Hero heroData, string qualitySprite, UIScrollView scrollView)
		{
			hd = heroData;
			nameLabel.text = hd.sName;
			bg.spriteName = qualitySprite;
            // Requires the BGSprite child to carry a UIDragScrollView.
            bg.GetComponent<UIDragScrollView>().scrollView  = scrollView;
            if (!hd.isMine)
            {
                bg.color = new Color(128.0f, 128.0f, 128.0f,255.0f) / 255.0f;
            }
            StartCoroutine(_Start());
        }
	}
}
