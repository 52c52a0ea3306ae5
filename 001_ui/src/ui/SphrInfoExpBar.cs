/*
 * Fills an experience bar for CHALICE-type sphrs and hides it for every other type. The bar is
 * full at max level or in partner deck view.
 */
using UnityEngine;
using proto;

using ui.common;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoExpBar : INSMonoBehaviour
		{
			[SerializeField]
			private BarBase expBar;
			public void set(SPHR_TYPE p_type, int p_nowExp, int p_maxExp, int p_nowLevel, int p_maxLevel)
			{
				this.gameObject.SetActive( p_type == SPHR_TYPE.CHALICE );
				if( !this.gameObject.activeSelf ) {
					return;
				}

				float value = 0;
				// A partner deck item always shows a full bar, whatever the level.
				if(
					DeckSl.Instance != null &&
					DeckSl.Instance.IsPartnerDeckView
				) {
					value = 1;
				}
				else if( p_nowLevel < p_maxLevel ) {
					// p_maxExp is the experience left to the next level, since set(SphrInfo)
					// passes next_lv_exp. For example, 30 now and 70 left give 30/100 = 0.3. A
					// total of zero leaves the bar empty.
					int allExp = p_nowExp + p_maxExp;

					if( allExp > 0 ) {
						value = (float)p_nowExp / allExp;
					}
				}
				else {
					value = 1;
				}

				this.expBar.setValue( value );
			}

			/// <summary>
			/// Fills the bar whatever the type and whether or not the object is visible.
			/// </summary>
			public void setMax()
			{
				this.expBar.setValue( 1.0d );
			}

			public void set(SphrInfo p_data)
			{
				if( p_data != null ) {
					SphrCsvData cData = TSingleton<SphrContainer>.get().getData( p_data.sphrid );
					if( cData != null ) {
						this.set( cData.type, p_data.now_lv_exp, p_data.next_lv_exp, p_data.lv, cData.max_level );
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
