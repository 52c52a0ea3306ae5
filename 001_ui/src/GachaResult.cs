/*
 * Runs the gacha result scene. It turns the server's play data into a list of ResultData entries
 * and loads and caches the 3D unit, background and camera used for the pull animation. It then
 * walks a step machine that plays the opening effect, reveals each reward, presents new characters
 * and honors, and ends on a summary list. Each STEP maps to coroutine names in m_effectfunc_list,
 * and clicks, the skip button and finishing coroutines all move on through NextStep, which stops
 * the coroutine of the current step and substep by name before starting the next. Initialize must
 * run before any NextStep, because it builds that table and resets m_play_count, which picks the
 * current result; m_effectexpectancys holds a before and an after value that choose the unit,
 * materials and effect names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ui.gacha;
using ui.cmn;
using ui.common;
using ui.cardinfo;
using scene;
using gacha;

// ガチャリザルト.
public class GachaResult : TSceneBaseBehaviourSingleton<GachaResult>
{
	////////////////////////////////////////////////////////////////////////////////
	/// @brief 定義.
	////////////////////////////////////////////////////////////////////////////////

	private static readonly string GACHA_UNIT_PREFAB_PATH = "02_Map_Assets/Gacha/GachaUnit_01000/";
	/// <summary>
	/// Loaded into DirectionCacheObject.gacha_unit_objs at matching indices; DirectionRefObject.set
	/// uses index 2 for LEGEND and index 0 or 1, by pay type, for every other expectancy.
	/// </summary>
	private static readonly string[] GACHA_UNIT_PREFAB_NAMES = new string[]{ "gu_01000", "gu_01001", "gu_03000" };
	private static readonly string GACHA_UNIT_MATERIAL_PATH = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/";
	/// <summary>
	/// Indexed by the integer value of GACHA_EXPECTANCY, so every value passed to
	/// DirectionRefObject.set must stay below this length; LoadResources skips loading for an empty
	/// entry.
	/// </summary>
	private static readonly string[] GACHA_UNIT_MATERIAL_NAMES = new string[]{ "GachaUnit01_12", "GachaUnit01_12", "GachaUnit01_01", "GachaUnit01_11", "GachaUnit01_13", "GachaUnit01_13", "GachaUnit01_13", String.Empty };
	private static readonly string GACHA_BG_PREFAB_PATH = "02_Map_Assets/Gacha/GachaBg_01000/";
	/// <summary>
	/// Index 1 is shown for LEGEND and index 0 for every other expectancy.
	/// </summary>
	private static readonly string[] GACHA_BG_PREFAB_NAMES = new string[]{ "gb_01000", "gb_03000" };
	private static readonly string GACHA_UNIT_CAMERA_NAME = "cm_gu_01000";
	/// <summary>
	/// createLineEffect picks the row by whether the after expectancy is LEGEND and the column by
	/// its _is_rare flag.
	/// </summary>
	private static readonly string[][] LINEEFFECT_OBJ_NAMES = new string[][]{
		new string[]{ "gb_01003", "gb_01004" },
		new string[]{ "gb_03003", "gb_03004" },
	};
	
	/// <summary>
	/// Used by index: 1 poses the unit while loading, 4 plays the opening, 2 starts the reveal and
	/// 3 opens the summary.
	/// </summary>
	private static readonly string[] GACHA_UNIT_ANIM_NAMES = new string[]{ "gu_01000_event00", "gu_01000_event01", "gu_01000_event02", "gu_01000_event03", "gu_01000_event04" };
	/// <summary>
	/// Kept parallel to GACHA_UNIT_ANIM_NAMES, since each play call uses one index for both arrays.
	/// </summary>
	private static readonly string[] GACHA_UNIT_CAMERA_ANIM_NAMES = new string[]{ "cm_gu_01000_event00", "cm_gu_01000_event01", "cm_gu_01000_event02", "cm_gu_01000_event03", "cm_gu_01000_event04" };

	/// <summary>
	/// Filled with the after expectancy plus one, padded to two digits, so an enum value of 2 gives
	/// "ef_Cmn_Gacha03".
	/// </summary>
	private static readonly string EFFECT_FX_NAME_FMT = "ef_Cmn_Gacha{0:d2}";
	/// <summary>
	/// The first slot is the after expectancy plus one and the second is the before expectancy plus
	/// one, so after 4 and before 1 give "ef_Cmn_GachaAfter05_02".
	/// </summary>
	private static readonly string EFFECT_FX_AFTER_NAME_FMT = "ef_Cmn_GachaAfter{0:d2}_{1:d2}";
	private static readonly string EFFECT_2DFX_NAME_FMT = "ef_Cmn_Gacha2D{0:d2}";
	private static readonly string EFFECT_2DFX_AFTER_NAME_FMT = "ef_Cmn_Gacha2DAfter{0:d2}";
	private static readonly string CHANGEEFFECT_FX_NAME = "ef_Cmn_GachaChange00";
	/// <summary>
	/// Filled by createGetEffectFx with a rarity code and a limit break count; a buddy gives
	/// "ef_Exp_CardGet08_00".
	/// </summary>
	private static readonly string CARDGET_FX_NAME_FMT = "ef_Exp_CardGet{0:d2}_{1:d2}";
	/// <summary>
	/// Seconds GachaEffect waits before moving to the extended step when the expectancy changes and
	/// no cut-in plays.
	/// </summary>
	private static readonly float RARITY_CHANGE_FX_TIME = 1.6f;
	
	/// <summary>
	/// Seconds GachaEffect waits before moving to the extended step when a cut-in plays.
	/// </summary>
	private static readonly float CUTIN_PLAY_START_TIME = 1.5f;


	// ステップ.
	enum STEP
	{
		/// <summary>
		/// Has no coroutine; Initialize enters it so that NextStep stops whatever step was running
		/// before loading starts.
		/// </summary>
		Initialize,

		/// <summary>
		/// Entered from LoadResources once the cached objects are set up and posed.
		/// </summary>
		GachaEffect,
		GachaExtendEffect,
		GetSingle,
		/// <summary>
		/// Its coroutine idles, so a click is what moves this step on to Character.
		/// </summary>
		GetSingleEnded,
		GetMultiPreparation,
		GetMultiOnce,
		GetMultiOnceEnded,
		/// <summary>
		/// Holds two substeps: PreCharacterEffect at 0 and CharacterEffect at 1.
		/// </summary>
		Character,
		/// <summary>
		/// Reached only through a click during Character, when the reward icon is not animating.
		/// </summary>
		GetHonor,
		CharacterEnded,
		GetEnd,
		/// <summary>
		/// In this step OnClick has no case, so only the list, the back button or notifyBack act
		/// here.
		/// </summary>
		ShowResult,
		/// <summary>
		/// Has no coroutine; a click or a back press in this step returns to the previous scene.
		/// </summary>
		Ended,
	};


	////////////////////////////////////////////////////////////////////////////////
	/// @brief 変数.
	////////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////////
	/// @brief ガチャの結果データ.
	////////////////////////////////////////
	public class ResultData
	{
		////////////////////////////////////////
		/// @brief 関数.
		////////////////////////////////////////
		// カード判定.
		public bool isCard()
		{
			// Card and stacked card rewards both fill card_csv in CreateResultDataList.
			return ( card_csv != null );
		}
		
		// 共鳴珠判定.
		public bool isSphr()
		{
			return ( sphr_csv != null );
		}
		
		// 共鳴珠判定.
		public bool isChaliceSphr()
		{
			if ( !isSphr() ) {
				return false;
			}

			// A sphere counts here only when its data reports chalice, which decides whether
			// OnDetailButton and createGetEffectFx treat it as a sphere at all.
			return sphr_csv.isChalice();
		}
		
		// バディ判定.
		public bool isBuddy()
		{
			return ( buddy_csv != null );
		}
		
		// 勲章判定.
		public bool isHonor()
		{
			// A non-null but empty array counts as no honor, so GetHonor opens no window for it.
			return ( honor_ids != null && honor_ids.Length > 0 );
		}
		
		// キャラ判定.
		public bool isCharacter()
		{
			// Spheres never count as characters, so they skip the character panels in
			// PreCharacterEffect.
			return ( isCard() || isBuddy() );
		}
		
		// 新キャラ判定.
		public bool isNewCharacter()
		{
			// Gates both SetupRewardIcon's panel setup and PreCharacterEffect's choice between the
			// character presentation and GetEnd.
			return ( isCharacter() && is_new );
		}

		////////////////////////////////////////
		/// @brief 変数.
		////////////////////////////////////////
		public long uniqid;
		/// <summary>
		/// Its reward_typeid keys m_honor_id_list, so GetHonor can remove the entry this result
		/// added.
		/// </summary>
		public proto.RewardInfo reward_info;
		public int num;
		/// <summary>
		/// True when the server's flag is nonzero.
		/// </summary>
		public bool is_new;
		/// <summary>
		/// Present box entries get uniqid 0 and keep the default zero auto fusion counts.
		/// </summary>
		public bool is_present_box;
		public int auto_fusion_used_num;
		public int auto_loveup_used_num;
		/// <summary>
		/// CreateResultDataList sets at most one of these three, chosen by reward type; all stay
		/// null for other reward types.
		/// </summary>
		public CardCsvData card_csv;
		public SphrCsvData sphr_csv;
		public BuddyCsvData buddy_csv;
		/// <summary>
		/// Filled only for DIRECT rewards that the honor manager flags as granting new honors.
		/// </summary>
		public int[] honor_ids;
	};


	////////////////////////////////////////
	/// @brief 演出用オブジェクトのキャッシュ
	////////////////////////////////////////
	private class DirectionCacheObject
	{
		////////////////////////////////////////
		/// @brief 関数
		////////////////////////////////////////
		public void release()
		{
			// Destroys each cached unit, background and camera and nulls its slot, so a later
			// LoadResources finds empty slots and loads them again.
			for ( int i = 0; i < gacha_unit_objs.Length; i++ ) {
				GameObject.Destroy( gacha_unit_objs[i] );
				gacha_unit_objs[i] = null;
			}
			
			for ( int i = 0; i < gacha_bg_objs.Length; i++ ) {
				GameObject.Destroy( gacha_bg_objs[i] );
				gacha_bg_objs[i] = null;
			}

			GameObject.Destroy( gacha_cam_obj );
			gacha_cam_obj = null;
		}
		
		////////////////////////////////////////
		/// @brief 変数
		////////////////////////////////////////
		public GameObject[] gacha_unit_objs = new GameObject[ GACHA_UNIT_PREFAB_NAMES.Length ];
		/// <summary>
		/// Slots follow GACHA_UNIT_MATERIAL_NAMES; LoadResources fills only those for the two
		/// expectancies of the current pull.
		/// </summary>
		public Material[] gacha_unit_mats = new Material[ GACHA_UNIT_MATERIAL_NAMES.Length ];
		public GameObject[] gacha_bg_objs = new GameObject[ GACHA_BG_PREFAB_NAMES.Length ];
		public GameObject gacha_cam_obj;
	};


	////////////////////////////////////////
	/// @brief 演出用オブジェクトの参照
	////////////////////////////////////////
	private class DirectionRefObject
	{
		////////////////////////////////////////
		/// @brief 関数
		////////////////////////////////////////
		public bool initialize( DirectionCacheObject _cache_obj )
		{
			// Without a cache set does nothing, so this must succeed before the first set call.
			if ( _cache_obj == null ) {
				return false;
			}

			cache_obj = _cache_obj;
			return true;
		}

		/// <summary>
		/// Only drops references; the objects themselves are destroyed by
		/// DirectionCacheObject.release, which OnDestroy calls right after this.
		/// </summary>
		public void release()
		{
			gacha_unit_obj = null;
			gacha_bg_obj = null;
			gacha_cam_obj = null;
			is_after = false;
		}

		/// <summary>
		/// Chooses which cached unit and background stand for _expectancy, applies the material for
		/// non-LEGEND values, and activates only the chosen pair. is_after records whether this is
		/// the changed state, which GachaExtendEffect waits for.
		/// </summary>
		public void set( proto.GachaInfo _gacha_info, GACHA_EXPECTANCY _expectancy, bool _is_after )
		{
			if ( cache_obj == null ) {
				return;
			}
			
			// The enum value indexes gacha_unit_mats directly, in the order of
			// GACHA_UNIT_MATERIAL_NAMES.
			int mat_idx = (int)_expectancy;

			is_after = _is_after;
			
			gacha_cam_obj = cache_obj.gacha_cam_obj;
			
			switch ( _expectancy ) {
			// LEGEND uses its own unit and background and keeps that prefab's materials untouched.
			case GACHA_EXPECTANCY.LEGEND: gacha_unit_obj = cache_obj.gacha_unit_objs[2];
				gacha_bg_obj = cache_obj.gacha_bg_objs[1];
				break;
			default:
				gacha_unit_obj = cache_obj.gacha_unit_objs[0];
				// Coin, item and secure coin pay types switch to the second unit prefab; every
				// other pay type keeps the first.
				switch ( _gacha_info.pay_type ) {
				case PAY_TYPE.COIN:
				case PAY_TYPE.ITEM:
				case PAY_TYPE.SECURE_COIN:
					gacha_unit_obj = cache_obj.gacha_unit_objs[1];
					break;
				}
				// Every renderer under the chosen unit, nested children included, receives the
				// material for this expectancy.
				foreach ( var renderer in gacha_unit_obj.GetComponentsInChildren<Renderer>() ){
					renderer.material = cache_obj.gacha_unit_mats[mat_idx];
				}
				gacha_bg_obj = cache_obj.gacha_bg_objs[0];
				break;
			}
			
			// Null slots are skipped; every loaded unit other than the chosen one is deactivated,
			// so at most one shows.
			for ( int i = 0; i < cache_obj.gacha_unit_objs.Length; i++ ) {
				GameObject obj = cache_obj.gacha_unit_objs[i];
				if ( obj == null ) {
					continue;
				}
				obj.SetActive( obj == gacha_unit_obj );
			}
			
			for ( int i = 0; i < cache_obj.gacha_bg_objs.Length; i++ ) {
				GameObject obj = cache_obj.gacha_bg_objs[i];
				if ( obj == null ) {
					continue;
				}
				obj.SetActive( obj == gacha_bg_obj );
			}
		}

		////////////////////////////////////////
		/// @brief 変数
		////////////////////////////////////////
		private DirectionCacheObject cache_obj;
		public GameObject gacha_unit_obj;
		public GameObject gacha_bg_obj;
		public GameObject gacha_cam_obj;
		public bool is_after;
	};


	////////////////////////////////////////
	/// @brief 変数.
	////////////////////////////////////////
	private GachaSelector gachaSelector = new GachaSelector();
	/// <summary>
	/// Drives the replay from the again button; OnDestroy releases it and sets it to null.
	/// </summary>
	public GachaExecutor gachaExecutor = new GachaExecutor();
	
	private GachaMgr m_gacha_mgr;
	/// <summary>
	/// Replaced as a whole by CreateResultDataList at start and on every replay; indexed by
	/// m_play_count and by OnDetailButton.
	/// </summary>
	private List<ResultData> m_result_data_list = new List<ResultData>();

	
	/// <summary>
	/// Together with m_substep this names the running coroutine, which StopEffectFunc uses to stop
	/// it.
	/// </summary>
	private STEP m_step;
	private int m_substep;

	
	[SerializeField]
	private Animation skipButtonAnimation;
	[SerializeField]
	private Animation cardGetListAnimation;
	[SerializeField]
	private Animation sideObjectAnimation;
	[SerializeField]
	private Animation backButtonAnimation;
	[SerializeField]
	private GameObject againButtonObject;
	
	
	[SerializeField]
	private RewardIconL rewardIconL;
	[SerializeField]
	private DynamicPicker cardGetList;
	[SerializeField]
	private GachaRe_HaveInfo haveInfo;
	
	/// <summary>
	/// Number of result entries, set in Initialize; m_play_count is the entry on show and only
	/// GetEnd advances it.
	/// </summary>
	private int m_play_num;
	private int m_play_count;
	/// <summary>
	/// Slot 0 holds the expectancy before the change and slot 1 the one after, both taken from
	/// GachaDefs in Initialize.
	/// </summary>
	private GACHA_EXPECTANCY[] m_effectexpectancys = new GACHA_EXPECTANCY[ 2 ];
	
	/// <summary>
	/// Set once by OnSkipButton and cleared by Initialize; it lets ShowResult stop waiting for the
	/// remaining pulls.
	/// </summary>
	private bool m_is_skip;
	/// <summary>
	/// True while the belt dialog from ShowGiftItem is open; ShowResult waits for it to clear.
	/// </summary>
	private bool m_is_open_belt_window;
	
	/// <summary>
	/// True while the honor window opened by GetHonor is up; OnClick ignores every click meanwhile.
	/// </summary>
	private bool m_disable_click;

	/// <summary>
	/// Built by SetupEffectFunc with a list for every STEP; names are started with
	/// StartCoroutine(string) so StopCoroutine(string) can stop them by the same name.
	/// </summary>
	private Dictionary<STEP, List<string>> m_effectfunc_list = new Dictionary<STEP, List<string>>();
	private DirectionRefObject m_direction_ref_obj = new DirectionRefObject();
	private DirectionCacheObject m_direction_cache_obj = new DirectionCacheObject();
	
	/// <summary>
	/// Each create method destroys the previous instance when its async load completes, and the
	/// matching delete method destroys and clears it.
	/// </summary>
	private GameObject m_effect_fx;
	private GameObject m_effect_fx2d;
	private GameObject m_changeeffect_fx;
	private GameObject m_get_fx;
	private GameObject m_lineeffect_obj;

	/// <summary>
	/// Created asynchronously in LoadResources without being counted in load_count.
	/// </summary>
	private CmnWindow06 presentBoxSendInfoWindow;
	
	/// <summary>
	/// Honor ids from direct rewards, keyed by reward type id; GetHonor removes the entries it
	/// shows, and ShowResult shows whatever remains in one window.
	/// </summary>
	private Dictionary<int, int[]> m_honor_id_list = new Dictionary<int, int[]>();

	
	////////////////////////////////////////////////////////////////////////////////
	/// @brief 初期化.
	////////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////////
	/// @brief 事前初期化.
	////////////////////////////////////////
	protected override IEnumerator PreStart()
	{
		// NGUI sends input that no collider handles to the fall-through object, so taps anywhere
		// on the screen reach OnClick here.
		UICamera.fallThrough = gameObject;
		
		// データはGachaMgrを参照する.
		m_gacha_mgr = ServiceLocator<GachaMgr>.instance;
		// Also resets the honor list and the click and belt flags, so it runs before anything
		// reads them.
		m_result_data_list = CreateResultDataList( m_gacha_mgr.gacha_play_data );
		
		// ガチャリストの作成.
		gachaSelector.Initialize( m_gacha_mgr.gacha_play_data.gacha_list );

		// ガチャ実行.
		gachaExecutor.onCancelGachaFunc += OnCancelGacha;
		// Only a successful replay changes state; the cancel, crystal and failure callbacks all
		// lead to the empty OnCancelGacha.
		gachaExecutor.onGachaReceiveFunc += OnGachaPlayReceive;
		gachaExecutor.onCancelBuyCrystalFunc += OnCancelGacha;
		gachaExecutor.onBuyCrystalFunc += OnCancelGacha;
		gachaExecutor.onFailureExecGachaFunc += OnCancelGacha;
		
		// The step machine starts later, from Initialize, which PostStart hooks to the scene
		// manager's rendition start callback.
		yield return null;
	}
	
	////////////////////////////////////////
	/// @brief 事後初期化.
	////////////////////////////////////////
	protected override IEnumerator PostStart()
	{
		// もう一度ガチャを引くコールバックの設定.
		TMonoBehaviourSingleton<CardInfoWindow>.Instance.gachaagain_cb = OnAgainButton;
		
		// 演出開始時の初期化を登録.
		TSingleton<SimpleSceneMgr>.Instance.rendition_e_start_callback += Initialize;
		
		// カードシーンの位置を調整する
		var addScene1 = m_addscene_list.FirstOrDefault( ( SceneBaseBehaviour.AddScene a ) => {
			// Looks up the CardInfo sub scene registered in registAddScenes; FirstOrDefault gives
			// null if it is absent.
			return ( a.name.CompareTo("CardInfo") == 0 && true );
		});
		if ( addScene1 != null ) {
			// Offsets the CardInfo sub scene root by -50 on z; the SphereInfo root below gets the
			// same offset.
			addScene1.connect_obj.transform.localPosition = new Vector3( 0.0f, 0.0f, -50.0f );
		}
		var addScene2 = m_addscene_list.FirstOrDefault( ( SceneBaseBehaviour.AddScene a ) => {
			return ( a.name.CompareTo("SphereInfo") == 0 && true );
		});
		if ( addScene2 != null ) {
			addScene2.connect_obj.transform.localPosition = new Vector3( 0.0f, 0.0f, -50.0f );
		}
		
		yield return null;
	}

	////////////////////////////////////////
	/// @brief 後処理.
	////////////////////////////////////////
	protected override void OnDestroy()
	{
		// The window came from UIMgr in LoadResources, so this object destroys it itself.
		if ( presentBoxSendInfoWindow != null ) {
			GameObject.Destroy( presentBoxSendInfoWindow.gameObject );
			presentBoxSendInfoWindow = null;
		}

		// References are dropped before the cache destroys the objects they point to.
		m_direction_ref_obj.release();
		m_direction_cache_obj.release();

		deleteEffectFx();
		deleteChangeEffectFx();
		deleteGetEffectFx();
		deleteLineEffect();
		
		// Stops the current step's coroutine by name, so no step keeps touching objects destroyed
		// above.
		StopEffectFunc();
		
		// シーン解除.
		if ( TSingleton<SimpleSceneMgr>.Instance != null ) {
			TSingleton<SimpleSceneMgr>.Instance.rendition_e_start_callback -= Initialize;
		}

		if ( gachaExecutor != null ) {
			gachaExecutor.Release();
			gachaExecutor = null;
		}

		// Unbinds the same card voice packs that LoadResources bound.
		if ( TSingleton<CPKMgr>.Instance != null && ServiceLocator<SoundMgr>.Instance != null )
		{
			foreach ( string file_name in TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CARD_VOICE ) )
			{
				ServiceLocator<SoundMgr>.Instance.unbindCpk( file_name );
			}
		}

		// ガチャ用リソースの解放.
		if ( ServiceLocator<GachaMgr>.Instance != null && TSingleton<SimpleSceneMgr>.Instance != null && (SCENE_ID)TSingleton<SimpleSceneMgr>.Instance.nowSceneID != SCENE_ID.SCENE_GACHARESULT ) {
			// GachaMgr is deleted only while the scene manager reports a scene other than the
			// gacha result; a replay requests the gacha result scene, so the new play data
			// survives.
			ServiceLocator<GachaMgr>.delete();
		}
		
		// 基底.
		base.OnDestroy();
	}


	////////////////////////////////////////////////////////////////////////////////
	/// @brief メソッド
	////////////////////////////////////////////////////////////////////////////////
	public ResultData GetResultData( int idx )
	{
		// Indexes past the end give null, but a negative idx reaches the list indexer and throws.
		if ( idx >= m_result_data_list.Count ) {
			return null;
		}

		return m_result_data_list[idx];
	}

	/// <summary>
	/// Returns the entry for m_play_count; once GetEnd has passed the last entry this returns null.
	/// </summary>
	public ResultData GetResultData()
	{
		return GetResultData( m_play_count );
	}

	#region LoadResources
	/// <summary>
	/// Loads whatever cache slots are still empty and counts the pending loads in load_count, which
	/// each callback decrements. The coroutine spins until that count reaches zero and waits for
	/// FileLoader, then sets the direction objects to the before expectancy, poses the animation
	/// and starts GachaEffect.
	/// </summary>
	private IEnumerator LoadResources()
	{
		rewardIconL.initialize( () => {
			rewardIconL.gameObject.SetActive( false );
		});
		
		// お知らせ等で存在しない場合は作り直してもらう.
		deleteLineEffect();
		
		// Only the materials for the two expectancies of this pull are loaded.
		int[] effect_nos = new int[]{ (int)m_effectexpectancys[0], (int)m_effectexpectancys[1] };

		int load_count = 0;
		
		for ( int i = 0; i < m_direction_cache_obj.gacha_unit_objs.Length; i++ ) {

			// なかったら作り直し.
			int idx = i;
			if ( m_direction_cache_obj.gacha_unit_objs[idx] != null ) {
				continue;
			}
			
			string gacha_unit_name = GACHA_UNIT_PREFAB_NAMES[idx];

			load_count++;
			// Each callback captures its own idx copy, so loads finishing in any order fill the
			// right slot, and the object stays hidden until set picks it.
			GameObjectMgr.create3DAsync( gacha_unit_name, ( GACHA_UNIT_PREFAB_PATH + gacha_unit_name ), null, ( GameObject create_obj ) => {
				m_direction_cache_obj.gacha_unit_objs[idx] = create_obj;
				create_obj.SetActive( false );
				load_count--;
			}, this, AssetBundleDef.RESOURCE_TYPE.GameObject );
		}
		
		for ( int i = 0; i < effect_nos.Length; i++ ) {

			// ガチャのエフェクトのマテリアルは利用データを確認する.
			int idx = i;
			// A value outside the material table is skipped, leaving no material for that
			// expectancy.
			if ( effect_nos[idx] >= GACHA_UNIT_MATERIAL_NAMES.Length ) {
				continue;
			}
			
			// なかったら作り直し.
			if ( m_direction_cache_obj.gacha_unit_mats[effect_nos[idx]] != null ) {
				continue;
			}
			
			string material_name = GACHA_UNIT_MATERIAL_PATH + GACHA_UNIT_MATERIAL_NAMES[effect_nos[idx]];
			// An empty material name means no material is loaded for that expectancy.
			if ( String.IsNullOrEmpty( GACHA_UNIT_MATERIAL_NAMES[effect_nos[idx]] ) ) {
				continue;
			}

			load_count++;
			ServiceLocator<FileLoader>.instance.loadAsync( material_name, ( string _b, UnityEngine.Object _c ) => {
				// Stores null if the loaded asset is not a Material.
				m_direction_cache_obj.gacha_unit_mats[effect_nos[idx]] = _c as UnityEngine.Material;
				load_count--;
			} );
		}
		
		for ( int i = 0; i < m_direction_cache_obj.gacha_bg_objs.Length; i++ ) {

			// なかったら作り直し.
			int idx = i;
			if ( m_direction_cache_obj.gacha_bg_objs[idx] != null ) {
				continue;
			}
			
			string gacha_bg_name = GACHA_BG_PREFAB_NAMES[idx];
			
			load_count++;
			GameObjectMgr.create3DAsync( gacha_bg_name, ( GACHA_BG_PREFAB_PATH + gacha_bg_name ), null, ( GameObject create_obj ) => {
				m_direction_cache_obj.gacha_bg_objs[idx] = create_obj;
				create_obj.SetActive( false );
				load_count--;
			}, this, AssetBundleDef.RESOURCE_TYPE.GameObject );
		}

		// なかったら作り直し.
		if ( m_direction_cache_obj.gacha_cam_obj == null ) {
			
			load_count++;
			GameObjectMgr.create3DAsync( GACHA_UNIT_CAMERA_NAME, ( GACHA_UNIT_PREFAB_PATH + GACHA_UNIT_CAMERA_NAME ), null, ( GameObject create_obj ) => {
				m_direction_cache_obj.gacha_cam_obj = create_obj;
				create_obj.SetActive( false );
				load_count--;
			}, this, AssetBundleDef.RESOURCE_TYPE.GameObject );
		}
		
		// Waits for every counted load; a callback that never fires keeps the coroutine here.
		while ( load_count > 0 ) {
			yield return null;
		}
		
		// Not counted in load_count; a window left over from an earlier load is destroyed before
		// the new one replaces it.
		UIMgr.create2DAsync( "Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, ( GameObject create_obj ) => {
			if ( create_obj == null ) {
				return;
			}
			
			if ( presentBoxSendInfoWindow != null ) {
				GameObject.Destroy( presentBoxSendInfoWindow.gameObject );
			}
			presentBoxSendInfoWindow = create_obj.GetComponent<CmnWindow06>();
			create_obj.SetActive( false );
		}, this );
		
		// These voice packs stay bound until OnDestroy unbinds them.
		ServiceLocator<SoundMgr>.Instance.bindCpks( TSingleton<CPKMgr>.Instance.getCpkFileNameList( CPK_FILE_TYPE.CARD_VOICE ) );
		
		while ( ServiceLocator<FileLoader>.Instance.isLoading() ) {
			yield return null;
		}
		
		//
		// データが出揃ったらセット
		//
		m_direction_ref_obj.initialize( m_direction_cache_obj );
		
		// 演出開始前の状態にする.
		m_direction_ref_obj.set( m_gacha_mgr.gacha_play_info, m_effectexpectancys[0], false );

		// The pose must be in place before GachaEffect starts playing the opening clips.
		yield return StartCoroutine( GachaAnimationInit() );

		// ガチャ演出の再生.
		NextStep( STEP.GachaEffect );
	}

	/// <summary>
	/// Plays clip 1 on the unit and camera only until both report playing, then stops them so both
	/// rest at that clip's pose, and hides the camera until GachaEffect shows it.
	/// </summary>
	private IEnumerator GachaAnimationInit()
	{
		Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
		Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
		
		unit_anim.Play( GACHA_UNIT_ANIM_NAMES[1] );
		cam_anim.Play( GACHA_UNIT_CAMERA_ANIM_NAMES[1] );
		
		while ( !unit_anim.isPlaying || !cam_anim.isPlaying ) {
			yield return null;
		}
		
		unit_anim.Stop();
		cam_anim.Stop();
		
		m_direction_ref_obj.gacha_cam_obj.SetActive( false );
	}

	#endregion LoadResources


	#region GachaEffect
	/// <summary>
	/// Brings in the skip button, creates the opening effect and starts clip 4, then shows the
	/// camera and the rare line effect. With a cut-in or an expectancy change it hands over to
	/// GachaExtendEffect after a fixed wait; otherwise it waits for the clips and goes to the
	/// reveal step for the play type.
	/// </summary>
	private IEnumerator GachaEffect()
	{
		skipButtonAnimation.Play("Cmn_Std_In02_00");
		while ( skipButtonAnimation.isPlaying ) {
			yield return null;
		}
		createEffectFx();
		
		Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
		Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
		
		unit_anim.Play( GACHA_UNIT_ANIM_NAMES[4] );
		cam_anim.Play( GACHA_UNIT_CAMERA_ANIM_NAMES[4] );
		
		// The camera is shown only once its clip is running, so it first appears already at the
		// clip's pose.
		while ( !cam_anim.isPlaying ) {
			yield return null;
		}
		
		m_direction_ref_obj.gacha_cam_obj.SetActive( true );

		createLineEffect(true);
		
		// カットインの再生.
		GachaRe_CutIn cutIn = TMonoBehaviourSingleton<GachaRe_CutIn>.Instance;
		// In this branch the step leaves while the clips may still be playing; GachaExtendEffect
		// waits for them before the reveal.
		if ( cutIn.isValid() || GachaDefs.isGachaEffectChange() ) {
			
			// 先にカットインを演出する場合は、ライン位置調整のため待機時間調整する.
			if ( cutIn.isValid() ) {
				yield return new WaitForSeconds( CUTIN_PLAY_START_TIME );
			}
			else {
				yield return new WaitForSeconds( RARITY_CHANGE_FX_TIME );
			}
			
			NextStep( STEP.GachaExtendEffect );
		}
		else {

			while ( unit_anim.isPlaying || cam_anim.isPlaying ) {
				yield return null;
			}
			
			// 何回引いたか.
			GACHA_PLAY_TYPE type = m_gacha_mgr.gacha_play_type;

			switch ( type ) {
			case GACHA_PLAY_TYPE.SINGLE: NextStep( STEP.GetSingle ); break;
			case GACHA_PLAY_TYPE.MULTI: NextStep( STEP.GetMultiPreparation ); break;
			// Other play types leave the machine in GachaEffect, and OnClick has no case for them
			// either.
			default: break;
			}
		}

		yield break;
	}

	/// <summary>
	/// Plays the cut-in with its voice, or the change effect, swaps the unit to the after
	/// expectancy when it differs, and waits for the unit and camera clips before starting the
	/// reveal step.
	/// </summary>
	private IEnumerator GachaExtendEffect()
	{
		GachaRe_CutIn cutIn = TMonoBehaviourSingleton<GachaRe_CutIn>.Instance;
		if ( cutIn.isValid() ) {
			
			// カットイン演出.
			cutIn.playAnim( GachaRe_CutIn.ANIM_TYPE.IN );
			while ( cutIn.isAnim() ) {
				yield return null;
			}

			// A timeScale of 0 freezes scaled-time animation while the voice plays; the loop
			// advances the cut-in by unscaled time. OnClick and OnSkipButton set it back to 1,
			// since stopping this coroutine mid-loop would leave time frozen.
			Time.timeScale = 0;
			
			cutIn.playAnim( GachaRe_CutIn.ANIM_TYPE.LOOP );
			cutIn.playVoice();

			// 進化の演出.
			if ( GachaDefs.isGachaEffectChange() ) {
				// The unit is swapped while time is frozen, so the change is in place when
				// playback resumes.
				changeAfterGachaUnit();
			}
			
			while ( cutIn.isPlayVoice() ) {
				cutIn.addAnimCurrentTime( Time.unscaledDeltaTime );
			yield return null;
			}
			
			Time.timeScale = 1f;
			
			cutIn.playAnim( GachaRe_CutIn.ANIM_TYPE.OUT );
		}
		else {
			
			// 進化の演出.
			createChangeEffectFx(() => {
				// Runs once the change effect has loaded, at once if there is no change, and also
				// if the effect fails to load.
				changeAfterGachaUnit();
			});
		}

		if ( GachaDefs.isGachaEffectChange() ) {
			// Waits until changeAfterGachaUnit has called set with is_after true.
			while ( !m_direction_ref_obj.is_after ) {
				yield return null;
			}
		}
		
		// Fetched again because changeAfterGachaUnit may have swapped gacha_unit_obj.
		Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
		Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
		
		while ( unit_anim.isPlaying || cam_anim.isPlaying ) {
			yield return null;
		}

		// 何回引いたか.
		GACHA_PLAY_TYPE type = m_gacha_mgr.gacha_play_type;
		
		switch ( type ) {
		case GACHA_PLAY_TYPE.SINGLE: NextStep( STEP.GetSingle ); break;
		case GACHA_PLAY_TYPE.MULTI: NextStep( STEP.GetMultiPreparation ); break;
		}
	}
	#endregion GachaEffect

	#region Get
	/// <summary>
	/// Clears the opening effects and cut-in, plays clip 2, shows the single result on the large
	/// icon with its get effect, and moves to GetSingleEnded when the icon's in animation ends.
	/// </summary>
	private IEnumerator GetSingleEffect()
	{
		ResultData result_data = GetResultData();

		deleteEffectFx();
		deleteChangeEffectFx();
		
		// ここで消しておく.
		GachaRe_CutIn cutIn = TMonoBehaviourSingleton<GachaRe_CutIn>.Instance;
		cutIn.setVisible( false );

		Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
		Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
		
		unit_anim.Play( GACHA_UNIT_ANIM_NAMES[2] );
		cam_anim.Play( GACHA_UNIT_CAMERA_ANIM_NAMES[2] );

		while ( !cam_anim.isPlaying ) {
			yield return null;
		}
		
		m_direction_ref_obj.gacha_cam_obj.SetActive( true );
		
		skipButtonAnimation.Play("Cmn_Std_Out02_00");
		
		rewardIconL.gameObject.SetActive( true );
		// Must come before PlayAnim, so the icon and panels already hold this entry's data.
		SetupRewardIcon( result_data );
		
		rewardIconL.PlayAnim( RewardIconL.ANIM.IN );

		createGetEffectFx( result_data );
		
		while ( rewardIconL.IsPlayAnim() ) {
			yield return null;
		}
		
		NextStep( STEP.GetSingleEnded );
	}

	/// <summary>
	/// Ends the icon animation, then idles until a click moves to Character, where NextStep stops
	/// this coroutine by name.
	/// </summary>
	private IEnumerator GetSingleEndedEffect()
	{
		rewardIconL.EndAnim();
		
		while ( true ) {
			yield return null;
		}
	}

	/// <summary>
	/// The first pull plays the reveal clips and the line effect; each later pull removes the
	/// previous get effect and waits for the icon's out animation.
	/// </summary>
	private IEnumerator GetMultiPreparationEffect()
	{
		Dbg.Log( "GetMultiPreparationEffect() m_play_count:" + m_play_count );
		
		GachaRe_CutIn cutIn = TMonoBehaviourSingleton<GachaRe_CutIn>.Instance;
		cutIn.setVisible( false );

		if( m_play_count == 0 ) {
			Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
			Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
			
			unit_anim.Play( GACHA_UNIT_ANIM_NAMES[2] );
			cam_anim.Play( GACHA_UNIT_CAMERA_ANIM_NAMES[2] );

			while ( !cam_anim.isPlaying ) {
				yield return null;
			}
			
			m_direction_ref_obj.gacha_cam_obj.SetActive( true );
			
			// 1回目用.
			createLineEffect(false);
		}
		else {
			deleteGetEffectFx();
			
			rewardIconL.PlayAnim( RewardIconL.ANIM.OUT );
			while ( rewardIconL.IsPlayAnim() ) {
				yield return null;
			}
		}

		NextStep( STEP.GetMultiOnce );
	}

	/// <summary>
	/// Shows the entry at m_play_count with its get effect and moves to GetMultiOnceEnded when the
	/// icon's in animation ends.
	/// </summary>
	private IEnumerator GetMultiOnceEffect()
	{
		ResultData result_data = GetResultData();
		
		rewardIconL.gameObject.SetActive( true );
		SetupRewardIcon( result_data );
		
		rewardIconL.PlayAnim( RewardIconL.ANIM.IN );
		
		createGetEffectFx( result_data );

		while ( rewardIconL.IsPlayAnim() ) {
			yield return null;
		}
		
		NextStep( STEP.GetMultiOnceEnded );
	}

	/// <summary>
	/// Same idle pattern as GetSingleEndedEffect, waiting for a click to reach Character.
	/// </summary>
	private IEnumerator GetMultiOnceEndedEffect()
	{
		rewardIconL.EndAnim();

		while ( true ) {
			yield return null;
		}
	}
	#endregion Get

	#region Character
	/// <summary>
	/// Substep 0 of Character. A new character clears the icon and effects and advances to substep
	/// 1, CharacterEffect; any other result goes straight to GetEnd, skipping GetHonor, so its
	/// honors remain in m_honor_id_list for ShowResult.
	/// </summary>
	private IEnumerator PreCharacterEffect()
	{
		ResultData result_data = GetResultData();
		
		if ( result_data.isNewCharacter() ) {
			deleteGetEffectFx();
			deleteLineEffect();
			
			rewardIconL.PlayAnim( RewardIconL.ANIM.OUT );
			
			while ( rewardIconL.IsPlayAnim() ) {
				yield return null;
			}

			rewardIconL.gameObject.SetActive( false );
			
			// 演出が終わったところで次のサブステップを呼び出す.
			NextStep( m_step, m_substep + 1 );
		}
		else {
			NextStep( STEP.GetEnd );
		}
		yield return null;
	}

	/// <summary>
	/// Brings in the rarity, character, buddy and comment panels with voices, waits for all four,
	/// starts the rarity effect and idles until a click moves to GetHonor.
	/// </summary>
	private IEnumerator CharacterEffect()
	{
		deleteGetEffectFx();
		deleteLineEffect();
		
		rewardIconL.gameObject.SetActive( false );
		
		// キャラクターカード周りの演出を再生する.
		{
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.inout( true );
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.inout( true );
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.playVoice();
			
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.inout( true );
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.playVoice();
			
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.inout( true );
		}
		
		while ( TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Chr>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Comment>.Instance.isAnim() ) {
			yield return null;
		}
		
		// 待機.
		TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.playFX();

		while ( true ) {
			yield return null;
		}
	}

	/// <summary>
	/// Takes the four panels out, removes the rarity effect, waits for every panel to finish, then
	/// moves to GetEnd.
	/// </summary>
	private IEnumerator CharacterEndedEffect()
	{
		rewardIconL.gameObject.SetActive( false );
		
		// キャラクターカード周りの演出を再生する.
		{
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.inout( false );
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.deleteFX();
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.inout( false );
			
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.inout( false );
			
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.inout( false );
		}
		
		while ( TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Chr>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.isAnim()
			||	TMonoBehaviourSingleton<GachaRe_Comment>.Instance.isAnim() ) {
			yield return null;
		}

		NextStep( STEP.GetEnd );
		yield return null;
	}

	/// <summary>
	/// Calls inout on the four panels with a second true argument, then opens the honor window for
	/// this result if it has honors.
	/// </summary>
	private IEnumerator GetHonor()
	{
		TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.inout( true, true );

		TMonoBehaviourSingleton<GachaRe_Chr>.Instance.inout( true, true );

		TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.inout( true, true );

		TMonoBehaviourSingleton<GachaRe_Comment>.Instance.inout( true, true );

		// 勲章があれば表示する.
		ResultData result_data = GetResultData();
		if ( result_data.isHonor() ) {
			// Removing the entry keeps ShowResult from showing these honors a second time.
			m_honor_id_list.Remove( result_data.reward_info.reward_typeid );

			m_disable_click = true;
			// ウォール作成依頼操作
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			TSingleton<HonorMgr>.Instance.OpenGetHonorWindow( result_data.honor_ids, () => {
				// ウォール解除依頼操作
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				// 入力解除
				m_disable_click = false;
			});
			// Idles until a click, which OnClick ignores while m_disable_click stays set by the
			// open honor window.
			while ( true ) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Advances to the next entry; for a multi pull of 10, the tenth pass makes m_play_count 10 and
	/// goes to ShowResult, and any other play type always goes to ShowResult.
	/// </summary>
	private IEnumerator GetEnd()
	{
		m_play_count += 1;

		switch ( m_gacha_mgr.gacha_play_type ) {
		default:
			NextStep( STEP.ShowResult );
			break;
		case GACHA_PLAY_TYPE.MULTI:
			if ( m_play_count < m_play_num ) {
				NextStep( STEP.GetMultiPreparation );
			} else {
				NextStep( STEP.ShowResult );
			}
			break;
		}
		
		yield return null;
	}
	#endregion Character

	#region ShowResult
	/// <summary>
	/// Plays clip 3, clears every effect and panel, then brings in the summary list with the
	/// present box notice, auto fusion popups, belt dialog and any honors not shown yet, and idles.
	/// </summary>
	private IEnumerator ShowResult()
	{
		//最後の演出になるまで待つ
		while ( m_play_num != 1 && m_play_count < m_play_num && !m_is_skip ) {
			yield return null;
		}

		// 演出.
		{
			Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
			Animation cam_anim = m_direction_ref_obj.gacha_cam_obj.GetComponentInChildren<Animation>();
			
			unit_anim.Play( GACHA_UNIT_ANIM_NAMES[3] );
			cam_anim.Play( GACHA_UNIT_CAMERA_ANIM_NAMES[3] );
			
			while ( !cam_anim.isPlaying ) {
				yield return null;
			}
			
			m_direction_ref_obj.gacha_cam_obj.SetActive( true );
		}

		// キャラクターカード周りの演出を再生する.
		{
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.inout( false, true );
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.deleteFX();
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.inout( false, true );
			
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.inout( false, true );
			
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.inout( false, true );
		}
		
		deleteEffectFx();
		deleteChangeEffectFx();
		deleteGetEffectFx();
		
		GachaRe_CutIn cutIn = TMonoBehaviourSingleton<GachaRe_CutIn>.Instance;
		cutIn.setVisible( false );

		deleteLineEffect();
		
		if ( rewardIconL.gameObject.activeSelf ) {
			rewardIconL.PlayAnim( RewardIconL.ANIM.OUT );
		}
		
		skipButtonAnimation.Play("Cmn_Std_Out02_00");
		
		while ( rewardIconL.IsPlayAnim() ) {
			yield return null;
		}

		rewardIconL.gameObject.SetActive( false );
		
		// Entries sent to the present box; is_only_sphr is true when none of them is a card or
		// buddy, which picks body text 12 over 11.
		var present = from a in m_result_data_list
					  where a.is_present_box
					  select a;

		var present_count = present.Count();
		bool is_only_sphr = ( present.Where(a => a.isCard()).Count() <= 0 && present.Where(a => a.isBuddy()).Count() <= 0 );
		
		// With no present box entries the notice window is not shown.
		if ( present_count > 0 ) {
			ShowSendPresentBoxInfo( is_only_sphr );
		}
		
		// 自動合成結果ポップアップ表示
		AutoFusionResultExecutor result_executor = new AutoFusionResultExecutor();
		// Shows the auto fusion and love-up results from the server data.
		result_executor.execAutoFusionResult( m_gacha_mgr.gacha_play_data.auto_fusion_result, m_gacha_mgr.gacha_play_data.auto_loveup_result );
		
		TMonoBehaviourSingleton<GachaRe_Black>.Instance.inout( true );
		
		cardGetListAnimation.gameObject.SetActive( true );		
		cardGetListAnimation.Play("Cmn_Std_In04_01");
		sideObjectAnimation.Play("Cmn_Std_In02_00");
		backButtonAnimation.Play("Cmn_Std_In02_00");
		
		while ( cardGetListAnimation.isPlaying ) {
			yield return null;
		}

		// Hides the character and buddy panels after the summary list has finished animating in.
		TMonoBehaviourSingleton<GachaRe_Chr>.Instance.setVisible( false );
		TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.setVisible( false );

		// 報酬にベルトがあるかどうか.
		ShowGiftItem( m_gacha_mgr.gacha_play_data );

		// ウォール作成依頼操作
		TSingleton<ScreenEffectMgr>.Instance.createWall();
		
		// Waits until the belt dialog's close callback clears m_is_open_belt_window; without gifts
		// the flag is already false.
		while ( m_is_open_belt_window ) {
			yield return null;
		}
		
		// Flattens the remaining entries into one array, so two entries holding {1,2} and {3} open
		// one window with 1,2,3.
		if ( m_honor_id_list.Count > 0 ) {
			
			List<int> all_list = new List<int>();
			List<int[]> values_list = m_honor_id_list.Values.ToList();
			for ( int i = 0; i < m_honor_id_list.Count; i++ ) {
				for ( int j = 0; j < values_list[i].Length; j++ ) {
					all_list.Add( values_list[i][j] );
				}
			}
			
			// ウォール作成依頼操作
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			TSingleton<HonorMgr>.Instance.OpenGetHonorWindow( all_list.ToArray(), () => {
				// ウォール解除依頼操作
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
			});
		}
		else {
			// ウォール解除依頼操作
			TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
		}
		
		// The summary step has no further work; this keeps the coroutine until the scene leaves.
		while ( true ) {
			yield return null;
		}
	}

	/// <summary>
	/// Moves the machine one step per click, replacing whichever step is idling or still animating.
	/// Steps with no case, such as Initialize and ShowResult, ignore clicks.
	/// </summary>
	private void OnClick()
	{
		Dbg.Log( "OnClick: step=" + m_step + "/" + m_substep + " disable=" + m_disable_click + " play_count=" + m_play_count + "/" + m_play_num );

		if ( m_disable_click ) {
			return;
		}

		// Undoes the freeze of GachaExtendEffect, since the step change below stops that coroutine
		// by name.
		Time.timeScale = 1f;
		
		// Stops all voices so a panel that is skipped past does not keep speaking.
		TMonoBehaviourSingleton<GachaRe_Chr>.Instance.stopVoice();
		TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.stopVoice();
		TMonoBehaviourSingleton<GachaRe_CutIn>.Instance.stopVoice();

		switch ( m_step ) {
		case STEP.GachaEffect:
			// Same branch as the natural end of GachaEffect, skipping its waits.
			if ( TMonoBehaviourSingleton<GachaRe_CutIn>.Instance.isValid()
			||	 GachaDefs.isGachaEffectChange() ) {
				NextStep( STEP.GachaExtendEffect );
			}
			else {
				switch ( m_gacha_mgr.gacha_play_type ) {
				case GACHA_PLAY_TYPE.SINGLE:
					NextStep( STEP.GetSingle );
					break;
				case GACHA_PLAY_TYPE.MULTI:
					NextStep( STEP.GetMultiPreparation );
					break;
				}
			}
			break;
		case STEP.GachaExtendEffect:
			switch ( m_gacha_mgr.gacha_play_type ) {
			case GACHA_PLAY_TYPE.SINGLE:
				NextStep( STEP.GetSingle );
				break;
			case GACHA_PLAY_TYPE.MULTI:
				NextStep( STEP.GetMultiPreparation );
				break;
			}
			break;
		case STEP.GetSingle:
			NextStep( STEP.GetSingleEnded );
			break;
		case STEP.GetSingleEnded:
			NextStep( STEP.Character );
			break;
		case STEP.GetMultiPreparation:
			NextStep( STEP.GetMultiOnce );
			break;
		case STEP.GetMultiOnce:
			NextStep( STEP.GetMultiOnceEnded );
			break;
		case STEP.GetMultiOnceEnded:
			NextStep( STEP.Character );
			break;
		case STEP.Character:
			// While the icon's out animation from PreCharacterEffect is playing, the click is
			// dropped.
			if ( !rewardIconL.IsPlayAnim() ) {
				NextStep( STEP.GetHonor );
			}
			break;
		case STEP.GetHonor:
			NextStep( STEP.CharacterEnded );
			break;
		case STEP.CharacterEnded:
			NextStep( STEP.GetEnd );
			break;
		case STEP.Ended:
			// Ended has no coroutine, so leaving the scene is its only action.
			BackPrevScene();
			break;
		}
	}

	/// <summary>
	/// Opens the detail view for entry idx: cards use CardInfoWindow, and chalice spheres and
	/// buddies use their own scenes. Other entries, and indexes past the list, open nothing.
	/// </summary>
	public void OnDetailButton( int idx )
	{
		ResultData result_data = GetResultData( idx );
		if ( result_data == null ) {
			return;
		}
		
		if ( result_data.isCard() ) {
			TMonoBehaviourSingleton<CardInfoWindow>.Instance.set( CardUtility.GetCardInfoFromID( result_data.uniqid, result_data.reward_info.reward_typeid ), result_data.is_new );

			// GachaResultシーン経由でCardInfoに遷移した場合、光属性バディを10枚常に装備したカードになる(フレンドと同じ)仕様であったが、
			// なぜかデータ取りはローカルのカード情報で行っていたため、fusion画面への遷移を禁止していた。
			// 仕様が変わり、仮装備しかしなくなったのでfusion遷移を普通に可能にしておく。
			TMonoBehaviourSingleton<CardInfoWindow>.Instance.open( CardInfoWindow.DECIDEBTN_TYPE.FUSION, true, true, 0, CardInfoWindow.BACKBTN_TYPE.CLOSE);
		}
		else if ( result_data.isChaliceSphr() ) {
			SphrInfoScene.Instance.Open( TSingleton<CardMgr>.Instance.GetSphereInfo( result_data.uniqid ), false, result_data.is_new );
		}
		else if ( result_data.isBuddy() ) {
			BuddyInfoScene.Instance.Open( TSingleton<CardMgr>.Instance.GetBuddyInfo( result_data.uniqid ), false, result_data.is_new );
		}
	}

	private void OnBackButton()
	{
		BackPrevScene();
	}

	/// <summary>
	/// Removes Initialize from the rendition end callback, then pops back to the previous scene.
	/// </summary>
	private void BackPrevScene()
	{
		TSingleton<SimpleSceneMgr>.Instance.rendition_s_end_callback -= Initialize;

		TSingleton<SimpleSceneMgr>.Instance.pop( true );
	}

	private void OnAgainButton()
	{
		// Replays with the gacha info Initialize took from the selector; a successful result
		// arrives in OnGachaPlayReceive.
		gachaExecutor.ExecGacha( gachaSelector, m_gacha_mgr.gacha_play_info, GachaExecutor.ExecutionType.GachaResult );
	}

	/// <summary>
	/// Cancel, crystal purchase and failure all land here and change nothing, leaving the summary
	/// on screen.
	/// </summary>
	private void OnCancelGacha()
	{
	}

	/// <summary>
	/// Resets time and voices, then jumps ahead once until the next Initialize.
	/// </summary>
	private void OnSkipButton()
	{
		Time.timeScale = 1f;
		
		TMonoBehaviourSingleton<GachaRe_Chr>.Instance.stopVoice();
		TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.stopVoice();
		TMonoBehaviourSingleton<GachaRe_CutIn>.Instance.stopVoice();
		
		// スキップ済みは無視.
		if ( m_is_skip ) {
			return;
		}
		
		// スキップ.
		m_is_skip = true;
		

		// 最終結果までスキップする.
		switch ( m_gacha_mgr.gacha_play_type ) {
		// A single pull jumps to its one reveal; a multi pull jumps to the summary, which sees
		// m_is_skip and stops waiting.
		case GACHA_PLAY_TYPE.SINGLE: NextStep( STEP.GetSingle ); break;
		case GACHA_PLAY_TYPE.MULTI: NextStep( STEP.ShowResult ); break;
		}
	}

	/// <summary>
	/// Hides the summary, rebuilds the result list and selector from the new play data, closes card
	/// info and requests this scene again.
	/// </summary>
	private void OnGachaPlayReceive( proto.GachaPlay2ReceiveData _data )
	{
		TMonoBehaviourSingleton<GachaRe_Black>.Instance.inout( false );
		
		cardGetListAnimation.gameObject.SetActive( false );		
		cardGetListAnimation.Play("Cmn_Std_Out04_01");
		sideObjectAnimation.Play("Cmn_Std_Out02_00");
		backButtonAnimation.Play("Cmn_Std_Out02_00");
		
		m_result_data_list = CreateResultDataList( _data );
		gachaSelector.Initialize( _data.gacha_list );
		
		// カード情報を閉じる
		TMonoBehaviourSingleton<CardInfoWindow>.Instance.close();
		
		// The transition waits while no FileLoader exists or while it is still loading.
		TSingleton<SimpleSceneMgr>.Instance.setNextSceneID( SCENE_ID.SCENE_GACHARESULT, 0, 0, SimpleSceneMgr.RENDITION.DEFAULT, true, ( ) => {
			FileLoader file_loader = ServiceLocator<FileLoader>.Instance;
			
			if ( file_loader == null ) {
				return false;
			}
			
			return ( file_loader.isLoading() == false );

		});
	}

	/// <summary>
	/// Hands the back press to an open card info or sphere info view first; otherwise back only
	/// works on the summary.
	/// </summary>
	public override void notifyBack()
	{
		// カード情報が開いていたらカード側に処理を移譲
		if ( TMonoBehaviourSingleton<CardInfoWindow>.Instance.isOpen() )
		{
			TMonoBehaviourSingleton<CardInfoWindow>.Instance.notifyBack();

			return;
		}

		// 共鳴珠情報が開いていたら共鳴珠側に処理を移譲
		if ( SphrInfoScene.Instance != null && SphrInfoScene.Instance.IS_OPEN == true )
		{
			SphrInfoScene.Instance.notifyBack();

			return;
		}
		
		// A back press during the pull steps is ignored.
		switch ( m_step ) {
		case STEP.ShowResult:
		case STEP.Ended:
			BackPrevScene();
			break;
		}
	}
	#endregion ShowResult

	#region Methods
	/// <summary>
	/// Resets the counters from the current result list, picks both expectancies, builds the step
	/// table, sets up the list, again button and cut-in, and starts LoadResources.
	/// </summary>
	private void Initialize()
	{
		m_is_skip = false;
		m_play_num = m_result_data_list.Count;

		// カウンターを0にする.
		m_play_count = 0;
		
		// 履歴のクリア.
		TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.clear();
		
		// Slot 0 asks GachaDefs for the before value and slot 1 for the after value.
		for ( int i = 0; i < 2; i++ ) {
			
			bool is_after = ( i != 0 ? true : false );
			
			m_effectexpectancys[i] = GachaDefs.getGachaEffectExpectancy( is_after );
		}

		// Must run before NextStep, whose table lookup throws while the table is empty.
		SetupEffectFunc();
		
		// 「ガチャをもう一度」表示.
		againButtonObject.SetActive( gachaSelector.IsExistsGachaInfo( m_gacha_mgr.gacha_play_info.gachaid ) );
		
		// 「ガチャをもう一度」有効.
		if ( againButtonObject.activeSelf ) {
			// Replaces the play info with the selector's matching entry, which OnAgainButton and
			// haveInfo then use.
			m_gacha_mgr.gacha_play_info = gachaSelector.FindGachaInfoFromGachaID( m_gacha_mgr.gacha_play_info.gachaid );
		}

		// リストの初期化.
		cardGetList.setItemCount( m_play_num );
		cardGetList.setItemIndex( 0, false );
		cardGetList.updateItems();
		
		haveInfo.UpdateDisp( m_gacha_mgr.gacha_play_data.user, m_gacha_mgr.gacha_play_info.pay_type, m_gacha_mgr.gacha_play_info.pay_typeid );
		
		// Initialize has no coroutine, so this only stops the previous step's coroutine and
		// records the step.
		NextStep( STEP.Initialize );
		
		TMonoBehaviourSingleton<GachaRe_Black>.Instance.setVisible( false );
		TMonoBehaviourSingleton<GachaRe_CutIn>.Instance.setVisible( false );
		
		TMonoBehaviourSingleton<GachaRe_CutIn>.Instance.set( m_gacha_mgr.gacha_play_data );

		gachaExecutor.Initialize();
		
		// The step machine resumes from LoadResources, which ends by entering GachaEffect.
		StartCoroutine( LoadResources() );
	}

	/// <summary>
	/// Stops the coroutine of the current step and substep by name. It returns early before
	/// SetupEffectFunc has run, for a step with no list, and for a substep past the list's end.
	/// </summary>
	private void StopEffectFunc()
	{
		if ( m_effectfunc_list.Count <= 0 ) {
			return;
		}

		if ( m_effectfunc_list.ContainsKey( m_step ) == false ) {
			return;
		}
		
		List<string> effectfunc = m_effectfunc_list[m_step];
		if ( effectfunc == null ) {
			return;
		}

		if ( m_substep >= effectfunc.Count ) {
			return;
		}
		
		StopCoroutine( effectfunc[m_substep] );
	}

	/// <summary>
	/// Stops the running coroutine, records the new step and substep, and starts the coroutine
	/// named there; NextStep(STEP.Character, 1) starts "CharacterEffect". An empty list, or a
	/// substep past its end, only records the step.
	/// </summary>
	private void NextStep( STEP _step, int _substep = 0 )
	{
		Dbg.Log( "NextStep: now=" + m_step + "/" + m_substep + " next=" + _step + "/" + _substep );

		StopEffectFunc();
		
		m_step = _step;
		m_substep = _substep;
		
		// The indexer throws for a missing key, so SetupEffectFunc must have filled the table
		// first.
		if ( m_effectfunc_list[m_step].Count == 0 ) {
			return;
		}
		
		if ( m_substep >= m_effectfunc_list[m_step].Count ) {
			return;
		}
		
		StartCoroutine( m_effectfunc_list[m_step][m_substep] );
	}

	/// <summary>
	/// Builds one ResultData per DIRECT or PRESENT_BOX reward, attaching the CSV data that matches
	/// the reward type and any new honors. It also resets the honor list and the click and belt
	/// flags when rewards exist, and tells haveInfo which owned counts to show.
	/// </summary>
	private List<ResultData> CreateResultDataList( proto.GachaPlay2ReceiveData _data )
	{
		List<ResultData> result_data_list = new List<ResultData>();
		
		bool have_card = false;
		bool have_sphr = false;
		bool have_buddy = false;
		
		if ( _data.rewards != null ) {

			m_honor_id_list.Clear();

			m_disable_click = false;
			m_is_open_belt_window = false;

			for ( int i = 0, max = _data.rewards.Length; i < max; i++ ) {

				proto.ResultRewardInfo reward_data = _data.rewards[i];
				
				// reward_adds is read in parallel with rewards by index.
				GACHA_RESULT_ADD_TYPE reward_add_type = (GACHA_RESULT_ADD_TYPE)_data.reward_adds[i];
				
				CardCsvData card_csv = null;
				SphrCsvData sphr_csv = null;
				BuddyCsvData buddy_csv = null;

				int[] honor_ids = null;
				// Only DIRECT rewards flagged as granting a new honor are recorded; Dictionary.Add
				// throws ArgumentException if two such rewards share a type id.
				if ( reward_add_type == GACHA_RESULT_ADD_TYPE.DIRECT && TSingleton<HonorMgr>.Instance.IsHonorNewHonor( reward_data ) ) {
					honor_ids = TSingleton<HonorMgr>.Instance.GetHonorNewHonorIDs( reward_data, true );
					m_honor_id_list.Add( reward_data.reward.reward_typeid, honor_ids );
				}

				switch ( (REWARD_TYPE)reward_data.reward.type ) {
				case REWARD_TYPE.CARD_STACK:
				case REWARD_TYPE.CARD:
					card_csv = TSingleton<CardDataContainer>.Instance.getCardCsvData( reward_data.reward.reward_typeid );
					if ( card_csv != null ) {
						have_card = true;
					}
					break;
				case REWARD_TYPE.SPHR:
					sphr_csv = TSingleton<SphrContainer>.Instance.getData( reward_data.reward.reward_typeid );
					// Only chalice spheres set have_sphr, though any sphere found keeps its
					// sphr_csv.
					if ( sphr_csv != null && sphr_csv.isChalice() ) {
						have_sphr = true;
					}
					break;
				case REWARD_TYPE.BUDDY:
					buddy_csv = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData( reward_data.reward.reward_typeid );
					if ( buddy_csv != null ) {
						have_buddy = true;
					}
					break;
				}

				// Other add types produce no entry, so the list can be shorter than rewards, and
				// m_play_num counts only the entries added.
				switch ( reward_add_type ) {
				case GACHA_RESULT_ADD_TYPE.DIRECT:
					// uniqid takes the first element of the reward's array, or 0 when the array is
					// null.
					result_data_list.Add( new ResultData(){
						uniqid				= reward_data.uniqid == null ? 0 : reward_data.uniqid[0],
						reward_info			= reward_data.reward,
						is_new				= reward_data.is_new == 0 ? false : true,
						is_present_box		= false,
						auto_fusion_used_num	= reward_data.auto_fusion_used,
						auto_loveup_used_num	= reward_data.auto_loveup_used,
						card_csv			= card_csv,
						sphr_csv			= sphr_csv,
						buddy_csv			= buddy_csv,
						num					= reward_data.reward.num,
						honor_ids			= honor_ids,
					} );
					break;
				case GACHA_RESULT_ADD_TYPE.PRESENT_BOX:
					result_data_list.Add( new ResultData(){
						uniqid			= 0,
						reward_info		= reward_data.reward,
						is_new			= reward_data.is_new == 0 ? false : true,
						is_present_box	= true,
						card_csv		= card_csv,
						sphr_csv		= sphr_csv,
						buddy_csv		= buddy_csv,
						num				= reward_data.reward.num,
						honor_ids		= honor_ids,
					} );
					break;
				}
			}
		}
		
		// With null rewards all three flags are false and the list is empty.
		haveInfo.SetDispHaveType( have_card, have_sphr, have_buddy );
		
		return result_data_list;
	}

	/// <summary>
	/// Switches the direction objects to the after expectancy, and does nothing when it equals the
	/// before value, which leaves is_after false.
	/// </summary>
	private void changeAfterGachaUnit()
	{
		GACHA_EXPECTANCY after_expectancy = m_effectexpectancys[1];
		
		if ( after_expectancy == m_effectexpectancys[0] ) {
			return;
		}
		
		switch ( after_expectancy ) {
		case GACHA_EXPECTANCY.LEGEND:
		{
			Animation unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();

			string anim = String.Empty;
			float time = 0f;
			// For LEGEND the unit object itself changes, so the playing clip and its time are
			// recorded; clip 4 at 1.2 seconds on the old unit resumes at 1.2 seconds on the LEGEND
			// unit.
			if ( unit_anim.isPlaying ) {
				for ( int i = 0; i < GACHA_UNIT_ANIM_NAMES.Length; i++ ) {
					if ( unit_anim.IsPlaying( GACHA_UNIT_ANIM_NAMES[i] ) ) {
						anim = GACHA_UNIT_ANIM_NAMES[i];
						AnimationState state = unit_anim[anim];
						time = state.time;
						break;
					}
				}
				unit_anim.Stop();
			}
			
			m_direction_ref_obj.set( m_gacha_mgr.gacha_play_info, after_expectancy, true );
			
			if ( !String.IsNullOrEmpty( anim ) ) {
				unit_anim = m_direction_ref_obj.gacha_unit_obj.GetComponent<Animation>();
				if ( unit_anim.Play( anim ) ) {
					AnimationState state = unit_anim[anim];
					state.time = time;
				}
			}
		}	
		break;
			
		default:
			// Other values keep a non-LEGEND unit and swap its material through set.
			m_direction_ref_obj.set( m_gacha_mgr.gacha_play_info, after_expectancy, true );
			break;
		}
	}

	/// <summary>
	/// Replaces the opening 3D effect, named from the expectancies, and adds a 2D effect only when
	/// the after expectancy is LEGEND.
	/// </summary>
	private void createEffectFx()
	{
		deleteEffectFx();
		
		// エフェクトの生成.
		string fx_name = string.Empty;
		
		bool is_gache_change = GachaDefs.isGachaEffectChange();
        // Uses the after value plus one, so an enum value of 0 gives 01.
        int effect_no = (int)m_effectexpectancys[1] + 1;
		if ( !is_gache_change ) {
			fx_name = string.Format( EFFECT_FX_NAME_FMT, effect_no );
		}
		else {
        	int effect_mae_no = (int)m_effectexpectancys[0] + 1;
			fx_name = string.Format( EFFECT_FX_AFTER_NAME_FMT, effect_no, effect_mae_no );
		}

		// Destroys any earlier instance before keeping the new one, so a late load replaces rather
		// than stacks; autoRelease is enabled when the effect carries a KeyEventInspector.
		TSingleton<EffectMgr>.Instance.create3DAsync( fx_name, null, 0.0f, ( GameObject create_obj ) => {
			if ( create_obj == null ) {
				return;
			}
			
			GameObject.Destroy( m_effect_fx );
			m_effect_fx = create_obj;
			
			KeyEventInspector key_event_inspector = m_effect_fx.GetComponent<KeyEventInspector>();
			if ( key_event_inspector != null ) {
				key_event_inspector.autoRelease( true );
			}
		} );
		
		// 二次元背景などの演出.
		switch ( m_effectexpectancys[1] ) {
		case GACHA_EXPECTANCY.LEGEND:
		{
			if ( !is_gache_change ) {
				fx_name = string.Format( EFFECT_2DFX_NAME_FMT, effect_no );
			}
			else {
				fx_name = string.Format( EFFECT_2DFX_AFTER_NAME_FMT, effect_no );
			}
			
			TSingleton<EffectMgr>.Instance.create2DAsync( fx_name, Global.ANCHOR.C, Global.LAYER.N, 0.0f, ( GameObject create_obj ) => {
				if ( create_obj == null ) {
					return;
				}
				
				GameObject.Destroy( m_effect_fx2d );
				m_effect_fx2d = create_obj;
			
				KeyEventInspector key_event_inspector = m_effect_fx2d.GetComponent<KeyEventInspector>();
				if ( key_event_inspector != null ) {
					key_event_inspector.autoRelease( true );
				}
			} );
		}
		break;
		}
	}
	
	private void deleteEffectFx()
	{
		GameObject.Destroy( m_effect_fx );
		m_effect_fx = null;
		
		GameObject.Destroy( m_effect_fx2d );
		m_effect_fx2d = null;
	}
	
	/// <summary>
	/// Loads the change effect and runs _cb after it loads, at once when there is no change, and
	/// also when the load returns null.
	/// </summary>
	private void createChangeEffectFx( Action _cb )
	{
		Action end_cb = _cb;
		if ( !GachaDefs.isGachaEffectChange() ) {
			if ( end_cb != null ) {
				end_cb();
			}
			return;
		}
		
		deleteChangeEffectFx();
		
		// エフェクトの生成.
		string fx_name = CHANGEEFFECT_FX_NAME;
		
		TSingleton<EffectMgr>.Instance.create2DAsync( fx_name, Global.ANCHOR.C, Global.LAYER.N, 0.0f, ( GameObject create_obj ) => {
			if ( create_obj == null ) {
				if ( end_cb != null ) {
					end_cb();
				}
				return;
			}
			
			deleteChangeEffectFx();
			
			m_changeeffect_fx = create_obj;

			KeyEventInspector key_event_inspector = m_changeeffect_fx.GetComponent<KeyEventInspector>();
			if ( key_event_inspector != null ) {
				key_event_inspector.autoRelease( true );
			}
			
			if ( end_cb != null ) {
				end_cb();
			}
		} );
	}
	
	private void deleteChangeEffectFx()
	{
		GameObject.Destroy( m_changeeffect_fx );
		m_changeeffect_fx = null;
	}

	/// <summary>
	/// Picks the get effect by rarity code and limit break count: cards use their CSV values,
	/// chalice spheres map NORMAL, RARE and MILLIONRARE to 13, 14 and 15, buddies use 8, and other
	/// rewards keep 1 and 0.
	/// </summary>
	private void createGetEffectFx( ResultData _result_data )
	{
		deleteGetEffectFx();
		
		ResultData data = _result_data;
		
		int rarity = 1;
		int limitbreak_cnt = 0;
		if ( data.isCard() ) {
			rarity = data.card_csv.rarity;
			limitbreak_cnt = data.card_csv.limit_count;
		} else if ( data.isChaliceSphr() ) {
			rarity = data.sphr_csv.rarity;
			switch ( (RARITY)rarity ) {
			case RARITY.NORMAL:		rarity = 13;	break;
			case RARITY.RARE:		rarity = 14;	break;
			case RARITY.MILLIONRARE:rarity = 15;	break;
			default:															break;
			}
		} else if ( data.isBuddy() ) {
			rarity = 8;//バディのレアリティ8固定.
		}
		
		// A card of rarity 5 with limit count 2 loads "ef_Exp_CardGet05_02"; a non-chalice sphere
		// loads "ef_Exp_CardGet01_00".
		TSingleton<EffectMgr>.Instance.create2DAsync( string.Format( CARDGET_FX_NAME_FMT, rarity, limitbreak_cnt ), Global.ANCHOR.C, Global.LAYER.N, 0.0f, ( GameObject create_obj ) => {
			deleteGetEffectFx();
			
			m_get_fx = create_obj;
		} );
	}
	
	private void deleteGetEffectFx()
	{
		GameObject.Destroy( m_get_fx );
		m_get_fx = null;
	}
	
	/// <summary>
	/// Loads the line effect for the after expectancy; GachaEffect passes true and the first multi
	/// reveal passes false.
	/// </summary>
	private void createLineEffect(bool _is_rare)
	{
		// エフェクトの生成.
		deleteLineEffect();
		
		string[] eff_name_list = LINEEFFECT_OBJ_NAMES[ ((m_effectexpectancys[1] == GACHA_EXPECTANCY.LEGEND) ? 1 : 0 )];
		string eff_name = eff_name_list[ (_is_rare ? 1 : 0 )];
		
		// Deletes whatever line effect exists when this load finishes, so only the newest one is
		// kept.
		GameObjectMgr.create3DAsync( eff_name, ( GACHA_BG_PREFAB_PATH + eff_name ), null, ( GameObject create_obj ) => {
			deleteLineEffect();

			m_lineeffect_obj = create_obj;
		}, this, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	private void deleteLineEffect()
	{
		GameObject.Destroy( m_lineeffect_obj );
		m_lineeffect_obj = null;
	}

	/// <summary>
	/// Rebuilds the table with an empty list for every STEP, so NextStep's lookup finds each step,
	/// then fills the names. Single and multi pulls fill different get steps, and other play types
	/// leave those steps empty.
	/// </summary>
	private void SetupEffectFunc()
	{
		if ( m_effectfunc_list.Count != 0 ) {
			m_effectfunc_list.Clear();
		}
		
		foreach ( STEP step in Enum.GetValues( typeof(STEP) ) ) {
			m_effectfunc_list.Add( step, new List<string>() );
		}
		
		// 始まるとき.
		m_effectfunc_list[STEP.GachaEffect].Add( "GachaEffect" );
		
		// 始まるとき(ガチャ拡張演出の準備待ちとか).
		m_effectfunc_list[STEP.GachaExtendEffect].Add( "GachaExtendEffect" );
		
		// ガチャで手に入れたカードの表示.
		m_effectfunc_list[STEP.Character].Add( "PreCharacterEffect" );
		// The second entry is substep 1, started by PreCharacterEffect for new characters only.
		m_effectfunc_list[STEP.Character].Add( "CharacterEffect" );
		
		// 勲章表示.
		m_effectfunc_list[STEP.GetHonor].Add( "GetHonor" );
		
		// 終わるとき.
		m_effectfunc_list[STEP.CharacterEnded].Add( "CharacterEndedEffect" );
		m_effectfunc_list[STEP.GetEnd].Add( "GetEnd" );
		
		// 結果表示.
		m_effectfunc_list[STEP.ShowResult].Add( "ShowResult" );
		
		switch ( m_gacha_mgr.gacha_play_type ) {
		case GACHA_PLAY_TYPE.SINGLE:
			m_effectfunc_list[STEP.GetSingle].Add( "GetSingleEffect" );
			m_effectfunc_list[STEP.GetSingleEnded].Add( "GetSingleEndedEffect" );
			break;
		case GACHA_PLAY_TYPE.MULTI:
			m_effectfunc_list[STEP.GetMultiPreparation].Add( "GetMultiPreparationEffect" );
			m_effectfunc_list[STEP.GetMultiOnce].Add( "GetMultiOnceEffect" );
			m_effectfunc_list[STEP.GetMultiOnceEnded].Add( "GetMultiOnceEndedEffect" );
			break;
		}
	}
	
	/// <summary>
	/// Always sets the large icon; a new character also loads the four panels and calls
	/// inout(false, true) on three of them, while any other result clears all four.
	/// </summary>
	private void SetupRewardIcon( ResultData _result_data )
	{
		if ( _result_data.isNewCharacter() ) {
			rewardIconL.setGachaResult( _result_data );
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.set( _result_data );
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.set( _result_data );
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.set( _result_data );
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.set( _result_data );
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.inout( false, true );
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.inout( false, true );
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.inout( false, true );
		}
		else {
			rewardIconL.setGachaResult( _result_data );
			
			TMonoBehaviourSingleton<GachaRe_Chr>.Instance.clear();
			TMonoBehaviourSingleton<GachaRe_Buddy>.Instance.clear();
			TMonoBehaviourSingleton<GachaRe_Rarity>.Instance.clear();
			TMonoBehaviourSingleton<GachaRe_Comment>.Instance.clear();
		}
	}

	/// <summary>
	/// Uses the window created in LoadResources, so it must have loaded before the summary; its
	/// center button closes the window, and the popup manager shows it.
	/// </summary>
	private void ShowSendPresentBoxInfo( bool is_only_sphr )
	{
		presentBoxSendInfoWindow.SetTitleText( StrTable.getString( StrTable.MAIN_ID.GACHA, 24, 10 ) );
		presentBoxSendInfoWindow.SetBodyText( StrTable.getString( StrTable.MAIN_ID.GACHA, 24, (is_only_sphr ? 12 : 11 ) ) );
		presentBoxSendInfoWindow.SetCenterButtonText( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 12 ) );
		presentBoxSendInfoWindow.onCenterButtonFunc += () => presentBoxSendInfoWindow.Close();

		TSingleton<PopupUIMgr>.Instance.add( presentBoxSendInfoWindow.gameObject, PopupUIMgr.KIND.NORMAL );
	}

	/// <summary>
	/// Opens the belt dialog when either gift array has entries, and its close callback clears the
	/// flag ShowResult waits on.
	/// </summary>
	private void ShowGiftItem( proto.GachaPlay2ReceiveData gacha_play_data )
	{
		if ( (gacha_play_data.gift_direct != null && gacha_play_data.gift_direct.Length > 0) ||
			 (gacha_play_data.gift_present != null && gacha_play_data.gift_present.Length > 0) )
		{
			m_is_open_belt_window = true;
			TSingleton<DialogMgr>.Instance.openBeltDialog( StrTable.getString( StrTable.MAIN_ID.GACHA, 24, 2 ), () => { m_is_open_belt_window = false; } );
		}
	}
	#endregion Methods

	
	////////////////////////////////////////////////////////////////////////////////
	/// @brief シーンの追加.
	////////////////////////////////////////////////////////////////////////////////
	protected override void registAddScenes()
	{
		// The CardInfo and SphereInfo names must match the lookups in PostStart that offset those
		// scenes.
		base.registAddScenes();

		// カード情報.
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene("CardInfo", true) );
		// LineupSl
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene("LineupSl", true) );
		// 共鳴珠情報.
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene("SphereInfo", true) );
		// バディ情報.
		m_addscene_list.Add( new SceneBaseBehaviour.AddScene("BuddyInfo", true) );
	}
}
