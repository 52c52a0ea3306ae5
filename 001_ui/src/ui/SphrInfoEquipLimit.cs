/*
 * Sets four job icons, one each for job numbers 1 to 4, to on or off from the sphr's
 * is_equip_limit flags.
 */
using UnityEngine;
using proto;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoEquipLimit : INSMonoBehaviour
		{
			private static readonly string ARTHUR_ICON_SPRITENAME = "TeamLo_Job{0:d2}_{1:d2}";
			
			[SerializeField]
			private UISprite[] arthurIconSprites;

			public void set(bool[] p_data)
			{
				// Job numbers 1 to 4 map to flag and sprite index number minus 1. For example, job
				// 2 with flag true becomes "TeamLo_Job02_01". A missing flag counts as off, and a
				// missing sprite is skipped.
				for( int arthurNum = 1; arthurNum < 5; arthurNum++ ) {
					int spriteIndex = 0;

					if( arthurNum - 1 < p_data.Length ) {
						spriteIndex = p_data[arthurNum - 1] ? 1 : 0;
					}

					if( arthurNum - 1 < arthurIconSprites.Length ) {
						arthurIconSprites[arthurNum - 1].spriteName =
							string.Format(ARTHUR_ICON_SPRITENAME, arthurNum , spriteIndex );
					}
				}
			}

			public void set(SphrInfo p_data)
			{
				if( p_data != null ) {
					this.set( TSingleton<SphrContainer>.get().getData( p_data.sphrid ) );
				}
				else {
					this.gameObject.SetActive(false);
				}
			}

			public void set(SphrCsvData p_data)
			{
				if( p_data != null ) {
					this.set( p_data.is_equip_limit );
				}
				else {
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
