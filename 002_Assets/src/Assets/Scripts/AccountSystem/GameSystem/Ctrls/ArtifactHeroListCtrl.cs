/*
 * Shows a row of awakening-level icons and plays a short sprite animation on one of them.
 * RefreshView decides which icons and which of their first children are visible;
 * PlayAwakeAniamtion starts the animation, which Update steps through on the icon at the current
 * level.
 */
using System;
using System.Collections.Generic;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    class AwakeLevelBannerCtrl:MonoBehaviour
    {
        /// <summary>
        /// Direct child transforms in hierarchy order; icon i stands for level i+1, and its first
        /// child is shown once the level reaches i+1.
        /// </summary>
        private List<Transform> icons;
        float iTimeCount = 0.0f;
        bool bBlinkFlag  = false;
        private int curAwakeLevel;
        private int maxAwakeLevel;
        void Awake()
        {
            icons = new List<Transform>();
            foreach (Transform icon in transform)
            {
                icons.Add(icon);
            }
        }

        private string[] ani ={"juexingbaoshidonghua01", "juexingbaoshidonghua02", "juexingbaoshi", "juexingbaoshidonghua02","juexingbaoshi" };
        private UISprite icon;
        private int curIndex=0;
        void Update()
        {
            if (bBlinkFlag)
            {
                iTimeCount += Time.deltaTime;
                // Every 0.2 s the next of the five sprite names is applied; on the tick after the
                // last one the animation stops, so a full run takes about 1.2 s and leaves the
                // last sprite showing.
                if (iTimeCount >=0.2f)
                {
                    iTimeCount = 0;
                    if (curIndex==ani.Length)
                    {
                        bBlinkFlag = false;
                        curIndex = 0;
                        iTimeCount = 0;
                        icon = null;
                    }
                    else
                    {
                        if (icon == null)
                        {
                            // Uses icons[curAwakeLevel], the icon just past the reached levels, so
                            // curAwakeLevel must be below icons.Count.
                            icon = icons[curAwakeLevel].GetChild(0).GetComponent<UISprite>();
                            icon.gameObject.SetActive(true);
                        }
                        icon.spriteName = ani[curIndex++];                        
                    }
                }
            }
        }

        public void RefreshView()
        {
            RefreshView(0, icons.Count);
        }

        public void PlayAwakeAniamtion()
        {
            bBlinkFlag = true;
            AudioManager.PlaySound("awake");

        }

        public void RefreshView(int awakeLV,int maxAwakeLV)
        {
            curAwakeLevel = awakeLV;
            maxAwakeLevel = maxAwakeLV;
            // Example: awakeLV 2, maxAwakeLV 4, five icons: icon 4 is hidden, icons 0 to 3 are
            // shown, and only icons 0 and 1 show their first child.
            for (int i = icons.Count - 1; i >= 0; i--)
            {
                if (maxAwakeLV  < i+1)
                {
                    icons[i].gameObject.SetActive(false);
                }
                else
                {
                    icons[i].gameObject.SetActive(true);
                    icons[i].GetChild(0).gameObject.SetActive(awakeLV >= i+ 1);
                }
            }
        }
    }
}
