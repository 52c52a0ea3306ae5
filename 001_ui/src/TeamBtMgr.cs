/*
 * Holds the client-side state for team battles and the boss-select screens, and drives their
 * server requests. Each Send method stores the caller's callback, builds a request from the
 * current selection and hands it to ProtoMgr; the matching on handler stores the reply, usually
 * only when res_code is 0, then calls the stored callback. Boss groups from show replies are
 * sorted into six per-category lists, and the Set and Search methods turn a category, group index
 * and boss or story id into mbossGrpInfo and mbossInfo, which later requests read. For rooms, a
 * lobby create or enter reply supplies battle server details, then BattleSvConnect and a room
 * create or enter request run against that server. Most sends share one callback slot, so only one
 * such request should be pending at a time.
 */
using battle;
using proto;
using proto_cl;
using scene;
using System;
using System.Collections.Generic;
using System.Linq;
using static TeamSlPl;
using tower_quest;

public class TeamBtMgr : TSingleton<TeamBtMgr>
{
	/// <summary>
	/// SOLO sends is_multi 0 and uses the NORMAL battle mode; both room modes go to
	/// TEAMBATTLE_MULTI, and only ROOM_ENTER is reported as not the owner in the scene transition
	/// info.
	/// </summary>
	public enum PLAY_MODE
	{
		SOLO,
		ROOM_CREATE,
		ROOM_ENTER
	}

	public enum MAKE_IN_LIMIT
	{
		NO_LIMIT,
		LIMITED
	}

	/// <summary>
	/// Each value except sizeof_BOSS_TYPE is an index into m_boss_list, and sizeof_BOSS_TYPE (6) is
	/// both the array size and the loop bound. Several methods use the raw indices: 0 NORMAL, 2
	/// KEY, 3 SCHEDULE, 4 TOWER, 5 EVENT.
	/// </summary>
	public enum BOSS_TYPE
	{
		NORMAL,
		SPECIAL,
		KEY,
		SCHEDULE,
		TOWER,
		EVENT,
		sizeof_BOSS_TYPE
	}

	/// <summary>
	/// Active arthur type captured from CardMgr whenever a solo, multi or schedule show, room
	/// search, enter, reserve or cancel request is built; BattleSvRoomEnterRequest sends this
	/// snapshot instead of reading CardMgr again.
	/// </summary>
	private sbyte m_deck_arthur_type;

	/// <summary>
	/// Single callback slot shared by most lobby requests: each Send overwrites it and the matching
	/// on handler invokes it, so if a second Send runs before the first reply, that first reply
	/// goes to the second caller.
	/// </summary>
	private Action<CommonReceiveData> m_recv_callback;

	/// <summary>
	/// Pending result of BattleSvConnect or BattleSvReConnect; cleared once it has been called.
	/// </summary>
	private Action<bool> m_res_callback;

	/// <summary>
	/// Pending callback for the battle server room create or enter request, called with the
	/// server's code and string.
	/// </summary>
	private Action<int, string> m_res_str_callback;

	/// <summary>
	/// Separate slot for DeckLimitCardShowSend, so a deck-limit card request does not replace
	/// m_recv_callback.
	/// </summary>
	private Action<DeckLimitCardShowReceiveData> m_resDeckLimitCardShowFunc;

	/// <summary>
	/// Set by SetBossInfo: true when the EVENT list is not empty after a solo or multi show reply.
	/// </summary>
	public bool eventHolding;

	/// <summary>
	/// Partners chosen for a solo start, in slot order; built by TeamBattleSoloStartSend and given
	/// user ids by onTeamBattleSoloStart.
	/// </summary>
	private List<PartnerInfo> m_select_partner_list = new List<PartnerInfo>();

	/// <summary>
	/// One list per BOSS_TYPE, indexed by its numeric value; mbossList returns the one for
	/// mbossType.
	/// </summary>
	private List<TeamBtBossData>[] m_boss_list = new List<TeamBtBossData>[6];

	/// <summary>
	/// All KEY groups from the last show reply, in server order; m_boss_list[2] is a reordered copy
	/// built from it by CreateKeyBossDataList.
	/// </summary>
	private List<TeamBtBossData> m_key_boss_master_list = new List<TeamBtBossData>();

	public TeamBtMgr.PLAY_MODE mplayMode
	{
		get;
		private set;
	}

	public TeamBtMgr.BOSS_TYPE mbossType
	{
		get;
		private set;
	}

	public TeamBtMgr.BOSS_TYPE mbossTypePrev
	{
		get;
		private set;
	}

	/// <summary>
	/// Written only by SetBossType, from the category being left: true after leaving NORMAL, false
	/// after leaving SPECIAL, unchanged otherwise.
	/// </summary>
	public bool mbossTypeConfigComp
	{
		get;
		private set;
	}

	/// <summary>
	/// The list for the current category; group indexes such as mbossGrpSelect point into it, so
	/// changing mbossType changes what they refer to.
	/// </summary>
	public List<TeamBtBossData> mbossList
	{
		get
		{
			return this.m_boss_list[(int)this.mbossType];
		}
	}

	/// <summary>
	/// Position of the selected group in mbossList, not a group id.
	/// </summary>
	public int mbossGrpSelect
	{
		get;
		private set;
	}

	/// <summary>
	/// Position in the selected group's bosses array; GetBossInfoFromBossID also writes it when a
	/// boss is picked by id.
	/// </summary>
	public int mbossDifSelect
	{
		get;
		private set;
	}

	/// <summary>
	/// Boss id picked through SetBossSelectBossID; 0 when a story is selected, and the
	/// parameterless getDeckLimitInfo looks this id up.
	/// </summary>
	public int mbossIdSelect
	{
		get;
		private set;
	}

	public TeamBattleBossGroupInfo mbossGrpInfo
	{
		get;
		private set;
	}

	public TeamBattleBossInfo mbossInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// Story id picked through SetStorySelectStoryID; 0 when a boss is picked by id.
	/// </summary>
	public int mstoryIdNow
	{
		get;
		private set;
	}

	public StoryTeamBattleInfo mstoryInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// Position of the selected story within the group's stories, written by
	/// GetStoryInfoFromStoryID.
	/// </summary>
	public int mstoryDifSelect
	{
		get;
		private set;
	}

	public List<PartnerInfo> mpartnerList
	{
		get
		{
			return this.m_select_partner_list;
		}
	}

	public TeamBattleRoomInfo mroomInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// Start time from the solo start reply; ChallengeShowSend sends it as target_time.
	/// </summary>
	public int mstartTime
	{
		get;
		set;
	}

	public long mroomAddTime
	{
		get;
		set;
	}

	/// <summary>
	/// Password sent with room create, search and battle server room requests; the search request
	/// overwrites it with its own argument.
	/// </summary>
	public string mroomPass
	{
		get;
		set;
	}

	public TEAMBATTLE_ROOM_TYPE mroomType
	{
		get;
		set;
	}

	public DECK_RANK mroomNeedRank
	{
		get;
		set;
	}

	public int mroomNeedHp
	{
		get;
		set;
	}

	public int mroomNeedFame
	{
		get;
		set;
	}

	/// <summary>
	/// Whether the room has any join condition (deck rank above F, HP or fame above 0).
	/// </summary>
	public TeamBtMgr.MAKE_IN_LIMIT MakeInLimit
	{
		get
		{
			// Example: rank F, HP 0 and fame 500 gives LIMITED; rank F with both numbers 0 gives
			// NO_LIMIT.
			return (this.mroomNeedRank != DECK_RANK.F || this.mroomNeedHp != 0 || this.mroomNeedFame != 0) ? TeamBtMgr.MAKE_IN_LIMIT.LIMITED : TeamBtMgr.MAKE_IN_LIMIT.NO_LIMIT;
		}
	}

	public string mroomComment
	{
		get;
		set;
	}

	public TeamBattleSoloShowReceiveData msoloInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// Boss id that msoloPlInfo was fetched for; both are cleared when the group or stage boss
	/// changes and when a partner reply fails.
	/// </summary>
	public int msoloInfoBossId
	{
		get;
		private set;
	}

	public TeamBattleSoloPartnerShowReceiveData msoloPlInfo
	{
		get;
		private set;
	}

	public TeamBattleSoloStartReceiveData msoloStart
	{
		get;
		private set;
	}
	public TeamBattleSoloStartReceiveData team_data { get { return this.msoloStart; } }
	public TeamBtMgr.PLAY_MODE mode { get { return this.mplayMode; } }

	public TeamBattleSoloEndReceiveData msoloEnd
	{
		get;
		private set;
	}

	public bool is_role_selected
	{
		get
		{
			// True only when a boss is selected and its is_only_my_deck flag is non-zero.
			return this.mbossInfo != null && this.mbossInfo.is_only_my_deck != 0;
		}
	}

	public TeamBattleMultiShowReceiveData mmultiInfo
	{
		get;
		private set;
	}

	public TeamBattleMultiRoomSearchReceiveData mmultiRoomInfo
	{
		get;
		set;
	}

	/// <summary>
	/// Battle server details from the last successful lobby room create or enter reply;
	/// BattleSvConnect connects with it and the room requests send its auth_token and signature.
	/// </summary>
	private BattleSvInfo mbattleSvInfo
	{
		get;
		set;
	}

	/// <summary>
	/// True from TeamBattleMultiRoomEnterSend until its reply arrives, whatever the result.
	/// </summary>
	public bool mbsvRoomEntering
	{
		get;
		private set;
	}

	public bool mbsvRoomEnterRequesting
	{
		get;
		private set;
	}

	public bool mbsvRoomCreating
	{
		get;
		private set;
	}

	/// <summary>
	/// Reset by each room search send and set by its reply when any of the search data or group
	/// arrays is present.
	/// </summary>
	public bool mbsvLimitEventInfoRunning
	{
		get;
		set;
	}

	/// <summary>
	/// Reserve limit time from the latest search or reserve reply.
	/// </summary>
	public int mbsvReserveTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Free continue settings come from the solo start or the lobby room create or enter reply.
	/// </summary>
	public bool mbsvFreeContinuable
	{
		get;
		private set;
	}

	public int mbsvFreeContinueLv
	{
		get;
		private set;
	}

	/// <summary>
	/// Count and limit both start from free_continue_remain; only the count is replaced later by
	/// continue replies. Example: a start with 3 remaining gives 3 and 3, and a continue reply with
	/// 2 gives 2 and 3.
	/// </summary>
	public int mbsvFreeContinueCnt
	{
		get;
		set;
	}

	public int mbsvFreeContinueLimit
	{
		get;
		set;
	}

	// Battle server room id from the last successful create/enter request.
	public long m_btsv_room_id
	{
		get;
		set;
	}

	// Direction value given by the server at game start.
	public int m_game_direction
	{
		get;
		set;
	}

	// Pass tickets held; with one a rookie continue is always possible.
	public int pass
	{
		get;
		set;
	}

	/// <summary>
	/// True while a connect started by BattleSvConnect or BattleSvReConnect waits for
	/// onBattleSvConnect, or until Connect returns -1.
	/// </summary>
	public bool mbsvConnecting
	{
		get;
		private set;
	}

	public ChallengeShowReceiveData mchallenge
	{
		get;
		private set;
	}

	public DailyClearRankShowReceiveData mdailyClear
	{
		get;
		set;
	}

	public TeamBattleClearDeckShowReceiveData mcrearDeckShowInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// Card list from the latest daily clear rank or clear deck reply that carried a how_to_list;
	/// isNotHaveCard searches it and ClearGetCardList drops it.
	/// </summary>
	public List<HowToGetCardList> mhowToGetCardList
	{
		get;
		private set;
	}

	public TowerQuestShowReceiveData mtowerQuestShow
	{
		get;
		private set;
	}

	public TeamBattleScoreRewardLineupReceiveData mscoreRewards
	{
		get;
		private set;
	}

	/// <summary>
	/// Deck limit reply; null until onDeckLimitShow and again after Initialize or
	/// clearDeckLimitInfo, and while null every deck limit query reports no limit.
	/// </summary>
	public DeckLimitShowReceiveData mdeckLimit
	{
		get;
		private set;
	}

	/// <summary>
	/// Raised at most once per Update call, when at least one entry in the current category reports
	/// a change.
	/// </summary>
	public event Action me_boss_data_update_callback;

	// Every category slot holds a list from the start: App updates this manager every frame,
	// before any Initialize.
	public TeamBtMgr()
	{
		for (int i = 0; i < this.m_boss_list.Length; i++)
		{
			this.m_boss_list[i] = new List<TeamBtBossData>();
		}
	}

	/// <summary>
	/// Resets the mode, room conditions and connection flags and gives every category a new empty
	/// list, so boss data must be fetched again by a show request. mbossType is set to NORMAL
	/// without SetBossType, so mbossTypePrev is untouched. Cached replies such as msoloInfo and
	/// mmultiRoomInfo, mbossGrpSelect, mbossDifSelect and the stored callbacks are left as they
	/// were. Always returns true.
	/// </summary>
	public bool Initialize(TeamBtMgr.PLAY_MODE a_playMode)
	{
		this.mplayMode = a_playMode;
		this.mbossType = TeamBtMgr.BOSS_TYPE.NORMAL;
		this.mroomPass = string.Empty;
		this.mroomType = TEAMBATTLE_ROOM_TYPE.NORMAL;
		this.mroomNeedRank = DECK_RANK.F;
		this.mroomNeedHp = 0;
		this.mroomNeedFame = 0;
		this.mbsvConnecting = false;
		this.mbsvRoomEntering = false;
		this.mroomComment = string.Empty;
		this.mstartTime = 0;
		this.mdeckLimit = null;
		this.mbossIdSelect = 0;
		// Every category slot gets a fresh list.
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			this.m_boss_list[(int)bossType] = new List<TeamBtBossData>();
		}
		return true;
	}

	/// <summary>
	/// Calls Update on every entry of the current category only, counts those that return true, and
	/// fires the update event once if the count is above zero.
	/// </summary>
	public void Update()
	{
		int updatedCount = 0;
		foreach (TeamBtBossData bossData in this.mbossList)
		{
			if (bossData.Update())
			{
				updatedCount++;
			}
		}
		if (0 < updatedCount && this.me_boss_data_update_callback != null)
		{
			this.me_boss_data_update_callback();
		}
	}

	/// <summary>
	/// Switches the current category and clears the group and difficulty indexes and the chosen
	/// group and boss, because the old indexes point into a different list. The closing Update call
	/// checks the new category at once and may raise the update event.
	/// </summary>
	public void SetBossType(TeamBtMgr.BOSS_TYPE a_type)
	{
		// Reads the category being left, before it is replaced below.
		switch (this.mbossType)
		{
		case TeamBtMgr.BOSS_TYPE.NORMAL:
			this.mbossTypeConfigComp = true;
			break;
		case TeamBtMgr.BOSS_TYPE.SPECIAL:
			this.mbossTypeConfigComp = false;
			break;
		}
		this.mbossTypePrev = this.mbossType;
		this.mbossType = a_type;
		this.mbossGrpSelect = 0;
		this.mbossDifSelect = 0;
		this.mbossGrpInfo = null;
		this.mbossInfo = null;
		this.Update();
	}

	/// <summary>
	/// Selects a group by position in the current category; the boss choice and the cached partner
	/// reply are cleared because they belong to the previous group. A position past the end leaves
	/// mbossGrpInfo null.
	/// </summary>
	public void SetBossSelectGroupIndex(int a_index)
	{
		this.mbossGrpSelect = a_index;
		this.mbossDifSelect = 0;
		this.mbossInfo = null;
		this.mbossGrpInfo = this.GetBossGroupSelectIdx(this.mbossGrpSelect);
		this.msoloInfoBossId = 0;
		this.msoloPlInfo = null;
	}

	/// <summary>
	/// Looks the boss up by id within the selected group, which also sets mbossDifSelect to its
	/// position; an id not in the group leaves mbossInfo null. Any story choice is cleared.
	/// </summary>
	public void SetBossSelectBossID(int a_bossid)
	{
		this.mbossIdSelect = a_bossid;
		this.mstoryIdNow = 0;
		this.mbossInfo = this.GetBossInfoFromBossID(this.mbossGrpSelect, this.mbossIdSelect);
		this.mstoryInfo = null;
	}

	/// <summary>
	/// Story counterpart of SetBossSelectBossID: clears the boss choice, and the lookup sets
	/// mstoryDifSelect.
	/// </summary>
	public void SetStorySelectStoryID(int a_storyid)
	{
		this.mbossIdSelect = 0;
		this.mstoryIdNow = a_storyid;
		this.mstoryInfo = this.GetStoryInfoFromStoryID(this.mbossGrpSelect, this.mstoryIdNow);
		this.mbossInfo = null;
	}

	/// <summary>
	/// Selects by position in the group's bosses; an out-of-range position gives a null mbossInfo.
	/// </summary>
	public void SetBossSelectDiffIndex(int a_index)
	{
		this.mbossDifSelect = a_index;
		this.mbossInfo = this.GetBossInfo(this.mbossGrpSelect, this.mbossDifSelect);
	}

	public void SetStorySelectDiffIndex(int a_index)
	{
		this.mbossDifSelect = a_index;
		this.mbossInfo = this.GetBossInfo(this.mbossGrpSelect, this.mstoryDifSelect);
	}

	/// <summary>
	/// Copies the group and boss chosen on the stage screen; does nothing when no StageMgr instance
	/// exists yet.
	/// </summary>
	public void SetStageBossSelect()
	{
		if (null == TSingleton<StageMgr>.instanceNoCreate)
		{
			return;
		}
		this.mbossGrpInfo = TSingleton<StageMgr>.instance.select_stage.team_bt_boss_data.BossGroupInfo;
		this.mbossInfo = TSingleton<StageMgr>.instance.select_boss;
	}

	/// <summary>
	/// Sets the boss directly and clears the cached partner reply fetched for an earlier boss.
	/// </summary>
	public void SetStageBossInfo(TeamBattleBossInfo a_boss)
	{
		this.mbossInfo = a_boss;
		this.msoloInfoBossId = 0;
		this.msoloPlInfo = null;
	}

	/// <summary>
	/// a_roomid is a position in the last search reply's rooms array, not a room id. On success the
	/// room's group becomes the selection with its first boss as mbossInfo, and the room's join
	/// conditions and comment are copied. Example: with a 3-room reply, a_roomid 3 gives false and
	/// changes nothing.
	/// </summary>
	public bool SetRoomIdx(int a_roomid)
	{
		if (this.mmultiRoomInfo == null)
		{
			return false;
		}
		if (this.mmultiRoomInfo.rooms == null)
		{
			return false;
		}
		if (this.mmultiRoomInfo.rooms.Length <= a_roomid)
		{
			return false;
		}
		this.mroomInfo = this.mmultiRoomInfo.rooms[a_roomid];
		this.mbossGrpInfo = this.mroomInfo.boss_group;
		this.mbossInfo = this.mroomInfo.boss_group.bosses[0];
		this.mroomNeedRank = (DECK_RANK)this.mroomInfo.need_deck_rank;
		this.mroomNeedHp = this.mroomInfo.need_hp;
		this.mroomNeedFame = this.mroomInfo.need_fame;
		this.mroomComment = this.mroomInfo.comment;
		return true;
	}

	/// <summary>
	/// Searches categories in enum order, then groups in list order, and selects the first group
	/// with the id. SetBossType must run before SetBossSelectGroupIndex, because the group index is
	/// read against mbossList, which SetBossType has just switched.
	/// </summary>
	public bool SearchBossGroupID(int a_bossGrpId)
	{
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			int i = 0;
			int count = bossList.Count;
			while (i < count)
			{
				TeamBattleBossGroupInfo mInfo = bossList[i].BossGroupInfo;
				if (mInfo.boss_groupid == a_bossGrpId)
				{
					this.SetBossType(bossType);
					this.SetBossSelectGroupIndex(i);
					return true;
				}
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// Same search by boss id, skipping groups whose bosses array is null; the match is selected
	/// down to the boss, which also sets mbossDifSelect.
	/// </summary>
	public bool SearchBossID(int a_bossid)
	{
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			int i = 0;
			int count = bossList.Count;
			while (i < count)
			{
				TeamBattleBossGroupInfo mInfo = bossList[i].BossGroupInfo;
				if (mInfo.bosses != null)
				{
					int j = 0;
					int bossCount = mInfo.bosses.Length;
					while (j < bossCount)
					{
						TeamBattleBossInfo teamBattleBossInfo = mInfo.bosses[j];
						if (teamBattleBossInfo.bossid == a_bossid)
						{
							this.SetBossType(bossType);
							this.SetBossSelectGroupIndex(i);
							this.SetBossSelectBossID(a_bossid);
							return true;
						}
						j++;
					}
				}
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// Same search over each group's stories; a match selects the story and clears the boss choice.
	/// </summary>
	public bool SearchStoryID(int a_storyid)
	{
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			int i = 0;
			int count = bossList.Count;
			while (i < count)
			{
				TeamBattleBossGroupInfo mInfo = bossList[i].BossGroupInfo;
				if (mInfo.stories != null)
				{
					int j = 0;
					int storyCount = mInfo.stories.Length;
					while (j < storyCount)
					{
						StoryTeamBattleInfo storyTeamBattleInfo = mInfo.stories[j];
						if (storyTeamBattleInfo.story_teambattleid == a_storyid)
						{
							this.SetBossType(bossType);
							this.SetBossSelectGroupIndex(i);
							this.SetStorySelectStoryID(a_storyid);
							return true;
						}
						j++;
					}
				}
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks for the daily clear ranking of the selected boss; is_multi is 0 only in SOLO mode. With
	/// no boss selected nothing is sent, and a_func is stored but not called here.
	/// </summary>
	public void onDailyClearRankShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		if (this.mbossInfo == null)
		{
			return;
		}
		DailyClearRankShowSendData dailyClearRankShowSendData = new DailyClearRankShowSendData();
		dailyClearRankShowSendData.bossid = this.mbossInfo.bossid;
		dailyClearRankShowSendData.is_multi = ((this.mplayMode == TeamBtMgr.PLAY_MODE.SOLO) ? 0 : 1);
		ProtoMgr.instance.DailyClearRankShowSend(dailyClearRankShowSendData);
	}

	/// <summary>
	/// On success stores the ranking and, when the reply has a how_to_list, replaces
	/// mhowToGetCardList with a copy; a reply without one keeps the earlier list. The callback runs
	/// on failure too.
	/// </summary>
	public void onDailyClearRankShow(ref DailyClearRankShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mdailyClear = a_recvData;
			if (a_recvData.how_to_list != null)
			{
				this.mhowToGetCardList = new List<HowToGetCardList>(a_recvData.how_to_list);
			}
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	public void TeamBattleScoreRewardLineup(int a_bossid, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleScoreRewardLineupSendData teamBattleScoreRewardLineupSendData = new TeamBattleScoreRewardLineupSendData();
		teamBattleScoreRewardLineupSendData.bossid = a_bossid;
		ProtoMgr.instance.TeamBattleScoreRewardLineupSend(teamBattleScoreRewardLineupSendData);
	}

	/// <summary>
	/// Stores the lineup whatever res_code says.
	/// </summary>
	public void onTeamBattleScoreRewardLineup(ref TeamBattleScoreRewardLineupReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.mscoreRewards = a_recvData;
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// True only when a stored how-to list contains card_id; with no list, or an empty one, it
	/// returns false.
	/// </summary>
	public bool isNotHaveCard(int card_id)
	{
		return this.mhowToGetCardList != null && this.mhowToGetCardList.Count > 0 && this.mhowToGetCardList.FindIndex((HowToGetCardList item) => item.cardid == card_id) >= 0;
	}

	/// <summary>
	/// Empties and drops the list, so isNotHaveCard returns false until a new reply fills it.
	/// </summary>
	public void ClearGetCardList()
	{
		if (this.mhowToGetCardList == null)
		{
			return;
		}
		this.mhowToGetCardList.Clear();
		this.mhowToGetCardList = null;
	}

	/// <summary>
	/// Like onDailyClearRankShowSend: it sends only with a selected boss but always keeps a_func.
	/// </summary>
	public void onTeamBattleClearDeckShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		if (this.mbossInfo == null)
		{
			return;
		}
		TeamBattleClearDeckShowSendData teamBattleClearDeckShowSendData = new TeamBattleClearDeckShowSendData();
		teamBattleClearDeckShowSendData.bossid = this.mbossInfo.bossid;
		ProtoMgr.instance.TeamBattleClearDeckShowSend(teamBattleClearDeckShowSendData);
	}

	/// <summary>
	/// Same storing rules as onDailyClearRankShow, applied to the clear deck data.
	/// </summary>
	public void onTeamBattleClearDeckShow(ref TeamBattleClearDeckShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mcrearDeckShowInfo = a_recvData;
			if (a_recvData.how_to_list != null)
			{
				this.mhowToGetCardList = new List<HowToGetCardList>(a_recvData.how_to_list);
			}
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Records the active arthur type in m_deck_arthur_type and sends it with the solo show
	/// request.
	/// </summary>
	public void TeamBattleSoloShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleSoloShowSendData teamBattleSoloShowSendData = new TeamBattleSoloShowSendData();
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleSoloShowSendData.active_arthur_type = active_arthur_type;
		ProtoMgr.instance.TeamBattleSoloShowSend(teamBattleSoloShowSendData);
	}

	/// <summary>
	/// On success the reply's four group arrays rebuild the category lists through SetBossInfo;
	/// SCHEDULE and TOWER end up empty.
	/// </summary>
	public void onTeamBattleSoloShow(ref TeamBattleSoloShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.msoloInfo = a_recvData;
			this.SetBossInfo(ref a_recvData.normal_groups, ref a_recvData.event_groups, ref a_recvData.key_groups, ref a_recvData.special_groups);
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Needs a selected boss, since mbossInfo is read without a check.
	/// </summary>
	public void TeamBattleSoloPartnerShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleSoloPartnerShowSendData teamBattleSoloPartnerShowSendData = new TeamBattleSoloPartnerShowSendData();
		teamBattleSoloPartnerShowSendData.bossid = this.mbossInfo.bossid;
		ProtoMgr.instance.TeamBattleSoloPartnerShowSend(teamBattleSoloPartnerShowSendData);
	}

	/// <summary>
	/// Clears the cached partner data first, so a failed reply leaves none. On success the data is
	/// tagged with the boss that is selected when the reply arrives.
	/// </summary>
	public void onTeamBattleSoloPartnerShow(ref TeamBattleSoloPartnerShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.msoloInfoBossId = 0;
		this.msoloPlInfo = null;
		if (a_cmnData.res_code == 0)
		{
			this.msoloInfoBossId = this.mbossInfo.bossid;
			this.msoloPlInfo = a_recvData;
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// a_partners must hold at least TEAMBATTLE_OTHER_MEMBER_MAX entries; their select_info fields
	/// become the request's partner selections in slot order. m_select_partner_list is rebuilt in
	/// the same order: a slot with a partner keeps that PartnerInfo, and an empty slot gets one
	/// built from the player's own user data and the slot's deck stats.
	/// </summary>
	public void TeamBattleSoloStartSend(sbyte a_arthurType, sbyte a_arthurIdx, ref PartnerData[] a_partners, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		PartnerDeckSelectInfo[] partnerSelects = new PartnerDeckSelectInfo[Const.TEAMBATTLE_OTHER_MEMBER_MAX];
		for (int i = 0; i < Const.TEAMBATTLE_OTHER_MEMBER_MAX; i++)
		{
			partnerSelects[i] = a_partners[i].select_info;
		}
		this.m_select_partner_list.Clear();
		for (int j = 0; j < Const.TEAMBATTLE_OTHER_MEMBER_MAX; j++)
		{
			if (a_partners[j].partner != null)
			{
				this.m_select_partner_list.Add(a_partners[j].partner);
			}
			else
			{
				UserInfo userInfo = TSingleton<GameMgr>.instance.User;
				PartnerInfo partnerInfo = new PartnerInfo();
				partnerInfo.userid = userInfo.userid;
				partnerInfo.name = a_partners[j].name;
				partnerInfo.lv = userInfo.lv;
				partnerInfo.arthur_type = a_partners[j].select_info.arthur_type;
				partnerInfo.job_type = a_partners[j].job_type;
				partnerInfo.hp = a_partners[j].hp;
				partnerInfo.atkp = a_partners[j].atkp;
				partnerInfo.intp = a_partners[j].intp;
				partnerInfo.mndp = a_partners[j].mndp;
				partnerInfo.deck_rank = a_partners[j].deck_rank;
				partnerInfo.get_fp = 0;
				partnerInfo.comment = userInfo.comment;
				partnerInfo.friend_state = 4;
				partnerInfo.leader_card = new PartnerCardInfo();
				partnerInfo.leader_card.cardid = a_partners[j].leader_card.cardid;
				partnerInfo.leader_card.lv = a_partners[j].leader_card.lv;
				partnerInfo.leader_card.skill_lv = a_partners[j].leader_card.skill_lv;
				partnerInfo.leader_card.love = a_partners[j].leader_card.love;
				partnerInfo.rental_idx = 0;
				this.m_select_partner_list.Add(partnerInfo);
			}
		}
		TeamBattleSoloStartSendData teamBattleSoloStartSendData = new TeamBattleSoloStartSendData();
		teamBattleSoloStartSendData.bossid = this.mbossInfo.bossid;
		teamBattleSoloStartSendData.deck_arthur_type = a_arthurType;
		teamBattleSoloStartSendData.deck_arthur_type_idx = a_arthurIdx;
		teamBattleSoloStartSendData.partner_deck_selects = partnerSelects;
		ProtoMgr.instance.TeamBattleSoloStartSend(teamBattleSoloStartSendData);
	}

	/// <summary>
	/// On success each returned partner deck copies its userid to the first selected partner with
	/// the same arthur_type. Example: selections with arthur types 1, 1, 2 and decks for types 1
	/// and 2 update the first and third entries, while the second keeps the id set at send time.
	/// </summary>
	public void onTeamBattleSoloStart(ref TeamBattleSoloStartReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			TeamBattleSoloStartReceiveData teamBattleSoloStartReceiveData = a_recvData;
			for (int i = 0; i < teamBattleSoloStartReceiveData.partner_deck.Length; i++)
			{
				PartnerDeckInfo partnerDeckInfo = teamBattleSoloStartReceiveData.partner_deck[i];
				int j = 0;
				int count = this.m_select_partner_list.Count;
				while (j < count)
				{
					if (partnerDeckInfo.arthur_type == this.m_select_partner_list[j].arthur_type)
					{
						this.m_select_partner_list[j].userid = partnerDeckInfo.userid;
						break;
					}
					j++;
				}
			}
			this.msoloStart = a_recvData;
			this.mbsvFreeContinuable = (a_recvData.is_unlimited_free_continue != 0);
			this.mbsvFreeContinueLv = a_recvData.unlimited_free_continue_lv;
			this.mbsvFreeContinueCnt = a_recvData.free_continue_remain;
			this.mbsvFreeContinueLimit = a_recvData.free_continue_remain;
			this.mstartTime = a_recvData.start_time;
			// Extension enemy and skill data from any earlier battle is cleared before loading, so
			// it is gone even when the reply carries no container. Only the first container, and
			// the first element of each of its arrays, is used.
			TSingleton<EnemyDataContainer>.instance.ClearExtentionEnemyCsvData();
			TSingleton<EnemyLevelupDataContainer>.instance.ClearExtentionEnemyLevelupCsvData();
			TSingleton<SkillDataContainer>.instance.ClearExtentionSkillCsvData();
			if (a_recvData.container != null && a_recvData.container.Length > 0)
			{
				TeamBattleCsvContainerInfo teamBattleCsvContainerInfo = a_recvData.container[0];
				if (teamBattleCsvContainerInfo.enemy != null && teamBattleCsvContainerInfo.enemy.Length > 0)
				{
					TSingleton<EnemyDataContainer>.instance.SetExtensionEnemyCsvData(teamBattleCsvContainerInfo.enemy[0]);
				}
				if (teamBattleCsvContainerInfo.enemy_lvup != null && teamBattleCsvContainerInfo.enemy_lvup.Length > 0)
				{
					TSingleton<EnemyLevelupDataContainer>.instance.SetExtensionEnemyLevelupCsvData(teamBattleCsvContainerInfo.enemy_lvup[0]);
				}
				if (teamBattleCsvContainerInfo.skill_enemy != null && teamBattleCsvContainerInfo.skill_enemy.Length > 0)
				{
					TSingleton<SkillDataContainer>.instance.SetExtensionSkillCsvData(teamBattleCsvContainerInfo.skill_enemy[0]);
				}
				if (teamBattleCsvContainerInfo.skill_role_enemy != null && teamBattleCsvContainerInfo.skill_role_enemy.Length > 0)
				{
					TSingleton<SkillDataContainer>.instance.SetExtensionSkillCsvRollData(teamBattleCsvContainerInfo.skill_role_enemy[0]);
				}
			}
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// In FREE continue mode no request is sent: a_func is called at once with res_code 0 and an
	/// empty string. Otherwise the request carries the next continue number (continueCount + 1),
	/// the battle's input commands and enemy dead bits, and ProtoMgr is marked as sending a
	/// continue command.
	/// </summary>
	public void TeamBattleSoloContinueSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		if (TSingleton<BattleMgr>.instance.continueMode == CONTINUE_MODE.FREE)
		{
			if (this.m_recv_callback != null)
			{
				CommonReceiveData commonReceiveData = new CommonReceiveData();
				commonReceiveData.res_code = 0;
				commonReceiveData.res_str = string.Empty;
				this.m_recv_callback.Invoke(commonReceiveData);
			}
			return;
		}
		TeamBattleSoloContinueSendData teamBattleSoloContinueSendData = new TeamBattleSoloContinueSendData();
		teamBattleSoloContinueSendData.pay_type = 3;
		teamBattleSoloContinueSendData.progress = TSingleton<BattleMgr>.instance.continueCount + 1;
		teamBattleSoloContinueSendData.input_cmd = TSingleton<BattleMgr>.instance.battleFunction.getInputCmds();
		teamBattleSoloContinueSendData.enemy_dead_bit = TSingleton<BattleMgr>.instance.battleFunction.getEnemyDeadBits();
		ProtoMgr.instance.isContinueCommand = true;
		ProtoMgr.instance.TeamBattleSoloContinueSend(teamBattleSoloContinueSendData);
	}

	/// <summary>
	/// On success updates the coin balance and remaining free continues, then lets the battle
	/// re-evaluate its continue mode.
	/// </summary>
	public void onTeamBattleSoloContinue(ref TeamBattleSoloContinueReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			TSingleton<GameMgr>.instance.setUserInfoCoin(a_recvData.coin, a_recvData.coin_free);
			this.mbsvFreeContinueCnt = a_recvData.free_continue_remain;
			TSingleton<BattleMgr>.instance.battleFunction.updateContinueMode();
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Multi counterpart of TeamBattleSoloShowSend.
	/// </summary>
	public void TeamBattleMultiShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleMultiShowSendData teamBattleMultiShowSendData = new TeamBattleMultiShowSendData();
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleMultiShowSendData.active_arthur_type = active_arthur_type;
		ProtoMgr.instance.TeamBattleMultiShowSend(teamBattleMultiShowSendData);
	}

	/// <summary>
	/// Same list rebuild as the solo show reply, with the reply kept in mmultiInfo.
	/// </summary>
	public void onTeamBattleMultiShow(ref TeamBattleMultiShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mmultiInfo = a_recvData;
			this.SetBossInfo(ref a_recvData.normal_groups, ref a_recvData.event_groups, ref a_recvData.key_groups, ref a_recvData.special_groups);
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Builds the room from the selected boss and the room settings held in the mroom properties,
	/// which are read at call time, so set them first; fame is narrowed to short.
	/// </summary>
	public void TeamBattleMultiRoomCreateSend(sbyte a_arthurType, sbyte a_arthurIdx, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleMultiRoomCreateSendData teamBattleMultiRoomCreateSendData = new TeamBattleMultiRoomCreateSendData();
		teamBattleMultiRoomCreateSendData.bossid = this.mbossInfo.bossid;
		teamBattleMultiRoomCreateSendData.deck_arthur_type = a_arthurType;
		teamBattleMultiRoomCreateSendData.deck_arthur_type_idx = a_arthurIdx;
		teamBattleMultiRoomCreateSendData.room_type = (sbyte)this.mroomType;
		teamBattleMultiRoomCreateSendData.pass = this.mroomPass;
		teamBattleMultiRoomCreateSendData.deck_rank = (sbyte)this.mroomNeedRank;
		teamBattleMultiRoomCreateSendData.hp = this.mroomNeedHp;
		teamBattleMultiRoomCreateSendData.fame = (short)this.mroomNeedFame;
		teamBattleMultiRoomCreateSendData.comment = this.mroomComment;
		ProtoMgr.instance.TeamBattleMultiRoomCreateSend(teamBattleMultiRoomCreateSendData);
	}

	/// <summary>
	/// On success keeps the battle server details needed by BattleSvConnect and
	/// BattleSvRoomCreateRequest, plus the free continue settings.
	/// </summary>
	public void onTeamBattleMultiRoomCreate(ref TeamBattleMultiRoomCreateReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mbattleSvInfo = a_recvData.battlesv;
			this.mbsvFreeContinuable = (a_recvData.is_unlimited_free_continue != 0);
			this.mbsvFreeContinueLv = a_recvData.unlimited_free_continue_lv;
			this.mbsvFreeContinueCnt = a_recvData.free_continue_remain;
			this.mbsvFreeContinueLimit = a_recvData.free_continue_remain;
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Clears mbsvLimitEventInfoRunning first so only this reply can set it. The password argument
	/// is also kept in mroomPass for the later battle server enter request.
	/// </summary>
	public void TeamBattleMultiRoomSearchSend(string a_pass, int a_isRookie, int a_searchId, int a_boss_group_id, int a_boss_id, bool a_isAuto, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		this.mbsvLimitEventInfoRunning = false;
		TeamBattleMultiRoomSearchSendData teamBattleMultiRoomSearchSendData = new TeamBattleMultiRoomSearchSendData();
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleMultiRoomSearchSendData.deck_arthur_type = active_arthur_type;
		teamBattleMultiRoomSearchSendData.deck_arthur_type_idx = TSingleton<CardMgr>.instance.select_deck_arthur_type_idx;
		teamBattleMultiRoomSearchSendData.pass = (this.mroomPass = a_pass);
		teamBattleMultiRoomSearchSendData.is_rookie = (sbyte)a_isRookie;
		teamBattleMultiRoomSearchSendData.bossid = a_boss_id;
		teamBattleMultiRoomSearchSendData.boss_groupid = a_boss_group_id;
		teamBattleMultiRoomSearchSendData.searchid = a_searchId;
		// quest_get_time is 0 on the first search, while no reply is stored yet, and otherwise the
		// server's current time passed through ToLocalTime and then to Unix time, narrowed to int.
		teamBattleMultiRoomSearchSendData.quest_get_time = ((this.mmultiRoomInfo == null) ? 0 : ((int)Global.UnixTime.ToUnixTime(TSingleton<SVTime>.instance.GetNow().ToLocalTime())));
		teamBattleMultiRoomSearchSendData.is_auto = (sbyte)(a_isAuto ? 1 : 0);
		ProtoMgr.instance.TeamBattleMultiRoomSearchSend(teamBattleMultiRoomSearchSendData);
	}

	/// <summary>
	/// On success merges into mmultiRoomInfo: rooms and the reserve and timing fields are always
	/// replaced, while search data and each group array replace the stored ones only when present,
	/// and any present one sets mbsvLimitEventInfoRunning. The group arrays are only stored here;
	/// the category lists are not rebuilt.
	/// </summary>
	public void onTeamBattleMultiRoomSearch(ref TeamBattleMultiRoomSearchReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			if (this.mmultiRoomInfo == null)
			{
				this.mmultiRoomInfo = new TeamBattleMultiRoomSearchReceiveData();
			}
			this.mmultiRoomInfo.rooms = a_recvData.rooms;
			if (a_recvData.search_datas != null)
			{
				this.mmultiRoomInfo.search_datas = a_recvData.search_datas;
				this.mbsvLimitEventInfoRunning = true;
			}
			if (a_recvData.normal_groups != null)
			{
				this.mmultiRoomInfo.normal_groups = a_recvData.normal_groups;
				this.mbsvLimitEventInfoRunning = true;
			}
			if (a_recvData.special_groups != null)
			{
				this.mmultiRoomInfo.special_groups = a_recvData.special_groups;
				this.mbsvLimitEventInfoRunning = true;
			}
			if (a_recvData.key_groups != null)
			{
				this.mmultiRoomInfo.key_groups = a_recvData.key_groups;
				this.mbsvLimitEventInfoRunning = true;
			}
			if (a_recvData.event_groups != null)
			{
				this.mmultiRoomInfo.event_groups = a_recvData.event_groups;
				this.mbsvLimitEventInfoRunning = true;
			}
			this.mmultiRoomInfo.reserve_roomid = a_recvData.reserve_roomid;
			this.mmultiRoomInfo.reserve_limit_time = a_recvData.reserve_limit_time;
			this.mmultiRoomInfo.retry_interval = a_recvData.retry_interval;
			this.mmultiRoomInfo.auto_search_time = a_recvData.auto_search_time;
			this.mbsvReserveTime = a_recvData.reserve_limit_time;
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Enters the room chosen by SetRoomIdx, so mroomInfo must be set; mbsvRoomEntering stays true
	/// until the reply.
	/// </summary>
	public void TeamBattleMultiRoomEnterSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		this.mbsvRoomEntering = true;
		TeamBattleMultiRoomEnterSendData teamBattleMultiRoomEnterSendData = new TeamBattleMultiRoomEnterSendData();
		teamBattleMultiRoomEnterSendData.roomid = this.mroomInfo.roomid;
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleMultiRoomEnterSendData.deck_arthur_type = active_arthur_type;
		teamBattleMultiRoomEnterSendData.deck_arthur_type_idx = TSingleton<CardMgr>.instance.select_deck_arthur_type_idx;
		ProtoMgr.instance.TeamBattleMultiRoomEnterSend(teamBattleMultiRoomEnterSendData);
	}

	/// <summary>
	/// Clears mbsvRoomEntering before checking the result, so it is false after a failure too; on
	/// success stores the server details used for the connect.
	/// </summary>
	public void onTeamBattleMultiRoomEnter(ref TeamBattleMultiRoomEnterReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.mbsvRoomEntering = false;
		if (a_cmnData.res_code == 0)
		{
			this.mbattleSvInfo = a_recvData.battlesv;
			this.mbsvFreeContinuable = (a_recvData.is_unlimited_free_continue != 0);
			this.mbsvFreeContinueLv = a_recvData.unlimited_free_continue_lv;
			this.mbsvFreeContinueCnt = a_recvData.free_continue_remain;
			this.mbsvFreeContinueLimit = a_recvData.free_continue_remain;
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Reserves the room chosen by SetRoomIdx.
	/// </summary>
	public void TeamBattleMultiRoomReserveSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleMultiRoomReserveSendData teamBattleMultiRoomReserveSendData = new TeamBattleMultiRoomReserveSendData();
		teamBattleMultiRoomReserveSendData.roomid = this.mroomInfo.roomid;
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleMultiRoomReserveSendData.deck_arthur_type = active_arthur_type;
		ProtoMgr.instance.TeamBattleMultiRoomReserveSend(teamBattleMultiRoomReserveSendData);
	}

	public void onTeamBattleMultiRoomReserve(ref TeamBattleMultiRoomReserveReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mbsvReserveTime = a_recvData.reserve_limit_time;
		}
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// Cancels the reservation for mroomInfo; its reply only runs the callback.
	/// </summary>
	public void TeamBattleMultiRoomReserveCancelSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleMultiRoomReserveCancelSendData teamBattleMultiRoomReserveCancelSendData = new TeamBattleMultiRoomReserveCancelSendData();
		teamBattleMultiRoomReserveCancelSendData.roomid = this.mroomInfo.roomid;
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleMultiRoomReserveCancelSendData.deck_arthur_type = active_arthur_type;
		ProtoMgr.instance.TeamBattleMultiRoomReserveCancelSend(teamBattleMultiRoomReserveCancelSendData);
	}

	public void onTeamBattleMultiRoomReserveCancel(ref TeamBattleMultiRoomReserveCancelReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.m_recv_callback.Invoke(a_cmnData);
	}

	/// <summary>
	/// In SOLO mode a_func gets false at once and is not stored. Otherwise BattlesvMgr is
	/// initialized for team battles and its client connects with the stored server details: a
	/// return of -1 reports false right away, and any other value leaves the result to
	/// onBattleSvConnect.
	/// </summary>
	public void BattleSvConnect(Action<bool> a_func, bool a_stopTimeout = false)
	{
		if (this.mplayMode == TeamBtMgr.PLAY_MODE.SOLO)
		{
			a_func.Invoke(false);
			return;
		}
		this.m_res_callback = a_func;
		this.mbsvConnecting = true;
		if (TSingleton<BattlesvMgr>.instance.Initialize(BattlesvMgr.PLAY_MODE.TEAMBATTLE, a_stopTimeout).m_btlsv_client.Connect(this.mbattleSvInfo) == -1)
		{
			this.mbsvConnecting = false;
			if (this.m_res_callback != null)
			{
				this.m_res_callback.Invoke(false);
				this.m_res_callback = null;
			}
		}
	}

	/// <summary>
	/// Same as BattleSvConnect but reuses the existing BattlesvMgr client without initializing it
	/// again, so an earlier connect must have set it up.
	/// </summary>
	public void BattleSvReConnect(Action<bool> a_func)
	{
		if (this.mplayMode == TeamBtMgr.PLAY_MODE.SOLO)
		{
			a_func.Invoke(false);
			return;
		}
		this.m_res_callback = a_func;
		this.mbsvConnecting = true;
		if (TSingleton<BattlesvMgr>.instance.m_btlsv_client.Connect(this.mbattleSvInfo) == -1)
		{
			this.mbsvConnecting = false;
			if (this.m_res_callback != null)
			{
				this.m_res_callback.Invoke(false);
				this.m_res_callback = null;
			}
		}
	}

	/// <summary>
	/// Ends a pending connect and reports whether BattlesvMgr now says it is connected; the
	/// callback is dropped so a second notice calls nothing.
	/// </summary>
	public void onBattleSvConnect()
	{
		this.mbsvConnecting = false;
		if (this.m_res_callback != null)
		{
			this.m_res_callback.Invoke(TSingleton<BattlesvMgr>.instance.IsConnected());
			this.m_res_callback = null;
		}
	}

	/// <summary>
	/// When not connected, a_func gets -1 and an empty string and the error dialog leads to the
	/// title. Otherwise sends the create request with the user id, the selected boss, the room
	/// settings, the current active arthur type and the auth data from the lobby room create reply.
	/// </summary>
	public void BattleSvRoomCreateRequest(Action<int, string> a_func)
	{
		if (!TSingleton<BattlesvMgr>.instance.IsConnected())
		{
			a_func.Invoke(-1, string.Empty);
			TSingleton<DialogMgr>.instance.openErrorDialogDefault("ERROR", DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		CardMgr cardMgr = TSingleton<CardMgr>.instance;
		this.mbsvRoomCreating = true;
		this.m_res_str_callback = a_func;
		TSingleton<BattlesvMgr>.instance.m_btlsv_client.SendRoomCreateRequest(TSingleton<GameMgr>.instance.User.userid, this.mbossInfo.bossid, (sbyte)this.mroomType, this.mroomPass, cardMgr.activeArthurType, (int)this.mroomNeedRank, this.mroomNeedHp, this.mroomNeedFame, this.mbattleSvInfo.auth_token, this.mbattleSvInfo.signature, "Android");
	}

	/// <summary>
	/// Clears the creating flag before passing the server's result on.
	/// </summary>
	public void onBattleSvRoomCreateRequest(int a_ret, string a_str)
	{
		this.mbsvRoomCreating = false;
		this.m_res_str_callback.Invoke(a_ret, a_str);
	}

	/// <summary>
	/// When not connected only the error dialog opens; a_func is neither stored nor called. The
	/// enter request sends the snapshot m_deck_arthur_type rather than reading CardMgr again.
	/// </summary>
	public void BattleSvRoomEnterRequest(Action<int, string> a_func)
	{
		if (!TSingleton<BattlesvMgr>.instance.IsConnected())
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault("ERROR", DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}
		this.m_res_str_callback = a_func;
		this.mbsvRoomEnterRequesting = true;
		TSingleton<BattlesvMgr>.instance.m_btlsv_client.SendRoomEnterRequest(TSingleton<GameMgr>.instance.User.userid, this.mroomInfo.roomid, this.mroomPass, this.m_deck_arthur_type, this.mbattleSvInfo.auth_token, this.mbattleSvInfo.signature, "Android");
	}

	public void onBattleSvRoomEnterRequest(int a_ret, string a_str)
	{
		this.mbsvRoomEnterRequesting = false;
		this.m_res_str_callback.Invoke(a_ret, a_str);
	}

	/// <summary>
	/// is_solo is sent as 1 or 0 from the flag; the show request also records the active arthur
	/// type.
	/// </summary>
	public void TeamBattleScheduleShowSend(bool a_isSolo, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleScheduleShowSendData teamBattleScheduleShowSendData = new TeamBattleScheduleShowSendData();
		teamBattleScheduleShowSendData.is_solo = (a_isSolo ? 1 : 0);
		sbyte active_arthur_type;
		this.m_deck_arthur_type = (active_arthur_type = TSingleton<CardMgr>.instance.activeArthurType);
		teamBattleScheduleShowSendData.active_arthur_type = active_arthur_type;
		ProtoMgr.instance.TeamBattleScheduleShowSend(teamBattleScheduleShowSendData);
	}

	/// <summary>
	/// On success rebuilds only the SCHEDULE list; here the callback may be null.
	/// </summary>
	public void onTeamBattleScheduleShow(ref TeamBattleScheduleShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.SetScheduleInfo(a_recvData);
		}
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
		}
	}

	public void TeamBattleScheduleUpdateSend(bool a_isSolo, int a_bossGrpId, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TeamBattleScheduleUpdateSendData teamBattleScheduleUpdateSendData = new TeamBattleScheduleUpdateSendData();
		teamBattleScheduleUpdateSendData.is_solo = (a_isSolo ? 1 : 0);
		teamBattleScheduleUpdateSendData.boss_groupid = a_bossGrpId;
		ProtoMgr.instance.TeamBattleScheduleUpdateSend(teamBattleScheduleUpdateSendData);
	}

	/// <summary>
	/// On success updates matching schedule groups in place.
	/// </summary>
	public void onTeamBattleScheduleUpdate(ref TeamBattleScheduleUpdateReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.UpdateScheduleInfo(a_recvData.upd_info);
		}
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
		}
	}

	public void TowerQuestShowSend(int towerId, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		TowerQuestShowSendData towerQuestShowSendData = new TowerQuestShowSendData();
		towerQuestShowSendData.towerid = towerId;
		ProtoMgr.instance.TowerQuestShowSend(towerQuestShowSendData);
	}

	/// <summary>
	/// On success stores the tower data and replaces every category list, leaving only the TOWER
	/// list filled, one entry per floor boss.
	/// </summary>
	public void onTowerQuestShowSend(ref TowerQuestShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.mtowerQuestShow = a_recvData;
			this.SetBossInfoForTowerQuest(ref a_recvData.floors);
		}
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
		}
	}

	public void UserBuffExecSend(int a_user_buff_id, Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		UserBuffExecSendData userBuffExecSendData = new UserBuffExecSendData();
		userBuffExecSendData.user_buff_id = a_user_buff_id;
		ProtoMgr.instance.UserBuffExecSend(userBuffExecSendData);
	}

	/// <summary>
	/// On success applies the unlocked bosses to the cached groups and updates the item cache.
	/// </summary>
	public void onUserBuffExec(UserBuffExecReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code == 0)
		{
			this.UpdateBossInfo(a_recvData.unlock_bosses);
			TSingleton<ItemCache>.instance.UpdateItemInfoCacheFromArray(a_recvData.update_items);
		}
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
		}
	}

	/// <summary>
	/// Picks the battle mode from the play mode, and hall type 1 when the selected boss has
	/// is_model 0 or system memory is low, else 0. Example: is_model 1 on a device without low
	/// memory gives 0. mbossInfo must be set.
	/// </summary>
	public void GoToBattleScene()
	{
		BATTLE5_MODE battleMode = (this.mplayMode == TeamBtMgr.PLAY_MODE.SOLO) ? BATTLE5_MODE.NORMAL : BATTLE5_MODE.TEAMBATTLE_MULTI;
		int a_batHallType = (this.mbossInfo.is_model == 0 || Global.isSystemMemoryLow()) ? 1 : 0;
		TSingleton<SimpleSceneMgr>.instance.setNextSceneID((int)SCENE_ID.SCENE_BATTLE, (int)battleMode, a_batHallType, SimpleSceneMgr.RENDITION.ONEWAY, true, null, true, 0L);
	}

	/// <summary>
	/// Builds the record kept in GameMgr for returning after battle: the stage and area only when a
	/// stage with a non-zero id is selected, the boss when one is selected, is_owner 0 only for
	/// ROOM_ENTER, is_solo 1 only for SOLO, and the tower floor and tower id.
	/// </summary>
	public void SetNowTeamBattleSceneTransitionInfo()
	{
		TeamBattleSceneTransitionInfo teamBattleSceneTransitionInfo = new TeamBattleSceneTransitionInfo();
		if (TSingleton<StageMgr>.instance != null && TSingleton<StageMgr>.instance.select_stage != null && TSingleton<StageMgr>.instance.select_stage.data.stageid != 0)
		{
			teamBattleSceneTransitionInfo.stageid = TSingleton<StageMgr>.instance.select_stage.data.stageid;
			teamBattleSceneTransitionInfo.stage_areaid = TSingleton<StageMgr>.instance.return_areaid;
		}
		if (this.mbossInfo != null)
		{
			teamBattleSceneTransitionInfo.bossid = this.mbossInfo.bossid;
		}
		teamBattleSceneTransitionInfo.is_owner = (sbyte)((this.mplayMode == TeamBtMgr.PLAY_MODE.ROOM_ENTER) ? 0 : 1);
		teamBattleSceneTransitionInfo.is_solo = (sbyte)((this.mplayMode != TeamBtMgr.PLAY_MODE.SOLO) ? 0 : 1);
		if (TSingleton<TowerQuestMgr>.instance != null)
		{
			teamBattleSceneTransitionInfo.tower_floor = TSingleton<TowerQuestMgr>.instance.questFloor;
		}
		teamBattleSceneTransitionInfo.towerid = TSingleton<GameMgr>.instance.TowerId;
		if (TSingleton<GameMgr>.instance != null)
		{
			TSingleton<GameMgr>.instance.TeamBattleSceneTransition = teamBattleSceneTransitionInfo;
		}
	}

	/// <summary>
	/// Returns the boss of the tower's current floor, or 0 when there is no tower data, the floor
	/// is below 1, or no floor entry has that number.
	/// </summary>
	public int GetChallengeTowerBossID()
	{
		if (this.mtowerQuestShow != null && this.mtowerQuestShow.floors != null)
		{
			int floor = this.mtowerQuestShow.floor;
			if (floor < 1)
			{
				return 0;
			}
			TowerQuestFloorInfo towerQuestFloorInfo = Enumerable.FirstOrDefault<TowerQuestFloorInfo>(this.mtowerQuestShow.floors, (TowerQuestFloorInfo a) => a.floor == floor);
			if (towerQuestFloorInfo == null)
			{
				return 0;
			}
			return towerQuestFloorInfo.boss.bossid;
		}
		return 0;
	}

	/// <summary>
	/// Returns the first floor whose boss has the given id, or null.
	/// </summary>
	public TowerQuestFloorInfo GetTowerFloorInfoFromBossID(int bossid)
	{
		if (this.mtowerQuestShow != null && this.mtowerQuestShow.floors != null)
		{
			TowerQuestFloorInfo towerQuestFloorInfo = Enumerable.FirstOrDefault<TowerQuestFloorInfo>(this.mtowerQuestShow.floors, (TowerQuestFloorInfo a) => a.boss.bossid == bossid);
			return towerQuestFloorInfo;
		}
		return null;
	}

	/// <summary>
	/// Maps a boss to its floor and the floor's rank to a rank entry; null when any step finds
	/// nothing.
	/// </summary>
	public TowerQuestRankInfo GetTowerRankInfoFromBossID(int bossid)
	{
		if (this.mtowerQuestShow != null && this.mtowerQuestShow.ranks != null)
		{
			TowerQuestFloorInfo towerFloorInfoFromBossID = this.GetTowerFloorInfoFromBossID(bossid);
			if (towerFloorInfoFromBossID == null)
			{
				return null;
			}
			TowerQuestRankInfo towerQuestRankInfo = Enumerable.FirstOrDefault<TowerQuestRankInfo>(this.mtowerQuestShow.ranks, (TowerQuestRankInfo a) => a.rank == towerFloorInfoFromBossID.rank);
			return towerQuestRankInfo;
		}
		return null;
	}

	/// <summary>
	/// Sends mstartTime from the last solo start as target_time. mchallenge is cleared first so
	/// readers do not see the previous reply while this one is pending.
	/// </summary>
	public void ChallengeShowSend(int bossId, Action<CommonReceiveData> a_func)
	{
		ChallengeShowSendData challengeShowSendData = new ChallengeShowSendData();
		challengeShowSendData.bossid = bossId;
		challengeShowSendData.target_time = this.mstartTime;
		this.m_recv_callback = a_func;
		this.mchallenge = null;
		ProtoMgr.instance.ChallengeShowSend(challengeShowSendData);
	}

	/// <summary>
	/// Stores the reply whatever res_code says and drops the callback after one call.
	/// </summary>
	public void onChallengeShow(ref ChallengeShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.mchallenge = a_recvData;
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
			this.m_recv_callback = null;
		}
	}

	/// <summary>
	/// Fetches deck limit data for all bosses; the request carries no fields.
	/// </summary>
	public void DeckLimitShowSend(Action<CommonReceiveData> a_func)
	{
		this.m_recv_callback = a_func;
		ProtoMgr protoMgr = ProtoMgr.instance;
		DeckLimitShowSendData data = new DeckLimitShowSendData();
		protoMgr.DeckLimitShowSend(data);
	}

	/// <summary>
	/// Stores the reply whatever res_code says; the callback is called once and dropped.
	/// </summary>
	public void onDeckLimitShow(DeckLimitShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		this.mdeckLimit = a_recvData;
		if (this.m_recv_callback != null)
		{
			this.m_recv_callback.Invoke(a_cmnData);
			this.m_recv_callback = null;
		}
	}

	public void clearDeckLimitInfo()
	{
		this.mdeckLimit = null;
	}

	public DeckLimitInfo getDeckLimitInfo()
	{
		return this.getDeckLimitInfo(this.mbossIdSelect);
	}

	/// <summary>
	/// Returns the first entry for bossId; an id of 0 or below, or no stored data, gives null. The
	/// parameterless overload uses mbossIdSelect, which is 0 when a story or no boss was picked by
	/// id.
	/// </summary>
	public DeckLimitInfo getDeckLimitInfo(int bossId)
	{
		if (bossId <= 0)
		{
			return null;
		}
		if (this.mdeckLimit == null)
		{
			return null;
		}
		if (this.mdeckLimit.infos == null)
		{
			return null;
		}
		for (int i = 0; i < this.mdeckLimit.infos.Length; i++)
		{
			DeckLimitInfo deckLimitInfo = this.mdeckLimit.infos[i];
			if (deckLimitInfo.bossid == bossId)
			{
				return deckLimitInfo;
			}
		}
		return null;
	}

	public bool isDeckLimitBoss(int bossId)
	{
		DeckLimitInfo deckLimitInfo = this.getDeckLimitInfo(bossId);
		return deckLimitInfo != null;
	}

	/// <summary>
	/// True when any boss of the group has a deck limit entry.
	/// </summary>
	public bool isDeckLimitBossInBossGroup(TeamBattleBossGroupInfo bossGroupInfo)
	{
		if (bossGroupInfo == null)
		{
			return false;
		}
		if (bossGroupInfo.bosses == null || bossGroupInfo.bosses.Length <= 0)
		{
			return false;
		}
		if (this.mdeckLimit == null)
		{
			return false;
		}
		if (this.mdeckLimit.infos == null)
		{
			return false;
		}
		for (int i = 0; i < bossGroupInfo.bosses.Length; i++)
		{
			DeckLimitInfo deckLimitInfo = this.getDeckLimitInfo(bossGroupInfo.bosses[i].bossid);
			if (deckLimitInfo != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the entry for one deck: arthurType must not be NULL and arthurIdx must be from 0 to
	/// one less than the user's deck_max_per_arthur; anything else, or a boss without a limit
	/// entry, gives null.
	/// </summary>
	public DeckLimitDeckInfo getDeckLimitDeckInfo(int bossId, ARTHUR_TYPE arthurType, int arthurIdx)
	{
		if (arthurType == ARTHUR_TYPE.NULL)
		{
			return null;
		}
		if (arthurIdx < 0 || arthurIdx >= TSingleton<GameMgr>.instance.User.deck_max_per_arthur)
		{
			return null;
		}
		DeckLimitInfo deckLimitInfo = this.getDeckLimitInfo(bossId);
		if (deckLimitInfo == null)
		{
			return null;
		}
		for (int i = 0; i < deckLimitInfo.decks.Length; i++)
		{
			DeckLimitDeckInfo deckLimitDeckInfo = deckLimitInfo.decks[i];
			if (deckLimitDeckInfo.arthur_type == arthurType && deckLimitDeckInfo.idx == arthurIdx)
			{
				return deckLimitDeckInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Warns when the deck has an entry and either its deck check or avatar check is 0; a deck
	/// without an entry never warns.
	/// </summary>
	public bool isWarningDeckForDeckLimitInfo(int bossId, ARTHUR_TYPE arthurType, int arthurIdx)
	{
		DeckLimitDeckInfo deckLimitDeckInfo = this.getDeckLimitDeckInfo(bossId, arthurType, arthurIdx);
		return deckLimitDeckInfo != null && (deckLimitDeckInfo.is_deck_ok == 0 || deckLimitDeckInfo.is_avatar_ok == 0);
	}

	/// <summary>
	/// True only when the group has a limited boss and every boss in it warns for this deck.
	/// Example: a group of boss 101 (limited, deck check 0) and boss 102 (no limit entry) gives
	/// false, because 102 does not warn.
	/// </summary>
	public bool isWarningDeckForDeckLimitBossGroup(int bossGroupId, ARTHUR_TYPE arthurType, int arthurIdx)
	{
		TeamBattleBossGroupInfo bossGroupInfo = this.GetBossGroupInfo(bossGroupId);
		if (bossGroupInfo == null)
		{
			return false;
		}
		if (!this.isDeckLimitBossInBossGroup(bossGroupInfo))
		{
			return false;
		}
		if (bossGroupInfo.bosses == null)
		{
			return false;
		}
		for (int i = 0; i < bossGroupInfo.bosses.Length; i++)
		{
			TeamBattleBossInfo teamBattleBossInfo = bossGroupInfo.bosses[i];
			if (!this.isWarningDeckForDeckLimitInfo(teamBattleBossInfo.bossid, arthurType, arthurIdx))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Uses its own callback slot; the callback is called once and dropped.
	/// </summary>
	public void DeckLimitCardShowSend(int bossid, Action<DeckLimitCardShowReceiveData> a_func)
	{
		this.m_resDeckLimitCardShowFunc = a_func;
		DeckLimitCardShowSendData deckLimitCardShowSendData = new DeckLimitCardShowSendData();
		deckLimitCardShowSendData.bossid = bossid;
		ProtoMgr.instance.DeckLimitCardShowSend(deckLimitCardShowSendData);
	}

	/// <summary>
	/// A negative res_code opens the error dialog and returns without calling or clearing the
	/// callback; 0 or above passes the reply on.
	/// </summary>
	public void onDeckLimitCardShow(DeckLimitCardShowReceiveData a_recvData, CommonReceiveData a_cmnData)
	{
		if (a_cmnData.res_code < 0)
		{
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref a_cmnData, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}
		if (this.m_resDeckLimitCardShowFunc != null)
		{
			this.m_resDeckLimitCardShowFunc.Invoke(a_recvData);
			this.m_resDeckLimitCardShowFunc = null;
		}
	}

	/// <summary>
	/// Rebuilds every category list from show reply arrays. The selected group's id is read first,
	/// because mbossGrpSelect is a position in the current list and the lists are about to be
	/// emptied. SCHEDULE and TOWER are cleared and left empty, and a group is skipped when it is
	/// null or its SetInfo returns false.
	/// </summary>
	private void SetBossInfo(ref TeamBattleBossGroupInfo[] a_normal_groups, ref TeamBattleBossGroupInfo[] a_event_groups, ref TeamBattleBossGroupInfo[] a_key_groups, ref TeamBattleBossGroupInfo[] a_special_groups)
	{
		TeamBattleBossGroupInfo bossGroupSelectIdx = this.GetBossGroupSelectIdx(this.mbossGrpSelect);
		int select_boss_group_id = (bossGroupSelectIdx == null) ? 0 : bossGroupSelectIdx.boss_groupid;
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			bossList.Clear();
		}
		this.m_key_boss_master_list.Clear();
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			switch (bossType)
			{
			case TeamBtMgr.BOSS_TYPE.NORMAL:
				if (a_normal_groups != null)
				{
					TeamBattleBossGroupInfo[] groups = a_normal_groups;
					for (int i = 0; i < groups.Length; i++)
					{
						TeamBattleBossGroupInfo groupInfo = groups[i];
						if (groupInfo != null)
						{
							TeamBtBossData bossData = new TeamBtBossData();
							if (bossData.SetInfo(groupInfo))
							{
								bossList.Add(bossData);
							}
						}
					}
				}
				break;
			case TeamBtMgr.BOSS_TYPE.SPECIAL:
				if (a_special_groups != null)
				{
					TeamBattleBossGroupInfo[] groups = a_special_groups;
					for (int i = 0; i < groups.Length; i++)
					{
						TeamBattleBossGroupInfo groupInfo = groups[i];
						if (groupInfo != null)
						{
							TeamBtBossData bossData = new TeamBtBossData();
							if (bossData.SetInfo(groupInfo))
							{
								bossList.Add(bossData);
							}
						}
					}
				}
				break;
			case TeamBtMgr.BOSS_TYPE.KEY:
				if (a_key_groups != null)
				{
					TeamBattleBossGroupInfo[] groups = a_key_groups;
					for (int i = 0; i < groups.Length; i++)
					{
						TeamBattleBossGroupInfo groupInfo = groups[i];
						if (groupInfo != null)
						{
							TeamBtBossData bossData = new TeamBtBossData();
							if (bossData.SetInfo(groupInfo))
							{
								this.m_key_boss_master_list.Add(bossData);
							}
						}
					}
				}
				break;
			case TeamBtMgr.BOSS_TYPE.EVENT:
				if (a_event_groups != null)
				{
					TeamBattleBossGroupInfo[] groups = a_event_groups;
					for (int i = 0; i < groups.Length; i++)
					{
						TeamBattleBossGroupInfo groupInfo = groups[i];
						if (groupInfo != null)
						{
							TeamBtBossData bossData = new TeamBtBossData();
							if (bossData.SetInfo(groupInfo))
							{
								bossList.Add(bossData);
							}
						}
					}
				}
				break;
			}
		}
		// KEY groups are never added to m_boss_list[2] directly. They are kept in
		// m_key_boss_master_list and the shown list is rebuilt from it, with locked (IsLock) entries
		// moved to the end.
		this.m_boss_list[2] = this.CreateKeyBossDataList(this.m_key_boss_master_list);
		if (this.m_boss_list[5].Count <= 0)
		{
			this.eventHolding = false;
		}
		else
		{
			this.eventHolding = true;
		}
		// The previous group id is looked up only in the rebuilt KEY list; when found there
		// mbossGrpSelect moves to its new position, otherwise the old position stays.
		int groupIndex = this.m_boss_list[2].FindIndex((TeamBtBossData item) => item.BossGroupInfo.boss_groupid == select_boss_group_id);
		if (groupIndex != -1)
		{
			this.mbossGrpSelect = groupIndex;
		}
	}

	/// <summary>
	/// Replaces only the SCHEDULE list from the reply; a_recvData.schedules must not be null.
	/// </summary>
	private void SetScheduleInfo(TeamBattleScheduleShowReceiveData a_recvData)
	{
		List<TeamBtBossData> scheduleList = this.m_boss_list[3];
		scheduleList.Clear();
		TeamBattleBossScheduleInfo[] schedules = a_recvData.schedules;
		for (int i = 0; i < schedules.Length; i++)
		{
			TeamBattleBossScheduleInfo scheduleInfo = schedules[i];
			if (scheduleInfo != null)
			{
				TeamBtBossData bossData = new TeamBtBossData();
				if (bossData.SetInfo(scheduleInfo))
				{
					scheduleList.Add(bossData);
				}
			}
		}
	}

	/// <summary>
	/// Each updated boss replaces every boss with the same id in every group of every category
	/// list, in place in the group's bosses array, and that entry's lock state is refreshed. Null
	/// input changes nothing.
	/// </summary>
	private void UpdateBossInfo(TeamBattleBossInfo[] a_update_bosses)
	{
		if (a_update_bosses == null)
		{
			return;
		}
		TeamBattleBossGroupInfo bossGroupSelectIdx = this.GetBossGroupSelectIdx(this.mbossGrpSelect);
		int select_boss_group_id = (bossGroupSelectIdx == null) ? 0 : bossGroupSelectIdx.boss_groupid;
		TeamBattleBossInfo[] updateBosses = a_update_bosses;
		for (int i = 0; i < updateBosses.Length; i++)
		{
			TeamBattleBossInfo up = updateBosses[i];
			foreach (List<TeamBtBossData> bossList in this.m_boss_list)
			{
				foreach (TeamBtBossData bossData in bossList)
				{
					if (bossData.BossGroupInfo.bosses != null)
					{
						for (int j = 0; j < bossData.BossGroupInfo.bosses.Length; j++)
						{
							if (bossData.BossGroupInfo.bosses[j].bossid == up.bossid)
							{
								bossData.BossGroupInfo.bosses[j] = up;
								bossData.UpdateLockInfo();
							}
						}
					}
				}
			}
		}
		// The master key list shares its TeamBtBossData objects with the old shown list, so the
		// updates above reach it too. The shown order is rebuilt afterwards because a lock change
		// can change IsLock.
		this.m_boss_list[2] = this.CreateKeyBossDataList(this.m_key_boss_master_list);
		int groupIndex = this.m_boss_list[2].FindIndex((TeamBtBossData item) => item.BossGroupInfo.boss_groupid == select_boss_group_id);
		if (groupIndex != -1)
		{
			this.mbossGrpSelect = groupIndex;
		}
	}

	/// <summary>
	/// Each update goes to the SCHEDULE entry with the same group id; ids not in the list are
	/// skipped. The array must not be null.
	/// </summary>
	private void UpdateScheduleInfo(TeamBattleBossScheduleInfo[] a_update_schedules)
	{
		TeamBattleBossScheduleInfo[] updateSchedules = a_update_schedules;
		for (int i = 0; i < updateSchedules.Length; i++)
		{
			TeamBattleBossScheduleInfo data = updateSchedules[i];
			int groupIndex = this.m_boss_list[3].FindIndex((TeamBtBossData item) => item.BossGroupInfo.boss_groupid == data.info.boss_groupid);
			if (groupIndex == -1)
			{
				continue;
			}
			this.m_boss_list[3][groupIndex].SetInfo(data);
		}
	}

	/// <summary>
	/// Selects a boss by id like SearchBossID, but through its position in the group via
	/// SetBossSelectDiffIndex; every searched group must have a non-null bosses array.
	/// </summary>
	private bool SetBossData(int a_boss_id)
	{
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			int i = 0;
			int count = bossList.Count;
			while (i < count)
			{
				TeamBattleBossGroupInfo mInfo = bossList[i].BossGroupInfo;
				int j = 0;
				int bossCount = mInfo.bosses.Length;
				while (j < bossCount)
				{
					TeamBattleBossInfo teamBattleBossInfo = mInfo.bosses[j];
					if (teamBattleBossInfo.bossid == a_boss_id)
					{
						this.SetBossType(bossType);
						this.SetBossSelectGroupIndex(i);
						this.SetBossSelectDiffIndex(j);
						return true;
					}
					j++;
				}
				i++;
			}
		}
		return false;
	}

	/// <summary>
	/// A null floors array leaves all lists as they were. Otherwise every list is emptied and the
	/// TOWER list gets one entry per non-null floor whose boss passes SetInfo, in floor order.
	/// </summary>
	private void SetBossInfoForTowerQuest(ref TowerQuestFloorInfo[] floors)
	{
		if (floors == null)
		{
			return;
		}
		for (TeamBtMgr.BOSS_TYPE bossType = TeamBtMgr.BOSS_TYPE.NORMAL; bossType < TeamBtMgr.BOSS_TYPE.sizeof_BOSS_TYPE; bossType++)
		{
			List<TeamBtBossData> bossList = this.m_boss_list[(int)bossType];
			bossList.Clear();
		}
		this.m_key_boss_master_list.Clear();
		List<TeamBtBossData> floorBossList = this.m_boss_list[4];
		TowerQuestFloorInfo[] floorInfos = floors;
		for (int i = 0; i < floorInfos.Length; i++)
		{
			TowerQuestFloorInfo floorInfo = floorInfos[i];
			if (floorInfo != null)
			{
				TeamBtBossData bossData = new TeamBtBossData();
				if (bossData.SetInfo(floorInfo.boss))
				{
					floorBossList.Add(bossData);
				}
			}
		}
	}

	/// <summary>
	/// Checks only the upper bound, against the current category list.
	/// </summary>
	private TeamBattleBossGroupInfo GetBossGroupSelectIdx(int a_index)
	{
		if (this.mbossList.Count <= a_index)
		{
			return null;
		}
		return this.mbossList[a_index].BossGroupInfo;
	}

	/// <summary>
	/// Searches every category list in enum order and returns the first group with the id; the KEY
	/// list searched is the reordered copy.
	/// </summary>
	public TeamBattleBossGroupInfo GetBossGroupInfo(int boss_groupid)
	{
		foreach (List<TeamBtBossData> bossList in this.m_boss_list)
		{
			foreach (TeamBtBossData bossData in bossList)
			{
				if (bossData.BossGroupInfo != null && bossData.BossGroupInfo.boss_groupid == boss_groupid)
				{
					return bossData.BossGroupInfo;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when either position is past the end of the current list or of the group's
	/// bosses.
	/// </summary>
	private TeamBattleBossInfo GetBossInfo(int a_bossGrpIdx, int a_bossIdx)
	{
		if (this.mbossList.Count <= a_bossGrpIdx)
		{
			return null;
		}
		if (this.mbossList[a_bossGrpIdx].BossGroupInfo.bosses.Length <= a_bossIdx)
		{
			return null;
		}
		return this.mbossList[a_bossGrpIdx].BossGroupInfo.bosses[a_bossIdx];
	}

	/// <summary>
	/// Besides returning the boss, stores its position in mbossDifSelect; a missing group, bosses
	/// array or id gives null and leaves mbossDifSelect unchanged.
	/// </summary>
	private TeamBattleBossInfo GetBossInfoFromBossID(int a_bossGrpIdx, int a_bossid)
	{
		int bossid = a_bossid;
		if (this.mbossList.Count <= a_bossGrpIdx)
		{
			return null;
		}
		if (this.mbossList[a_bossGrpIdx].BossGroupInfo == null)
		{
			return null;
		}
		int bossIndex = (this.mbossList[a_bossGrpIdx].BossGroupInfo.bosses == null) ? -1 : Array.FindIndex<TeamBattleBossInfo>(this.mbossList[a_bossGrpIdx].BossGroupInfo.bosses, (TeamBattleBossInfo item) => bossid == item.bossid);
		if (bossIndex < 0)
		{
			return null;
		}
		this.mbossDifSelect = bossIndex;
		return this.mbossList[a_bossGrpIdx].BossGroupInfo.bosses[bossIndex];
	}

	/// <summary>
	/// Besides returning the story, stores its position in mstoryDifSelect; a missing group,
	/// stories array or id gives null and leaves it unchanged.
	/// </summary>
	private StoryTeamBattleInfo GetStoryInfoFromStoryID(int a_bossGrpIdx, int a_storyid)
	{
		int storyid = a_storyid;
		if (this.mbossList.Count <= a_bossGrpIdx)
		{
			return null;
		}
		if (this.mbossList[a_bossGrpIdx].BossGroupInfo == null)
		{
			return null;
		}
		int storyIndex = (this.mbossList[a_bossGrpIdx].BossGroupInfo.stories == null) ? -1 : Array.FindIndex<StoryTeamBattleInfo>(this.mbossList[a_bossGrpIdx].BossGroupInfo.stories, (StoryTeamBattleInfo item) => storyid == item.story_teambattleid);
		if (storyIndex < 0)
		{
			return null;
		}
		this.mstoryDifSelect = storyIndex;
		return this.mbossList[a_bossGrpIdx].BossGroupInfo.stories[storyIndex];
	}

	/// <summary>
	/// Returns a new list in which entries with IsLock come after the others. Each part keeps
	/// its input order, so the split is stable. Example: [A(forbid), B, C(forbid), D] becomes [B,
	/// D, A, C].
	/// </summary>
	private List<TeamBtBossData> CreateKeyBossDataList(List<TeamBtBossData> a_list)
	{
		List<TeamBtBossData> unlockedList = new List<TeamBtBossData>();
		List<TeamBtBossData> lockedList = new List<TeamBtBossData>();
		foreach (TeamBtBossData bossData in a_list)
		{
			if (bossData.IsLock)
			{
				lockedList.Add(bossData);
			}
			else
			{
				unlockedList.Add(bossData);
			}
		}
		return Enumerable.ToList<TeamBtBossData>(Enumerable.Concat<TeamBtBossData>(unlockedList, lockedList));
	}

	/// <summary>
	/// Reports only the first NORMAL group's IsDefeated; the NORMAL list must not be empty.
	/// </summary>
	public bool IsAllClearNormalBossGroup()
	{
		return this.m_boss_list[0][0].IsDefeated;
	}

	/// <summary>
	/// Reads the EVENT list directly, so it can differ from eventHolding after Initialize or
	/// SetBossInfoForTowerQuest, which empty the list without updating that field.
	/// </summary>
	public bool IsEventBossGroup()
	{
		return this.m_boss_list[5].Count != 0;
	}
}
