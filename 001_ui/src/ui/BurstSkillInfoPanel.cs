/*
 * Fills and sizes a burst skill explanation panel for one of three skill slots. Either set
 * overload resolves a skill, from a battle member's BUDDY1 data or from a buddy's CSV record by
 * id. It then routes the skill to a private _set, which clears the panel, writes the title and
 * hands the description to a base class overload. The _setExplan override stretches the background
 * and shifts the icon by line count, relative to the icon position captured in Awake.
 */
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
        //! ユニークスキルモード遷移選択時の説明パネル
		public class BurstSkillInfoPanel : SkillInfoPanelBase
		{
			//============================================================
			// serialize.
			//============================================================
			[SerializeField]
			private UILabel		m_title_lbl		= null;
			[SerializeField]
			private UISprite	m_skill_icon	= null;

			//============================================================
			// private.
			//============================================================
			private Vector3		m_skill_icon_base_pos	= Vector3.zero;
			
			//============================================================
			// function.
			//============================================================

			protected override void Awake()
			{
				base.Awake();
				// Captured once so each _setExplan call offsets the icon from its design position
				// instead of piling offsets onto the previous call.
				m_skill_icon_base_pos = m_skill_icon.transform.localPosition;
			}

			public override void clear()
			{
				m_title_lbl.text	= string.Empty;

				m_skillexplan_lbl.text = string.Empty;
			}
			/// <summary>
			/// Uses the live battle skill of the member's BUDDY1 and returns without touching the
			/// panel if the member data, its arthur or that buddy data is missing.
			/// </summary>
			public void set( BATTLE5_MEMBER_TYPE type, BATTLE5_BURST_SKILL_SLOT slot )
			{
				global::battle.MemberData data = BattleParamMgr.Instance.getMemberData( type );
				if( data == null )
				{
					return;
				}
				if( data.arthur == null )
				{
					return;
				}

				global::battle.DeckData.BuddyBattleData buddy_data =  data.arthur.deck_data.getBuddyBattleData( BATTLE5_BUDDY_TYPE.BUDDY1 );
				if( buddy_data == null )
				{
					return;
				}

				// SKILL1 to SKILL3 pick skill1 to skill3 and pass the skill by reference; any
				// other slot value leaves the panel as it was.
				switch( slot )
				{
				case BATTLE5_BURST_SKILL_SLOT.SKILL1:
					_set( ref buddy_data.data.skill1.skill, slot );
					break;
				case BATTLE5_BURST_SKILL_SLOT.SKILL2:
					_set( ref buddy_data.data.skill2.skill, slot );
					break;
				case BATTLE5_BURST_SKILL_SLOT.SKILL3:
					_set( ref buddy_data.data.skill3.skill, slot );
					break;
				}
			}
			/// <summary>
			/// Builds the panel from CSV data instead of battle state: slots SKILL1 to SKILL3 map
			/// to entries 0 to 2 of the buddy's skill list, shown at the given skill level.
			/// </summary>
			public void set( int buddyid, BATTLE5_BURST_SKILL_SLOT slot, int skilllv )
			{
				BuddyCsvData buddy_data = BuddyDataContainer.Instance.getBuddyCsvData( buddyid );
				BuddyCsvData.SKILL[] skills = BuddyDataContainer.Instance.GetSkills (buddy_data);
				switch( slot )
				{
				case BATTLE5_BURST_SKILL_SLOT.SKILL1:
					_set( skills[0] .skillid, skilllv );
					break;
				case BATTLE5_BURST_SKILL_SLOT.SKILL2:
					_set( skills[1] .skillid, skilllv );
					break;
				case BATTLE5_BURST_SKILL_SLOT.SKILL3:
					_set( skills[2] .skillid, skilllv );
					break;
				}
			}
			//! 表示位置調整
			protected override void	_setExplan( string explan )
			{
				// 行数を計算
				m_skillexplan_lbl.text = explan;

				// Counts lines in the label's processed text, so lines created by wrapping are
				// counted as well as explicit breaks.
				string[] strs = m_skillexplan_lbl.processedText.Split( '\n' );
				
				float upper_line	= m_skillexplan_lbl_line_h * strs.Length;
				// Only lines beyond m_skillexplan_lbl_line_subcount add height: with line height
				// 20, subcount 2 and 4 lines, upper_line is 80 and under_line 40, so the
				// background grows by 40; with 2 lines or fewer it keeps its base height.
				float under_line	= ( strs.Length > m_skillexplan_lbl_line_subcount ? upper_line - ( m_skillexplan_lbl_line_h * m_skillexplan_lbl_line_subcount ) : 0.0f );
				float revise_y		= under_line;
				float bg_scale_y	= m_bg_base_h + revise_y;
				// The icon moves down 16 units per line after the first, e.g. 3 lines give -32.
				float ret_y			= -16.0f * (strs.Length-1);	// !!手動!!

				m_bg.transform.localScale = new Vector3( m_bg.transform.localScale.x, bg_scale_y, m_bg.transform.localScale.z );
				m_skill_icon.transform.localPosition = new Vector3( m_skill_icon_base_pos.x, m_skill_icon_base_pos.y + ret_y, m_skill_icon_base_pos.z );
				m_revise_pos = new Vector3( 0, revise_y, 0 );
			}
			private void _set( ref global::battle.SkillData skill_data, BATTLE5_BURST_SKILL_SLOT slot )
			{
				// Clearing first means an unknown skill id leaves an empty title and description
				// rather than the previous skill's text.
				clear();

				SkillCsvData csv_data = _getSkillCsvData( skill_data.skill_base.skillid );
				if( csv_data != null )
				{
					m_title_lbl.text = csv_data.name;

					_setExplan( csv_data, ref skill_data );
				}
			}
			/// <summary>
			/// Takes a plain skill id and level, and passes the level to the base explanation
			/// overload instead of live skill data.
			/// </summary>
			private void _set( int skillid, int skilllv )
			{
				clear();

				SkillCsvData csv_data = _getSkillCsvData( skillid );
				if( csv_data != null )
				{
					m_title_lbl.text = csv_data.name;

					_setExplan( csv_data, skilllv );
				}
			}
		}
	}
}
