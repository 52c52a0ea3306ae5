/*
 * Plays scripted NPC talk events for story battles, mini-story battles and stage quests.
 * initialize reads an event table CSV asynchronously into one row list per EVENT_TYPE. play either
 * takes a script name directly, or first finds the first table row that matches the given battle
 * parameters. It then builds a script path from the event type and id, creates and loads an
 * NPCEventScriptor, raises the screen wall and requests the matching talk CSV, pausing the
 * scriptor until that arrives. update is meant to be called every frame: it lowers the wall once
 * loading and the pause are both over, and it tears the event down when the script ends. A
 * non-null m_scriptor is the single "event is playing" flag shared by all of these.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using battle;

//=========================================================
// 一時的なNPCイベント管理
//=========================================================
public class NPCEventMgr : TSingleton<NPCEventMgr>
{
	//=========================================================
	// enum
	//=========================================================
	public enum STATE
	{
        /// <summary>
        /// NONE means no wall is waiting to be lowered; INIT is set by play after a successful
        /// script load and lasts until update sees loading done and the scriptor unpaused.
        /// </summary>
        NONE,
		INIT,
	}

	/// <summary>
	/// Each value is an index into m_eventdata_lists. sizeof_EVENT_TYPE is the count, and it is
	/// also the fallback for an unparseable type name in the event CSV, so such rows fail the range
	/// check and are dropped.
	/// </summary>
	public enum EVENT_TYPE
	{
		STORYBATTLE = 0,		// ストーリーバトル戦闘開始合図　なので最終兵器メッセージのみ
		MINISTORY_BATTLE,		// ボス戦イベント
		MINISTORY_STAGEQUEST,	// ステージイベント

		//-- ここから下に追加
		sizeof_EVENT_TYPE		// ここにEVENT_TYPEのサイズが入る
	}

	/// <summary>
	/// One row of the event table. param_list depends on type. For STORYBATTLE it holds story
	/// battle id, start flag as int, battle step, then a fourth value unless the step is
	/// BATTLESTART or BATTLESTART_END. For MINISTORY_BATTLE it holds the step, then a second value
	/// for the same steps. For MINISTORY_STAGEQUEST it is empty.
	/// </summary>
	private class EventCsvData
	{
		public EVENT_TYPE		type;			// イベントタイプ
		public string			script_name;	// スクリプト名
		public List<object>		param_list = new List<object>();
	}

	/// <summary>
	/// One talk line of the running event. param_list for STORYBATTLE is character id, emotion,
	/// converted text. For shared mini-story lines (sub_type 0) it is character id, blush, bow,
	/// tail, motion id, two texts, one int. For unique lines (sub_type 1) it is two texts and one
	/// int.
	/// </summary>
	public class TalkCsvData
	{
		public EVENT_TYPE		type;	// イベントタイプ
		public int				sub_type;	// サブタイプ
		public long				id;		// ID
		public List<object>		param_list = new List<object>();	// パラメータ
	}
	
	//=========================================================
	// const
	//=========================================================
	private static readonly string	CSV_FILE_PATH	  = "npcevent/";
	private static readonly string	CSV_FILE_NAME	  = "npcevent.csv";

	/// <summary>
	/// {0} is the event id; play appends script_name to the folder, so event 12 with script "1203"
	/// loads "script/npcevent/storybattle/12/1203".
	/// </summary>
	private static readonly string	SCRIPT_STORYBATTLE_FILE_PATH_FMT	= "script/npcevent/storybattle/{0}/";
	/// <summary>
	/// Used when event_id is zero or more; a negative event_id selects the unique-script folder
	/// below instead.
	/// </summary>
	private static readonly string	SCRIPT_MINISTORY_FILE_PATH        = "script/npcevent/ministory/";
	private static readonly string	SCRIPT_MINISTORY_UNIQ_FILE_PATH	  = "script/npcevent/ministory/script/";

	/// <summary>
	/// Talk CSV folders mirror the script folders above, chosen by the same event type and event_id
	/// sign rule.
	/// </summary>
	private static readonly string	TALK_STORYBATTLE_CSV_FILE_PATH_FMT	= "npcevent/storybattle/{0}/";
	private static readonly string	TALK_MINISTORY_CSV_FILE_PATH		= "npcevent/ministory/";
	private static readonly string	TALK_MINISTORY_UNIQ_CSV_FILE_PATH	= "npcevent/ministory/script/";

	/// <summary>
	/// {0} is the event id and {1:d2} the sub id padded to two digits, so event 12 with sub id 3
	/// gives "1203.csv". This is the inverse of how play splits a story battle script name into id
	/// and sub id.
	/// </summary>
	private static readonly string	TALK_STORYBATTLE_CSV_FILE_NAME_FMT	= "{0}{1:d2}.csv";
	private static readonly string	TALK_MINISTORY_CSV_FILE_NAME		= "ministory.csv";
	/// <summary>
	/// {0} is the scriptor's m_cs_name, used for unique mini-story talk files.
	/// </summary>
	private static readonly string	TALK_MINISTORY_UNIQ_CSV_FILE_NAME_FMT	= "{0}.csv";
	

	//=========================================================
	// var
	//=========================================================
	private NPCEventScriptor					m_scriptor = null;
    private STATE                               m_state;
	/// <summary>
	/// Array slots stay null until initialize allocates them; each list is filled in CSV file order
	/// when the asynchronous load completes.
	/// </summary>
	private List<EventCsvData>[]				m_eventdata_lists = new List<EventCsvData>[(int)EVENT_TYPE.sizeof_EVENT_TYPE];		// iCSVのデータ配列
	/// <summary>
	/// Talk lines of the current event only; emptied at the start of every talk load and whenever
	/// the event is cleared.
	/// </summary>
	private List<TalkCsvData>					m_talkdata_list = new List<TalkCsvData>();	// iTALKCSVのデータ配列
	//-------------------------------------------------------
	// 取得
	//-------------------------------------------------------
    public STATE state { get { return m_state; } }
	//=========================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize()
	{
		// Lists must exist before clear and loadCsvData, because loadCsvData calls Clear on each
		// slot without a null check; lists from an earlier call are reused.
		for(int i = 0; i < m_eventdata_lists.Length; i++){
			if(m_eventdata_lists[i] == null)m_eventdata_lists[i] = new List<EventCsvData>();
		}
		clear();
		// loadCsvData only starts an asynchronous load and returns true, so the row lists may
		// still be empty when initialize returns. A parameter-based play before the load finishes
		// finds no row and returns null.
		if (!loadCsvData()) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void release()
	{
		// Clearing first ends any running script before the singleton instance itself is deleted.
		clear();
		// インスタンスの解放
		TSingleton<NPCEventMgr>.delete();
	}
	/// <summary>
	/// クリア
	/// </summary>
	public void clear()
	{
		// The null check lets clear run before initialize has allocated the lists.
		for(int i = 0; i < m_eventdata_lists.Length; i++){
			if(m_eventdata_lists[i] != null){
				m_eventdata_lists[i].Clear();
			}
		}
		clearEvent();
	}
	/// <summary>
	/// イベント中断
	/// </summary>
	public void clearEvent()
	{
		// Ending and dropping the scriptor is what makes isEvent false, so a new play is accepted
		// afterwards. This method does not lower the screen wall itself.
		if(m_scriptor != null){
			m_scriptor.end();
			m_scriptor = null;
		}
        m_state = STATE.NONE;
		m_talkdata_list.Clear();
	}
	/// <summary>
	/// 更新
	/// </summary>
	public void update()
	{
		// No event is running, so there is nothing to poll.
		if(m_scriptor == null){
			return;
		}
		
		// The event ends once the script has finished, or when it is not loading and not valid,
		// for example after a failed load. This check runs before the INIT handling, so an event
		// that ends while still in INIT removes the wall here.
		if( (!m_scriptor.isWaitAsyncLoad() && !m_scriptor.isValid()) ||
			m_scriptor.isEnd()){
			// スクリプトがなくなっていたら終了
			if(m_state == STATE.INIT){
				TSingleton<ScreenEffectMgr>.instance.deleteWall();
			}
			clearEvent();
			return;
		}
		
        // The wall stays up while the script is still loading or paused. loadTalkCsvData pauses
        // the scriptor until the talk CSV arrives, so the wall comes down only after both script
        // and talk data are ready.
        switch(m_state){
        case STATE.INIT:
            // ロード終了後実行
            if(!m_scriptor.isWaitAsyncLoad() && !m_scriptor.isPause()){
                TSingleton<ScreenEffectMgr>.instance.deleteWall();
                m_state = STATE.NONE;
            }
			break;
        }
	}
	
	/// <summary>
	/// イベント再生
	/// イベントタイプ指定
	/// </summary>
	public Scriptor play(EVENT_TYPE event_type, string script_name, int event_id, int event_sub_id = -1)
	{
		// 再生中かチェック
		if( isEvent() ){
			// 再生中なら処理終了
			return null;
		}
		
		// 再生するスクリプトファイルのパスを組み立て
		string	script_file_path = string.Empty;
		// For STORYBATTLE a negative event_id leaves the path empty and play returns null. For
		// both mini-story types the sign of event_id picks the shared folder or the unique-script
		// folder.
		switch( event_type ){
		case EVENT_TYPE.STORYBATTLE:
			if( event_id >= 0 ){
				script_file_path = string.Format( SCRIPT_STORYBATTLE_FILE_PATH_FMT, event_id );
			}
			break;
		case EVENT_TYPE.MINISTORY_BATTLE:
		case EVENT_TYPE.MINISTORY_STAGEQUEST :	
			if( event_id >= 0 ){
				script_file_path = SCRIPT_MINISTORY_FILE_PATH;
			}
			else{
				script_file_path = SCRIPT_MINISTORY_UNIQ_FILE_PATH;
			}
			break;
		}
		// Also reached for any event type that has no case above.
		if( string.IsNullOrEmpty( script_file_path ) ){
			return null;
		}
		
		//-------------------------------------------------------
		// 再生可能かのチェック
		//-------------------------------------------------------
		
		m_scriptor = TSingleton<ScriptorMgr>.instance.createScriptor<NPCEventScriptor>(script_name);

		// ロード処理
		if (m_scriptor.loadCSV( script_file_path + script_name )){
			// INIT is set only on a successful load, so update lowers the wall later only for
			// events that actually raised it.
			m_state		= STATE.INIT;

			// ドラマチック演出開始
            TSingleton<ScreenEffectMgr>.instance.wall();
			
			// The talk load result is ignored, so the event still plays with an empty talk list
			// when no talk file path can be built.
			loadTalkCsvData(event_type,event_id,event_sub_id,m_scriptor);
			return m_scriptor;
		}

		// 抜ける
		TSingleton<ScriptorMgr>.instance.removeScriptor(m_scriptor);
		m_scriptor = null;
		
		// ドラマチック演出解除
        m_state = STATE.NONE;
		// Nothing else needs undoing on this failure path, since the wall is raised only after a
		// successful load.
		m_talkdata_list.Clear();
		
		return null;
	}
	
	/// <summary>
	/// イベント再生
	/// イベントパラメータ指定
	/// </summary>
	public Scriptor play(EVENT_TYPE event_type, params object[] event_params)
	{
		// 再生中かチェック
		if( isEvent() ){
			// 再生中なら処理終了
			return null;
		}

		// イベントテーブル取得
		List<EventCsvData>	event_data_list = m_eventdata_lists[(int)event_type];
		// Rows are tested in table order and the first one that passes its checks is played. The
		// method returns that play result without trying later rows, even when the play fails.
		for( int i = 0; i < event_data_list.Count; i++ ){

			EventCsvData	event_data = event_data_list[i];

			string	script_name = string.Empty;
			int		event_id = -1;
			int		event_sub_id = -1;

			// event_params depends on the type. For STORYBATTLE it holds int story battle id, bool
			// start flag, int battle step, then a fourth value for steps other than BATTLESTART
			// and BATTLESTART_END. For MINISTORY_BATTLE it holds int step, plus a second value
			// checked at BATTLEEND.
			switch( event_type ){
			case EVENT_TYPE.STORYBATTLE:
				// イベント引数チェック
				if( (int)event_params[0] != (int)event_data.param_list[0] )continue; //バトルストーリーID
				// The table stores the start flag as an int, so any nonzero column value matches
				// true.
				if( (bool)event_params[1] != (((int)event_data.param_list[1] == 0) ? false : true) )continue;//戦闘開始フラグ
				if( (int)event_params[2] != (int)event_data.param_list[2] )continue; //バトル開始ステップ
				// The fourth value is compared only for steps where loadCsvDataImpl read a fourth
				// column.
				switch( (BattleDirectionBase.STEP)(int)event_params[2] ){
				case BattleDirectionBase.STEP.BATTLESTART:
				case BattleDirectionBase.STEP.BATTLESTART_END:
					/* 気力が満タンになったターン*/
					break;
				case BattleDirectionBase.STEP.BATTLEEND:
					// バトル終了時の遷移先
					if( (BATTLE_END)(int)event_params[3] != (BATTLE_END)(int)event_data.param_list[3] )continue;
					break;
				default:
					/* 気力が満タンになったターンの値を指定 */
					if( (int)event_params[3] != (int)event_data.param_list[3] )continue;
					break;
				}

				// スクリプト名取得
				script_name = event_data.script_name;
				// ID取得
				if (event_data.script_name.Length >= 2) {
					// All but the last two characters become event_id and the last two become the
					// sub id, so "1203" gives 12 and 3. Names shorter than two characters keep
					// both at -1, and play then rejects them.
					event_id		= Global.parseInt(event_data.script_name.Substring(0, event_data.script_name.Length - 2), -1);
					event_sub_id	= Global.parseInt(event_data.script_name.Substring(event_data.script_name.Length - 2, 2), -1);
				}
				break;
			case EVENT_TYPE.MINISTORY_BATTLE:
				// イベント引数チェック
				if( (int)event_params[0] != (int)event_data.param_list[0] )continue;
				// The step selects which battle script source is used. For any step other than
				// BATTLESTART_END and BATTLEEND, script_name stays empty and event_id stays -1.
				switch((BattleDirectionBase.STEP)(int)event_params[0]){
				case BattleDirectionBase.STEP.BATTLESTART_END:
					// A battle-specific script name wins and leaves event_id at -1, so the unique
					// folders are used. Otherwise the row's script is used with the battle's talk
					// id, and a talk id of zero or less skips this row.
					script_name = TSingleton<BattleMgr>.instance.battleFunction.getEventScriptName(TEAMBATTLE_MINISTORY.BATTLE_START);
					if (string.IsNullOrEmpty(script_name)) {
						// ミニストーリー用のバトルスタート会話が決まっていない場合はスクリプトを通常のミニストーリーのデータを使う
						script_name	= event_data.script_name;
						event_id	= TSingleton<BattleMgr>.instance.battleFunction.getEventTalkID(TEAMBATTLE_MINISTORY.BATTLE_START);
						if (event_id <= 0) {
							continue;
						}
					}
					break;
				case BattleDirectionBase.STEP.BATTLEEND: {
						// At battle end the second value must also match the row's second column
						// before anything is chosen.
						if( (int)event_params[1] != (int)event_data.param_list[1] )continue;
						script_name = TSingleton<BattleMgr>.instance.battleFunction.getEventScriptName(TEAMBATTLE_MINISTORY.BATTLE_END);
						if (string.IsNullOrEmpty(script_name)) {
							// ミニストーリー用のバトルエンド会話が決まっていない場合はスクリプトを通常のミニストーリーのデータを使う
							script_name	= event_data.script_name;
							event_id	= TSingleton<BattleMgr>.instance.battleFunction.getEventTalkID(TEAMBATTLE_MINISTORY.BATTLE_END);
							if (event_id <= 0) {
								continue;
							}
						}
					}
					break;
				}
				break;
			case EVENT_TYPE.MINISTORY_STAGEQUEST :
				// No row parameters are checked, so the first stage-quest row is always used when
				// the list is non-empty. The stage's own script name overrides it; otherwise the
				// row's script is paired with the stage's talk id.
				script_name = TSingleton<StageMgr>.instance.ScriptName;
				if (string.IsNullOrEmpty(script_name)) {
					// ミニストーリー用のバトルスタート会話が決まっていない場合はスクリプトを通常のミニストーリーのデータを使う
					script_name	= event_data.script_name;
					event_id	= TSingleton<StageMgr>.instance.TalkId;
				}
				break;
			}
			// イベント開始
			return play( event_type, script_name, event_id, event_sub_id );
		}
		// Reached when no row matched, including when the table has not finished loading.
		return null;
	}
	
	/// <summary>
	/// データベース取得
	/// </summary>
	/// <returns></returns>
	public TalkCsvData getTalkCsvData( long talk_id )
	{
		// リストからイベント取得
		return m_talkdata_list.Where( data => data.id == talk_id ).FirstOrDefault();
	}
	
	/// <summary>
	/// True from the moment play assigns a scriptor, including while the script and talk data are
	/// still loading.
	/// </summary>
	public bool isEvent()
	{
		if(m_scriptor == null)return false;
		return true;
    }
	
	private bool loadCsvData()
	{
		
		// Requires initialize to have allocated every slot, since no null check is done here.
		for(int i = 0; i < m_eventdata_lists.Length; i++){
			m_eventdata_lists[i].Clear();
		}

		string	csv_path		= CSV_FILE_PATH;
		string	csv_filename	= CSV_FILE_NAME;
		string	csv_fullpath	= csv_path + csv_filename;

		// すべてのcsvファイルをロードしていく
		ServiceLocator<FileLoader>.instance.loadAsync( csv_fullpath, ( path, obj ) => {
			TextAsset csv_txt = obj as TextAsset;
			if(csv_txt == null){
				Dbg.LogWarning("not found csv data!! file_path" + csv_fullpath);
				return;
			}
			
			// Runs whenever the loader calls back; a missing asset only logs a warning and leaves
			// all lists empty.
			loadCsvDataImpl(csv_txt.text);
		}, null, 0, false );
		return true;
	}

	/// <summary>
	/// Each row holds the type name, the script name, then type-specific columns. Rows whose first
	/// cell is empty or starts with '#' are skipped. Rows are appended to the lists, which are not
	/// cleared here.
	/// </summary>
	private void loadCsvDataImpl(string csv_data_txt)
	{
		CSV	csv_data = new CSV();

		csv_data.setData(csv_data_txt, ',');
		// 行参照
		while (!csv_data.isLineEnd()) {
			
			// データが取得できたか
			string		str = string.Empty;
			
			// ID
			str = csv_data.popString(string.Empty);
			
			// コメント行でないか
			if (str.CompareTo(string.Empty) == 0 || str[0] == '#')
			{
				csv_data.nextLine();
				continue;
			}

			NPCEventMgr.EventCsvData	data = new NPCEventMgr.EventCsvData();
			
			// A name that does not parse becomes sizeof_EVENT_TYPE, matches no case below and is
			// dropped by the range check.
			data.type = Global.parseEnum<NPCEventMgr.EVENT_TYPE>(str, NPCEventMgr.EVENT_TYPE.sizeof_EVENT_TYPE);
			data.script_name = csv_data.popString(string.Empty);
			switch( data.type ){
			case NPCEventMgr.EVENT_TYPE.STORYBATTLE:
				data.param_list.Add( csv_data.popInt (0) );	// ストーリーバトルID
				data.param_list.Add( csv_data.popInt (0) );	// 戦闘開始かどうか
				data.param_list.Add( csv_data.popEnum<BattleDirectionBase.STEP>(BattleDirectionBase.STEP.NONE) );	// バトルステップ
				// A fourth column is read only for steps other than BATTLESTART and
				// BATTLESTART_END, matching the comparison in play.
				switch((BattleDirectionBase.STEP)(int)data.param_list[2]){
				case BattleDirectionBase.STEP.BATTLESTART:
				case BattleDirectionBase.STEP.BATTLESTART_END:
					break;
				case BattleDirectionBase.STEP.BATTLEEND:
					data.param_list.Add( csv_data.popEnum<BATTLE_END>( BATTLE_END.STAY ) );	// 正確には戦闘開始から数えた何ステージ目
					break;
				default:
					data.param_list.Add( csv_data.popInt(0) );	// 正確には戦闘開始から数えた何ステージ目
					break;
					
				}
				break;
			case NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE :
				data.param_list.Add( csv_data.popEnum<BattleDirectionBase.STEP>(BattleDirectionBase.STEP.NONE) );	// バトルステップ
				// Same rule as above, with the optional second column typed as BATTLE_END_TYPE for
				// BATTLEEND.
				switch((BattleDirectionBase.STEP)(int)data.param_list[0]){
				case BattleDirectionBase.STEP.BATTLESTART:
				case BattleDirectionBase.STEP.BATTLESTART_END:
					break;
				case BattleDirectionBase.STEP.BATTLEEND:
					data.param_list.Add( csv_data.popEnum<BATTLE_END_TYPE>( BATTLE_END_TYPE.STAY ) );	// 正確には戦闘開始から数えた何ステージ目
					break;
				default:
					data.param_list.Add( csv_data.popInt(0) );	// 正確には戦闘開始から数えた何ステージ目
					break;
				}
				break;
			// Stage-quest rows carry no parameters beyond type and script name.
			case NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST :	
				break;
			}
			// リストに追加
			if((int)data.type >= 0 && (int)data.type < m_eventdata_lists.Length){
				// Appending in file order means earlier rows win when several match in play.
				m_eventdata_lists[(int)data.type].Add(data);
			}
			csv_data.nextLine();
		}
	}
	
	/// <summary>
	/// Builds the talk CSV path from the same event type and ids as the script path. It returns
	/// false without pausing when no path can be built; otherwise it pauses the scriptor until the
	/// file arrives, which keeps update's INIT branch from lowering the wall too early.
	/// </summary>
	private bool loadTalkCsvData( NPCEventMgr.EVENT_TYPE event_type, int event_id, int event_sub_id, NPCEventScriptor scriptor )
	{
		if(scriptor == null)return false;

		// 再生中の会話データをクリア
		m_talkdata_list.Clear();
		
		// 会話CSVデータのパスを組み立て
		string	csv_path		= string.Empty;
		string	csv_filename	= string.Empty;
		switch( event_type ){
		case NPCEventMgr.EVENT_TYPE.STORYBATTLE:
			// Both ids are required here, unlike in play: event 12 with sub id 3 gives
			// "npcevent/storybattle/12/" plus "1203.csv".
			if( event_id >= 0 && event_sub_id >= 0 ){
				csv_path		= string.Format( TALK_STORYBATTLE_CSV_FILE_PATH_FMT, event_id );
				csv_filename	= string.Format( TALK_STORYBATTLE_CSV_FILE_NAME_FMT, event_id, event_sub_id );
			}
			break;
		case NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE :
		case NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST :
			// Zero or more reads the shared mini-story file filtered by event_id; negative reads a
			// per-script file named after the scriptor.
			if( event_id >= 0 ){
				csv_path		= TALK_MINISTORY_CSV_FILE_PATH;
				csv_filename	= TALK_MINISTORY_CSV_FILE_NAME;
			}
			else{
				csv_path		= TALK_MINISTORY_UNIQ_CSV_FILE_PATH;
				csv_filename	= string.Format( TALK_MINISTORY_UNIQ_CSV_FILE_NAME_FMT, scriptor.m_cs_name );
			}
			break;
		}
		if( string.IsNullOrEmpty( csv_path ) ){
			return false;
		}
		if( string.IsNullOrEmpty( csv_filename ) ){
			return false;
		}

		string	csv_fullpath = csv_path + csv_filename;
		// ロード待ち
		scriptor.pause(true);
		ServiceLocator<FileLoader>.instance.loadAsync( csv_fullpath, ( path, obj ) => {
			TextAsset csv_txt = obj as TextAsset;

			// ロード待ち解除
			scriptor.pause(false);

			if(csv_txt == null){
				Dbg.LogWarning("not found csv data!! file_path=" + csv_fullpath);
				return;
			}
			
			// A load that finishes after its event has ended leaves m_talkdata_list untouched.
			if(m_scriptor != scriptor)return;
			loadTalkCsvDataImpl(csv_txt.text, event_type, event_id, scriptor);
		}, null, 0, false );
		return true;
	}

	/// <summary>
	/// Parses the talk CSV into m_talkdata_list, skipping empty and '#' rows. The row layout
	/// depends on event type and on the sign of event_id. For the shared mini-story file it then
	/// keeps only one randomly chosen talk id.
	/// </summary>
	private void loadTalkCsvDataImpl(string csv_data_txt, NPCEventMgr.EVENT_TYPE event_type, int event_id, NPCEventScriptor scriptor)
	{
		CSV	csv_data = new CSV();

		csv_data.setData(csv_data_txt, ',');
		// 行参照
		while (!csv_data.isLineEnd()) {
			
			// データが取得できたか
			string		str	= string.Empty;

			// ID
			str = csv_data.popString(string.Empty);
						
			// コメント行でないか
			if (str.CompareTo(string.Empty) == 0 || str[0] == '#')
			{
				csv_data.nextLine();
				continue;
			}

			switch( event_type ){
			case NPCEventMgr.EVENT_TYPE.STORYBATTLE :
				{
					NPCEventMgr.TalkCsvData	data	= new NPCEventMgr.TalkCsvData();

					data.type	= event_type;
					// In story battle files the first column is the talk id itself.
					data.id		= Global.parseInt(str, 0);
					data.param_list.Add( csv_data.popInt(0) );	// キャラID
					data.param_list.Add( csv_data.popInt(0) );	// エモーション
					data.param_list.Add( StrTable.convTag(csv_data.popString(string.Empty)) );
					
					// リストに追加
					m_talkdata_list.Add(data);
				}
				break;
			case NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE :
			case NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST :
				// The shared mini-story file holds every event. The first column is the event id
				// used as a filter, and the second column becomes the talk id.
				if( event_id >= 0 ){
					// ミニストーリー
					// id が一致するデータのみ読み込み
					if( Global.parseInt(str, 0) != event_id )continue;

					NPCEventMgr.TalkCsvData	data	= new NPCEventMgr.TalkCsvData();

					data.type		= event_type;
					data.sub_type	= 0;
					data.id			= csv_data.popInt(0);
					data.param_list.Add( csv_data.popInt(0) );	// キャラID
					{
						//表情パターン
						int		expression	= csv_data.popInt(0);
						// Three values are packed in decimal: 2015007 gives blush 2, bow 15 and
						// tail 7, which are stored in the order blush, bow, tail.
						int		tail		= expression%1000;
						int		bow			= (expression%1000000)/1000;
						int		blush		= expression/1000000;
						data.param_list.Add( blush );
						data.param_list.Add( bow );
						data.param_list.Add( tail );
					}
					// 差分モーションID
					data.param_list.Add( csv_data.popInt(-1) );
					data.param_list.Add( StrTable.convTag(csv_data.popString(string.Empty)) );
					data.param_list.Add( StrTable.convTag(csv_data.popString(string.Empty)) );
					// 差分ボイスは未対応
					data.param_list.Add( csv_data.popInt(-1) );
					
					// リストに追加
					m_talkdata_list.Add(data);
				}
				else{
					// ミニストーリー ユニーク
					NPCEventMgr.TalkCsvData	data	= new NPCEventMgr.TalkCsvData();

					data.type		= event_type;
					// Unique files hold a single event, so the first column is the talk id and no
					// filtering is done.
					data.sub_type	= 1;
					data.id			= Global.parseInt(str, 0);
					data.param_list.Add( StrTable.convTag(csv_data.popString(string.Empty)) );
					data.param_list.Add( StrTable.convTag(csv_data.popString(string.Empty)) );
					// 差分ボイスは未対応
					data.param_list.Add( csv_data.popInt(-1) );
					
					// リストに追加
					m_talkdata_list.Add(data);
				}
				break;
			}
			csv_data.nextLine();
		}
		// Only the shared mini-story file is narrowed to one randomly chosen talk id; other event
		// types keep every parsed line.
		switch( event_type ){
		case NPCEventMgr.EVENT_TYPE.MINISTORY_BATTLE :
		case NPCEventMgr.EVENT_TYPE.MINISTORY_STAGEQUEST :
			if( event_id >= 0 ){
				// ミニストーリーのみ
				// 会話IDの一番大きなものを基準にIDをランダムで選んでイベントで再生する
				int		max = 1; 
				// max starts at 1, so an empty list or ids below 1 still give a non-zero divisor.
				for(int i = 0; i < m_talkdata_list.Count; i++){
					NPCEventMgr.TalkCsvData	data = m_talkdata_list[i];
					if(data.id > max)max = (int)data.id;
				}
				
				// ランダムに値を算出する
				int	rand = UnityEngine.Random.Range(0, 255);
				
				//もしかして0が選ばれてしまったら最大値に合わせとく
				rand %= max;
				// Range(0, 255) yields 0 to 254, and the modulo gives 0 to max-1, with 0 remapped
				// to max. The result is always between 1 and max: with max 3, a roll of 7 gives 1
				// and a roll of 9 gives 3.
				if(rand == 0)rand = max;
				
				// Listから検索して削除する
				//CSVに何も登録されていない部分のデータは最初からかけているので1から始める事
				for( int i = 0; i < m_talkdata_list.Count; ){
					// Every line sharing the chosen id is kept in file order. If no line has that
					// id, the list ends up empty.
					NPCEventMgr.TalkCsvData	data = m_talkdata_list[i];
					if(data.id != rand){
						// ランダムの値と違うときは削除する
						m_talkdata_list.RemoveAt(i);
					}
					else{
						i++;
					}
				}
				
				// 全メモリ数分削除した後、再度IDをiにしてあげる。
				for(int i = 0; i < m_talkdata_list.Count; i++){
					NPCEventMgr.TalkCsvData	data = m_talkdata_list[i];
					// Renumbering from 0 makes the kept lines reachable through getTalkCsvData as
					// 0, 1, 2 and so on.
					data.id = i;
				}
			}
			break;
		}
	}
}
