/*
 * Shows a sphr's skill cost in a label. SphrInfo resolves to csv data by sphrid, and the csv data
 * resolves to the player skill by skill_id. A null at any step hides the object.
 */
using UnityEngine;
using proto;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoCost : INSMonoBehaviour
		{
			[SerializeField]
			private UILabel costLabel;
			/// <summary>
			/// Writes only while the object is active and the label is assigned. The CHALICE type
			/// shows a fixed string-table text instead of a number.
			/// </summary>
			public void set(SPHR_TYPE p_type, int p_cost)
			{
				if( this.gameObject.activeSelf && costLabel != null ) {
					if( p_type == SPHR_TYPE.CHALICE ) {
						costLabel.text = StrTable.getString(
							StrTable.MAIN_ID.CARD_INFO, 0, 5
						);
					}
					else {
						costLabel.text = p_cost.ToString();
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
					SkillCsvData skillData = TSingleton<SkillDataContainer>.get().getPlayerSkillCsvData( p_data.skill_id );

					if( skillData != null ) {
						this.set( p_data.type, skillData.cost );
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
