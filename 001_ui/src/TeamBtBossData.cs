/*
 * Display state for one team battle boss entry, built from server data by one of three SetInfo
 * overloads. The group overload computes playability, defeat, stop and lock flags from the bosses
 * and stories and creates a LimitTimer for the appearance end time. The schedule overload records
 * push and start time instead, and the single-boss overload wraps one boss in a synthetic group.
 * Callers then poll Update for the countdown, UpdateLockInfo to recompute locking, and
 * UpdateBonusInfo and GetBonusInfos for the bonus window; all of these read BossGroupInfo, so a
 * SetInfo call must come first.
 */
using System;
using proto;
using System.Linq;

public class TeamBtBossData
{
	public enum DATA_TYPE
	{
		NORMAL = 0,
		SCHEDULE,
	}
	
	/// <summary>
	/// GetBonusInfos sorts by these underlying values, so reordering members changes the order
	/// bonuses are returned in.
	/// </summary>
	public enum BONUS_INFO
	{
		FAME_100 = 0,	// 名声値1.0倍
		DROP,			// ドロップ個数2倍
		BP_DOWN,		// BP消費 1/2
		EXP,			// 経験値2倍
		GOLD,			// ゴールド2倍
		FAME_REWARD_UP,	// 撃破報酬名声値10倍
	}
	
	/// <summary>
	/// Countdown to an end time that refreshes its text whenever NextUpdateDate has passed. The
	/// update event fires on every refresh, but the first refresh runs inside the constructor,
	/// before anyone can subscribe.
	/// </summary>
	public class LimitTimer
	{
		public event Action me_update_callback;
		
		public bool IsValid { get; private set; }
		public bool IsTimeOver { get; private set; }
		public string LimitText { get; private set; }
		
		public System.DateTime LimitDate { get; private set; }
		public System.DateTime NextUpdateDate { get; private set; }
		
		
		public LimitTimer( int end_time )
		{
			// An end time of 0 or less gives an invalid timer whose dates stay default and whose
			// LimitText stays null; Update then always returns false.
			IsValid = (0 < end_time) ? true : false;
			if ( IsValid )
			{
				LimitDate = Global.UnixTime.FromUnixTime( end_time ).ToLocalTime();
				SetTimer();
			}
		}
		
		public bool Update()
		{
			// Returns true only when a refresh happened; once time is over no further refreshes
			// occur.
			if ( IsValid && !IsTimeOver && NextUpdateDate <= TSingleton< SVTime >.Instance.GetNow() )
			{
				SetTimer();
				return true;
			}
			
			return false;
		}
		
		private void SetTimer()
		{
			System.DateTime until_date = new System.DateTime();
			string until_date_str = string.Empty;
			// GetTimeLeft reports whether the limit has passed and fills the next refresh time and
			// the remaining-time string through its ref arguments.
			IsTimeOver = TSingleton< SVTime >.Instance.GetTimeLeft( LimitDate, ref until_date, ref until_date_str );
			
			NextUpdateDate = until_date;
			if ( IsTimeOver )
			{
				LimitText = until_date_str;
			}
			else
			{
				// While time remains, the raw remaining-time string is wrapped in a string-table
				// format entry; once over, the string is used as returned.
				LimitText = StrTable.format( 200, 20, 10, new object[] {
					until_date_str
				} );
			}
			
			if ( me_update_callback != null )
				me_update_callback();
		}
	}

	
	public DATA_TYPE DataType { get; private set; }
	public DATA_TYPE bonusState { get { return DataType; } }	// 0 (NORMAL): 開催中、ボーナスが付く
	public TeamBattleBossGroupInfo BossGroupInfo { get; private set; }
	public LimitTimer Limit { get; private set; }
	public bool IsPlayable { get; private set; }			// 攻略可能か？
	public bool IsDefeated { get; private set; }			// 討伐済みか？ state:2
	public string IconName { get; private set; }			// アイコン名
	public bool IsStop { get; private set; }			// ｽﾄｯﾌﾟ中か？
	public bool IsLock { get; private set; }			// ロック中か？
	public bool IsPush { get; private set; }			// プッシュ通知を行うか？
	public System.DateTime ScheduleDate { get; private set; }	// 予約の場合の開催時刻（プッシュ用）
	
	/// <summary>
	/// Only the group overload of SetInfo creates Limit, so entries set up another way report no
	/// update here.
	/// </summary>
	public bool Update()
	{
		if ( Limit == null )
			return false;
		
		return Limit.Update();
	}
	
	
	public bool SetInfo( TeamBattleBossGroupInfo info )
	{
		bool is_stage_quest = TeamBattleBossGroupInfoEx.IsStageQuest( info );
		
		// ストーリー関連ではない場合のみ発生
		if ( ( info.bosses == null || ( info.bosses != null && info.bosses.Length <= 0 ) ) &&
			( info.stories == null || ( info.stories != null && info.stories.Length <= 0 ) ) )
		{
			if ( ! is_stage_quest )
			{
				Dbg.LogWarning( string.Format( "TeamBtBossData:bossデータが空です!!!\nname:{0}\nboss_groupid:{1}\nstage_type:{2}", info.name, info.boss_groupid, info.stage_type ) );
				return false;
			}
		}
		
		// Only the fields assigned below are reset, so IsPush and ScheduleDate keep values from
		// any earlier schedule call.
		DataType = DATA_TYPE.NORMAL;
		BossGroupInfo = info;
		Limit = new LimitTimer( info.appear_end );
		
		// 開催中か？
		if ( is_stage_quest )
		{
			IsPlayable = true;
		}
		else
		{
			// Playable when any boss has state 0 and is_lock other than 1, or failing that any
			// story has flag index 0 set and is_lock other than 1.
			IsPlayable = false;
			
			if ( info.bosses != null )
			{
				foreach( TeamBattleBossInfo boss in info.bosses )
				{
					if ( ( boss.state == 0 ) && ( boss.is_lock != 1 ) )
					{
						IsPlayable = true;
						break;
					}
				}
			}
			
			if ( ! IsPlayable && info.stories != null )
			{
				foreach( StoryTeamBattleInfo story in info.stories )
				{
					if ( Global.bit_and( story.state_flag, 0 ) && ( story.is_lock != 1 ) )
					{
						IsPlayable = true;
						break;
					}
				}
			}
		}
		
		
		// 攻略済か？
		if ( is_stage_quest )
		{
			IsDefeated = false;
		}
		else
		{
			// Starts true and is cleared by any boss whose state is not 2 or any story lacking
			// flag index 1; for example, all bosses at state 2 with null stories stays defeated.
			IsDefeated = true;
			
			if ( info.bosses != null )
			{
				foreach ( TeamBattleBossInfo boss in info.bosses )
				{
					if ( boss.state != 2 )
					{
						IsDefeated = false;
						break;
					}
				}
			}
			
			if ( IsDefeated && info.stories != null )
			{
				foreach ( StoryTeamBattleInfo story in info.stories )
				{
					if ( ! Global.bit_and( story.state_flag, 1 ) )
					{
						IsDefeated = false;
						break;
					}
				}
			}
		}
		
		
		// クリアしてないロックがあるか？
		if ( is_stage_quest )
		{
			IsStop = false;
		}
		else
		{
			// Stopped only when every boss has a lock condition; null bosses means not stopped,
			// but a non-null empty boss array leaves this true because the loop never runs.
			IsStop = true;
			if ( info.bosses != null )
			{
				foreach ( TeamBattleBossInfo boss in info.bosses )
				{
					if ( ! boss.IsExistLockCondition() )
					{
						IsStop = false;
						break;
					}
				}
			}
			else
			{
				IsStop = false;
			}
		}
		
		// ロックされているか？
		if ( is_stage_quest )
		{
			IsLock = false;
		}
		else
		{
			// Locked only when every boss is locked and every story has flag index 2; the same
			// rule is repeated in UpdateLockInfo and both must stay in step.
			IsLock = true;
			if ( info.bosses != null )
			{
				foreach ( TeamBattleBossInfo boss in info.bosses )
				{
					if ( ! boss.IsLock() )
					{
						IsLock = false;
						break;
					}
				}
			}
			
			if ( IsLock && info.stories != null )
			{
				foreach ( StoryTeamBattleInfo story in info.stories )
				{
					// メインクエストの場合は必ずロック判定
					if ( ! Global.bit_and( story.state_flag, 2 ) )
					{
						IsLock = false;
						break;
					}
				}
			}
		}
		
		
		// The same stage-type to icon mapping appears in the schedule overload; a change to one
		// must be copied to the other.
		switch ( (STAGE_TYPE)BossGroupInfo.stage_type )
		{
			// 王国狩り
			case STAGE_TYPE.NORMAL:
				IconName = "TeamSlSt_Icon01";
				break;
			// Bハンター / イベントクエスト / ROOKIE
			case STAGE_TYPE.GUERRILLA:
			case STAGE_TYPE.EVENT:
			case STAGE_TYPE.ROOKIE:
			case STAGE_TYPE.MAIN_EVENT:
			case STAGE_TYPE.MAIN_STAGE_QUEST:
			case STAGE_TYPE.MAIN_SCORE:
				IconName = "TeamSlSt_Icon03";
				break;
			// タイムアタック
			case STAGE_TYPE.SOLO:
			case STAGE_TYPE.BURST_ARTHUR:
				IconName = "TeamSlSt_Icon04";
				break;
			// ストーリークエスト / 指定期間内ハイスコア / 制限付き連戦
			case STAGE_TYPE.STAGE_QUEST:
			case STAGE_TYPE.SCORE:
			// DECK_LIMIT maps to icon 05 here, as in the scheduled overload.
			case STAGE_TYPE.DECK_LIMIT:
				IconName = "TeamSlSt_Icon05";
				break;
			// エクストラクエスト
			default:
				IconName = "TeamSlSt_Icon02";
				break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Fills only type, group, push and schedule time and icon; Limit and the play, defeat, stop
	/// and lock flags keep whatever values they held before.
	/// </summary>
	public bool SetInfo( TeamBattleBossScheduleInfo schedule_info )
	{
		TeamBattleBossGroupInfo boss_group_info = schedule_info.info;
		
		bool is_stage_quest = TeamBattleBossGroupInfoEx.IsStageQuest( boss_group_info );
		
		// ストーリー関連ではない場合のみ発生
		if ( ( boss_group_info.bosses == null || ( boss_group_info.bosses != null && boss_group_info.bosses.Length <= 0 ) ) &&
			( boss_group_info.stories == null || ( boss_group_info.stories != null && boss_group_info.stories.Length <= 0 ) ) )
		{
			if ( ! is_stage_quest )
			{
				Dbg.LogWarning( string.Format( "TeamBtBossData:bossデータが空です!!!\nname:{0}\nboss_groupid:{1}\nstage_type:{2}", boss_group_info.name, boss_group_info.boss_groupid, boss_group_info.stage_type ) );
				return false;
			}
		}
		
		
		DataType = DATA_TYPE.SCHEDULE;
		BossGroupInfo = schedule_info.info;
		// Any non-zero valid_push enables the push notification.
		IsPush = ( schedule_info.valid_push != 0 ) ? true : false;
		ScheduleDate = Global.UnixTime.FromUnixTime( schedule_info.appear_schedule ).ToLocalTime();
		
		
		switch ( (STAGE_TYPE)BossGroupInfo.stage_type )
		{
			// 王国狩り
			case STAGE_TYPE.NORMAL:
				IconName = "TeamSlSt_Icon01";
				break;
			// Bハンター / イベントクエスト / ROOKIE
			case STAGE_TYPE.GUERRILLA:
			case STAGE_TYPE.EVENT:
			case STAGE_TYPE.ROOKIE:
			case STAGE_TYPE.MAIN_EVENT:
			case STAGE_TYPE.MAIN_STAGE_QUEST:
			case STAGE_TYPE.MAIN_SCORE:
				IconName = "TeamSlSt_Icon03";
				break;
			// タイムアタック
			case STAGE_TYPE.SOLO:
			case STAGE_TYPE.BURST_ARTHUR:
				IconName = "TeamSlSt_Icon04";
				break;
			// ストーリークエスト / 指定期間内ハイスコア
			case STAGE_TYPE.STAGE_QUEST:
			case STAGE_TYPE.SCORE:
			case STAGE_TYPE.DECK_LIMIT:
				IconName = "TeamSlSt_Icon05";
				break;
			// エクストラクエスト
			default:
				IconName = "TeamSlSt_Icon02";
				break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Wraps one boss in a new group with a fixed stage_type so group-based readers such as
	/// UpdateLockInfo still work; the flags are forced off and Limit is not touched.
	/// </summary>
	public bool SetInfo( TeamBattleBossInfo boss_info )
	{
		TeamBattleBossGroupInfo boss_group_info = new TeamBattleBossGroupInfo();
		boss_group_info.stage_type = 10;
		boss_group_info.bosses = new TeamBattleBossInfo[] { boss_info };
		BossGroupInfo = boss_group_info;
		
		DataType = DATA_TYPE.NORMAL;
		IsPlayable = false;
		IsDefeated = false;
		IsStop = false;
		IsLock = false;
		IsPush = false;
		IconName = "TeamSlSt_Icon04";
		
		return true;
	}
	
	/// <summary>
	/// Recomputes only IsLock from the current group, for use after boss or story lock state has
	/// changed.
	/// </summary>
	public void UpdateLockInfo()
	{
		if ( TeamBattleBossGroupInfoEx.IsStageQuest( BossGroupInfo ) )
		{
			IsLock = false;
		}
		else
		{
			IsLock = true;
			if ( BossGroupInfo.bosses != null )
			{
				foreach ( TeamBattleBossInfo boss in BossGroupInfo.bosses )
				{
					if ( ! boss.IsLock() )
					{
						IsLock = false;
						break;
					}
				}
			}
			
			// メインクエストの場合は必ずロック判定
			if ( IsLock && BossGroupInfo.stories != null )
			{
				foreach ( StoryTeamBattleInfo story in BossGroupInfo.stories )
				{
					if ( ! Global.bit_and( story.state_flag, 2 ) )
					{
						IsLock = false;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Bonus flag indexes map as 0 to GOLD, 1 to EXP, 2 to BP_DOWN, 3 to DROP, 4 to FAME_100 and 5
	/// to FAME_REWARD_UP. For example, flags 0 and 4 return FAME_100 then GOLD after sorting.
	/// </summary>
	public BONUS_INFO[] GetBonusInfos()
	{
		var rt_list = new System.Collections.Generic.List< BONUS_INFO >();
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 0 ) )
			rt_list.Add( BONUS_INFO.GOLD );
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 1 ) )
			rt_list.Add( BONUS_INFO.EXP );
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 2 ) )
			rt_list.Add( BONUS_INFO.BP_DOWN );
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 3 ) )
			rt_list.Add( BONUS_INFO.DROP );
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 4 ) )
			rt_list.Add( BONUS_INFO.FAME_100 );
		
		if ( Global.bit_and( BossGroupInfo.bonus_flag, 5 ) )
			rt_list.Add( BONUS_INFO.FAME_REWARD_UP );
		
		rt_list.Sort();
		
		return rt_list.ToArray();
	}
	
	/// <summary>
	/// A bonus_end_time of 0 means no bonus window. The method returns true only on the call that
	/// clears an expired bonus, and it clears the fields on the group object that was passed to
	/// SetInfo.
	/// </summary>
	public bool UpdateBonusInfo()
	{
		if ( BossGroupInfo.bonus_end_time == 0 )
			return false;
		
		System.DateTime now_time = TSingleton< SVTime >.Instance.GetNow();
		System.DateTime end_date = Global.UnixTime.FromUnixTime( BossGroupInfo.bonus_end_time ).ToLocalTime();
		
		// The bonus stays while the current server time is earlier than the end time, and is
		// cleared from the end time onward.
		if ( now_time < end_date )
			return false;
		
		// 終了していたらクリア
		BossGroupInfo.bonus_end_time = 0;
		BossGroupInfo.bonus_flag = 0;
		
		return true;
	}
}
