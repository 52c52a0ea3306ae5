/*
 * Shows a sphr's passive skill description in a clipped label. SphrInfo resolves to csv data, and
 * the csv data resolves to the passive skill. A missing skill shows a fixed string-table text. A
 * found skill's text is built by BattlePluginMgr from its explanation at the sphr's level. Null
 * sphr data hides the object.
 */
using UnityEngine;
using proto;
using ui.common;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoProtect : INSMonoBehaviour
		{
			[SerializeField]
			private ui.common.LabelClip LabelClip;
			public void set(string p_text)
			{
				// Without an assigned LabelClip the text is dropped and the object stays as it is.
				if( LabelClip != null ) {
					LabelClip.setText( p_text );
				}
			}

			public void set(SphrInfo p_data)
			{
				if( p_data != null ) {
					this.set( TSingleton<SphrContainer>.get().getData( p_data.sphrid ), p_data.lv );
				}
				else {
					this.gameObject.SetActive(false);
				}
			}

			public void set(SphrCsvData p_data, int p_level)
			{
				if( p_data != null ) {
					SkillCsvData skillData = TSingleton<SkillDataContainer>.get().getPlayerSkillCsvData( p_data.passive_skill_id );

					if( skillData == null ) {
						this.set( StrTable.getString( StrTable.MAIN_ID.CARD_INFO, 0, 0 ) );
					}
					else {
						this.set( TSingleton<global::battle.BattlePluginMgr>.get().GetSkillInfo2Explan( skillData.explan, skillData, p_level ) );
					}
				}
				else {
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
