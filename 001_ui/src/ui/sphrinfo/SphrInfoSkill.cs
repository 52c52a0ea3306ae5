/*
 * Shows a sphere's skill description, built from the sphere's data and level; it hides itself when
 * there is no sphere or no data.
 */
using UnityEngine;

namespace ui.sphrinfo
{
	/// <summary>
	/// 球スキル表示用クラス
	/// </summary>
	public class SphrInfoSkill : INSMonoBehaviour 
	{
		/// <summary>
		/// スキルの説明文を表示するラベル
		/// </summary>
		[SerializeField] private ui.common.LabelClip LabelClip;

		/// <summary>
		/// スキル表示をセットする
		/// </summary>
		/// <param name="skill">表示したい球スキル文文字列</param>
		public void set(string skill)
		{
			if(LabelClip != null)
			{
				LabelClip.setText(skill);
			}
		}

		/// <summary>
		/// スキル表示をセットする
		/// </summary>
		/// <param name="info">球情報</param>
		public void set(proto.SphrInfo info)
		{
			if (info==null)
			{
				gameObject.SetActive(false);
				return;
			}

			set(
				TSingleton<SphrContainer>.Instance.getData( info.sphrid ),
				info.lv
				);
		}

		public void set(SphrCsvData data, int lv)
		{
			if (data==null)
			{
				gameObject.SetActive(false);
				return;
			}

			// Reactivates the object after an earlier null call may have hidden it.
			gameObject.SetActive(true);

			//球スキルのインスタンスを取得
			SkillCsvData skill = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData( data.skill_id );
			if (skill == null)
			{
				//外しているとき
				set( StrTable.getString( StrTable.MAIN_ID.CARD_INFO, 0, 0 ) );
				return; 
			}

			set(TSingleton<global::battle.BattlePluginMgr>.Instance.GetSkillInfo2Explan(
				skill.explan, skill, lv));
		}	// set
	}	// class SphrInfoSkill
}	// namespace ui.sphrinfo
