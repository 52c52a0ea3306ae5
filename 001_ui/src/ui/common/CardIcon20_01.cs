/*
 * A card image component that sets itself up for size 20.
 */
using UnityEngine;

namespace ui.common
{
	public class CardIcon20_01 : CardImage
	{
		private void Awake()
		{
			initialize(20, false);
		}
	}
}
