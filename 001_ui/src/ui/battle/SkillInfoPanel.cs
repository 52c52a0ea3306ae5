/*
 * Fills a skill tooltip from a party member's card or sphere slot, or from a team-battle gimmick,
 * clearing it first. The card and sphere paths look up csv data, set names, pass the skill to the
 * base class's _setExplan overload and pick an icon variant. The string overload here sizes the
 * background and icon to the rendered line count. _positionAdustment then shifts the panel by the
 * computed revise and publishes it to SkillInfoPanelMgr.
 */
using System;
using UnityEngine;

namespace ui.battle
{
	public class SkillInfoPanel : SkillInfoPanelBase
	{
		//----------------------------------------------------------------------------
		[SerializeField] private UILabel		m_cardname_lbl;
		[SerializeField] private UILabel		m_cardsubname_lbl;
		[SerializeField] private UILabel		m_skillname_lbl;
		[SerializeField] private UILabel		m_skillsubname_lbl;
		[SerializeField] private UISprite		m_skill_icon;

		//----------------------------------------------------------------------------
		private Vector3	m_skill_icon_base_pos;

		/// <summary>
		/// Gimmick types at or above this value are ignored.
		/// </summary>
		private const int	GIMMICK_TYPE_COUNT	= 6;

		//----------------------------------------------------------------------------
		protected override void
		Awake()
		{
			base.Awake();
			// The base icon position is captured once, so each _setExplan offsets from it instead
			// of adding to the last offset.
			this.m_skill_icon_base_pos	= this.m_skill_icon.transform.localPosition;
		}

		public override void
		clear()
		{
			m_cardname_lbl.text		= String.Empty;
			m_cardsubname_lbl.text	= String.Empty;
			m_skillname_lbl.text	= String.Empty;
			m_skillsubname_lbl.text	= String.Empty;
			m_skillexplan_lbl.text	= String.Empty;
			m_skill_icon.enabled	= false;
		}

		/** セット処理 (破滅アーサー) */
		public void set(BATTLE5_MEMBER_TYPE a_battle5_member_type, BATTLE5_CARD_TYPE a_battle5_card_type, BATTLE5_SPHR_SLOT a_battle5_sphr_slot)
		{
			global::battle.MemberData member_data_o= TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(a_battle5_member_type);
			// Returns without a member or arthur, leaving the previous content.
			if(member_data_o == null )
			{
				return;
			}
			if(member_data_o.arthur == null )
			{
				return;
			}

			// A card type other than NONE takes priority; the sphere slot is only used with NONE,
			// and a slot outside SLOT1-3 changes nothing.
			if( a_battle5_card_type != BATTLE5_CARD_TYPE.NONE )
			{
				global::battle.DeckData.CardBattleData    card_battle_data_o = member_data_o.arthur.deck_data.getCardBattleData( a_battle5_card_type );
				this._set( ref card_battle_data_o.data, ( member_data_o.arthur == null ) ? ARTHUR_TYPE.NULL : member_data_o.arthur.user_data.arthur_type );
				return;
			}

			switch( a_battle5_sphr_slot )
			{
			case BATTLE5_SPHR_SLOT.SLOT1:
				{
					this._set( ref member_data_o.arthur.deck_data.sphrset_data.slot1 );
				}
				break;			
			case BATTLE5_SPHR_SLOT.SLOT2:
				{
					this._set( ref member_data_o.arthur.deck_data.sphrset_data.slot2 );
				}
				break;			
			case BATTLE5_SPHR_SLOT.SLOT3:
				{
					this._set( ref member_data_o.arthur.deck_data.sphrset_data.slot3 );
				}
				break;			
			}
		}

		/** セット処理 (ギミック) */
		public void set(TEAMBATTLE_GIMMICK_TYPE a_teambattle_gimmick_type)
		{
			// Checked before clear, so an out-of-range type keeps the old content, while the later
			// early returns leave the panel cleared.
			if((int)a_teambattle_gimmick_type >= GIMMICK_TYPE_COUNT)
			{
				return;
			}

			this.clear();

			if (TSingleton<BattlesvMgr>.Instance == null)
			{
				return;
			}

			// The gimmick id comes from the room countdown finish data; the type then selects the
			// entry inside that gimmick.
			int gimmick_id = TSingleton<BattlesvMgr>.Instance.m_roomcountdown_finish.gimmickid;
			GimmickSkillCsvData gimmick_skill_csv_data_o = TSingleton<GimmickSkillContainer>.Instance.getData( gimmick_id );
			if (gimmick_skill_csv_data_o == null)
			{
				return;
			}

			GimmickCsvData gimmick_csv_data_o = gimmick_skill_csv_data_o.getData( (int)a_teambattle_gimmick_type );
			if(gimmick_csv_data_o == null )
			{
				return;
			}

			this.m_skillname_lbl.text	= gimmick_csv_data_o.name;
			this._setExplan( gimmick_csv_data_o.description );
		}

		//----------------------------------------------------------------------------
		protected override void
		_setExplan( string a_explan )
		{
			this.m_skillexplan_lbl.text = a_explan;

			// With line height 20 and subcount 2, four lines give label_h 80 and subY 80 - 40 =
			// 40, so the background height is base + 40 and the icon y is -48. Two lines or fewer
			// give subY 0.
			string[]	strArray	= this.m_skillexplan_lbl.processedText.Split( '\n' );
			float		label_h		= ( this.m_skillexplan_lbl_line_h * strArray.Length );
			float		subY		= ( strArray.Length <= this.m_skillexplan_lbl_line_subcount ) ? 0.0f : ( label_h - ( this.m_skillexplan_lbl_line_h * this.m_skillexplan_lbl_line_subcount ) );
			float		bgH			= this.m_bg_base_h + subY;
			float		iconY		= -( 16.0f * ( strArray.Length - 1 ) );

			this.m_bg.transform.localScale				= new Vector3(this.m_bg.transform.localScale.x, bgH, this.m_bg.transform.localScale.z);
			this.m_skill_icon.transform.localPosition	= new Vector3(this.m_skill_icon_base_pos.x, this.m_skill_icon_base_pos.y + iconY, this.m_skill_icon_base_pos.z);
			// m_revise_pos records the extra height added to the background.
			this.m_revise_pos							= new Vector3(0, subY, 0);
		}

		private void
		_setIconCardSkill( bool a_is_bonus )
		{
			int icon_idx		= ( a_is_bonus ) ? 2 : 1 ;

			// Replaces the sprite name's last two characters with the index: 02 for a bonus skill,
			// 01 for normal; the sphere icon uses 03.
			this.m_skill_icon.spriteName	= string.Format( "{0}{1:d2}", this.m_skill_icon.spriteName.Substring( 0, ( this.m_skill_icon.spriteName.Length - "00".Length ) ), icon_idx );
			this.m_skill_icon.enabled		= true;
		}

		private void
		_setIconSphrSkill()
		{
			this.m_skill_icon.spriteName	= string.Format( "{0}{1:d2}", this.m_skill_icon.spriteName.Substring( 0, ( this.m_skill_icon.spriteName.Length - "00".Length ) ), 3 );
			this.m_skill_icon.enabled		= true;
		}

		private void
		_set( ref global::battle.CardData a_card_data, ARTHUR_TYPE a_arthur_type )
		{
			this.clear();

			CardCsvData card_csv_data_o	= TSingleton<CardDataContainer>.Instance.getCardCsvData( a_card_data.cardid );
			if( card_csv_data_o == null )
			{
				return;
			}

			SkillCsvData skillCsvData = null;

			this.m_cardname_lbl.text		= card_csv_data_o.name;
			this.m_cardsubname_lbl.text		= card_csv_data_o.eponym;

			//覚醒条件を満たしているならば覚醒スキル.
			if (card_csv_data_o.isArousal(a_arthur_type)) {
				// Arousal uses the bonus skill if its csv exists; otherwise it falls through to
				// the normal skill.
				skillCsvData = this._getSkillCsvData(a_card_data.bonus_skill.skill_base.skillid);
				if (skillCsvData != null)
				{
					this._setExplan( skillCsvData, ref a_card_data.bonus_skill );
					this._setIconCardSkill( true );
					return;
				}
			}

			//覚醒条件に合致しないならば通常スキル.
			skillCsvData = this._getSkillCsvData( a_card_data.normal_skill.skill_base.skillid );
			if (skillCsvData != null)
			{
				this._setExplan( skillCsvData, ref a_card_data.normal_skill );
				this._setIconCardSkill( false );
			}

		}

		private void
		_set( ref global::battle.SphrData a_sphr_data )
		{
			this.clear();

			SphrCsvData sphrCsvData = TSingleton<SphrContainer>.Instance.getData( a_sphr_data.sphrid );
			SkillCsvData skillCsvData = this._getSkillCsvData( a_sphr_data.skill.skill_base.skillid );

			// Both sphere and skill data are required; if either is missing, the panel stays
			// cleared.
			if (sphrCsvData == null || skillCsvData == null) {
				return;
			}
			this.m_skillname_lbl.text		= sphrCsvData.name;
			this.m_skillsubname_lbl.text	= StrTable.getString( StrTable.MAIN_ID.BATTLE, 0, 200 );
			this._setExplan( skillCsvData, ref a_sphr_data.skill );
			this._setIconSphrSkill();
		}

		protected override void _positionAdustment()
		{
			if( this.m_bg == null )
			{
				return;
			}

			// Screen position plus background and connector offsets, with y inverted between the
			// coordinate spaces.
			Vector3 revise_pos		= Global.convNGUIScreenToUIScreen( this.transform.position );
			revise_pos.x			+= this.m_bg.transform.localPosition.x + this.m_connect.transform.localPosition.x;
			revise_pos.y			+= -(this.m_bg.transform.localPosition.y + this.m_connect.transform.localPosition.y);

			revise_pos				= Global.calcUIScreenToInUIScreenRevise( revise_pos, this.m_bg.transform.localScale );
			revise_pos.y			= -revise_pos.y;

			// A vertical revise beyond ±POSITION_MIN_MAX is discarded, not clamped.
			if( revise_pos.y > SkillInfoPanelBase.POSITION_MIN_MAX || ( -SkillInfoPanelBase.POSITION_MIN_MAX ) > revise_pos.y )
			{
				revise_pos.y = 0.0f;
			}

			// The revise is applied to this panel and shared through SkillInfoPanelMgr.revise.
			this.transform.localPosition					+= revise_pos;
			TSingleton<SkillInfoPanelMgr>.Instance.revise	= revise_pos;
		}
	}
}
