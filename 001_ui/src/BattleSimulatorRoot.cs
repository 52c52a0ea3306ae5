/*
 * Runs a battle from locally built simulator settings instead of server responses. Awake
 * initializes the static data containers the battle reads. Start passes the user and card data
 * built by BattleSimulatorParameter into GameMgr and CardMgr, then initializes BattleMgr in story
 * mode. notifyUpdateDisplay applies the seed and admin commands and starts the battle. Log lines
 * are kept in a list, mirrored to a BattleSimulatorCommand component, and can be written to a file
 * with SaveLog.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class BattleSimulatorRoot : SceneBaseBehaviour {
		
	/// <summary>
	/// Created in Start, so AppendLog must not run before Start; SaveLog returns early while this
	/// is still null.
	/// </summary>
	ArrayList m_log_array = null;

	/// <summary>
	/// Reads the singleton on every access, so each use sees the current simulator settings.
	/// </summary>
	protected battle.BattleSimulatorParameter param
	{
		get { return battle.BattleSimulatorParameter.Instance; }
	}

	protected override void Awake()
	{
		base.Awake();

		// データの初期化
		TSingleton<ItemDataContainer>.Instance.initialize();
		TSingleton<StoryBattleDataContainer>.Instance.initialize();
		TSingleton<CardDataContainer>.Instance.initialize();
		TSingleton<SkillDataContainer>.Instance.initialize();
		TSingleton<EnemyDataContainer>.Instance.initialize();
		TSingleton<EnemyLevelupDataContainer>.Instance.initialize();
		TSingleton<EnemyPartyDataContainer>.Instance.initialize();
		// エネミーのAI用
		TSingleton<EnemyAIOrderDataContainer>.Instance.initialize();
		TSingleton<NpcAISituationParamRuleContainer>.Instance.initialize();
		TSingleton<NpcAIDataContainer>.Instance.initialize();
		TSingleton<EnemyUIPosDataContainer>.Instance.initialize();
		// バトル演出
		TSingleton<BattleFxDataContainer>.Instance.initialize();
		TSingleton<NPCEventMgr>.Instance.initialize();
	}

	protected override void Start ()
	{
		base.Start();

		Debug.Log("battle simulator root start a");

		m_log_array = new ArrayList();
		
		// Built locally and passed to onCardShow alongside the card data below.
		proto.CommonReceiveData receive_data = new proto.CommonReceiveData();
//		success info
		receive_data.res_code = 0;
		
		// GameMgrに自分の情報設定
		GameMgr mgr = TSingleton<GameMgr>.Instance;
		proto.UserInfo info = param.user_info;
		mgr.setUserInfo(ref info);
		
		// CardMgrにカード所持情報設定
		CardMgr card_mgr = TSingleton<CardMgr>.Instance;
		// Each read of card_show_data builds new CardInfo objects and continues the uniqid
		// counter, so it is read once and reused.
		proto.CardShowReceiveData card_show_data = param.card_show_data;		
		card_mgr.onCardShow(ref card_show_data, receive_data);
		
		// battleの初期化
		{
			battle.BattleMgr battle_mgr = TSingleton<battle.BattleMgr>.Instance;
			battle_mgr.initialize(BATTLE5_MODE.STORY, true);
		}
	}
	
	protected override void OnDestroy()
	{		
		if(TSingleton<battle.BattleMgr>.Instance != null)
		{
			TSingleton<battle.BattleMgr>.Instance.release();
		}

		base.OnDestroy();
	}

	public override void notifyBeginScene()
	{
		PreloadAssetsMgr mgr = TSingleton<PreloadAssetsMgr>.Instance;
		// Preloads only when the manager exists and scene asset caching is enabled.
		if( mgr != null && mgr.isSceneAssetsCache ){
			// ローディング画面がないのでこっちを読む
			mgr.preloadSceneAssets( scene.SCENE_ID.SCENE_BATTLE );
		}
	}

	public override void notifyUpdateDisplay()
	{
		// Seed and admin commands are applied only when the plugin manager exists; battleStart and
		// notifyPreLoadEnd run either way.
		if(battle.BattlePluginMgr.Instance != null)
		{
			// param.seed was already randomized in BattleSimulatorParameter.Awake when
			// m_is_seed_random > 0.
			battle.BattleParamMgr.Instance.seed = param.seed;
			Debug.Log("battle seed="+battle.BattleParamMgr.Instance.seed);

			// The int flags are appended as text, for example "!shuffle 1".
			battle.BattlePluginMgr.Instance.AdminCmd("!shuffle " + param.is_shuffle);
			battle.BattlePluginMgr.Instance.AdminCmd("!deck_print " + param.is_deck_print);
			battle.BattlePluginMgr.Instance.UserSet(BATTLE5_MEMBER_TYPE.USER1);
		}
		
		battle.BattleMgr battle_mgr = TSingleton<battle.BattleMgr>.Instance;
		battle_mgr.battleStart();
		battle_mgr.notifyPreLoadEnd();
	}

	protected override void registAddScenes()
	{
		base.registAddScenes();
		
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "Party", true ));
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "GetItem", true ));
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene( "BattleUI", true ));
	}

	public void AppendLog(string msg)
	{
		m_log_array.Add(msg);
		
		// Looks the object up by name on every call, so an object named "Instance" with a
		// BattleSimulatorCommand must exist in the scene.
		GameObject go = GameObject.Find("Instance");
		go.GetComponent<BattleSimulatorCommand>().AppendLog(msg);
	}
	
	public void SaveLog(string filepath)
	{
		if(m_log_array == null)
			return;

		FileInfo fi = new FileInfo(filepath);
		// CreateText creates the file, or overwrites it if it already exists.
		StreamWriter w = fi.CreateText();

		// The cast holds because AppendLog is the only writer and adds only strings.
		string[] str = (string[])m_log_array.ToArray(typeof(string));
		for(int i=0; i<str.Length; i++)
		{
			w.WriteLine(str[i]);
		}
		
		w.Flush();
		w.Close();
	}
}
