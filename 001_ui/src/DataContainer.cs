//----------------------------------------------------------------------------
/*!
	@file DataContainer.h
	@brief データコンテナ

	データコンテナを一括管理する.
*/

using System;
using System.Collections;
using System.Collections.Generic;


/*
 * @brief データコンテナマネージャークラス
 **/
public sealed class DataContainer
{
	//==============================================
	//パブリックメンバ.
	//==============================================
	static public event Action	m_initialize_e_cbev = null;

	/// <summary>
	/// Set only after both loading passes in InitializeContainer finish, and reset to false by
	/// ClearContainer.
	/// </summary>
	static public bool initialized {
		get{ return m_initialized; }
	}

	/// <summary>
	/// Filled by the DataContainerBase constructor, where each container instance registers itself
	/// under its runtime type.
	/// </summary>
	static public Dictionary<System.Type, IDataContainerBase> container_list
	{
		get{ return m_container_list; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	static public void Initialize()
	{
		Dbg.LogWarning ("■DataContainer::Initialize");


		// 初期化コルーチン実行中は止める
		if (m_initialize_enumerator != null)
		{
			// Calling Initialize while a previous run is still going stops the old coroutine, so
			// only the newest run reaches the completion event.
			ServiceLocator< FileLoader >.instance.StopCoroutine(m_initialize_enumerator);
		}

		// 並び替えてからInitialize
		OrderFixDataContainer();


		// Container解放
		ClearContainer();
		
		// Container初期化
		m_initialize_enumerator = InitializeContainer();
		// Containers are cleared before the new coroutine starts. This makes it reload every
		// container, because initialize returns at once for any container still flagged
		// initialized.
		ServiceLocator< FileLoader >.instance.StartCoroutine(m_initialize_enumerator);

	}

	/// <summary>
	/// 初期化順の並び替え<br>
	/// コンテナの初期化が依存しているものが先に初期化するように定義しています
	/// </summary>
	static private IDataContainerBase[] OrderFixDataContainer()
	{
		// Containers load in this array's order, so a container listed later can read an earlier
		// container's data while it parses. Moving an entry ahead of one it depends on breaks
		// this, as the inline notes point out for cards, skills and avatar series.
		IDataContainerBase[] t_order_fix_container =
		{
			TSingleton< CardDataContainer				>.instance	// cardは最初で確定
			, TSingleton< CardGroupDataContainer		>.instance	
			, TSingleton< BattleVoiceCsvDataContainer	>.instance	
			
			, TSingleton< TranceGaugeReactionRateDataContainer		>.instance	 // スキルより先(バリア化だけスキル参照)
			, TSingleton< SkillDataContainer			>.instance	
			, TSingleton< ItemDataContainer				>.instance	
			, TSingleton< CardExpDataContainer			>.instance	
			, TSingleton< CardEvoDataContainer			>.instance	
			, TSingleton< CardFusionExtendDataContainer	>.instance	
			, TSingleton< CardHowToBlackListDataContainer	>.instance	// cardの後に初期化

			//敵データコンテナ
			, TSingleton< EnemyDataContainer			>.instance	
			, TSingleton< EnemyPartyDataContainer		>.instance	
			, TSingleton< EnemyLevelupDataContainer		>.instance	
			, TSingleton< EnemyAIOrderDataContainer		>.instance	
			, TSingleton< EnemyUIPosDataContainer		>.instance	
			, TSingleton< EnemyTribalDataContainer		>.instance

			, TSingleton< BattleFxDataContainer			>.instance	
			, TSingleton< ArthurStatusRankContainer		>.instance
			, TSingleton< SkillRankContainer			>.instance	
			, TSingleton< QuestDataContainer			>.instance
			, TSingleton< QuestGuideContainer			>.instance
			, TSingleton< NaviDataContainer				>.instance	
			, TSingleton< NaviCommentDataContainer		>.instance	
			, TSingleton< NaviTimeMessageDataContainer	>.instance	
			, TSingleton< UserBuffDataContainer	>.instance			

			, TSingleton< CostumeContainer	>.instance
			, TSingleton< StorySubSectionDataContainer >.instance
			, TSingleton< SphrContainer >.instance
			, TSingleton< SphrEvoPriceContainer >.instance
			, TSingleton< StampContainer >.instance
			, TSingleton< DeckAutoEditDataContainer >.instance
			, TSingleton< SkillFilterContainer >.instance
			, TSingleton< SupportDeckSlotUnlockDataContainer >.instance
			, TSingleton< CardParamBonusDataContainer >.instance
			, TSingleton< SupportSkillLvupDataContainer >.instance
			, TSingleton< SkillTypeIconDataContainer >.instance

			, TSingleton< SphrExpDataContainer >.instance

			, TSingleton< StoryChr10OffsetDataContainer >.instance
			, TSingleton< Event2DefPictDataContainer >.instance

			, TSingleton< HonorDataContainer >.instance

			, TSingleton< BuddyDataContainer >.instance
			, TSingleton< BuddyExpDataContainer >.instance
			, TSingleton< BuddyEvoPriceContainer >.instance

			, TSingleton< BuddyChangeModelDataContainer >.instance
			, TSingleton< SkillDefineDataContainer >.instance
			, TSingleton< DeckFixDataContainer >.instance
			
			, TSingleton< NpcAISituationParamRuleContainer >.instance	//　NPC AIのルールを参照して検査
			, TSingleton< NpcAIDataContainer>.instance
			
			, TSingleton< AvatarSeriesContainer >.instance
			, TSingleton< AvatarPartsContainer >.instance	// シリーズ必須.
			, TSingleton< DefaultPartsContainer >.instance
		};

		// Initialize does not keep this array; InitializeContainer calls the method again to get
		// the order it loads in.
		return t_order_fix_container;
	}

	/**
	* @brief Container解放
	* @note
	* 全体に影響を与えるので一旦全部解放します。
	*/
	static private void ClearContainer()
	{
		// ここで中身があるcontainerを初期化
		foreach (IDataContainerBase container in container_list.Values) {
			// clear resets each container's initialized flag, which is what forces the reload.
			container.clear();
			Dbg.LogWarning( "ContainerClear! " + container.GetType().ToString() );
		}
		
		// 初期化していないフラグたて
		m_initialized = false;
	}

	/// <summary>
	/// Container初期化のコルーチン
	/// </summary>
	static private IEnumerator InitializeContainer()
	{
		LoadingUIMgr.show();

		// 並び替え
		var sort_container = OrderFixDataContainer();

		// 順番に読むとき
		// initializeが広い実装なので、ここでは一つずつしか実装しない
		foreach (IDataContainerBase container in sort_container) {
			// The callback sets isOK on success and on failure alike. A failed container is
			// therefore only reported through the error dialog, and the loop moves on.
			var isOK = false;
			container.initialize ((bool p_result) => {
				if (!p_result) {
					Dbg.LogErrorDialog ("failed! Container::initialize :" + container.GetType ().ToString ());
				} else {
					Dbg.LogWarning ("Success! Container::initialize :" + container.GetType ().ToString ());
				}
				isOK = true;
			});
			// 成功するまで待つ
			while (isOK == false) {
				// Waits one frame at a time until the container's callback runs. A container that
				// is already initialized answers at once and costs only the single frame below.
				yield return null;
			}
			yield return null;
		}


		// 残りは？
		// このままだと、ついでに読んでいるだけで
		// 依存関係によっては、正しい値ではなかったりバグの原因になってしまいます...
		if (container_list.Count > 0) {
			// Second pass over every registered container, including those just loaded. Those
			// answer true at once, so only containers not yet initialized start a load here,
			// whether they are missing from the ordered list or failed above.
			IDataContainerBase[] target_list = new IDataContainerBase[ DataContainer.container_list.Count ];
			// The loop runs over a copy, so any change to the dictionary while containers load
			// does not break the enumeration.
			DataContainer.container_list.Values.CopyTo( target_list , 0 );
			
			// 順番に読むとき
			// initializeが広い実装なので、ここでは一つずつしか実装しない
			foreach (IDataContainerBase container in target_list) {
				var isOK = false;
				container.initialize ((bool p_result) => {
					if (!p_result) {
						Dbg.LogErrorDialog ("failed! Container::initialize :" + container.GetType ().ToString ());
					} else {
						Dbg.LogWarning ("Success! Container::initialize :" + container.GetType ().ToString ());
					}
					isOK = true;
				});
				// 成功するまで待つ
				while (isOK == false) {
					yield return null;
				}
				yield return null;
			}
		}

		// 終了
		m_initialize_enumerator = null;
		// The flag and the completion event come only after both passes, even if some containers
		// failed.
		m_initialized = true;


		LoadingUIMgr.hide();

		// 初期化完了イベントを呼び出します.
		if (m_initialize_e_cbev != null ) {
			// Subscribers fire once and are then dropped, so code waiting on a later Initialize
			// must subscribe again.
			m_initialize_e_cbev();
			m_initialize_e_cbev = null;
		}
	}



	//==============================================
	//プライベートメンバ.
	//==============================================
	static private bool m_initialized = false;
	static private Dictionary< System.Type , IDataContainerBase > m_container_list =
		new Dictionary< System.Type ,IDataContainerBase >();

	// コルーチン管理
	static private System.Collections.IEnumerator m_initialize_enumerator = null;
}
