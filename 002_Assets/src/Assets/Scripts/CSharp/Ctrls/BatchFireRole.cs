/*
 * Handles one entry on a removal page. A click toggles its HeroModule in the controller's
 * model.listToBeRemoved and shows or hides its FireSprite marker. Select applies the page's
 * select-all choice. Holding for 0.3 s without dragging the scroll view sends OnFriendLongPress up
 * to BatchFireCtrl. ctrl and heroData must be set before input arrives, as the page builders do.
 */
using System.Collections;
using Game;
using UnityEngine;

namespace Game
{
    public class BatchFireRole : MonoBehaviour
    {
        public HeroModule heroData;

        public BatchFireCtrl ctrl;

        void OnClick()
        {
            BatchFireModel model = ctrl.model;
            UISprite sprite = gameObject.GetChildComponent<UISprite>("FireSprite");

            if (model.listToBeRemoved.Contains(heroData))
            {
                model.listToBeRemoved.Remove(heroData);
                sprite.gameObject.SetActive(false);
            }
            else
            {
                model.listToBeRemoved.Add(heroData);
                sprite.gameObject.SetActive(true);
            }

          
        }

        /// <summary>
        /// The flag is the page's select-all state: false marks the entry, true unmarks it. An
        /// entry already in the wanted state is left alone.
        /// </summary>
        public void Select(bool flag)
        {
            BatchFireModel model = ctrl.model;            
            UISprite sprite = gameObject.GetChildComponent<UISprite>("FireSprite");
            if(!flag)
            {
                if (!model.listToBeRemoved.Contains(heroData))
                {
                    model.listToBeRemoved.Add(heroData);
                    sprite.gameObject.SetActive(true);                    
                }
            }else
            {
                if (model.listToBeRemoved.Contains(heroData))
                {
                    model.listToBeRemoved.Remove(heroData);
                    sprite.gameObject.SetActive(false);
                }
            }
        }

        void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                // Started by name so the release can stop it with StopCoroutine by the same name.
                StartCoroutine("iOnPress");
            }
            else
            {
                collider.enabled = true;
                StopCoroutine("iOnPress");

            }
        }

        IEnumerator iOnPress()
        {
            float counter = 0;
            while (counter <= 0.3)
            {
                // Dragging the scroll view cancels the long press.
                if (ctrl.scrollView.isDragging)
                {
                    yield break;
                }
                counter += Time.deltaTime;
                yield return null;
            }

            // The collider stays disabled until the release re-enables it.
            collider.enabled = false;
            gameObject.SendMessageUpwards("OnFriendLongPress", heroData, SendMessageOptions.DontRequireReceiver);
        }
    }
}
