/*
 * Keeps a list of UILabel objects for popup messages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class PopMessageModel : ModelBase
	{
		public List<UILabel> list;
	}
}
