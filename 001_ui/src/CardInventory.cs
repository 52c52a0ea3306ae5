/*
 * Runs the card list screen, whose behaviour changes with the mode stored in the shared
 * CardInventorySettings (fusion base or material, evolution, selling, deck editing, plain list).
 * Initialize must run first: it fetches the settings, builds the list of all card uids, sets up
 * filter and sort, and subscribes to list clicks and coin use. ChangeStateInstance then builds an
 * InventoryState subclass for the current mode, and Open, UpdateInventory and clicks delegate
 * mode-specific work to it. Selections, the filter/sort tuple and scroll positions live in the
 * shared settings, so they survive Close and are reapplied by the next Open. isFinishCardLoad is
 * raised only after the list's in-animation stops, and OpenCardInfo waits for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using proto;


public class CardInventory : SceneBaseBehaviour {

	// デフォルトでアクティブのまま開いてるScene
	protected override void registAddScenes() {
		base.registAddScenes();

		m_addscene_list.Add(new AddScene( "CardInfo", true));

	}

	//-----------------------------------------------
	// variable
	//-----------------------------------------------

	[SerializeField]
	private InventoryUI inventoryUI = null;  //インベントリに関するUIの部品がまとめられたオブジェクト

	/// <summary>
	/// Rebuilt by ChangeStateInstance on every Initialize, Open and ChangeInventoryMode, and it
	/// stays null until the first call. Every call made through it assumes the mode is one that
	/// CreateInventoryState handles.
	/// </summary>
	private InventoryState stateInstance;    //インベントリの状態によって参照する実行クラスのインスタンス

	/// <summary>
	/// Shared object from the service locator, set in Initialize and ChangeInventoryMode. Open,
	/// Close and the handlers read it, so Open cannot run before one of those two methods has set
	/// it.
	/// </summary>
	private CardInventorySettings globalSettings;  //InventorySettings.csで宣言してあるインベントリを表示するために必要な情報

	private bool startedBattlePlugin = false;  // true when Initialize started the battle plugin

	/// <summary>
	/// Card inventory mode.
	/// </summary>
	public CardInventorySettings.InventoryMode InventoryMode { get; private set; }  //今開いているインベントリのモード（合成, 売却など）

	/// <summary>
	/// カードリストの登場アニメーションが終了したか
	/// </summary>
	public bool isFinishCardLoad { get; private set; }

	//-----------------------------------------------
	// delegate/event
	//-----------------------------------------------
	public event System.Action OnInventoryDecisionFunc;  //デフォルトの決定ボタンを押下した際に呼び出されるイベント
	public event System.Action OnInventoryBackFunc;		 //デフォルトの戻るボタンを押下した際に呼び出されるイベント
	/// <summary>
	/// Raised last in OnClickInventoryItem with the list index, after the mode-specific price or
	/// state update has already run.
	/// </summary>
	public event System.Action<int> OnClickInventoryItemFunc;  //デフォルトのカードをクリックした際に呼び出されるイベント


	/// <summary>
	/// Initializes the inventory.
	/// </summary>
	public void Initialize() {
		// Starts the team-battle plugin only if it is absent, and OnDestroy releases it only in that case.
		if ( null == TSingleton<battle.BattlePluginMgr>.Instance ) {
			TSingleton<battle.BattlePluginMgr>.Ins.initialize(BATTLE5_MODE.TEAMBATTLE);
			startedBattlePlugin = true;
		}
		// Fetched before every other step because each later step reads or writes these shared
		// settings.
		globalSettings = ServiceLocator<CardInventorySettings>.Instance;

		//開いているインベントリのモードに合わせてUI表示変更
		InventoryMode = globalSettings.InvenMode;

		// Starts every session with an empty selection, so picks from an earlier session are not
		// shown as selected.
		globalSettings.SelectedUniqueIds.Clear();

		//全カードのユニークIDリストを更新
		globalSettings.AllInventoryCardUniqueIDs = CardListCreator.all();
		// Sizes the list by the number of all card uids. OpenCardInfo later reads this same list
		// by list index.
		inventoryUI.listUpdater.Initialize(globalSettings.AllInventoryCardUniqueIDs.Count);

		//各ロジック実行クラスのセットアップと起動
		ChangeStateInstance(InventoryMode);

		//各種デリゲートの登録
		inventoryUI.listUpdater.onClickItem += OnClickInventoryItem;
		

		InitializeFilterSortWindowSetting();

		// UpdateInventory calls into stateInstance, so it has to come after ChangeStateInstance.
		UpdateInventory();

		// Paired with the unsubscribe in OnDestroy. OnNotifyCoinUsed refreshes the list only for
		// coin use of type 2.
		TSingleton<CoinCache>.Ins.OnUseCoinFunc += OnNotifyCoinUsed;
		// カードのロード完了フラグを下ろしておく
		isFinishCardLoad = false;
	}

	/// <summary>
	/// フィルター・ソートのセットアップ
	/// </summary>
	private void InitializeFilterSortWindowSetting() {
		//OnChangeFilterAndSortイベントの登録
		inventoryUI.filterSortWindow.OnChangeDecisionFunc += OnDecisionFilterAndSort;

		//前回選択されたソートボタンのアクティブと決定ボタンのイベントをセットアップ
		int lastSelectSortType = PlayerPrefs.GetInt(global::ui.card.FilterSortMenuWindow.SortTypeKey, -1);
		if (System.Enum.IsDefined(typeof(CardListCreator.SORT), lastSelectSortType))  //SortTypeKeyに保存されているintがCardListCreator.SORTの中にあるか判定
			inventoryUI.filterSortWindow.SetActiveSort((CardListCreator.SORT)lastSelectSortType);
		else
		{
			// Used when nothing valid was saved. GetInt returns -1 when the key is missing, so the
			// fallback applies unless -1 is itself a defined SORT value. Deck edit modes then sort
			// by skill kind, and every other mode sorts by level descending.
			switch(InventoryMode)
			{
			case CardInventorySettings.InventoryMode.DeckEdit:
			case CardInventorySettings.InventoryMode.DeckOneEdit:
				inventoryUI.filterSortWindow.SetActiveSort(CardListCreator.SORT.SKILL_KIND_UP);
				break;
			default:
				inventoryUI.filterSortWindow.SetActiveSort(CardListCreator.SORT.LV_DOWN);
				break;
			}
		}

		//アーサー全種を表示にチェック
		global::ui.card.FilterSortMenuWindow sortMenu = inventoryUI.filterSortWindow;
		// The filter is reset to these five ARTHUR entries on every Initialize, whatever filter
		// was saved before.
		List<CardListCreator.FILTER_CONFIG> filter_list = new List<CardListCreator.FILTER_CONFIG>();
		filter_list.Add(CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY);
		filter_list.Add(CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE);
		filter_list.Add(CardListCreator.FILTER_CONFIG.ARTHUR_THIEF);
		filter_list.Add(CardListCreator.FILTER_CONFIG.ARTHUR_SINGER);
		filter_list.Add(CardListCreator.FILTER_CONFIG.ARTHUR_OTHER);
		sortMenu.SetActiveFilter( filter_list );

		// 次のフィルターとソートの設定を保存する
		CSharpExtension.Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> current_filter_sort = inventoryUI.filterSortWindow.GetFilterAndSort();
		// 前回から引き継がれた情報がない
		if( globalSettings.FilterSortTuple == null ) {
			// Stored only when nothing was carried over from an earlier session. Otherwise the
			// carried tuple is kept, and Open reapplies it instead of this window state.
			globalSettings.FilterSortTuple = current_filter_sort;
		}
	}

	//シーン終了時の後処理
	protected override void OnDestroy() {		
		//登録していたデリゲートの解除
		inventoryUI.listUpdater.onClickItem -= OnClickInventoryItem;
		// Drops every subscriber of the decision and back events so handlers held by other objects
		// are not kept past this scene.
		OnInventoryDecisionFunc = null;
		OnInventoryBackFunc = null;
		// Releases the plugin only when this instance started it in Initialize and the plugin
		// still exists.
		if ( startedBattlePlugin && null != TSingleton<battle.BattlePluginMgr>.Instance )
			TSingleton<battle.BattlePluginMgr>.Instance.release();

		// CoinCache may already be gone during teardown, so it is checked before unsubscribing.
		if ( null != TSingleton<CoinCache>.Instance ) {
			TSingleton<CoinCache>.Instance.OnUseCoinFunc -= OnNotifyCoinUsed;
		}

		base.OnDestroy();	//	SceneBaseBehaviourのOnDestroyをチェーン		
	}

	/// <summary>
	/// インベントリを開く
	/// </summary>
	public void Open() {
		// InvenMode may have changed since the last open, for example through ChangeInventoryMode,
		// so the mode is read again and the state is rebuilt for it.
		InventoryMode = globalSettings.InvenMode;

		ChangeStateInstance(InventoryMode);
		// Initialize guarantees a tuple exists. Reapplying it through OnDecisionFilterAndSort
		// refreshes the list, the icon view mode and the sort label in one step.
		CSharpExtension.Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> filter_sort = globalSettings.FilterSortTuple;
		OnDecisionFilterAndSort(filter_sort.item1, filter_sort.item2);
		stateInstance.SetInformationText(InventoryMode);
		stateInstance.UpdateInventory();
		switch (InventoryMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect: //強化合成の時だけ強化する時に選んだ合成ベースカードのスクロール位置を保って出す
			inventoryUI.listUpdater.SetListScrollPos(globalSettings.InvenExpScrollPos);
			break;
		case CardInventorySettings.InventoryMode.MaterialSelect:
			inventoryUI.listUpdater.SetListScrollPos(globalSettings.InvenMatScrollPos);
			break;
		// Evolution modes always start at the top. Modes not listed here keep whatever scroll
		// position the list already had.
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			inventoryUI.listUpdater.SetListScrollPos( Vector3.zero );
			break;
		}
		// Plays the in-animation last, and its coroutine raises isFinishCardLoad once the
		// animation stops.
		PlayInAnimation();
	}

	/// <summary>
	/// インベントリのモードに合わせて、必要なインスタンスを生成し実行する
	/// </summary>
	/// <param name="index">インベントリのモード（合成, 売却など）</param>
	private void ChangeStateInstance(CardInventorySettings.InventoryMode index) {
		stateInstance = CreateInventoryState( stateInstance, index);
	}

	/// <summary>
	/// modeに合わせた終了状態クラスをインスタンス化して
	/// 受け取ったStateInstanceを基にinitializeしてそれを返す
	/// </summary>
	/// <param name="baseState"></param>
	/// <param name="mode"></param>
	/// <returns></returns>
	private InventoryState CreateInventoryState( InventoryState baseState, CardInventorySettings.InventoryMode mode) {
		// Each case builds a fresh state and hands over isInventoryMenuOpen from the previous
		// state (false when there was none), so the menu stays open or closed across mode changes.
		// The four fusion modes use the Fusion price type and the rest use Sell. DeckEdit and
		// DeckOneEdit share one class, and any unlisted mode yields null.
		switch (mode)
		{
		// 強化合成の強化ベース選択時
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
			ExpBaseSelectState newExpBaseSelectState = new ExpBaseSelectState();
			newExpBaseSelectState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, baseState != null ? baseState.isInventoryMenuOpen : false );
			return newExpBaseSelectState;
		// 強化合成の進化ベース選択時
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			EvoBaseSelectState evoBaseSelectState = new EvoBaseSelectState();
			evoBaseSelectState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, baseState != null ? baseState.isInventoryMenuOpen : false );
			return evoBaseSelectState;
		// 強化合成の素材選択
		case CardInventorySettings.InventoryMode.MaterialSelect:
			MaterialSelectState materialSelectState = new MaterialSelectState();
			materialSelectState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, baseState != null ? baseState.isInventoryMenuOpen : false );
			return materialSelectState;
		// 強化合成の進化素材選択
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			EvoMaterialSelectState evoMaterialSelectState = new EvoMaterialSelectState();
			evoMaterialSelectState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Fusion, baseState != null ? baseState.isInventoryMenuOpen : false );
			return evoMaterialSelectState;
		// カード売却
		case CardInventorySettings.InventoryMode.SellSelect:
			SellSelectState sellSelectState = new SellSelectState();
			sellSelectState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Sell, baseState != null ? baseState.isInventoryMenuOpen : false );
			return sellSelectState;
		// デッキカード選択
		case CardInventorySettings.InventoryMode.DeckEdit:
		case CardInventorySettings.InventoryMode.DeckOneEdit:
			DeckEditState deckEditState = new DeckEditState();
			deckEditState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Sell, baseState != null ? baseState.isInventoryMenuOpen : false );
			return deckEditState;
		// カードリスト
		case CardInventorySettings.InventoryMode.Inventory:
			InventoryState inventoryState = new InventoryState();
			inventoryState.Initialize( inventoryUI, MoneyDisplayUpdater.PriceType.Sell, baseState != null ? baseState.isInventoryMenuOpen : false );
			return inventoryState;
		default:
			return null;
		}
	}

	/// <summary>
	/// インベントリのお掃除処理
	/// </summary>
	public void Close() {
		//シーン終了のアニメーションの再生
		PlayOutAnimation();
		// The filter/sort window is closed through the current state before the scroll position is
		// saved.
		stateInstance.CloseSortAndFilterWindow();
		// Only ExpBaseSelect and MaterialSelect save their scroll position, and each writes to its
		// own field, which Open reads back for the same mode.
		switch (InventoryMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect://強化合成の強化ベース選択
			globalSettings.InvenExpScrollPos = inventoryUI.listUpdater.GetListScrollPos();
			break; 
		case CardInventorySettings.InventoryMode.MaterialSelect: //強化合成の素材選択
			globalSettings.InvenMatScrollPos = inventoryUI.listUpdater.GetListScrollPos();
			break;
		}
		// カードのロード完了フラグを下ろしておく
		isFinishCardLoad = false;
	}

	/// <summary>
	/// テスト用メソッド
	/// カードインベントリのモードを変更して再起動する
	/// </summary>
	/// <param name="mode"></param>
	public void ChangeInventoryMode(CardInventorySettings.InventoryMode mode) {
		// Fetches the settings again, so this works even if Initialize has not set globalSettings.
		globalSettings = ServiceLocator<CardInventorySettings>.Instance;
	    var nextInvenMode = mode;
		globalSettings.InvenMode = nextInvenMode;
	    InventoryMode = nextInvenMode;
		// Switching modes discards the current selection so that uids picked for one purpose, such
		// as selling, do not carry into another.
		globalSettings.SelectedUniqueIds.Clear();
		ChangeStateInstance(InventoryMode);
		UpdateInventory();

		// Only these two modes animate the money display: it slides in for selling and out for the
		// plain list. Other modes leave it as it is.
		switch (nextInvenMode) {
		case CardInventorySettings.InventoryMode.SellSelect:
			inventoryUI.moneyObject.animation.Play( "Cmn_Std_In02_00" );
			break;
		case CardInventorySettings.InventoryMode.Inventory:
			inventoryUI.moneyObject.animation.Play( "Cmn_Std_Out02_00" );
			break;
		}
	}

	/// <summary>
	/// シーン登場のアニメーションを再生して
	/// 所定位置で停止したら初期化する
	/// </summary>
	private void PlayInAnimation()	 	//=Start
	{
		//インベントリのモードを参照してシーンイン時のアニメーションを再生する
		stateInstance.PlayInAnimation();
		// The coroutine is started by its name string, so renaming WaitInAnimationEnd would
		// silently stop isFinishCardLoad from ever being raised.
		base.StartCoroutine("WaitInAnimationEnd");
	}

	/// <summary>
	/// インベントリを閉じるためのアニメーション
	/// </summary>
	private void PlayOutAnimation() 
	{
		//インベントリのモードを参照してシーンアウト時のアニメーションを再生する
		stateInstance.PlayOutAnimation();
		// Also started by name string, so it must match the WaitOutAnimationEnd method.
		base.StartCoroutine("WaitOutAnimationEnd");
	}

	/// <summary>
	/// アニメーションが再生している間は待機する
	/// 止まったらコリーチンを終了する
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator WaitInAnimationEnd() {
		//カードリストベースオブジェクトのアニメーションが終了するまで待機する
		while (inventoryUI.cardListBaseObject.animation.isPlaying) {
			// Polls once per frame. If the animation is not playing at the first check, the flag
			// is raised at once without waiting a frame.
			yield return null;
		}
		// カードのロードが終わったのでフラグを立てておく
		isFinishCardLoad = true;
	}

	/// <summary>
	/// アニメーションが再生している間は待機する
	/// 止まったらコリーチンを終了する
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator WaitOutAnimationEnd() {
		//カードリストベースオブジェクトのアニメーションが終了するまで待機する
		while (inventoryUI.cardListBaseObject.animation.isPlaying) {
			yield return null;
		}
	}

	//-----------------------------------------------
	// 以下、イベント登録用メソッド
	//-----------------------------------------------


	//カードインベントリのフィルター・ソートメニューを開く
	private void OnOpenFilterSortWindow(GameObject target) {
		// Acts as a toggle: a press while the window is open closes it, and otherwise it opens
		// preset with the saved filter/sort tuple.
		if (inventoryUI.filterSortWindow.isOpen) {
			inventoryUI.filterSortWindow.Close();
			return;
		}

		inventoryUI.filterSortWindow.OpenWithFilterAndSortConfig(globalSettings.FilterSortTuple.item1, globalSettings.FilterSortTuple.item2);
	}

	//CardListCreator.csで定義しているソート順に対応するビューモードのIDを返す
	private global::ui.common.CardIcon20_00.ViewMode ConvertToViewMode( CardListCreator.SORT sort ) {
		// Several sorts share one view: creation time, attribute and level all show Level. For
		// example, RARITY_DOWN shows Rarity and COST_DOWN shows Cost.
		switch (sort) {
		case CardListCreator.SORT.CREATETIME_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Level;
		case CardListCreator.SORT.ATTR_UP: return global::ui.common.CardIcon20_00.ViewMode.Level;
		case CardListCreator.SORT.LV_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Level;
		case CardListCreator.SORT.SKILL_KIND_UP: return global::ui.common.CardIcon20_00.ViewMode.Skill;
		case CardListCreator.SORT.RARITY_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Rarity;
		case CardListCreator.SORT.ATK_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Atk;
		case CardListCreator.SORT.HP_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Hp;
		case CardListCreator.SORT.INT_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Int;
		case CardListCreator.SORT.MND_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Mnd;
		case CardListCreator.SORT.FAME_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Fame;
		case CardListCreator.SORT.COST_DOWN: return global::ui.common.CardIcon20_00.ViewMode.Cost;
		// A SORT value not listed above throws out of OnDecisionFilterAndSort. That happens before
		// the tuple is saved, so the previously saved tuple stays in place.
		default: throw new UndefinedEnumValueException(sort + " is CardListCreator.SORT to CardIcon20_00.ViewMode convert faild.");
		}
	}

	/// <summary>
	/// 絞り込み・ソートウィンドウの決定ボタン押下時のイベント
	/// それに従い、リスト更新
	/// </summary>
	/// <param name="filters"></param>
	/// <param name="sort"></param>
	private void OnDecisionFilterAndSort(List<CardListCreator.FILTER_CONFIG> filters, CardListCreator.SORT sort) {
		//フィルター・ソートウィンドウに登録している絞り込み・ソート順を引数として取得して
		//リストの絞り込み・ソート順を変更する

		inventoryUI.listUpdater.ChangeFilterAndSort(filters ,sort);

		//ビューモードも変更
		inventoryUI.listUpdater.ChangeViewMode(ConvertToViewMode(sort));

		//画面上に表示しているソート名も変更
		inventoryUI.nowSortLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 60, global::ui.card.FilterSortMenuWindow.ConvertToIndex(sort));

		//FilterSortTupleにFILTER,SORTのリスト
		globalSettings.FilterSortTuple = new CSharpExtension.Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT>
		(filters, sort);
	}

	/// <summary>
	/// 決定ボタンを押下した際のイベント
	/// </summary>
	/// <param name="target"></param>
	private void OnDecisionButton(GameObject target) {
		// The null check keeps a press with no subscriber from throwing. OnDestroy resets this
		// event to null.
		if (null != OnInventoryDecisionFunc)
			OnInventoryDecisionFunc();
	}

	/// <summary>
	/// 戻るボタンを押下した際のイベント
	/// </summary>
	/// <param name="target"></param>
	private void OnBackButton(GameObject target) {
		if (null != OnInventoryBackFunc)
			OnInventoryBackFunc();
	}


	/// <summary>
	/// リスト中のインベントリアイテムを押下した際のイベント
	/// </summary>
	/// <param name="index"></param>
	private void OnClickInventoryItem(int index)	//リストからカードを選択した時に呼ばれる
	{
		// DeckEdit, DeckOneEdit and Inventory have no case here and only raise the external
		// callback.
		switch (InventoryMode)
		{
		case CardInventorySettings.InventoryMode.ExpBaseSelect:
		case CardInventorySettings.InventoryMode.MaterialSelect:
				{
					//共通の処理
					stateInstance.UpdateInventory();
				}
			break;
		case CardInventorySettings.InventoryMode.EvoBaseSelect:
			{		//進化合成コスト計算
				// The evolution price uses the first selected uid, or 0 when nothing is selected,
				// together with the evolution index held in the fusion data pool.
				inventoryUI.moneyUpdater.UpdateMoneyDisp( FusionCalculator.CalcEvoPrice( globalSettings.SelectedUniqueIds.Count == 0 ? 0 : globalSettings.SelectedUniqueIds[0],
																						 ServiceLocator<fusion.CardFusionDataPool>.Instance.selectedEvolutionIDIndex ) );
			}
			break;
		case CardInventorySettings.InventoryMode.EvoMaterialSelect:
			{ //進化素材に対する共通処理
				stateInstance.UpdateInventory();
			}
			break;
		// The sell price is computed over every selected uid, so the total follows each pick or
		// unpick.
		case CardInventorySettings.InventoryMode.SellSelect:
			{
				//カード売却コストの計算と表示
				inventoryUI.moneyUpdater.UpdateMoneyDisp( CardSellCalculator.CalcSellPrice( globalSettings.SelectedUniqueIds.ToArray() ) );
			}
			break;
		
		}

		//コールバック登録用
		if (null != OnClickInventoryItemFunc) {
			OnClickInventoryItemFunc(index);
		}
	}

	//コイン使用時イベント
	private void OnNotifyCoinUsed( CoinUseReceiveData data, CommonReceiveData resData ){
		// Only coin use of type 2 refreshes the list. Every other type is ignored.
		if ( data.type == 2 ) {
			UpdateInventory();
		}

	}


	/// <summary>
	/// インベントリの所持数と全インベントリリストカードの更新
	/// </summary>
	public void UpdateInventory()
	{
		//更新すべきリストが「素材選択から開始」か「売却から開始」かわからない状態なので切り替える
		InventoryMode = globalSettings.InvenMode;
		//各リストの取得
		CardMgr cardManager = ServiceLocator<CardMgr>.Instance;
		// Counts all cards the user owns, including ones hidden by the current filter.
		int cardCount = cardManager.userCards.Length;
		UserInfo userInfo = TSingleton<GameMgr>.Instance.userInfo;

		 // 「保管ボックス / カードスロット」　ラベルの更新
		//枠使用数の更新
		if (cardCount < userInfo.card_max) {

			// Text 10 is used below capacity and text 11 at or above it. For example, 99 of 100
			// uses text 10, while 100 of 100 uses text 11.
			inventoryUI.retentionLabel.text = StrTable.format( 210, 50, 10, cardCount, userInfo.card_max );
		} else {
			inventoryUI.retentionLabel.text = StrTable.format( 210, 50, 11, cardCount, userInfo.card_max );
		}

		// The list is refreshed before the state so the state works on updated items. The
		// information text is set last, for the mode read at the start of this method.
		inventoryUI.listUpdater.UpdateDynamicList();	//リストの更新

		stateInstance.UpdateInventory();

		stateInstance.SetInformationText( InventoryMode );
	}

	//カード更新時にリストを更新する
	public void RecreateCardIndexList() {
		inventoryUI.listUpdater.RecreateCardList();
	}


	/// <summary>
	/// インベントリのメニューを開く（矢印ボタンアセット）
	/// </summary>
	public void OpenInventoryMenu()
	{
		stateInstance.OpenInventoryMenu();
	}

	/// <summary>
	/// インベントリのメニューを閉じる（矢印ボタンアセット）
	/// </summary>
	public void CloseInventoryMenu()
	{
		stateInstance.CloseInventoryMenu();
	}

	//-----------------------------------------------
	// 以下、 CardInfoを表示する処理（共通処理なのでこのシーンに記載する）
	//-----------------------------------------------
	
	/// <summary>
	/// カード詳細を表示する処理
	/// 
	/// </summary>
	/// <param name="index"></param>
	public void OpenCardInfo(int index) {//リストからカード選択すると開く（中央に大きく表示される）

		//カード詳細を表示している間はカードリストのボタンを無効化する 
		//カードリスト -> カードインゴ -> カードインゴ の場合はリストボタンを無効化しない）
		if(TSceneBaseBehaviourSingleton<CardDetail>.Ins.is_first_card_info == false)	return;
		// リストアニメ中では起動させない
		if(isFinishCardLoad == false)	return;

		// The value read at the clicked list index is then used as the index into userCards in the
		// setParam call below.
		int cardIndex = ServiceLocator<CardInventorySettings>.Instance.AllInventoryCardUniqueIDs[index];

		// Registered on every open, so closing the detail runs OnCloseCardInfo, which drops locked
		// cards from the selection.
		TSceneBaseBehaviourSingleton<CardDetail>.Ins.onClosedFunc = OnCloseCardInfo;

		// When no DeckSl scene exists, both the attribute and the job fall back to 0.
		ARTHUR_TYPE attributeType = TSceneBaseBehaviourSingleton<DeckSl>.Ins == null ? 0 : (ARTHUR_TYPE)TSceneBaseBehaviourSingleton<DeckSl>.Ins.AttributeType;
		JOB_TYPE jobType = TSceneBaseBehaviourSingleton<DeckSl>.Ins == null ? 0 : (JOB_TYPE)TSceneBaseBehaviourSingleton<DeckSl>.Ins.JobType;

		TSceneBaseBehaviourSingleton<CardDetail>.Ins.setParam( ServiceLocator<CardMgr>.Instance.userCards[cardIndex], false, attributeType, jobType );

		TSceneBaseBehaviourSingleton<CardDetail>.Ins.openWindow(CardDetail.DecisionButtonType.None, true, 0,
		                    CardDetail.BackButtonType.Return);

		inventoryUI.listUpdater.disableListPressFlag();
	}

	/// <summary>
	/// カード詳細を閉じる毎に呼ばれる処理
	/// </summary>
	public void OnCloseCardInfo()
	{
		// Only the material and sell modes drop a card that was locked while its detail was open.
		// Removing a uid that was never selected does nothing, because List.Remove just returns
		// false.
		switch (globalSettings.InvenMode)
		{
		case CardInventorySettings.InventoryMode.MaterialSelect:
		case CardInventorySettings.InventoryMode.SellSelect:
			//ロックされたカードは選択から外す
			if (TSceneBaseBehaviourSingleton<CardDetail>.Ins.targetUserCardList.is_lock != 0)
			{
				globalSettings.SelectedUniqueIds.Remove(TSceneBaseBehaviourSingleton<CardDetail>.Ins.targetUserCardList.uniqid);
				stateInstance.UpdateInventory();

			}
			break;
		}
		// Runs in every mode, so the list shows the new lock state even when the selection did not
		// change.
		inventoryUI.listUpdater.UpdateDynamicList();	//リストの更新と再選択状態の処理
	}
}
