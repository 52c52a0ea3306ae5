/*
 * Holds the stage-quest screen state: where to return to, the stage list built from the server's
 * show response, the selected stage and boss, and the countdown to the next reset.
 * StageQuestShowSend stores a callback and an error-check flag, then sends a request built from
 * the return area and the solo flag. onStageQuestShow stores the response, then either rebuilds
 * the stage list and starts the timer or opens an error dialog, and finally fires and clears the
 * stored callback. A SetReturnParam overload should run before sending, and SelectStage must come
 * before SelectBoss or SelectBossFromID, which read select_stage.
 */
using System.Collections.Generic;
using ui.common;
using proto;
using scene;

public class StageMgr : TSingleton<StageMgr> {

	/// <summary>
	/// Wraps one stage object from the show response, together with team battle boss data built
	/// from its first raid boss's group.
	/// </summary>
	public class Stage {
		private StageQuestObject m_data;
		private TeamBtBossData m_team_bt_boss_data;
		private bool m_is_enable;

		public StageQuestObject data { get { return m_data; } private set { m_data = value; } }
		/// <summary>
		/// Reads only the first element of raid_boss.
		/// </summary>
		public StageQuestRaidBoss raid_boss { get { return this.data.raid_boss[0]; } }
		public TeamBtBossData team_bt_boss_data { get { return m_team_bt_boss_data; } private set { m_team_bt_boss_data = value; } }
		public bool enable { get { return m_is_enable; } private set { m_is_enable = value; } }

		/// <summary>
		/// Copies stage_object[idx] from the response. enable is true for any nonzero
		/// is_release_now, so 0 disables the stage while 1 or 2 enables it.
		/// </summary>
		public void SetData(int idx, StageQuestShowReceiveData data){
			this.data = data.stage_quest.stage_object[idx];
			this.team_bt_boss_data = new TeamBtBossData();
			this.team_bt_boss_data.SetInfo(this.data.raid_boss[0].boss_group);
			this.enable = !(this.data.is_release_now == 0);
		}
	}

	/// <summary>
	/// Compared against return_bg_type; BG_SOLO makes IsSoloBattle true and sets is_solo to 1 in
	/// the request.
	/// </summary>
	private const int BG_SOLO = 28;
	private const int BG_TEAM = 29;

	/// <summary>
	/// Set by StageQuestShowSend and consumed once by onStageQuestShow.
	/// </summary>
	private System.Action<CommonReceiveData> m_callback;
	/// <summary>
	/// When false, onStageQuestShow shows no dialog for a negative result code.
	/// </summary>
	private bool m_is_err_chack;

	/// <summary>
	/// Raised at the end of SetTimer, after product_time has been refreshed.
	/// </summary>
	public event System.Action _notify_update_time;

	//ルート情報.
	private int m_return_bg_type;			//戻る遷移元のフィールド(DB上の名称) sceneの値由来.
	private int m_return_raidbossbg_type;	//戻る遷移元のcraidbossbg_switchの値
	private int m_return_areaid;			//戻る遷移元のエリアID
	//受信データ.
	private StageQuestShowReceiveData m_data;
	private List<Stage> m_stage_list = new List<Stage>();
	private int m_bg_type;
	private string m_stage_name;
	/// <summary>
	/// Stays -1 until SelectStage is called; boss_select_idx stays -1 until a boss is selected.
	/// </summary>
	private int m_stage_select_idx = -1;
	private Stage m_select_stage;
	private int m_boss_select_idx = -1;
	private TeamBattleBossInfo m_select_boss;
	/// <summary>
	/// Countdown state filled in by SetTimer from the response's reset_time.
	/// </summary>
	private System.DateTime m_next_release_time;
	private string m_product_time;
	private bool m_is_release_time;

	public int return_bg_type { get { return m_return_bg_type; } private set { m_return_bg_type = value; } }
	public int return_raidbossbg_type { get { return m_return_raidbossbg_type; } private set { m_return_raidbossbg_type = value; } }
	public int return_areaid { get { return m_return_areaid; } private set { m_return_areaid = value; } }
	public StageQuestShowReceiveData data { get { return m_data; } private set { m_data = value; } }
	public List<Stage> stage_list { get { return m_stage_list; } }
	public int bg_type { get { return m_bg_type; } set { m_bg_type = value; } }
	public string stage_name { get { return m_stage_name; } set { m_stage_name = value; } }
	public int stage_select_idx { get { return m_stage_select_idx; } private set { m_stage_select_idx = value; } }
	public Stage select_stage { get { return m_select_stage; } private set { m_select_stage = value; } }
	public int boss_select_idx { get { return m_boss_select_idx; } private set { m_boss_select_idx = value; } }
	public TeamBattleBossInfo select_boss { get { return m_select_boss; } private set { m_select_boss = value; } }
	public System.DateTime next_release_time { get { return m_next_release_time; } private set { m_next_release_time = value; } }
	public string product_time { get { return m_product_time; } private set { m_product_time = value; } }
	public bool is_release_time { get { return m_is_release_time; } private set { m_is_release_time = value; } }
	//ミニストーリー再生用 (スクリプト読み込み時に参照).
	public int TalkId { get; set; }
	public string ScriptName { get; set; }

	/// <summary>
	/// Does nothing until a response is stored. After that, while is_release_time is false, it
	/// recomputes the timer once server time reaches next_release_time.
	/// </summary>
	public void Update(){
		if(this.data == null){
			return;
		}

		if(!this.is_release_time && this.next_release_time <= SVTime.Instance.GetNow()){
			this.SetTimer();
		}
	}

	/// <summary>
	/// Stores the current scene ID as return_bg_type, so IsSoloBattle is true only if that scene ID
	/// equals BG_SOLO.
	/// </summary>
	public void SetReturnParam(TeamBattleBossGroupInfo info){
		this.return_bg_type = SimpleSceneMgr.Instance.nowSceneID;
		this.return_raidbossbg_type = info.boss_groupid;
		this.return_areaid = info.stage_quest_areaid;
	}

	/// <summary>
	/// The boss group ID stays 0 unless TeamBtMgr finds the boss, in which case its current group
	/// ID is used. is_solo 1 selects BG_SOLO and any other value selects BG_TEAM.
	/// </summary>
	public void SetReturnParam(TeamBattleSceneTransitionInfo info){
		int boss_area_id = 0;
		if(TSingleton<TeamBtMgr>.Instance.SearchBossID(info.bossid)){
			boss_area_id = TSingleton<TeamBtMgr>.Instance.mbossGrpInfo.boss_groupid;
		}
		this.return_bg_type = (info.is_solo == 1) ? BG_SOLO : BG_TEAM;
		this.return_raidbossbg_type = boss_area_id;
		this.return_areaid = info.stage_areaid;
	}

	/// <summary>
	/// Sets solo mode with no raid boss group for the given area.
	/// </summary>
	public void SetReturnParam(int areaid){
		this.return_bg_type = BG_SOLO;
		this.return_raidbossbg_type = 0;
		this.return_areaid = areaid;
	}

	/// <summary>
	/// idx must fall within stage_list, which is filled only after a successful onStageQuestShow.
	/// </summary>
	public void SelectStage(int idx) {
		this.stage_select_idx = idx;
		this.select_stage = this.m_stage_list[idx];
	}

	/// <summary>
	/// Takes the boss at idx from the selected stage's first raid boss group and forwards it to
	/// TeamBtMgr, so SelectStage must already have run.
	/// </summary>
	public void SelectBoss(int idx){
		this.boss_select_idx = idx;
		this.select_boss = this.select_stage.raid_boss.boss_group.bosses[idx];
		TSingleton<TeamBtMgr>.Instance.SetStageBossInfo(this.select_boss);
	}

	/// <summary>
	/// Returns early when the bosses array is null; otherwise it finds the index by bossid rather
	/// than by position, then stores and forwards the boss as SelectBoss does.
	/// </summary>
	public void SelectBossFromID(int id){
		if(this.select_stage.raid_boss.boss_group.bosses == null){
			return;
		}

		this.boss_select_idx = System.Array.FindIndex(this.select_stage.raid_boss.boss_group.bosses, a => (id == a.bossid));
		this.select_boss = this.select_stage.raid_boss.boss_group.bosses[this.boss_select_idx];
		TSingleton<TeamBtMgr>.Instance.SetStageBossInfo(this.select_boss);
	}

	public bool IsSoloBattle(){
		return (this.return_bg_type == BG_SOLO);
	}

	/// <summary>
	/// False when no boss is selected; otherwise true for any nonzero is_only_my_deck.
	/// </summary>
	public bool IsOnlyMyDeck(){
		return (this.select_boss != null) && (this.select_boss.is_only_my_deck != 0);
	}

	/// <summary>
	/// GetTimeLeft fills next and product_time from reset_time, and its result becomes
	/// is_release_time. If that is true the text is used as is; otherwise it is formatted through
	/// STAGE string entry 50.
	/// </summary>
	private void SetTimer(){
		if(this.data == null){
			return;
		}

		System.DateTime next = new System.DateTime();
		string product_time = string.Empty;
		this.is_release_time = SVTime.Instance.GetTimeLeft((long)this.data.stage_quest.reset_time, ref next, ref product_time);
		this.next_release_time = next;
		if(this.is_release_time){
			this.product_time = product_time;
		}else{
			this.product_time = StrTable.format(StrTable.MAIN_ID.STAGE, 50, 0, product_time);
		}
		if(this._notify_update_time != null){
			this._notify_update_time();
		}
	}

	/// <summary>
	/// The request's area comes from return_areaid, and its solo flag is 1 only when return_bg_type
	/// equals BG_SOLO.
	/// </summary>
	public void StageQuestShowSend(bool is_err_chack, System.Action<CommonReceiveData> callback) {
		this.m_callback = callback;
		m_is_err_chack = is_err_chack;

		StageQuestShowSendData data = new StageQuestShowSendData();
		data.areaid = this.return_areaid;
		data.is_solo = (this.IsSoloBattle() ? 1 : 0);
		proto_cl.ProtoMgr.instance.StageQuestShowSend(data);
	}

	/// <summary>
	/// The response is stored and the stage list cleared before the result code is checked, so on
	/// error the list stays empty while data still points to the new response.
	/// </summary>
	public void onStageQuestShow(ref StageQuestShowReceiveData data, CommonReceiveData cm){
		this.data = data;

		this.m_stage_list.Clear();
		if (cm.res_code < 0) {
			if(m_is_err_chack)
			{
				// Unavailable area or boss and maintenance errors send the player home when the
				// dialog closes. Card and sphere overflow open their own limit dialogs, and any
				// other error opens a default dialog that only closes.
				switch ((SV_ERR)cm.res_code)
				{
				case SV_ERR.TEAMBATTLE_SOLO_PARTNER_SHOW_EXPIRED:
				case SV_ERR.TEAMBATTLE_BOSS_NOT_APPEAR:
				case SV_ERR.STAGE_QUEST_AREA_IS_NOT_READY:
				case SV_ERR.MAINTENANCE_READY:
					DialogMgr.Instance.openErrorDialog(ref cm, (go) =>
					{
						DialogMgr.Instance.onErrorDialogClose(go);
						SimpleSceneMgr.Instance.setNextSceneID(SCENE_ID.SCENE_HOME);
					});
					break;

				case SV_ERR.CARD_SIZE_OVER:		DialogMgr.Instance.openCardLimitErrorDialog();			break;
				case SV_ERR.SPHR_SIZE_OVER:		DialogMgr.Instance.openSphrLimitErrorDialog();			break;

				default:						DialogMgr.Instance.openErrorDialogDefault(ref cm, DialogMgr.ERROR_DIALOG_CB.CLOSE);	break;
				}
			}
		}else{
			//ステージデータ.
			for(int i = 0; i < this.data.stage_quest.stage_object.Length; i++){
				Stage stage = new Stage();
				stage.SetData(i, this.data);
				this.m_stage_list.Add(stage);
			}
			// The timer starts only when the response is a success.
			this.SetTimer();
		}

		//終了.
		System.Action<CommonReceiveData> callback = this.m_callback;
		this.m_callback = null;
		if(callback != null){
			callback(cm);
		}
	}
}
