/*
 * Drives story playback for main, sub, event and team-battle stories: it sends start, show and end
 * requests through the protocol manager, keeps each reply in a property, and picks the next scene
 * from those replies. A start reply binds a voice bank and loads the talk CSV, sets the mode and
 * state INIT, and asks for the story scene; update() then loads the script for ScriptPartId and
 * starts it. Story battles load deck rows and switch to the battle scene. A won battle moves
 * ScriptPartId on and reloads the story. endStoryScript sends the end request, and the end reply
 * opens the result scene or returns to the story menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using scene;
using battle;
using ui.common;
using ui.cmn;
using ui.story;

public class StoryMgr : TSingleton<StoryMgr> {

	/// <summary>
	/// The script being played. It is replaced by _loadStoryScript and set to null by each
	/// end-reply handler, so endStoryScript does nothing after a story has ended.
	/// </summary>
	private StoryScriptor m_scriptor;
	/// <summary>
	/// Selects which sequence update() runs. NONE means update() does nothing; INIT and CHANGE both
	/// end by starting the script and going back to NONE.
	/// </summary>
	private StoryMgr.STATE m_state;
	/// <summary>
	/// Step counter inside the current m_state sequence. Every place that sets m_state also sets it
	/// to 0, so each sequence starts at its first step.
	/// </summary>
	private int m_step;

	/// <summary>
	/// Rows from the current story's talk CSV. Each start reply clears and refills it, and
	/// getTalkCsvData searches it.
	/// </summary>
	private List<StoryMgr.TalkCsvData> m_talkdata_list = new List<StoryMgr.TalkCsvData>();
	/// <summary>
	/// One row per deck member from the story battle's deck CSV. getDeckCsvData indexes it by
	/// member-type index, so row order in the CSV matters.
	/// </summary>
	private List<StoryMgr.DeckCsvData> m_deckdata_list = new List<StoryMgr.DeckCsvData>();
	/// <summary>
	/// Message log exposed through LogList. _loadStoryScript and clear() empty it, so the log only
	/// covers the current script part.
	/// </summary>
	private List<MessageWindowBase.MsgData> m_log_list = new List<MessageWindowBase.MsgData>();

	/// <summary>
	/// Mode passed to StorySubStartSend. Event stories also play with CurrentMode SUB_STORY, so
	/// only this field tells sub and event stories apart. It picks the menu page and the show data
	/// to index.
	/// </summary>
	private StoryMgr.MODE m_played_substory_mode;

	/// <summary>
	/// Continuation run once when the battle-start reply arrives; see OnSendBattleId. clear() drops
	/// it.
	/// </summary>
	private System.Action webStartCallback;
	/// <summary>
	/// The four show and unlock callbacks below each hold the callback from the latest request of
	/// their kind. A new send replaces any earlier one, and the handler runs it only on success.
	/// </summary>
	private System.Action onStoryEventShowCB;
	private System.Action onStorySubShowCB;
	private System.Action onStoryMainShowCB;
	private System.Action onStoryEventUnlockCB;

	/// <summary>
	/// Story being played, as a main or sub id. The start sends, script and talk CSV paths,
	/// voice-bank lookup and menu return all read it.
	/// </summary>
	public int StoryId {
		get;
		set;
	}

	/// <summary>
	/// Part number of the script file; it is the second number in the script file name. The start
	/// sends reset it to 0, and a won battle sets it to next_part_id.
	/// </summary>
	public int ScriptPartId {
		get;
		set;
	}

	/// <summary>
	/// Set true by every send method and false at the top of each reply handler, error paths
	/// included. Only StoryEventUnlockSend refuses to send while it is true.
	/// </summary>
	public bool IsConnecting {
		get; private set;
	}


	public bool IsStoryFlag {
		get;
		set;
	}


	/// <summary>
	/// Main story tree from the show reply. onStoryMainShow sorts it so that MainPartIndex,
	/// MainSectionIndex and MainStoryIndex address it by position.
	/// </summary>
	public proto.StoryMainShowReceiveData MainShowData {
		get; private set;
	}

	public proto.StoryMainStartReceiveData MainStartData {
		get; private set;
	}

	public proto.StoryMainEndReceiveData MainEndData {
		get; private set;
	}

	public proto.StorySubShowReceiveData SubShowData {
		get; private set;
	}

	public proto.StorySubStartReceiveData SubStartData {
		get; private set;
	}

	public proto.StorySubEndReceiveData SubEndData {
		get; private set;
	}

	public proto.StoryTeamBattleStartReceiveData TeamBattleStartData {
		get; private set;
	}



	/// <summary>
	/// Position indexes into the sorted show data. The show handlers reset some of them to 0.
	/// _loadMainStoryScript bounds-checks them, but onStoryMainEnd indexes with them directly.
	/// </summary>
	public int MainSectionIndex {
		get;
		set;
	}

	public int MainStoryIndex {
		get;
		set;
	}

	public int MainPartIndex {
		get;
		set;
	}

	/// <summary>
	/// SubCharaIndex, SubSectionIndex and SubStoryIndex address SubShowData.characters, then
	/// sections, then stories.
	/// </summary>
	public int SubCharaIndex {
		get;
		set;
	}

	public int SubSectionIndex {
		get;
		set;
	}

	public int SubStoryIndex {
		get;
		set;
	}

	public int EventMenuIndex {
		get;
		set;
	}

	/// <summary>
	/// Sub id of the latest unlock request, kept so the reply can pass it to the menu's list
	/// refresh.
	/// </summary>
	public int UnlockStorySubId {
		get;
		set;
	}

	public int EventIndex {
		get;
		set;
	}

	public int EventStoryIndex {
		get;
		set;
	}

	// イベントの種別 (タグから開いた時は0)
	public int eventType {
		get;
		set;
	}

	// 一時保存したインデックスを使うか
	public bool isSaveTmpIndex {
		get;
		set;
	}

	// ログ表示中か
	public bool logflg {
		get;
		set;
	}



	/// <summary>
	/// Returns the live list, not a copy, so callers see later Clear calls.
	/// </summary>
	public List<MessageWindowBase.MsgData> LogList {
		get {
			return m_log_list;
		}
	}

	/// <summary>
	/// Set only in the start-reply paths. It chooses which script loader runs and which end request
	/// endStoryScript sends.
	/// </summary>
	public MODE CurrentMode {
		get; private set;
	}

	/// <summary>
	/// Set by StartBattle and cleared by clear(). onStoryBattleResult reads next_part_id from it.
	/// </summary>
	public StoryBattleCsvData BattleCsvData {
		get; private set;
	}

	/// <summary>
	/// When set, leaving a team-battle story goes to GameMgr.ChangeBattleScene instead of the story
	/// menu. The team-battle end handler also reads is_solo from it.
	/// </summary>
	public proto.TeamBattleSceneTransitionInfo TeamBattleTransitionInfo {
		get;
		set;
	}



	public proto.StoryEventShowReceiveData EventShowData {
		get; private set;
	}



	// CPK名
	private string m_soundcpk_name = string.Empty;

	/// <summary>
	/// Example for main story 123, part 2: the path is script/story/main/00123/, the name is
	/// 00123_02, and the talk CSV is story/main/00123.csv.
	/// </summary>
	private static readonly string MAINSTORY_SCRIPT_FILE_PATH_FMT = "script/story/main/{0:d5}/";
	private static readonly string MAINSTORY_SCRIPT_FILE_NAME_FMT = "{0:d5}_{1:d2}";
	private static readonly string MAINSTORY_TALK_CSV_FILE_PATH_FMT = "story/main/{0:d5}.csv";

	/// <summary>
	/// Sub ids are padded to eight digits. For example, story 123, part 2 gives
	/// script/story/sub/00000123/00000123_02, and the talk CSV is story/sub/00000123.csv.
	/// </summary>
	private static readonly string SUBSTORY_SCRIPT_FILE_PATH_FMT = "script/story/sub/{0:d8}/";
	private static readonly string SUBSTORY_SCRIPT_FILE_NAME_FMT = "{0:d8}_{1:d2}";
	private static readonly string SUBSTORY_TALK_CSV_FILE_PATH_FMT = "story/sub/{0:d8}.csv";

	/// <summary>
	/// Keyed by story battle id. For example, battle 45 gives story/deck/00000045.csv.
	/// </summary>
	private static readonly string DECK_CSV_FILE_PATH_FMT = "story/deck/{0:d8}.csv";

	/// <summary>
	/// Names of the two script variables that every script loader sets after a successful loadCSV.
	/// </summary>
	private static readonly string IS_CLEAR_VALUE_NAME = "is_clear";
	private static readonly string BG_VALUE_NAME = "bg";


	/// <summary>
	/// Format argument for the voice bank name that BindCPK uses in intro mode.
	/// </summary>
	private static readonly int CHAPTER_0_STORY_ID = 100;


	/// <summary>
	/// Creates the story battle data container only when none exists yet. The container reports its
	/// result through a callback that only logs a failure, so this method returns true in all
	/// cases.
	/// </summary>
	public bool initialize() {
		clear();
		if(StoryBattleDataContainer.instanceNoCreate == null) {
			TSingleton<StoryBattleDataContainer>.instance.initialize(success => {
				if(success == false) {
					Dbg.LogError("failed! StoryBattleDataContainer::initialize");
				}
			});
		}
		return true;
	}

	/// <summary>
	/// Releases the battle data container if one exists, then deletes this singleton. Callers must
	/// not use the old instance afterwards.
	/// </summary>
	public void release() {
		clear();
		if(StoryBattleDataContainer.instanceNoCreate != null) {
			StoryBattleDataContainer.instanceNoCreate.release();
		}
		TSingleton<StoryMgr>.delete();
	}

	/// <summary>
	/// Resets loaded CSV data, battle data, the log and the pending battle-start callback. Show
	/// data, indexes, mode and state are kept.
	/// </summary>
	public void clear() {
		m_talkdata_list.Clear();
		m_deckdata_list.Clear();
		BattleCsvData = null;
		m_log_list.Clear();

		webStartCallback = null;
	}

	/// <summary>
	/// Advances the current m_state sequence by at most one step per call, so it has to be called
	/// repeatedly, such as every frame.
	/// </summary>
	public void update() {
		switch(m_state) {
		case STATE.INIT:
			switch(m_step) {
			// INIT: step 0 loads the script for CurrentMode and ScriptPartId, and step 1 waits.
			case 0:
				_loadStoryScript();
				m_step = 1;
				break;
			case 1:
				// Script playback waits for both the async script load and the scene manager's isChanging
				// flag, so the first script does not start before the story scene is ready.
				if(m_scriptor.isWaitAsyncLoad() == false && SimpleSceneMgr.instance.isChanging == true) {
					m_scriptor.start();
					m_state = STATE.NONE;
					m_step = 0;
				}
				break;
			}
			break;
		// CHANGE reloads the script while already in the story scene. It fades to black, clears
		// the file loader cache, loads the script, and starts it once loading is done. Unlike
		// INIT, it does not wait on the scene manager.
		case STATE.CHANGE:
			switch(m_step) {
			case 0:
				ScreenEffectMgr.instance.fade(
				                              Color.clear,
				                              Color.black,
				                              0.5f,
				                              Global.LAYER.FADE);
				m_step = 1;
				break;
			// Loading waits until the 0.5 second fade to black is done, so the swap happens off
			// screen.
			case 1:
				if(ScreenEffectMgr.instance.isFade(Global.LAYER.FADE) == false) {
					ServiceLocator<FileLoader>.instance.clearCache();
					_loadStoryScript();
					m_step = 2;
				}
				break;
			// Starts the new script as soon as its async load finishes.
			case 2:
				if(m_scriptor.isWaitAsyncLoad() == false) {
					m_scriptor.start();
					m_state = STATE.NONE;
					m_step = 0;
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Begins the CHANGE sequence in update(). The reload uses the current ScriptPartId, so set it
	/// before calling this.
	/// </summary>
	public void changeStoryScript() {
		m_state = STATE.CHANGE;
		m_step = 0;
	}

	/// <summary>
	/// Pauses the script, stops any running update() sequence, and sends the end request for
	/// CurrentMode with isClear true. The reply handler then picks the next scene. With no script
	/// loaded it returns without sending.
	/// </summary>
	public void endStoryScript() {
		if(m_scriptor == null) {
			return;
		}

		m_scriptor.pause(true);
		m_state = STATE.NONE;

		// The SUB_STORY case covers event stories too, because they are played with CurrentMode
		// SUB_STORY.
		switch(CurrentMode) {
		case MODE.MAIN_STORY:
			StoryMainEndSend(true);
			break;

		case MODE.SUB_STORY:
			StorySubEndSend(true);
			break;
		case MODE.TEAMBATTLE_STORY:
			StoryTeamBattleEndSend();
			break;
		}
	}

	/// <summary>
	/// Requests the story menu scene with a page parameter that points back at where the story came
	/// from. A team-battle story can instead go to a battle scene.
	/// </summary>
	public void backStoryScene() {
		switch(CurrentMode) {
		case MODE.MAIN_STORY: {
			// メインストーリー選択へ戻る
			long _param = Utility.Param.Make((int)StoryMenu.PageID.MainEpisode, 0);
			{
				// Searches every part for the section containing StoryId and reopens the main
				// episode page on that section. If no section matches or there is no show data,
				// the section argument stays 0.
				if(MainShowData != null) {
					foreach(var part in MainShowData.parts) {
						var section = System.Array.Find(part.sections, sectionInfo =>
						System.Array.Exists(sectionInfo.stories, story => story.story_mainid == StoryId));
						if(section != null) {
							_param = Utility.Param.Make((int)StoryMenu.PageID.MainEpisode,
							                            section.story_main_sectionid);
							break;
						}
					}
				}
			}
			// The page and section are packed into one long by Utility.Param.Make and passed as
			// the scene parameter.
			SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_STORY_MENU,
			                                       0,
			                                       _param);
		} break;
		
		case MODE.SUB_STORY: {
			// サブストーリー or キャラクター面談選択へ戻る
			int sceneid;
			// A sub story returns to the character page. Anything else, such as an event story,
			// returns to the event episode page.
			if(m_played_substory_mode == MODE.SUB_STORY) {
				sceneid = (int)StoryMenu.PageID.SubCharType;
			} else {
				sceneid = (int)StoryMenu.PageID.EventEpisode;
			}

			long _param = Utility.Param.Make(sceneid,
			                                 0);
			// The default parameter uses section 0. It is replaced only when the matching show
			// data holds StoryId.
			if(m_played_substory_mode == MODE.SUB_STORY) {
				if(SubShowData != null) {
					foreach(var character in SubShowData.characters) {
						var section = System.Array.Find(character.sections, sectionInfo =>
						System.Array.Exists(sectionInfo.stories, story => story.story_subid == StoryId));
						if(section != null) {
							_param = Utility.Param.Make((int)StoryMenu.PageID.SubCharType,
							                            section.story_sub_sectionid);
							break;
						}
					}
				}
			} else if(m_played_substory_mode == MODE.EVENT_STORY) {
				// イベントストーリーサブ
				if(EventShowData != null) {
					// Event stories are matched by story.sub.story_subid, and the page argument is
					// the event id, not a section id.
					var section = System.Array.Find(EventShowData.events, eventInfo =>
						System.Array.Exists(eventInfo.stories, story => story.sub.story_subid == StoryId));
					if(section != null) {
						_param = Utility.Param.Make((int)StoryMenu.PageID.EventEpisode,
							section.story_eventid);
					}
				}
			}
			SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_STORY_MENU,
			                                       0,
			                                       _param);
		} break;
		
		case MODE.TEAMBATTLE_STORY: {
				// ボス討伐戦引き継ぎシーン指定あり
				long _param = Utility.Param.Make((int)StoryMenu.PageID.MainChapter, 0);

				// The transition info is checked first, so a battle hand-off takes priority over
				// returning to the menu.
				if (TeamBattleTransitionInfo != null) {
					TSingleton<GameMgr>.instance.ChangeBattleScene(TeamBattleTransitionInfo);
				} else {
					SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_STORY_MENU, 0, _param);
				}
			} break;
		}
	}
	// サブストーリーの状態
	public int subStoryMainState(proto.StorySubTypeInfo typeInfo) {
		// Returns 0 at the first story marked new. Otherwise the result reflects only the last
		// story scanned: 1 if it is clear, 2 if it is not, and also 2 when there are no stories.
		int _ret = 2;
		foreach(var chapter in typeInfo.sections) {
			foreach(var story in chapter.stories) {
				_ret = 2;
				if(story.IsClear()) {
					_ret = 1;
				}
				if(story.IsNew()) {
					return 0;
				}
			}
		}
		return _ret;
	}
	// subStoryChrState の戻り値
	public static class SubStoryChrState {
		public const int UNREAD = 0;		// 未読あり
		public const int READTHROUGH = 1;	// 読了
	}
	// サブストーリーの章の状態
	public int subStoryChrState(proto.StorySubSectionInfo sectionInfo) {
		// Same rule over one section. Example: stories [clear, not clear] set _ret to 1 and then
		// back to 2, so the result is 2. Stories [not clear, new] return 0.
		int _ret = 2;
		foreach(var story in sectionInfo.stories) {
			_ret = 2;
			if(story.IsClear()) {
				_ret = 1;
			}
			if(story.IsNew()) {
				return 0;
			}
		}
		return _ret;
	}
	// イベントストーリーの章の状態
	public int eventStoryChrState(proto.StoryEventInfo eventInfo) {
		// Same rule as subStoryChrState, applied to the sub info wrapped in each event story.
		int _ret = 2;
		foreach(var story in eventInfo.stories) {
			_ret = 2;
			if(story.sub.IsClear()) {
				_ret = 1;
			}
			if(story.sub.IsNew()) {
				return 0;
			}
		}
		return _ret;
	}


	/// <summary>
	/// When the battle plugin enables web mode for story battles, the battle id is sent to the
	/// server first and the battle starts only in OnSendBattleId. Otherwise it starts at once.
	/// </summary>
	public void startStoryBattle(int storyBattleId) {
		var btl_id = storyBattleId;
		if(battle.BattlePlugin.IsEnableWeb(BATTLE5_MODE.STORY)) {
			SendBattleId(btl_id, () => StartBattle(btl_id));
		} else {
			StartBattle(btl_id);
		}
	}

	/// <summary>
	/// Keeps the battle row, starts loading the deck CSV, and changes to the battle scene only if
	/// the enemy party and its first enemy both have CSV data. Any missing piece stops it without a
	/// scene change.
	/// </summary>
	private void StartBattle(int storyBattleId) {
		BattleCsvData = TSingleton<StoryBattleDataContainer>.instance.getStoryBattleCsvData(storyBattleId);
		if(BattleCsvData == null) {
			Dbg.LogWarning("null StoryBattleCsvData");
			return;
		}
		// The deck CSV loads asynchronously, so m_deckdata_list may still be empty when this
		// method returns.
		_loadDeckCsvData(storyBattleId);
		// バトルデータ
		if(TSingleton<EnemyPartyDataContainer>.instance == null ||
		   TSingleton<EnemyDataContainer>.instance == null) {
			return;
		}
		// 敵パーティーデータ
		EnemyPartyCsvData enemyPartyCsvData = TSingleton<EnemyPartyDataContainer>.instance.getEnemyPartyCsvData(BattleCsvData.enemyparty_id);
		if(enemyPartyCsvData != null) {
			// Only the first enemy of the party is checked for existence; the enemy data itself is
			// not kept.
			EnemyCsvData enemyData = TSingleton<EnemyDataContainer>.instance.getEnemyCsvData(enemyPartyCsvData.enemy[0].id);
			if(enemyData != null) {
				// Battle scene parameter is 0 for high quality and 1 otherwise. High quality
				// requires the battle row's 3D flag and a system whose memory is not low.
				bool high_Quality = BattleCsvData.is_3d && !Global.isSystemMemoryLow();
				// シーン変更（戦闘）
				SimpleSceneMgr.instance.setNextSceneID((int)SCENE_ID.SCENE_BATTLE,
				                                       (int)BATTLE5_MODE.STORY,
				                                       high_Quality ? 0 : 1,
				                                       scene.SimpleSceneMgr.RENDITION.ONEWAY);
			}
		}
	}

	/// <summary>
	/// Sends the battle id with the selected deck type and its active deck indexes. The callback is
	/// stored for the reply instead of run here.
	/// </summary>
	private void SendBattleId(int storyBattleId, System.Action callback) {
		var data = new proto.StoryStartSendData();
		data.story_battleid = storyBattleId;
		data.deck_arthur_type = TSingleton<CardMgr>.instance.select_deck_arthur_type;
		data.deck_arthur_type_idxs = TSingleton<CardMgr>.instance.GetArthurActiveDeckIndexes();
		proto_cl.ProtoMgr.instance.StoryStartSend(data);
		webStartCallback = callback;
	}

	// StartBattleのbattleIDを送ったのに対する返答。
	public void OnSendBattleId() {
		// The callback is cleared before it runs, so a second reply, or a start from inside the
		// callback, does not run it twice. With no pending callback the reply is ignored.
		if(webStartCallback == null) {
			return;
		}
		var callback = webStartCallback;
		webStartCallback = null;
		callback();
	}

	/// <summary>
	/// Handles the battle outcome. A win continues the story in the next script part; a loss goes
	/// back through backStoryScene.
	/// </summary>
	public void onStoryBattleResult(bool isWin) {
		// With the IsIntroMode flag set, the battle always counts as won. The tutorial progress is sent
		// only for part 0.
		if(TSingleton<GameMgr>.instance.IsIntroMode) {
			isWin = true;
			if(KPIMgr.instance != null && ScriptPartId == 0) {
				KPIMgr.instance.TutorialProgressSend(TUTORIAL_PROGRESS.BATTLE_END);
			}
		}
		// A battle without story data (the simulator's: BattleCsvData is set only by StartBattle) has no next part.
		if(isWin && BattleCsvData != null) {
			// 勝利した場合は次の部分に行く
			ScriptPartId = BattleCsvData.next_part_id;
			// INIT makes update() load the script for the new part once the story scene is set up
			// again.
			m_state = STATE.INIT;
			m_step = 0;
			SimpleSceneMgr.instance.setNextSceneID(
				(int)SCENE_ID.SCENE_STORY,
				0,
				0,
				SimpleSceneMgr.RENDITION.ONEWAY);
		} else {
			// 負けた場合は前の画面に戻る
			backStoryScene();
		}
	}

	/// <summary>
	/// Linear search returning the first row with this id. Duplicate ids resolve to the earliest
	/// row, and an unknown id returns null.
	/// </summary>
	public TalkCsvData getTalkCsvData(long talkId) {
		var id = talkId;
		return System.Linq.Enumerable.FirstOrDefault(m_talkdata_list, data => data.id == id);
	}

	/// <summary>
	/// Maps the member type to a row index in the deck CSV. Indexes outside the loaded rows,
	/// including while the async load is still running, return null.
	/// </summary>
	public DeckCsvData getDeckCsvData(BATTLE5_MEMBER_TYPE memberType) {
		int index = BattleDefs.getUserMemberTypeIndex(memberType);
		if(index < 0 || index >= m_deckdata_list.Count) {
			return null;
		}
		return m_deckdata_list[index];
	}



	/// <summary>
	/// メインストーリー情報更新通知を送る
	/// </summary>
	public void StoryMainShowSend(System.Action callback = null) {
		// The request has no fields. The reply goes to onStoryMainShow, which stores the data and
		// then runs the callback.
		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StoryMainShowSendData _sendData = new proto.StoryMainShowSendData();

		// 通信中フラグを建てる
		onStoryMainShowCB = callback;

		IsConnecting = true;
		_mgr.StoryMainShowSend(_sendData);
	}

	/// <summary>
	/// A negative result code opens an error dialog that goes to the title screen. In that case the
	/// callback does not run and MainShowData keeps its old value.
	/// </summary>
	public void onStoryMainShow(ref proto.StoryMainShowReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;

		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		// データを更新する

		MainShowData = receiveData;
		// ソート処理
		foreach(var part in MainShowData.parts) {
			// セクションをIDの昇順に並べる
			part.sections = part.sections.OrderBy(sectionInfo => sectionInfo.story_main_sectionid).ToArray();
			foreach(var section in part.sections) {
				// ストーリーをIDの昇順に並べる
				section.stories = section.stories.OrderBy(storyInfo => storyInfo.story_mainid).ToArray();
			}
			// Section index resets to 0 after a refresh, and this happens for each part.
			MainSectionIndex = 0;
		}

		// 通信完了後にアクセスされる関数を読んで終了
		if(onStoryMainShowCB != null) {
			onStoryMainShowCB();
		}
	}



	/// <summary>
	/// メインストーリー開始通知を送る
	/// </summary>
	public void StoryMainStartSend() {
		// 通信中フラグを建てる
		ScriptPartId = 0;

		// Sets ScriptPartId to 0 first, so the story always starts from part 00.
		GameMgr gameMgr = TSingleton<GameMgr>.instance;

		IsConnecting = true;
		// With IsIntroMode set, the server is skipped and a successful reply is built locally: seed 0, and
		// cost_initial -1 because costs are not split.
		if(!gameMgr.IsIntroMode) {
			proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

			// 送信データを作る
			proto.StoryMainStartSendData _sendData = new proto.StoryMainStartSendData();

			// メインストーリー識別ID
			_sendData.story_mainid = StoryId;

			_mgr.StoryMainStartSend(_sendData);
		} else {
			proto.StoryMainStartReceiveData _recvData = new proto.StoryMainStartReceiveData();
			proto.CommonReceiveData _commonData = new proto.CommonReceiveData();
			// カード管理システムのコスト分割数(このゲームは分割してない)
			_recvData.cost_initial = -1;
			// シードの発行
			_recvData.seed = 0;
			_commonData.res_code = (int)SV_ERR.NONE;
			onStoryMainStart(ref _recvData, _commonData);
		}
	}

	// 各種エラーチェック. エラー時に状況に応じた処理を行い、falseを返す.
	private bool CheckStoryStart(proto.CommonReceiveData commonData) {
		// Any non-negative code counts as success. Card and sphere overflow and a shortage of AP
		// get their own dialogs; other errors use the default dialog, which only closes. In every
		// failure case the caller stops.
		if(commonData.res_code >= 0) {
			return true;
		}
		switch(commonData.res_code) {
		case (int)SV_ERR.CARD_SIZE_OVER:
			TSingleton<DialogMgr>.instance.openCardLimitErrorDialog();
			break;
		case (int)SV_ERR.SPHR_SIZE_OVER:
			TSingleton<DialogMgr>.instance.openSphrLimitErrorDialog();
			break;
		case (int)SV_ERR.USER_NOTENOUGH_AP:
			// The item-use window is created asynchronously. Its object is destroyed when the
			// component is missing or when the close animation ends.
			UIMgr.create2DAsync("Cmn_WindowItemUse", Global.ANCHOR.C, Global.LAYER.N, loadedObj => {
				var obj = loadedObj;
				if(obj == null) {
					return;
				}
				var window = obj.GetComponent<CmnWindowItemUse>();
				if(window == null) {
					GameObject.Destroy(obj);
					return;
				}
				// Subscribing before Open makes sure the object is cleaned up after the window
				// closes.
				window.endedCloseAnimationFunc += () => {
					GameObject.Destroy(obj);
				};
				window.Open(ITEM_TYPE.AP_HEAL);
			}, null);
			break;
		default:
			TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			break;
		}
		return false;
	}

	/// <summary>
	/// On success it stores the reply and binds the voice bank. Mode, state, talk data and the
	/// story scene request are set only in the bind callback.
	/// </summary>
	public void onStoryMainStart(ref proto.StoryMainStartReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;
		if(!CheckStoryStart(commonData)) {
			return;
		}

		MainStartData = receiveData;

		// The deck list is cleared here, so rows from an earlier story battle are not reused.
		BindCPK(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, StoryId, () => {
			// 完了後にアクセスされる関数を読んで終了
			CurrentMode = MODE.MAIN_STORY;
			m_deckdata_list.Clear();
			m_state = STATE.INIT;
			m_step = 0;
			_loadMainStoryTalkData();
			SimpleSceneMgr.instance.setNextSceneID(
				(int)SCENE_ID.SCENE_STORY,
				0,
				0,
				SimpleSceneMgr.RENDITION.ONEWAY);
		});
	}

	// CPKのバインド
	private void BindCPK(string fileNameFormat, int storyId, System.Action onBound) {
		// The bank name is reset on every call, so a failed lookup leaves it empty instead of
		// holding the previous story's bank.
		m_soundcpk_name = string.Empty;
		// With IsIntroMode set, the voice bank is always the one for story id 100. Otherwise it is looked
		// up from the section that holds StoryId; the storyId parameter is not used here.
		if(TSingleton<GameMgr>.instance.IsIntroMode) {
			// プテパ用
			m_soundcpk_name = string.Format(SoundMgr.STORY_VOICE_FILE_NAME_FORMAT, CHAPTER_0_STORY_ID);
		} else {
			int sectionID = getStorySectionIDFromStoryID(StoryId);
			if(sectionID != -1) {
				m_soundcpk_name = string.Format(fileNameFormat, sectionID);
			}
		}
		// With no bank name the error is logged and onBound still runs, so the story starts
		// without a voice bank.
		if(!string.IsNullOrEmpty(m_soundcpk_name)) {
			ServiceLocator<SoundMgr>.instance.bindCpk(m_soundcpk_name, onBound);
		} else {
			Dbg.LogError("story_id " + StoryId + " の情報が見つかりません");
			onBound();
		}
	}

	/// <summary>
	/// In intro mode no request is sent; a successful empty reply is built locally and handled at
	/// once.
	/// </summary>
	public void StoryMainEndSend(bool isClear) {
		GameMgr gameMgr = TSingleton<GameMgr>.instance;

		IsConnecting = true;
		if(!gameMgr.IsIntroMode) {
			proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

			// 送信データを作る
			proto.StoryMainEndSendData _sendData = new proto.StoryMainEndSendData();
			// The server takes the clear flag as an sbyte: 1 for clear, 0 otherwise.
			_sendData.is_clear = isClear ? (sbyte)1 : (sbyte)0;

			_mgr.StoryMainEndSend(_sendData);
		} else {
			proto.StoryMainEndReceiveData _recvData = new proto.StoryMainEndReceiveData();
			proto.CommonReceiveData _commonData = new proto.CommonReceiveData();
			_commonData.res_code = (int)SV_ERR.NONE;
			onStoryMainEnd(ref _recvData, _commonData);
		}
	}

	/// <summary>
	/// Unbinds the voice bank named by the last BindCPK call and drops the scriptor. Outside intro
	/// mode it then chooses between the result scene and the menu.
	/// </summary>
	public void onStoryMainEnd(ref proto.StoryMainEndReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;

		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		SoundMgr sound = ServiceLocator<SoundMgr>.instance;
		if(sound != null) {
			sound.unbindCpk(m_soundcpk_name);
		}

		GameMgr gameMgr = TSingleton<GameMgr>.instance;

		MainEndData = receiveData;
		m_scriptor = null;

		if(!gameMgr.IsIntroMode) {
			// Reads the clear flag from the show data fetched before this play. A story not yet
			// cleared there counts as a first clear and gets the result screen.
			var mainstory_info = MainShowData.parts[MainPartIndex].sections[MainSectionIndex].stories[MainStoryIndex];
			// 初クリアの場合は報酬リザルトへ
			if(mainstory_info.IsClear() == false) {
				// 通常処理
				if(ResultMgr.instanceNoCreate == null) {
					// リザルト情報初期化
					TSingleton<ResultMgr>.instance.initialize();
				}
				// 戦闘の結果情報 作成
				ResultMgr.instance.setStoryEndData(ref receiveData);
				SimpleSceneMgr.instance.setNextSceneID(
						(int)SCENE_ID.SCENE_RESULT,
						0);
			} else {
				// A replayed story gets no result screen.
				backStoryScene();
			}
		} else {
			IntroMgr introMgr = ServiceLocator<IntroMgr>.instance;
			introMgr.endStoryC0();
		}
	}



	/// <summary>
	/// サブストーリー情報更新通知を送る
	/// </summary>
	public void StorySubShowSend(System.Action callback = null) {
		// The reply goes to onStorySubShow, which resets SubCharaIndex and then runs the callback.
		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StorySubShowSendData _sendData = new proto.StorySubShowSendData();

		// 通信中フラグを建てる
		onStorySubShowCB = callback;

		IsConnecting = true;
		_mgr.StorySubShowSend(_sendData);
	}

	/// <summary>
	/// An error goes to the title screen, and the stored callback does not run.
	/// </summary>
	public void onStorySubShow(ref proto.StorySubShowReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;

		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		SubShowData = receiveData;

		// Only the character index is reset; the section and story indexes keep their values.
		SubCharaIndex = 0;

		// 通信完了後にアクセスされる関数を読んで終了
		if(onStorySubShowCB != null) {
			onStorySubShowCB();
		}
	}



	/// <summary>
	/// イベントストーリー情報更新通知を送る
	/// </summary>
	public void StoryEventShowSend(System.Action callback = null) {
		// The reply goes to onStoryEventShow, which resets the event and menu indexes before the
		// callback.
		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StoryEventShowSendData _sendData = new proto.StoryEventShowSendData();

		// 通信中フラグを建てる
		onStoryEventShowCB = callback;

		IsConnecting = true;
		_mgr.StoryEventShowSend(_sendData);
	}

	/// <summary>
	/// Same error handling as the other show handlers. On success both event indexes return to 0.
	/// </summary>
	public void onStoryEventShow(ref proto.StoryEventShowReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;

		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		EventShowData = receiveData;

		EventIndex = 0;
		EventMenuIndex = 0;

		// 通信完了後にアクセスされる関数を読んで終了
		if(onStoryEventShowCB != null) {
			onStoryEventShowCB();
		}
	}


	/// <summary>
	/// イベントストーリーを解放する
	/// </summary>
	public void StoryEventUnlockSend(int storySubId, System.Action callback = null) {
		// While any request is waiting for a reply, the unlock request is dropped, and its
		// callback is neither stored nor run.
		if(IsConnecting) {
			return;
		}

		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StoryEventUnlockSendData _sendData = new proto.StoryEventUnlockSendData();
		_sendData.story_subid = storySubId;

		// 通信中フラグを建てる
		onStoryEventUnlockCB = callback;
		UnlockStorySubId = storySubId;

		IsConnecting = true;
		_mgr.StoryEventUnlockSend(_sendData);
	}

	/// <summary>
	/// Unlike the show handlers, an unlock error only closes the dialog and stays on the current
	/// screen.
	/// </summary>
	public void onStoryEventUnlock(ref proto.StoryEventUnlockReceiveData receiveData, proto.CommonReceiveData commonData) {
		IsConnecting = false;

		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		if(receiveData != null) {
			// ユーザ情報セット
			if(receiveData.user != null) {
				TSingleton<GameMgr>.instance.setUserInfo(ref receiveData.user);
			}

			// チケットアイテム更新
			if(receiveData.items != null && ItemCache.instance != null) {
				ItemCache.instance.UpdateItemInfoCacheFromArray(receiveData.items);
			}

			// Replaces only the event list inside EventShowData, then refreshes the menu lists at
			// the saved menu index and unlocked sub id.
			EventShowData.events = receiveData.events;

			// メニュー画面を更新する
			TSceneBaseBehaviourSingleton<StoryMenu>.instance.UpdateAllList(EventMenuIndex, UnlockStorySubId);
		}

		// 完了後にアクセスされる関数を読んで終了
		if(onStoryEventUnlockCB != null) {
			onStoryEventUnlockCB();
		}
	}

	/// <summary>
	/// サブストーリー開始通知を送る(キャラクター面談)
	/// </summary>
	public void StorySubStartSend(MODE mode) {
		// Resets the part to 0 and records the mode. The reply is handled by onStorySubStart.
		ScriptPartId = 0;

		// Pass SUB_STORY or EVENT_STORY. This value later decides the return page and which show
		// data onStorySubEnd indexes.
		m_played_substory_mode = mode;
		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StorySubStartSendData _sendData = new proto.StorySubStartSendData();

		// サブストーリー識別ID
		_sendData.story_subid = StoryId;

		// 通信中フラグを建てる
		IsConnecting = true;
		_mgr.StorySubStartSend(_sendData);
	}

	// サブストーリー開始通知を送る(キャラクター面談)
	public void onStorySubStart(ref proto.StorySubStartReceiveData receiveData, proto.CommonReceiveData commonData) {
		// Same flow as onStoryMainStart, but it uses the character voice bank format and the sub
		// talk CSV. It always sets CurrentMode to SUB_STORY.
		IsConnecting = false;
		if(!CheckStoryStart(commonData)) {
			return;
		}

		SubStartData = receiveData;

		// The storyId argument is passed along, but BindCPK finds the section itself from StoryId.
		BindCPK(SoundMgr.CHARACTER_VOICE_FILE_NAME_FORMAT, StoryId, () => {
			CurrentMode = MODE.SUB_STORY;
			m_deckdata_list.Clear();
			m_state = STATE.INIT;
			m_step = 0;
			_loadSubStoryTalkData();
			SimpleSceneMgr.instance.setNextSceneID(
				(int)SCENE_ID.SCENE_STORY,
				0,
				0,
				SimpleSceneMgr.RENDITION.ONEWAY);
		} );
	}

	/// <summary>
	/// サブストーリー終了通知を送る(キャラクター面談)
	/// </summary>
	public void StorySubEndSend(bool isClear) {
		// The reply goes to onStorySubEnd.
		proto_cl.ProtoMgr _mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StorySubEndSendData _sendData = new proto.StorySubEndSendData();
		_sendData.is_clear = isClear ? (sbyte)1 : (sbyte)0;

		// 通信中フラグを建てる
		IsConnecting = true;
		_mgr.StorySubEndSend(_sendData);
	}

	// サブストーリー終了通知を送る(キャラクター面談)
	public void onStorySubEnd(ref proto.StorySubEndReceiveData receiveData, proto.CommonReceiveData commonData) {
		// Drops the scriptor, then opens the result scene when the reply carries a reward;
		// otherwise it goes back to the menu.
		IsConnecting = false;
		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		SubEndData = receiveData;

		m_scriptor = null;

		proto.StorySubInfo subInfo = null;
		// Looks up the played story's info with the index set that matches the recorded mode.
		switch(m_played_substory_mode) {
		case MODE.SUB_STORY:
			subInfo = SubShowData.characters[SubCharaIndex].sections[SubSectionIndex].stories[SubStoryIndex];
			break;
		case MODE.EVENT_STORY:
			subInfo = EventShowData.events[EventIndex].stories[EventStoryIndex].sub;
			break;
		}
		
		UnityEngine.Debug.Log(subInfo);
		if(receiveData.hasReward()) {		//リザルトが必要な場合
			// 通常処理
			if(ResultMgr.instanceNoCreate == null) {
				// リザルト情報初期化
				TSingleton<ResultMgr>.instance.initialize();
			}
			TSingleton<ResultMgr>.instance.setStoryEndData(
				ref receiveData
				);
			SimpleSceneMgr.instance.setNextSceneID(
				(int)SCENE_ID.SCENE_RESULT,
				0);
		} else {
			backStoryScene();
		}
	}

	// ボスストーリー開始通知を送る
	public void StoryTeamBattleStartSend(int storyTeamBattleId) {
		// Resets the part to 0 and sends the team battle id. The reply goes to
		// onStoryTeamBattleStart.
		ScriptPartId = 0;
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		proto.StoryTeamBattleStartSendData sendData = new proto.StoryTeamBattleStartSendData();
		sendData.story_teambattleid = storyTeamBattleId;

		// 通信中フラグを建てる
		IsConnecting = true;
		mgr.StoryTeamBattleStartSend(sendData);
	}

	// ボスストーリー開始通知を送る
	public void onStoryTeamBattleStart(ref proto.StoryTeamBattleStartReceiveData receiveData, proto.CommonReceiveData commonData) {
		// Unlike the main and sub start handlers, no voice bank is bound, so the talk data and
		// scene request follow straight after the error check.
		IsConnecting = false;
		if(!CheckStoryStart(commonData)) {
			return;
		}

		TeamBattleStartData = receiveData;

		// It loads talk data from the sub-story CSV path using StoryId.
		CurrentMode = MODE.TEAMBATTLE_STORY;
		m_deckdata_list.Clear();
		m_state = STATE.INIT;
		m_step = 0;
		_loadTeamBattleStoryTalkData();
		SimpleSceneMgr.instance.setNextSceneID(
				(int)SCENE_ID.SCENE_STORY,
				0,
				0,
				SimpleSceneMgr.RENDITION.ONEWAY);
	}

	/// <summary>
	/// The request has no fields. The reply goes to onStoryTeamBattleEnd.
	/// </summary>
	public void StoryTeamBattleEndSend() {
		proto_cl.ProtoMgr mgr = proto_cl.ProtoMgr.instance;

		// 送信データを作る
		var data = new proto.StoryTeamBattleEndSendData();

		IsConnecting = true;
		mgr.StoryTeamBattleEndSend(data);
	}

	// ボスストーリー終了通知を送る
	public void onStoryTeamBattleEnd(ref proto.StoryTeamBattleEndReceiveData receiveData, proto.CommonReceiveData commonData) {
		// Opens the result scene only when the reply exists and at least one reward field is set.
		// The solo flag comes from TeamBattleTransitionInfo.
		IsConnecting = false;
		if(commonData.res_code < 0) {
			DialogMgr.instance.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		m_scriptor = null;

		// リザルトが必要な場合
		if(receiveData != null && !IsEmptyReward(receiveData)) {
			// 通常処理
			if(ResultMgr.instanceNoCreate == null) {
				// リザルト情報初期化
				TSingleton<ResultMgr>.instance.initialize();
			}
			bool isSolo = TeamBattleTransitionInfo.is_solo == 1 && 
						   true;
			TSingleton<ResultMgr>.instance.setStoryEndData(ref receiveData, ref isSolo);

			SimpleSceneMgr.instance.setNextSceneID(
					(int)SCENE_ID.SCENE_RESULT,
					0);
		} else {
			// 報酬がない/リザルトが必要ない場合は前の画面に戻る
			backStoryScene();
		}
	}

	/// <summary>
	/// メインストーリーの会話データを読み込む
	/// </summary>
	private void _loadMainStoryTalkData() {
		// The list is cleared first, then refilled when the asset arrives. If the asset is missing
		// or not a TextAsset, it stays empty and only a log line is written.
		m_talkdata_list.Clear();

		// 読み込んだ後に呼び出す関数を登録
		string _file_path = string.Format(MAINSTORY_TALK_CSV_FILE_PATH_FMT, StoryId);
		// The file path is captured in the closure for the not-found message.
		ServiceLocator<FileLoader>.instance.loadAsync(_file_path, (path, asset) => {
			TextAsset _textAsset = asset as TextAsset;
			if(_textAsset == null) {
				Dbg.Log("not found! file_path=" + _file_path);
				return;
			}
			_loadMainStoryTalkDataImpl(_textAsset.text);
		});
	}

	/// <summary>
	/// サブストーリーの会話データを読み込む(キャラクター面談)
	/// </summary>
	private void _loadSubStoryTalkData() {
		m_talkdata_list.Clear();

		// 読み込んだ後に呼び出す関数を登録
		string _file_path = string.Format(SUBSTORY_TALK_CSV_FILE_PATH_FMT, StoryId);
		ServiceLocator<FileLoader>.instance.loadAsync(_file_path, (path, asset) => {
			TextAsset _textAsset = asset as TextAsset;
			if(_textAsset == null) {
				Dbg.Log("not found! file_path=" + _file_path);
				return;
			}
			_loadSubStoryTalkDataImpl(_textAsset.text);
		});
	}

	/// <summary>
	/// ボスストーリーの会話データを読み込む
	/// </summary>
	private void _loadTeamBattleStoryTalkData() {
		m_talkdata_list.Clear();

		// 読み込んだ後に呼び出す関数を登録
		var _file_path = string.Format(SUBSTORY_TALK_CSV_FILE_PATH_FMT, StoryId);
		ServiceLocator<FileLoader>.instance.loadAsync(_file_path, (path, asset) => {
			var _textAsset = asset as TextAsset;
			if(_textAsset == null) {
				Dbg.Log("not found! file_path=" + _file_path);
				return;
			}
			_loadTeamBattleStoryTalkDataImpl(_textAsset.text);
		});
	}

	/// <summary>
	/// メインストーリーの会話データを読み込んで格納する
	/// </summary>
	private void _loadMainStoryTalkDataImpl(string csvText) {
		// CSVを開く.
		CSV _csv = new CSV();
		// Each line is id, name, message, voice id. Lines with an empty first field, or one that
		// starts with '#', are skipped, and the cursor still moves to the next line.
		_csv.setData(csvText);

		// 最終行まで読み込み
		while(!_csv.isLineEnd()) {
			// 先頭がコメントかどうか
			string _id = _csv.popString();
			// The emptiness test runs first and guards _id[0] against an empty string.
			if(_id.CompareTo(string.Empty) != 0 && _id[0] != '#') {
				TalkCsvData talkCsvData = new TalkCsvData();

				// ID
				talkCsvData.id = Global.parseLong(_id);
				// キャラクター名
				talkCsvData.name = _csv.popString();
				// 吹き出しメッセージ
				talkCsvData.msg = StrTable.convTag(_csv.popString());
				// 音声ID
				talkCsvData.voice_id = _csv.popInt();

				// Rows keep file order, which decides the winner for duplicate ids in
				// getTalkCsvData.
				m_talkdata_list.Add(talkCsvData);
			}

			// 次の行へ
			_csv.nextLine();
		}
	}

	/// <summary>
	/// サブストーリーの会話データを読み込んで格納する(キャラクター面談)
	/// </summary>
	private void _loadSubStoryTalkDataImpl(string csvText) {
		// CSVを開く.
		CSV _csv = new CSV();
		// Same line format and skip rules as the main-story parser.
		_csv.setData(csvText);

		// 最終行まで読み込み
		while(!_csv.isLineEnd()) {
			// 先頭がコメントかどうか
			string _id = _csv.popString();
			if(_id.CompareTo(string.Empty) != 0 && _id[0] != '#') {
				TalkCsvData talkCsvData = new TalkCsvData();

				// ID
				talkCsvData.id = Global.parseLong(_id);
				// キャラクター名
				talkCsvData.name = _csv.popString();
				// 吹き出しメッセージ
				talkCsvData.msg = StrTable.convTag(_csv.popString());
				// 音声ID
				talkCsvData.voice_id = _csv.popInt();

				m_talkdata_list.Add(talkCsvData);
			}

			// 次の行へ
			_csv.nextLine();
		}
	}

	/// <summary>
	/// ボスストーリーの会話データを読み込んで格納する
	/// </summary>
	private void _loadTeamBattleStoryTalkDataImpl(string csvText) {
		// CSVを開く.
		CSV _csv = new CSV();
		// Same line format and skip rules as the main-story parser.
		_csv.setData(csvText);

		// 最終行まで読み込み
		while(!_csv.isLineEnd()) {
			// 先頭がコメントかどうか
			string _id = _csv.popString();
			if(_id.CompareTo(string.Empty) != 0 && _id[0] != '#') {
				TalkCsvData talkCsvData = new TalkCsvData();

				// ID
				talkCsvData.id = Global.parseLong(_id);
				// キャラクター名
				talkCsvData.name = _csv.popString();
				// 吹き出しメッセージ
				talkCsvData.msg = StrTable.convTag(_csv.popString());
				// 音声ID
				talkCsvData.voice_id = _csv.popInt();

				m_talkdata_list.Add(talkCsvData);
			}

			// 次の行へ
			_csv.nextLine();
		}
	}

	/// <summary>
	/// デッキ情報を読み込む
	/// </summary>
	private void _loadDeckCsvData(int storyBattleId) {
		// The list is cleared at once. Rows appear only after the async load calls
		// _loadDeckCsvDataImpl.
		m_deckdata_list.Clear();
		// Example: battle 45 gives story/deck/00000045.csv.
		string _file_path = string.Format(DECK_CSV_FILE_PATH_FMT, storyBattleId);
		ServiceLocator<FileLoader>.instance.loadAsync(_file_path, (path, asset) =>
		{
			TextAsset _textAsset = asset as TextAsset;
			if(_textAsset == null) {
				Dbg.Log("not found! file_path=" + _file_path);
				return;
			}
			_loadDeckCsvDataImpl(_textAsset.text);
		});
	}

	/// <summary>
	/// デッキ情報を読み込んで格納する
	/// </summary>
	private void _loadDeckCsvDataImpl(string csvText) {
		// Each row holds a name, arthur type, job type and four stats, then BATTLE5_CARD_DECK_MAX
		// card id and level pairs, then DECK_BUDDY_MAX buddy id and level pairs.
		CSV _csv = new CSV();
		_csv.setData(csvText);

		while(!_csv.isLineEnd()) {
			// 先頭がコメントかどうか
			string _id = _csv.popString();
			// Here the first field is the member name, not a numeric id; '#' rows and empty first
			// fields are skipped.
			if(_id.CompareTo(string.Empty) != 0 && _id[0] != '#') {
				DeckCsvData deckCsvData = new DeckCsvData();

				/* 表示用情報 */
				// キャラクター名
				deckCsvData.name = _id;
				// アーサー
				deckCsvData.arthur_type = _csv.popEnum<ARTHUR_TYPE>(ARTHUR_TYPE.NULL);
				// 職業
				deckCsvData.job_type = _csv.popEnum<JOB_TYPE>(JOB_TYPE.NULL);
				// HP
				deckCsvData.hp = _csv.popInt();
				// 攻撃力
				deckCsvData.atkp = _csv.popInt();
				// 知力
				deckCsvData.intp = _csv.popInt();
				// 精神力
				deckCsvData.mndp = _csv.popInt();

				/* 計算用, 内部用情報 */
				// デッキ情報
				deckCsvData.card_infos = new proto.CardInfo[Const.BATTLE5_CARD_DECK_MAX];
				// Every card slot is created even when the card id has no CSV entry. Such a card
				// carries only its id and level.
				for(int j = 0;j < Const.BATTLE5_CARD_DECK_MAX;j++) {
					int card_id = _csv.popInt();
					int lv = _csv.popInt();
					// カードＣＳＶ
					CardCsvData carddata = TSingleton<CardDataContainer>.instance.getCardCsvData(card_id);
					proto.CardInfo card = new proto.CardInfo();
					card.cardid = card_id;
					card.lv = lv;
					// ここから先はCardCsvDataが存在すれば
					if(carddata != null) {
						// 以下は計算式に使う値
						card.lv_max = carddata.lv_max;
						card.love = carddata.love_max;
						card.hp = carddata.param_init.hp;
						card.atkp = carddata.param_init.atkp;
						card.intp = carddata.param_init.intp;
						card.mndp = carddata.param_init.mndp;
						// 作成はしているがシナリオ3-7では使ってない
						card.skill_lv = new short[1];
						for(int k = 0;k < card.skill_lv.Length;k++) {
							// シナリオでは常に1?
							card.skill_lv[k] = 1;
						}
					}
					// Slot order follows the CSV column pairs.
					deckCsvData.card_infos[j] = card;
				}
				// バディ情報
				deckCsvData.buddyInfos = new proto.BuddyInfo[Const.DECK_BUDDY_MAX];
				// Buddy entries keep only the id and level from the CSV.
				for(int j = 0;j < Const.DECK_BUDDY_MAX;j++) {
					int buddy_id = _csv.popInt();
					int lv = _csv.popInt();
					// バディＣＳＶ
					BuddyCsvData buddydata = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddy_id);
					proto.BuddyInfo buddy = new proto.BuddyInfo();
					buddy.buddyid = buddy_id;
					buddy.lv = lv;
					deckCsvData.buddyInfos[j] = buddy;
				}

				// Row position becomes the member index that getDeckCsvData uses.
				m_deckdata_list.Add(deckCsvData);
			}

			// 次のノードへ
			_csv.nextLine();
		}
	}

	/// <summary>
	/// メインストーリースクリプトを読み込む
	/// </summary>
	private void _loadMainStoryScript() {
		// is_clear is 1 only when every index is in range and that story is already cleared. An
		// out-of-range index gives 0 instead of throwing.
		bool _isPlayed = false;
		if(MainShowData != null) {
			// パートを取得する
			proto.StoryMainPartInfo _part = (MainPartIndex < MainShowData.parts.Length)
				? MainShowData.parts[MainPartIndex]
				: null;

			// セクションを取得する
			proto.StoryMainSectionInfo _section = (_part != null && MainSectionIndex < _part.sections.Length)
				? _part.sections[MainSectionIndex]
				: null;

			// ストーリー情報を取得する
			proto.StoryMainInfo _info = (_section != null && MainStoryIndex < _section.stories.Length)
				? _section.stories[MainStoryIndex]
				: null;

			if(_info != null) {
				_isPlayed = _info.IsClear();
			}
		}

		// パス作成
		string _scriptPath = string.Format(MAINSTORY_SCRIPT_FILE_PATH_FMT, StoryId);
		// Example: StoryId 123 and ScriptPartId 2 give script/story/main/00123/00123_02.
		string _scriptName = string.Format(MAINSTORY_SCRIPT_FILE_NAME_FMT, StoryId, ScriptPartId);
		string _completePath = _scriptPath + _scriptName;

		// The scriptor's name has a mode prefix followed by the file name.
		m_scriptor = ScriptorMgr.instance.createScriptor<StoryScriptor>("MainStoryScript:" + _scriptName);
		// When loadCSV returns true, both script variables are set right away. If the async load
		// later reports failure, endStoryScript ends the story and sends the end request with
		// isClear true.
		if(m_scriptor.loadCSV(_completePath, (scriptor, isSuccess) => {
			if(isSuccess == false) {
				endStoryScript();
			}
		})) {
			// ストーリーの背景を設定する
			m_scriptor.setValue(BG_VALUE_NAME, new ScriptorVariableImage(TSceneBaseBehaviourSingleton<Story>.instance.BGImage.gameObject));

			// セーブ済みか設定
			m_scriptor.setValue(IS_CLEAR_VALUE_NAME, new ScriptorVariableInt(_isPlayed ? 1 : 0));
		}
	}

	/// <summary>
	/// サブストーリースクリプトを読み込む(キャラクター面談)
	/// </summary>
	private void _loadSubStoryScript() {
		// Same lookup as the main loader, over SubShowData's character, section and story indexes.
		bool _isPlayed = false;
		if(SubShowData != null) {
			// キャラクターを取得する
			proto.StorySubCharaInfo _chr = (SubCharaIndex < SubShowData.characters.Length)
				? SubShowData.characters[SubCharaIndex]
				: null;
			// セクションを取得する
			proto.StorySubSectionInfo _section = (_chr != null && SubSectionIndex < _chr.sections.Length)
				? _chr.sections[SubSectionIndex]
				: null;

			// ストーリー情報を取得する
			proto.StorySubInfo _info = (_section != null && SubStoryIndex < _section.stories.Length)
				? _section.stories[SubStoryIndex]
				: null;

			if(_info != null) {
				_isPlayed = _info.IsClear();
			}
		}

		// パス作成
		string _scriptPath = string.Format(SUBSTORY_SCRIPT_FILE_PATH_FMT, StoryId);
		// Example: StoryId 123 and ScriptPartId 2 give script/story/sub/00000123/00000123_02.
		string _scriptName = string.Format(SUBSTORY_SCRIPT_FILE_NAME_FMT, StoryId, ScriptPartId);
		string _completePath = _scriptPath + _scriptName;

		m_scriptor = ScriptorMgr.instance.createScriptor<StoryScriptor>("SubStoryScript:" + _scriptName);
		if(m_scriptor.loadCSV(_completePath, (scriptor, isSuccess) => {
			if(isSuccess == false) {
				endStoryScript();
			}
		})) {
			// ストーリーの背景を設定する
			m_scriptor.setValue(BG_VALUE_NAME, new ScriptorVariableImage(TSceneBaseBehaviourSingleton<Story>.instance.BGImage.gameObject));

			// セーブ済みか設定
			m_scriptor.setValue(IS_CLEAR_VALUE_NAME, new ScriptorVariableInt(_isPlayed ? 1 : 0));
		}
	}

	// ボスストーリースクリプトを読み込む
	private void _loadTeamBattleStoryScript() {
		// Reads is_clear from SubShowData's sub-story indexes.
		bool _isPlayed = false;
		if(SubShowData != null) {
			// キャラクターを取得する
			proto.StorySubCharaInfo _chr = (SubCharaIndex < SubShowData.characters.Length)
				? SubShowData.characters[SubCharaIndex]
				: null;
			// セクションを取得する
			proto.StorySubSectionInfo _section = (_chr != null && SubSectionIndex < _chr.sections.Length)
				? _chr.sections[SubSectionIndex]
				: null;

			// ストーリー情報を取得する
			proto.StorySubInfo _info = (_section != null && SubStoryIndex < _section.stories.Length)
				? _section.stories[SubStoryIndex]
				: null;

			if(_info != null) {
				_isPlayed = _info.IsClear();
			}
		}

		// パス作成
		string m_scriptPath = string.Format(SUBSTORY_SCRIPT_FILE_PATH_FMT, StoryId);
		// Uses the sub-story script path format with StoryId.
		string m_scriptName = string.Format(SUBSTORY_SCRIPT_FILE_NAME_FMT, StoryId, ScriptPartId);
		string _completePath = m_scriptPath + m_scriptName;

		m_scriptor = ScriptorMgr.instance.createScriptor<StoryScriptor>("TeamBattleStoryScript:" + m_scriptName);
		if(m_scriptor.loadCSV(_completePath, (scriptor, isSuccess) => {
			if(isSuccess == false) {
				endStoryScript();
			}
		})) {
			// ストーリーの背景を設定する
			m_scriptor.setValue(BG_VALUE_NAME, new ScriptorVariableImage(TSceneBaseBehaviourSingleton<Story>.instance.BGImage.gameObject));

			// セーブ済みか設定
			m_scriptor.setValue(IS_CLEAR_VALUE_NAME, new ScriptorVariableInt(_isPlayed ? 1 : 0));
		}
	}

	/// <summary>
	/// ストーリースクリプトを読み込む
	/// </summary>
	private void _loadStoryScript() {
		// 読み込んだスクリプトがあれば解放する
		if(m_scriptor != null) {
			// The previous scriptor is released before a new one is created.
			m_scriptor.release();
			m_scriptor = null;
		}
		if(ui.story.StorySkipBtn.instance != null) {
			ui.story.StorySkipBtn.instance.setSkip(false);
		}
		if(StoryLog.instance != null) {
			StoryLog.instance.close();
		}
		m_log_list.Clear();

		// Only the MAIN_STORY, SUB_STORY and TEAMBATTLE_STORY modes load a script. The skip
		// button, story log and message log above are reset in every mode.
		switch(CurrentMode) {
		case MODE.MAIN_STORY:
			_loadMainStoryScript();
			break;
			
		case MODE.SUB_STORY:
			_loadSubStoryScript();
			break;
			
		case MODE.TEAMBATTLE_STORY:
			_loadTeamBattleStoryScript();
			break;
		}
	}

	// IDが所属するストーリーのチャプター番号を返す。見つからなかったら-1を返す
	private int getStorySectionIDFromStoryID(int storyId) {
		// Searches main sections by story_mainid first, then sub sections by story_subid, and
		// returns the first section's id. Example: a main story in section 5 returns 5; a story
		// found in neither returns -1.
		var story_id = storyId;
		foreach(var part in MainShowData.parts) {
			foreach(var section in part.sections) {
				var story_info = System.Linq.Enumerable.FirstOrDefault(section.stories, info => info.story_mainid == story_id);
				if(story_info != null) {
					return section.story_main_sectionid;
				}
			}
		}
		// Sub sections are searched only when no main section matched.
		foreach(var chr in SubShowData.characters) {
			var section = System.Linq.Enumerable.FirstOrDefault(chr.sections, sectionInfo =>
				System.Array.Exists(sectionInfo.stories, story => story.story_subid == story_id));
			if(section != null) {
				return section.story_sub_sectionid;
			}
		}
		return -1;
	}

	/// <summary>
	/// True only when all eight reward fields are null.
	/// </summary>
	private bool IsEmptyReward(proto.StoryTeamBattleEndReceiveData data) {
		return
			data.clear_rewards == null &&
			data.new_cards == null &&
			data.new_stack_cards == null &&
			data.new_items == null &&
			data.new_sphrs == null &&
			data.new_buddys == null &&
			data.unlock_notice == null &&
			data.burst_unlock == null;
	}

	/// <summary>
	/// 会話データ
	/// </summary>
	public class TalkCsvData {
		/// <summary>
		/// One talk CSV row. name and msg default to empty strings, so a row that ends early still
		/// has non-null text.
		/// </summary>
		public long id;                // ID
		public int voice_id;           // VoiceID
		public string name = string.Empty;  // キャラクター名
		public string msg = string.Empty;   // メッセージ
	}

	/// <summary>
	/// デッキ情報
	/// </summary>
	public class DeckCsvData {
		/// <summary>
		/// One deck CSV row: display values first, then the card and buddy arrays sized by the deck
		/// constants.
		/// </summary>
		public string name;
		public ARTHUR_TYPE arthur_type;
		public JOB_TYPE job_type;
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
		public proto.CardInfo[] card_infos;
		public proto.BuddyInfo[] buddyInfos;
	}

	/// <summary>
	/// EVENT_STORY is passed to StorySubStartSend and kept in m_played_substory_mode; CurrentMode
	/// is never set to it.
	/// </summary>
	public enum MODE {
		NONE = 0,
		MAIN_STORY,
		SUB_STORY,
		EVENT_STORY,
		TEAMBATTLE_STORY,
	}

	/// <summary>
	/// ステート
	/// </summary>
	enum STATE {
		/// <summary>
		/// NONE is the idle state in which update() does nothing.
		/// </summary>
		NONE = 0,
		INIT,       // 初期化
		CHANGE,     // シーン変更
	}	// enum STATE
}
