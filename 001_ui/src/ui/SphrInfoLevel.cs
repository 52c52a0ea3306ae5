/*
 * Shows the current level as a sprite number and the maximum level as a label, only for
 * CHALICE-type sphrs. A null input or a failed csv lookup hides the object.
 */
using UnityEngine;
using proto;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoLevel : INSMonoBehaviour
		{
			[SerializeField]
			private ui.common.NumberTipSpriteLong nowLevelNumber;
			[SerializeField]
			private UILabel maxLevelLabel;

			public void set(SPHR_TYPE p_type, int p_nowLevel, int p_maxLevel)
			{
				this.gameObject.SetActive( p_type == SPHR_TYPE.CHALICE );
				if( !this.gameObject.activeSelf ) {
					return;
				}

				// Each display is optional; a null reference is simply skipped.
				if( nowLevelNumber != null ) {
					nowLevelNumber.num = p_nowLevel;
				}

				if( maxLevelLabel != null ) {
					maxLevelLabel.text = p_maxLevel.ToString();
				}
			}

			public void set(SphrInfo p_data)
			{
				if( p_data != null ) {
					SphrCsvData cData = TSingleton<SphrContainer>.get().getData( p_data.sphrid );
					if( cData != null ) {
						this.set( cData.type, p_data.lv, cData.max_level);
					}
					else {
						this.gameObject.SetActive(false);
					}
				}
				else {
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
