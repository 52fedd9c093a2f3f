/*
 * Switches a balloon object on into a named animator state and hides it again once a timeout
 * passes, but only when Action is called after the deadline.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 扫荡场景角色头上的气泡
    /// </summary>
    class AdventurnBalloon
    {
        private GameObject _balloon;
        private float _showDate;
        private float _showTimeout;

        public AdventurnBalloon(GameObject balloon)
        {
            _balloon = balloon;
        }

        public GameObject Balloon
        {
            get { return _balloon; }
        }

        public void CrossFade(string name, float showTimeout)
        {
            _balloon.SetActive(true);
            _balloon.GetComponent<Animator>().CrossFade(name, 0);
            _showDate = Time.fixedTime;
            _showTimeout = showTimeout;
        }

        public void Action()
        {
            // Both times use Time.fixedTime: shown at 10.0 with timeout 2, the first call at 12.0
            // or later hides it.
            if (_balloon.activeSelf && Time.fixedTime - _showDate >= _showTimeout)
            {
                _balloon.SetActive(false);
            }
        }
    }
}
