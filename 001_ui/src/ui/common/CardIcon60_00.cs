/*
 * A picture image component that adds nothing to PictImage.
 */
using UnityEngine;

namespace ui.common
{
	public class CardIcon60_00 : PictImage
	{
	}
}
