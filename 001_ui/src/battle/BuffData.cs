/*
 * Keeps a unit's active buffs in eight lists indexed by buff list type, plus a separate record of
 * card skill buffs that is emptied when the user phase starts. setBuff adds or removes entries and
 * setBuffCount updates their counters. setAllBuff rebuilds every list from another BuffData as new
 * Buff objects. getCondList turns the entries of the condition list types into sorted,
 * de-duplicated icon conditions by looking them up in the buff icon data container. CardBuffData's
 * checks consult the skill data container for each stored skill's roles.
 */
using System.Collections.Generic;

namespace battle
{
	// ---------------------------------------------------------------
	// バフデータ.

	public class BuffData
	{
		/// <summary>
		/// Eight fixed slots; getBuffList uses the enum value directly as an index and returns null
		/// for values of eight or more, so every public method silently ignores such types.
		/// </summary>
		public List<Buff>[] buff_lists = new List<Buff>[8];

		/// <summary>
		/// Only these list types feed getCondList; other lists, such as PASSIVE, are never shown as
		/// condition icons.
		/// </summary>
		public static readonly BATTLE5_BUFFLIST_TYPE[] COND_BUFFLIST_TYPES = new BATTLE5_BUFFLIST_TYPE[]
		{
			BATTLE5_BUFFLIST_TYPE.NORMAL,
			BATTLE5_BUFFLIST_TYPE.EVENT,

			BATTLE5_BUFFLIST_TYPE.FIELD_NORMAL,

			BATTLE5_BUFFLIST_TYPE.BURST_NORMAL,
			BATTLE5_BUFFLIST_TYPE.BURST_PASSIVE
		};

		public BuffData()
		{
			// Each slot needs its own list before clear runs, because clear calls Clear on every
			// element.
			for ( int i=0; i<buff_lists.Length; i++ ) buff_lists[i] = new List<Buff>();
			clear();
		}

		// バフをクリアする.
		public void clear()
		{
			for ( int i=0; i<buff_lists.Length; i++ ) buff_lists[i].Clear();
		}

		// バフを変更する.
		public void setBuff( BATTLE5_BUFFLIST_TYPE buff_type, BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool add_buff )
		{
			List<Buff> list = getBuffList( buff_type );
			if ( list == null ) return;
			if ( add_buff ) {
				Buff buff = new Buff();
				buff.set( battle_buff, param_flag, attr_flag, buff_params );
				list.Add( buff );
			}
			else {
				// The index advances only when nothing was removed, so adjacent matches are all
				// deleted; buff_params are not compared because isEqual is called with
				// no_check_buff_params true.
				for ( int i=0; i<list.Count; ) {
					if ( list[i].isEqual( battle_buff, param_flag, attr_flag, buff_params, true ) ) {
						// 消す.
						list.RemoveAt( i );
					}
					else i++;
				}
			}
		}

		// バフのカウント数を変更する.
		public void setBuffCount( BATTLE5_BUFFLIST_TYPE buff_type, BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, int count )
		{
			List<Buff> list = getBuffList( buff_type );
			if ( list == null ) return;
			for ( int i=0; i<list.Count; i++ ) {
				// Every matching entry gets the same count, not only the first, and matching
				// ignores buff_params.
				if ( list[i].isEqual( battle_buff, param_flag, attr_flag, buff_params, true ) ) {
					list[i].count = count;
				}
			}
		}

		// 全バフを受け取る.
		public void setAllBuff( BuffData src_buff )
		{
			clear();
			for ( int i=0; i<src_buff.buff_lists.Length; i++ ) {
				List<Buff> src_list = src_buff.buff_lists[i];
				List<Buff> dst_list = buff_lists[i];
				for ( int j=0; j<src_list.Count; j++ ) {
					Buff src_buff_data = src_list[j];
					Buff dst_buff_data = new Buff();
					// New Buff objects keep later edits on either side apart; the five-argument
					// set restores the source count instead of the one derived from parameters.
					dst_buff_data.set( src_buff_data.battle_buff, src_buff_data.param_flag, src_buff_data.attr_flag, src_buff_data.buff_params, src_buff_data.count );
					dst_list.Add( dst_buff_data );
				}
			}
		}


		/// <summary>
		/// Returns one entry per icon id, sorted ascending, and the first buff seen for an id
		/// supplies its count. Example: buffs mapping to icons 5, 3, 5, 7 in that order give [3, 5,
		/// 7], with the second 5 skipped.
		/// </summary>
		public List<ui.battle.BattleCondIcon.Cond> getCondList()
		{
			List<ui.battle.BattleCondIcon.Cond> cond_list = new List<ui.battle.BattleCondIcon.Cond>();
			for ( int i=0; i<COND_BUFFLIST_TYPES.Length; i++ ) {
				List<Buff> list = getBuffList( COND_BUFFLIST_TYPES[i] );
				if ( list == null ) continue;
				for ( int j=0; j<list.Count; j++ ) {
					Buff buff_data = list[j];
					int cond = buff_data.convBtlBuff2Cond();
					// A negative value means no icon data matched, so the buff has no icon.
					if ( cond < 0 ) continue;
					if ( cond_list.Count <= 0 ) {
						cond_list.Add( new ui.battle.BattleCondIcon.Cond( (uint)cond, buff_data.count ) );
						continue;
					}
					if ( cond_list.Find( (ui.battle.BattleCondIcon.Cond a)=>{ return ( cond == a.cond ) ? true : false; } ) != null ) continue;
					// The first entry with a larger id marks the insertion point; -1 means the new
					// id is the largest and goes at the end.
					int index = cond_list.FindIndex( (ui.battle.BattleCondIcon.Cond a)=>{ return ( cond < a.cond ) ? true : false; } );
					cond_list.Insert( ( index >= 0 ) ? index : cond_list.Count, new ui.battle.BattleCondIcon.Cond( (uint)cond, buff_data.count ) );
				}
			}
			return cond_list;
		}

		public bool isBuff( BATTLE5_BUFFLIST_TYPE buff_type, BATTLE_BUFF battle_buff )
		{
			List<Buff> list = getBuffList( buff_type );
			if ( list == null ) return false;
			for ( int i=0; i<list.Count; i++ ) {
				// Only the buff kind is compared; flags and parameters are ignored.
				if ( list[i].battle_buff == battle_buff ) return true;
			}
			return false;
		}

		public bool isBuff( BATTLE_BUFF battle_buff ) { return isBuff( BATTLE5_BUFFLIST_TYPE.NORMAL, battle_buff ); }
		public bool isPassiveBuff( BATTLE_BUFF battle_buff ) { return isBuff( BATTLE5_BUFFLIST_TYPE.PASSIVE, battle_buff ); }

		List<Buff> getBuffList( BATTLE5_BUFFLIST_TYPE buff_type )
		{
			int index = (int)buff_type;
			if ( index >= buff_lists.Length ) return null;
			return buff_lists[index];
		}

		public class Buff
		{
			public BATTLE_BUFF battle_buff;
			public int param_flag;
			public int attr_flag = 1;
			/// <summary>
			/// set copies the caller's values into these four slots, so a passed array must have at
			/// most four entries.
			/// </summary>
			public int[] buff_params = new int[4];
			/// <summary>
			/// -1 means no count applies to this buff.
			/// </summary>
			public int count = -1;

			public Buff() { }

			public void set( BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params, int _count )
			{
				set( _battle_buff, _param_flag, _attr_flag, _buff_params );
				count = _count;
			}

			public void set( BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params )
			{
				// A count is derived only for ATTACK_BARRIER (second parameter) and GUTS (first
				// parameter); other kinds, or a null array, give -1. Example: GUTS with {2,0,0,0}
				// yields count 2.
				int count = -1;
				switch ( _battle_buff ) {
				case BATTLE_BUFF.ATTACK_BARRIER:
					if ( _buff_params == null ) break;
					count = _buff_params[1];
					break;
				case BATTLE_BUFF.GUTS:
					if ( _buff_params == null ) break;
					count = _buff_params[0];
					break;
				}
				battle_buff = _battle_buff;
				param_flag = _param_flag;
				attr_flag = _attr_flag;
				// A null array leaves the previous parameter values in place.
				if ( _buff_params != null ) {
					for ( int i=0; i<_buff_params.Length; i++ ) buff_params[i] = _buff_params[i];
				}
				this.count = count;
			}

			public bool isEqual( BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params, bool no_check_buff_params )
			{
				if ( _battle_buff != battle_buff ) return false;
				if ( _param_flag != param_flag ) return false;
				if ( _attr_flag != attr_flag ) return false;
				if ( !no_check_buff_params ) {
					if ( _buff_params == null ) return false;
					for ( int i=0; i<_buff_params.Length; i++ ) {
						// -1 on either side acts as a wildcard for that slot, so passed {3,-1}
						// matches stored {3,8}.
						if ( _buff_params[i] == -1 ) continue;
						if ( buff_params[i] == -1 ) continue;
						if ( _buff_params[i] != buff_params[i] ) return false;
					}
				}
				return true;
			}

			public int convBtlBuff2Cond()
			{
				// Returns -1 when either the container instance or a matching CSV row is absent.
				BuffIconCsvData csv = ( TSingleton<global::BuffIconDataContainer>.getInstance() != null )
						? TSingleton<global::BuffIconDataContainer>.getInstance().getBuffIconCsvData( battle_buff, param_flag, attr_flag, buff_params ) : null;
				return ( csv != null ) ? csv.icon_id : -1;
			}
		}
	}

	// ---------------------------------------------------------------
	// スキルバフデータ.

	public class CardBuffData
	{
		/// <summary>
		/// A struct, so entries read from buffList are copies.
		/// </summary>
		public struct CardBuff
		{
			public BATTLE5_CARD_TYPE cardType; // カードの種類.
			public int skillId; // スキルID.
			public int uniqueId; // ユニークID.
		}
		// CardBuffのリスト.
		public List<CardBuff> buffList = new List<CardBuff>();

		public CardBuffData()
		{
		}

		// バフをクリアします.
		public void Clear()
		{
			buffList.Clear();
		}

		// CSVのスキルカテゴリチェック.
		public bool CheckSkillRole( int skillId, SKILL_ROLE setRole )
		{
			// Walks every extend of the skill row and every role of each referenced role row, and
			// returns true at the first role equal to setRole; null extends, missing role rows and
			// null roles are skipped.
			var skillData = SkillDataContainer.getInstance().getPlayerSkillCsvData( skillId );
			for ( int i = 0; i < skillData.extends.Length; i ++ )
			{
				if ( skillData.extends[i] == null )
				{
					continue;
				}
				var roleData = SkillDataContainer.getInstance().getPlayerSkillRoleCsvData( skillData.extends[i].roleid );
				if ( roleData == null )
				{
					continue;
				}
				for ( int roleIndex = 0; roleIndex < roleData.roles.Length; roleIndex ++ )
				{
					if ( roleData.roles[roleIndex] == null )
					{
						continue;
					}
					if ( roleData.roles[roleIndex].role == setRole )
					{
						return true;
					}
				}
			}
			return false;
		}

		// コスト下げのチェック.
		public bool CostDownCheck( BATTLE5_CARD_TYPE setCardType )
		{
			// Entries of other card types are ignored; if none remain, or all have that role, the
			// result is false.
			for ( int i = 0; i < buffList.Count; i ++ )
			{
				if ( buffList[i].cardType != setCardType )
				{
					continue;
				}
				// NEED_COST_DOWN_BURSTを持たないスキルならtrue返却.
				if ( !CheckSkillRole( buffList[i].skillId, SKILL_ROLE.NEED_COST_DOWN_BURST ) )
				{
					return true;
				}
			}
			return false;
		}

		// CardBuffのリストを検索しユニーク数だけリストを返します.
		public List<CardBuff> SearchSkillRole( List<CardBuff> buffList , BATTLE5_CARD_TYPE setCardType )
		{
			// Works on the list that is passed in, not on the field. Only consecutive duplicate
			// uniqueIds among matching entries are dropped, since just the last kept id is
			// remembered: ids 1, 1, 2, 1 give 1, 2, 1.
			int uniqueId = -1;
			var roleList = new List<CardBuff>();
			for ( int i = 0; i < buffList.Count; i ++ )
			{
				if ( setCardType != buffList[i].cardType )
				{
					continue;
				}
				// ユニークチェック.
				if ( uniqueId == buffList[i].uniqueId )
				{
					continue;
				}
				uniqueId = buffList[i].uniqueId;
				roleList.Add( buffList[i] );
			}
			return roleList;
		}

		// バフを設定します.
		public void SetCardBuff( BATTLE5_CARD_TYPE cardType, int skillId, int uniqueId )
		{
			CardBuff base_buff;
			base_buff.cardType = cardType;
			base_buff.skillId = skillId;
			base_buff.uniqueId = uniqueId;
			// Duplicates are accepted here; SearchSkillRole is what collapses repeated unique ids.
			buffList.Add( base_buff );
		}

		// 通知：ユーザーフェイズ開始.
		public void notifyUserPhase()
		{
			// Entries therefore last only until the next user phase begins.
			Clear();
		}
	}
}
