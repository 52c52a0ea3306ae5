/*
 * Buddy icon variant that only passes 30 to the base initialize call on Awake.
 */
using UnityEngine;

namespace ui.common {
	/// <summary>
	/// カード30_00アイコン.
	/// </summary>
	public class BuddyIcon30_00 : BuddyImage {
		
		private void Awake () {
			initialize(30);
			
		}
	}
};
