/*
 * Holds two object references and an inited flag, with no behaviour.
 */
using UnityEngine;

namespace Game
{
	// 菜单页签按钮：页签对应的内容和底部信息
	public class TabButton : MonoBehaviour
	{
		public GameObject Content;
		public GameObject BottomInfoGameObject;
		public bool inited;
	}
}
