/*
 * Sphere icon type that adds nothing to the SphereImage base.
 */
using UnityEngine;

namespace ui.common
{
	public class Sphere20_01 : SphereImage 
	{
	}
}
