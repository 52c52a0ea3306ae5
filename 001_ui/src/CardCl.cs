/*
 * Drives the card collection screen: it loads collection data from the server, flattens it into
 * one card list, filters that list, and shows it as pages in a DynamicList. PostStart sends three
 * requests one after another, and notifyBeginScene reads the page type and data handed over by the
 * scene manager. OnUpdate then polls _UpdateInit until data and loading are ready, builds the page
 * list once and plays the in-tweens. Filter changes from the group filter window or the get-only
 * button rebuild m_cardinfo_list through UpdatePageList and CreateCardInfoList. Leaving the screen
 * plays the out-tweens and only then requests the home scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ui.common;
using ui.card;
using ui.cardcl;
using ui.cardinfo;
using card_filtersort;
using proto;

//=========================================================================================
/// <summary>
/// カードコレクション
/// </summary>
//=========================================================================================
public class CardCl : TSceneBaseBehaviourSingleton<CardCl>
{
	//---------------------------------------------------------------------------------------
	/// @brief	構造体.
	//---------------------------------------------------------------------------------------
	[Serializable]
	private struct TITLE_GROUP
	{
		public GameObject	obj;				//!< 大本.
		public UILabel		find_num_l_lbl;		//!< 発見数.
		public UILabel		find_num_r_lbl;		//!< 全体数.
	};
	/// <summary>
	/// Holds inspector references for the paged list. The brank objects are shown only when
	/// filtering leaves zero pages.
	/// </summary>
	[Serializable]
	private struct PAGELIST_GROUP
	{
		public GameObject	obj;				//!< 大本.
		public DynamicList	list;				//!< リスト.
		public UILabel		page_num_l_lbl;		//!< ページ数（左）.
		public UILabel		page_num_r_lbl;		//!< ページ数（右）.
		public GameObject	brank_obj;			//!< ブランク.
		public UILabel		brank_lbl;			//!< ブランク文言.
	};
	[Serializable]
	private struct SWIPE_GROUP
	{
		public GameObject	obj;				//!< 大本.
		public GameObject	swipemark_l;		//!< スワイプ（左）.
		public GameObject	swipemark_r;		//!< スワイプ（右）.
	};
	/// <summary>
	/// OnUpdate dispatches on this state. NONE does nothing, INIT polls _UpdateInit every frame,
	/// and the other three states refresh the page label and swipe arrows.
	/// </summary>
	private enum UPDATE_TYPE
	{
		NONE = 0,
		INIT,
		ANIM_IN,
		SHOW,
		ANIM_OUT,
	}
	//---------------------------------------------------------------------------------------
	/// @brief	PageInfo用データ.
	//---------------------------------------------------------------------------------------
	public struct ListCardInfo
    {
        public int page_card_no;
        public int card_id;
        public bool is_new;
    };
    /// <summary>
    /// Compared with the scene manager's nowPageID in notifyBeginScene to decide how nowPageData is
    /// read.
    /// </summary>
    public enum PAGE_DATA_TYPE
    {
        NONE = 0,
        FOCUS_CARD_ID,
        FILTER_GROUP_ID,
    };
	//---------------------------------------------------------------------------------------
	/// @brief	変数.
	//---------------------------------------------------------------------------------------
	[SerializeField]
	private TITLE_GROUP		m_title_grp			= new TITLE_GROUP();			//!< タイトルデータ.
	[SerializeField]
	private PAGELIST_GROUP	m_pagelist_grp		= new PAGELIST_GROUP();			//!< ページリストデータ.
	[SerializeField]
	private SWIPE_GROUP		m_swipe_grp			= new SWIPE_GROUP();			//!< スワイプデータ.
	/// <summary>
	/// Moves from INIT to ANIM_IN in _UpdateInit, then to SHOW when the in-tweens end, then to
	/// ANIM_OUT on leaving, and finally to NONE before the scene change.
	/// </summary>
	private UPDATE_TYPE		m_update_type		= UPDATE_TYPE.NONE;				//!< 更新タイブ.
	private UI_InOut[]		m_inout_list		= null;							//!< DOTWEEN化されてるものはこちらでＩｎＯｕｔたたく.
	/// <summary>
	/// Set by ChangeInOut to the number of tweens that actually started; InOutEndCallback counts it
	/// down and fires m_inout_cb when it reaches zero.
	/// </summary>
	private int				m_inout_cb_num		= 0;							//!< ＩｎＯｕｔが終わったときに実行する関数（回数.
	private Action			m_inout_cb			= null;							//!< ＩｎＯｕｔが終わったときに実行する関数（関数.
	private List<proto.CardCollectionCardInfo>
							m_cardinfo_list		= new List<proto.CardCollectionCardInfo>();	//!< カード情報リスト用データ.
	/// <summary>
	/// A value of 0 means no card to focus. It is used once in _UpdateInit and then reset, so later
	/// page rebuilds start at page 0.
	/// </summary>
	private int				m_focuscard_id		= 0;							//!< フォーカスカード.
	private CardClJumpWindow	m_jump_window	= null;							//!< ジャンプウィンドウ.
	private bool			m_is_getonly		= false;						//!< 入手済みフィルタ.
	private bool			m_is_groupfilter	= false;						//!< グループフィルタ.
	/// <summary>
	/// SetGroupFilter fills this, CreateCardInfoList reads it, and it is passed by ref to
	/// CardListCreator.filter.
	/// </summary>
	private FilterSortConfig m_filter_config	= new FilterSortConfig();		//!< フィルタ.

	//! カード情報リストアクセサ.
	public List<proto.CardCollectionCardInfo> cardinfo_list {
		// Returns the current list object. CreateCardInfoList replaces it with a new list when the
		// group filter is on, so a reference taken earlier can go stale.
		get { return (m_cardinfo_list); }
	}

	//---------------------------------------------------------------------------------------
	/// @brief	初期化前処理.
	/// @return	None.
	//---------------------------------------------------------------------------------------
	protected override IEnumerator PreStart()
	{
		// Collected once; FindObjectsOfType returns only objects that are active at this point,
		// and ChangeInOut later skips any of them that have since become inactive.
		m_inout_list = FindObjectsOfType<UI_InOut>( );

		yield return null;
	}
	//---------------------------------------------------------------------------------------
	/// @brief	初期化後処理.
	/// @return	None.
	//---------------------------------------------------------------------------------------
	protected override IEnumerator PostStart()
	{
		// 非同期で背景テクスチャ読み込み.
		TextureMgr.loadAsyncSceneBg( "05_Image_Assets/bg/Bg_Cmn01", "Bg_CardCl00/Bg_CardCl00", this );

		// カードカテゴリリストを取得.
		TSingleton<CardMgr>.instance.CardCategoryGetSend( );
		// Each request waits for its manager's busy flag to clear before the next is sent, so the
		// three requests run strictly in sequence. The background texture load is not waited for.
		while( TSingleton<CardMgr>.instance.is_busy ){ yield return( true ); }		// Lock.

		TSingleton<CardClMgr>.instance.CardCollectionShowSend( );
		while( TSingleton<CardClMgr>.instance.isConnecting ){ yield return( true ); }		// Lock.

		// カードコレクションランク制限なしのカードリストを取得.
		TSingleton<CardMgr>.instance.DeckLimitCardFilterSend( null );
		while( TSingleton<CardMgr>.instance.is_busy ){ yield return( true ); }		// Lock.

		yield return null;
	}
	//---------------------------------------------------------------------------------------
	/// @brief	更新.
	/// @return	None.
	//---------------------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		// NONE and any other value fall through, so after BackHomeCallBack no per-frame work runs.
		switch( m_update_type )
		{
			case UPDATE_TYPE.INIT:	_UpdateInit();	break;
			case UPDATE_TYPE.ANIM_IN:
			case UPDATE_TYPE.SHOW:
			case UPDATE_TYPE.ANIM_OUT:
				_Update();
				break;
		}
	}
	//--------------------------------------------------------------------------------------
	/// @brief	破棄.
	//--------------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		if( m_jump_window != null )
		{	// ウィンドウが生成されていたら破棄.
			// The jump window is created separately through UIMgr and is not a child of this scene
			// object, so it is destroyed here before the base cleanup.
			Destroy( m_jump_window.gameObject );
			m_jump_window = null;
		}

		base.OnDestroy();
	}
	//--------------------------------------------------------------------------------------
	/// @brief	ページ番号の移動.
	/// @param[in]	new_page_index	ページ番号.
	//--------------------------------------------------------------------------------------
	public void SetPage( int new_page_index )
	{
		if( m_pagelist_grp.list == null ){ return; }
		if( m_pagelist_grp.list.itemCount <= 0 ){ return; }
		// Out-of-range indices are clamped to a valid page; with 5 pages, 7 becomes 4 and -1
		// becomes 0. An empty list is left untouched.
		m_pagelist_grp.list.setItemIndex( Mathf.Clamp(new_page_index, 0, m_pagelist_grp.list.itemCount-1), false );
	}
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 開始
	/// </summary>
	//--------------------------------------------------------------------------------------
	public override void notifyBeginScene()
	{
		m_focuscard_id		= 0;
		m_is_getonly		= false;
		m_is_groupfilter	= false;
		m_filter_config.clear();
		CardClGroupFilterBtn.inst.setMode( m_is_groupfilter );
		CardClGetOnlyBtn.inst.setMode( m_is_getonly );

		// シーンごとのデータ種別を取得.
		switch( (PAGE_DATA_TYPE)TSingleton<scene.SimpleSceneMgr>.instance.nowPageID )
		{
			//Focus対象のカードあり.
			case PAGE_DATA_TYPE.FOCUS_CARD_ID:
				// For this page type, nowPageData is taken to be a card id and is applied later in
				// _UpdateInit.
				m_focuscard_id = (int)TSingleton<scene.SimpleSceneMgr>.instance.nowPageData;
				break;
			//カード画面から遷移し、グループフィルタ状態.
			case PAGE_DATA_TYPE.FILTER_GROUP_ID:

				List<int> group_id_list = new List<int>( );
				group_id_list.Add( (int)TSingleton<scene.SimpleSceneMgr>.instance.nowPageData );
				// Only sets the filter state; the page list is built later by _UpdateInit, so no
				// UpdatePageList call is needed here.
				SetGroupFilter( group_id_list );
				break;
		}

		// Setting INIT starts the per-frame polling. The filter and focus state above must be
		// reset first because this object outlives a single visit.
		m_update_type = UPDATE_TYPE.INIT;
	}
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	//--------------------------------------------------------------------------------------
	public override void notifyBack()
	{
		// While the card info window is open, back is forwarded to it, so only a second back press
		// leaves the screen.
		if( CardInfoWindow.inst.isOpen() ){
			CardInfoWindow.inst.notifyBack();
		}else{
			// ホームに戻る.
			OnBackHome();
		}
	}
	//--------------------------------------------------------------------------------------
	/// @brief	InOut終了したコールバック.
	//--------------------------------------------------------------------------------------
	private void InOutEndCallback()
	{
		// 回数デクリメント.
		m_inout_cb_num--;
		// The callback runs only after the last started tween reports. With three tweens, it fires
		// on the third call.
		if( m_inout_cb_num > 0 ){ return; }

		// 登録されている関数を実行する.
		if( m_inout_cb != null )
		{
			// The field is cleared before invoking, so a callback that starts a new ChangeInOut
			// can register its own callback without it being wiped.
			var temp = m_inout_cb;
			m_inout_cb = null;
			temp();
		}
	}
	//--------------------------------------------------------------------------------------
	/// @brief	AnimIn終了したコールバック.
	//--------------------------------------------------------------------------------------
	private void AnimInEndCallback()
	{
		// Called only through InOutEndCallback, so the state reaches SHOW only when at least one
		// tween was started.
		m_update_type = UPDATE_TYPE.SHOW;
	}
	//--------------------------------------------------------------------------------------
	/// @brief	ホームへ戻る処理
	//--------------------------------------------------------------------------------------
	private void BackHomeCallBack()
	{
		// Setting NONE stops OnUpdate from touching the list while the scene changes.
		m_update_type = UPDATE_TYPE.NONE;

		// ホームへ遷移.
		scene.SimpleSceneMgr scene_mgr = TSingleton<scene.SimpleSceneMgr>.instance;
		if( scene_mgr != null ){
			scene_mgr.setNextSceneID(
				(int)scene.SCENE_ID.SCENE_HOME,
				0,
				0,
				scene.SimpleSceneMgr.RENDITION.DEFAULT,
				true
			);
		}
	}
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 絞り込みフィルタを設定
	/// </summary>
	/// <param name="group_id_list"></param>
	//--------------------------------------------------------------------------------------
	public void applyGroupFilter( List<int> group_id_list )
	{
		SetGroupFilter( group_id_list );
		// Rebuilds the pages at once, which also moves back to page 0.
		UpdatePageList( );
	}
	//--------------------------------------------------------------------------------------
	/// @brief	ホームへ戻る処理の準備
	//--------------------------------------------------------------------------------------
	public void OnBackHome()
	{
		m_update_type = UPDATE_TYPE.ANIM_OUT;
		// BackHomeCallBack runs only after every started out-tween reports its end.
		ChangeInOut( UI_InOut.ANIMATION.Out, BackHomeCallBack );
	}
	//--------------------------------------------------------------------------------------
	/// @brief	ジャンプウィンドウを開く.
	//--------------------------------------------------------------------------------------
	public void OnPageJump()
	{
		int page_num = m_pagelist_grp.list.itemIndex;
		// Clamped to at least 1 so the window receives a valid maximum even when filtering leaves
		// no pages. page_num is the zero-based current index.
		int page_max = m_pagelist_grp.list.itemCount > 0 ? m_pagelist_grp.list.itemCount : 1;

		//ジャンプウィンドウが生成されてなかったら生成する.
		if( m_jump_window == null ){

			// The window loads asynchronously; page_num and page_max are captured now, and the OK
			// handler is registered only once, when the window is first created.
			UIMgr.create2DAsync( "CardCl_JumpWindow", Global.ANCHOR.C, Global.LAYER.N, delegate( GameObject go ){
				if( go == null ){ return; }

				m_jump_window = go.GetComponent<CardClJumpWindow>();
				if( m_jump_window == null ){ return; }
				m_jump_window.funcOKButton += () => {
					// The OK handler reads pageNumber from the window when the button is pressed,
					// and SetPage clamps it.
					this.SetPage( this.m_jump_window.pageNumber );
					return;
				};

				// 一度Hideさせる.
				m_jump_window.gameObject.SetActive( false );

				// Open.
				m_jump_window.Open( page_num, page_max );
			}, this);

		//ある場合はそのままOpen.
		}else{

			// Reuses the window created earlier, whose OK handler is already hooked up.
			m_jump_window.Open( page_num, page_max );
		}
	}
	//--------------------------------------------------------------------------------------
	/// @brief	グループフィルタを起動する.
	//--------------------------------------------------------------------------------------
	public void OnGroupFilter()
	{
		// The tap wall blocks input while the filter menu loads and is removed first thing in the
		// load callback, even when loading fails.
		TSingleton<ScreenEffectMgr>.instance.createWall();	//タップ遮断.
		UIMgr.create2DAsync( "CardInve_FilterMenu05", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject go){
			TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
			if( go == null ){ return; }

			CardGroupFilterWindow window = go.GetComponent<CardGroupFilterWindow>();
			if( window == null ){ return; }
			window.setDecideCB(group_id_list => {
				applyGroupFilter(group_id_list);
			});
			window.setCancelCB(group_id_list => {

			});

			// The window opens with the group ids currently applied, so it shows the active
			// selection.
			window.Open( m_filter_config.filter_detail.group_id_list );
		}, this );
	}
	//--------------------------------------------------------------------------------------
	/// @brief	入手済みのみボタンを押した時の処理.
	//--------------------------------------------------------------------------------------
	public void OnGetOnly()
	{
		// Toggling rebuilds the whole list and returns to page 0.
		m_is_getonly = !m_is_getonly;
		CardClGetOnlyBtn.inst.setMode( m_is_getonly );
		UpdatePageList();
	}

	//--------------------------------------------------------------------------------------
	/// <summary>
	/// AddSceneで追加するシーンを登録する
	/// </summary>
	//--------------------------------------------------------------------------------------
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add( new AddScene("CardInfo", true) );
	}

	//---------------------------------------------------------------------------------------
	/// @brief	更新（初期化処理.
	//---------------------------------------------------------------------------------------
	private void _UpdateInit()
	{
		// This runs every frame until all of these guards pass; only then is the page list built
		// and the state moved on, so it runs exactly once per visit.
		if( TSingleton<CardClMgr>.instance == null ){ return; }
		if( TSingleton<CardClMgr>.instance.isConnecting ){ return; }
		if( TSingleton<CardClMgr>.instance.m_cardcollection == null ){ return; }
		if( ServiceLocator<FileLoader>.instance.isLoading() ){ return; }
		if( ServiceLocator<PatchSystem>.instance.isUpdating() ){ return; }

		// ページリストを更新する.
		UpdatePageList();

		//フォーカスしたいカードIDが設定されていたら、そのページに移動.
		if( m_focuscard_id > 0 ){
			// This must follow UpdatePageList, which resets the list to page 0.
			// GetCardCollectionPage maps the card id to a page index, and SetPage clamps it.
			SetPage( TSingleton<CardClMgr>.instance.GetCardCollectionPage( m_focuscard_id ) );
			m_focuscard_id = 0;
		}

		// 挿入アニメーション.
		m_update_type = UPDATE_TYPE.ANIM_IN;
		// Changing the state before starting the tweens keeps this method from running again on
		// the next frame.
		ChangeInOut( UI_InOut.ANIMATION.In, AnimInEndCallback );
	}
	//---------------------------------------------------------------------------------------
	/// @brief	更新（通常処理.
	//---------------------------------------------------------------------------------------
	private void _Update()
	{
		// ページ数を更新.
		UpdatePageNum();
		// 矢印を更新.
		UpdateSwipeMark();
	}
	//---------------------------------------------------------------------------------------
	/// @brief	ページ数を更新.
	//---------------------------------------------------------------------------------------
	private void UpdatePageNum()
	{
		if( m_pagelist_grp.list == null ){ return; }
		if( m_pagelist_grp.page_num_l_lbl == null ){ return; }

		// The index is zero-based, so 1 is added, and the result is clamped to the range 1 to
		// itemCount. With itemCount 0 and index 0, page becomes 1, then 0, then 1 again.
		int page = m_pagelist_grp.list.itemIndex + 1;
		if( page > m_pagelist_grp.list.itemCount ){ page = m_pagelist_grp.list.itemCount; }
		if( page <= 0 ){ page = 1; }
		m_pagelist_grp.page_num_l_lbl.text = page.ToString();		//ページ数（左）.
	}
	//---------------------------------------------------------------------------------------
	/// @brief	スワイプ矢印を更新.
	//---------------------------------------------------------------------------------------
	private void UpdateSwipeMark()
	{
		//左マーク.
		if( m_pagelist_grp.list.itemIndex <= 0 ){
			// The left arrow is hidden on the first page and restarted only when it becomes needed
			// again.
			m_swipe_grp.swipemark_l.SetActive( false );
		}else if( ! m_swipe_grp.swipemark_l.activeSelf && m_pagelist_grp.list.itemIndex > 0 ){
			// PlaySwipeAnimation activates both arrows, so the right-arrow check below runs
			// afterwards and hides the right arrow again if the list is already at its end.
			PlaySwipeAnimation(
				m_swipe_grp.swipemark_l.GetComponent<Animation>(),
				m_swipe_grp.swipemark_r.GetComponent<Animation>()
			);
		}

		//右マーク.
		if( m_pagelist_grp.list.isScrollEnd() ){
			// isScrollEnd decides the right arrow rather than an index comparison.
			m_swipe_grp.swipemark_r.SetActive( false );
		}else if( ! m_swipe_grp.swipemark_r.activeSelf && ! m_pagelist_grp.list.isScrollEnd() ){
			PlaySwipeAnimation(
				m_swipe_grp.swipemark_l.GetComponent<Animation>(),
				m_swipe_grp.swipemark_r.GetComponent<Animation>()
			);
		}
	}
	//---------------------------------------------------------------------------------------
	/// @brief	スワイプマークのアニメーション
	//---------------------------------------------------------------------------------------
	private void PlaySwipeAnimation( Animation l_anim, Animation r_anim )
	{
		//右から.
		r_anim.Stop();
		// Stopping before playing restarts the clip from its start, so both arrows animate in
		// step.
		r_anim.Play();
		r_anim.gameObject.SetActive( true );

		//左から.
		l_anim.Stop();
		l_anim.Play();
		l_anim.gameObject.SetActive( true );
	}
	//---------------------------------------------------------------------------------------
	/// @brief	InOutする.
	/// @param[in]	anim_type	アニメーションの種類.
	/// @param[in]	callback	終了時に実行する関数.
	/// @return	None.
	//---------------------------------------------------------------------------------------
	private void ChangeInOut( UI_InOut.ANIMATION anim_type, Action callback)
	{
		// Replaces any pending callback. m_inout_cb_num is recounted from zero, and only tweens
		// whose ChangeInOut returns true are counted.
		m_inout_cb = callback;

		// 回数初期化.
		m_inout_cb_num = 0;

		//(DOTweenで出来てるやつだけ）InOutをたたく
		foreach( UI_InOut inout in m_inout_list ){

			// Inactive objects are skipped because they would never report an end and the count
			// would never reach zero.
			if( !inout.gameObject.activeSelf ){ continue; }

			// InOutを実行する.
			if( inout.ChangeInOut( anim_type, InOutEndCallback ) ){
				// 実行したら回数アップ.
				m_inout_cb_num++;
			}
		}
	}
	/// <summary>
	/// Stores the chosen group ids and derives filter_list from the groups' CSV data. An empty id
	/// list turns group filtering off.
	/// </summary>
	private void SetGroupFilter( List<int> group_id_list )
	{
		m_filter_config.filter_detail.set( group_id_list );

		List<CardGroupCsvData> group_list = new List<CardGroupCsvData>();
		group_list.AddRange( TSingleton<CardGroupDataContainer>.instance.getGroupCsvDatas( m_filter_config.filter_detail.group_id_list.ToArray() ) );

		m_filter_config.filter_list.Clear();
		for( int i = 0; i < group_list.Count; ++i )
		{
			CardGroupCsvData group_data = group_list[i];
			// Several groups can share a filter config, and Contains drops repeats so each config
			// is added once.
			if( m_filter_config.filter_list.Contains( group_data.filter_config ) ){
				continue;
			}
			m_filter_config.filter_list.Add( group_data.filter_config );
		}
		// This flag, not the id list, is what CreateCardInfoList checks before running the group
		// filter.
		m_is_groupfilter = m_filter_config.filter_detail.group_id_list.Count > 0 ? true : false;
		CardClGroupFilterBtn.inst.setMode( m_is_groupfilter );
	}
	//---------------------------------------------------------------------------------------
	/// @brief	ページリストを更新する.
	//---------------------------------------------------------------------------------------
	private void UpdatePageList()
	{
		// ページ数情報を作る.
		int page_num = CreateCardInfoList();

		// ブランク表示.
		m_pagelist_grp.brank_obj.SetActive( page_num <= 0 ? true : false );
		// StrTable supplies the blank message that is shown when no card passes the filters.
		if( page_num <= 0 ){
			m_pagelist_grp.brank_lbl.text = StrTable.getString(
				StrTable.MAIN_ID.CARD_COLLECTION,
				10,
				0
			);
		}

		// ページ数がRight部分だけ決まってるので先に代入しておく.
		if( m_pagelist_grp.page_num_r_lbl != null ){
			// The total page count is known here; when there are no pages, "1" is shown so the
			// label matches the left label's minimum of 1.
			m_pagelist_grp.page_num_r_lbl.text = page_num > 0 ? page_num.ToString() : "1";
		}

		//発見数と全体数を集計する.
		int local_hit_num = m_cardinfo_list.Count;	//フィルタリングした結果のカード発見数.
		int all_hit_num = 0;	//全カード発見数.
		//入手のみの時は、ローカルの数をそのままいれる.
		if( m_is_getonly ){
			// The get-only filter already kept only cards passing the same bit_and test, so both
			// counts are equal.
			all_hit_num = local_hit_num;
		}else{
			//地味だけど、フィルタリング先に入手数カウントしてたら無駄なforを走らせずに済む.
			for( int i = 0; i < m_cardinfo_list.Count; ++i ){
				proto.CardCollectionCardInfo card_info = m_cardinfo_list[i];
				// Counts the filtered cards passing bit_and with 0, the same test the get-only
				// filter uses. This number goes to the left title label and the full filtered
				// count to the right one.
				if( Global.bit_and( card_info.state_bit, 0 ) ){
					all_hit_num++;
				}
			}
		}
		if( m_title_grp.find_num_l_lbl != null ){
			m_title_grp.find_num_l_lbl.text = all_hit_num.ToString();
		}
		if( m_title_grp.find_num_r_lbl != null ){
			m_title_grp.find_num_r_lbl.text = local_hit_num.ToString();
		}

		// ページリストを更新する.
		if( m_pagelist_grp.list != null ){
			// Resizes the list to the new page count, redraws it and moves to page 0. With 0
			// pages, SetPage returns early.
			m_pagelist_grp.list.setItemCount( page_num, page_num );
			m_pagelist_grp.list.updateItems();
			SetPage( 0 );
		}
	}
	//---------------------------------------------------------------------------------------
	/// @brief	カードコレクションページ情報からカード情報リストを作る.
	//---------------------------------------------------------------------------------------
	private int CreateCardInfoList()
	{
		//カード情報リストの初期化.
		m_cardinfo_list.Clear();

		// On missing data the list stays empty and 0 pages are returned, which makes
		// UpdatePageList show the blank message.
		if( TSingleton<CardClMgr>.instance == null ){ return 0; }
		if( TSingleton<CardClMgr>.instance.m_cardcollection == null ){ return 0; }

		//カード情報リストの作成.
		proto.CardCollectionPageInfo[] page_list = TSingleton<CardClMgr>.instance.m_cardcollection.pages;
		for( int i = 0; i < page_list.Length; i++ )
		{
			proto.CardCollectionCardInfo[] list = page_list[i].cards;
			// Each page's cards array is read up to Const.CARD_COLLECTION_MAX_PER_PAGE slots. Null
			// slots are skipped, so later cards move forward and server page positions are not
			// kept.
			for( int j = 0; j < Const.CARD_COLLECTION_MAX_PER_PAGE; j++ )
			{
				proto.CardCollectionCardInfo info = list[j];
				if( info == null ){ continue; }
				m_cardinfo_list.Add( info );
			}
		}

		//グループフィルタを通す.
		if( m_is_groupfilter ){
			List<int> card_list = new List<int>();
			for( int i = 0; i < m_cardinfo_list.Count; ++i )
			{
				card_list.Add( i );
			}

			// The filter works on index lists: it receives the indices 0 to n-1 and returns
			// fit_list as indices into m_cardinfo_list.
			FilterResult result = CardListCreator.filter( m_cardinfo_list.ToArray(), card_list, null, m_filter_config.filter_list, ref m_filter_config );
		
			var filtered_list = new List<proto.CardCollectionCardInfo>();
			for( int i = 0; i < result.fit_list.Count; ++i )
			{
				// Maps each kept index back to its card, in the order of fit_list.
				filtered_list.Add( m_cardinfo_list[ result.fit_list[i] ] );
			}

			// Assigns a new list object rather than filtering in place; see the cardinfo_list
			// accessor.
			m_cardinfo_list = filtered_list;
		}

		//入手済みフィルタを通す.
		if( m_is_getonly ){
			for( int i = 0; i < m_cardinfo_list.Count; ){
				proto.CardCollectionCardInfo card_info = m_cardinfo_list[i];
				int cardstate = card_info.state_bit;
				// Cards failing the bit_and test are removed in place. The index advances only
				// when nothing is removed, because RemoveAt shifts the next card into slot i.
				if( ! Global.bit_and( cardstate, 0 ) )
				{
					m_cardinfo_list.RemoveAt(i);	//消し.
				}
				else
				{
					++i;		//次へ.
				}
			}
		}

		// Rounds the page count up, so a partly filled last page counts as a page. With 20 cards
		// and a per-page maximum of 9, 20 / 9 ≈ 2.2 becomes 3, and 0 cards give 0.
		return( (int)Mathf.Ceil((float)m_cardinfo_list.Count / (float)Const.CARD_COLLECTION_MAX_PER_PAGE) );
	}
}
