/*
 * Drives a single card-detail window. One of the set overloads loads a card from owned card info,
 * from an id with level, or from reward info into the status panel, profile, icon and enlarged
 * image, then hides the window until open plays the In animation on every CardInfo_InOut panel.
 * The state moves CLOSE → IN → OPEN → OUT → CLOSE. openCB and closeCB advance it only once no
 * panel is still animating, and then fire the one-shot end callbacks. A level-max preview state
 * chooses which evolved card id (normal, god, limit break or EX) is shown instead of the loaded
 * one, and the state-change button is told which state comes next. Lock requests flip the flag
 * first and roll it back on error, and voices are picked at random and released by Update when
 * they finish.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using battle;

namespace ui.cardinfo
{
/// <summary>
/// Inherits single-instance access from TMonoBehaviourSingleton. Awake and OnDestroy call the base
/// versions, so that setup and teardown still run.
/// </summary>
public class CardInfoWindow
	: TMonoBehaviourSingleton<CardInfoWindow>
{
//--------------------------------------------------------------------------------
//	定数.
//--------------------------------------------------------------------------------
	private enum STATE
	{
		/// <summary>
		/// IN and OUT are the animating phases. isOpen counts IN as open and isClose counts OUT as
		/// closed, so clicks are accepted during the in-animation and open() may be called again
		/// during the out-animation.
		/// </summary>
		CLOSE,
		IN,
		OPEN,
		OUT
	}

	/// <summary>
	/// open maps OK, GACHA_AGAIN and FUSION to CardInfoDecideBtn modes. The two HOWTO values hide
	/// the decide button, show the how-to-get button instead and choose its open type.
	/// </summary>
	public enum DECIDEBTN_TYPE
	{
		NONE,		//!< 出してけつ.
		OK,			//!< OK.
		GACHA_AGAIN,//!< もう一度ガチャ.
		FUSION,		//!< 合成へ.
		HOWTO_SINGLE,	//!< 入手方法:単体開き.
		HOWTO_CLEAR,	//!< 入手方法:モーダル開き.
	}

	/// <summary>
	/// NONE hides BackBtn; every other value shows it and sets the matching BackBtn mode.
	/// </summary>
	public enum BACKBTN_TYPE
	{
		NONE,	//!< 出してけつ.
		BACK,	//!< 戻る.
		CLOSE,	//!< 閉じる.
		NEXT,	//!< 次へ.
	}

	/// <summary>
	/// setMode shows exactly one of the status or profile panels and sets the toggle button to the
	/// other mode.
	/// </summary>
	private enum MODE
	{
		STATUS,		//!< ステータス.
		PROFILE,	//!< プロフィール.
	}

	/// <summary>
	/// Selects which id GetEnableCardID returns. Early shows the loaded card, and each other value
	/// shows one of the ids computed by SetMaxLevelCardID.
	/// </summary>
	private enum CardState
	{
		Early,						// 初期状態
		NomalEvolutionLevelMax,		// 通常進化
		GodEvolutionLevelMax,		// 神化進化
		NormalLimitLevelMax,		// 通常限凸
		GodLimitLevelMax,			// 神化限凸
		NormalExLevelMax,			// 通常EX
		GodExLevelMax,				// 神化EX
	}
//--------------------------------------------------------------------------------
//	変数.
//--------------------------------------------------------------------------------

	[SerializeField]
	private	CardInfoStatus			m_status			= null;
	[SerializeField]
	private CardInfoProfile			m_profile			= null;
	[SerializeField]
	private CardEnlargedImage		m_enlargedimg		= null;
	[SerializeField]
	private	CardInfo_InOut[]		m_inouts			= null;
	[SerializeField]
	private	GameObject				m_card_icon_link_obj = null;
	[SerializeField]
	private	UISprite				m_rarity_icon		= null;
	[SerializeField]
	private GameObject m_love_up_btn = null;
	[SerializeField]
	private GameObject m_story_btn = null;

	private	STATE					m_state				= STATE.CLOSE;
	private	MODE					m_mode				= MODE.STATUS;
	private	ui.common.CardIcon10_00	m_card_icon			= null;
	private	proto.CardInfo			m_card_info			= null;	// カード所持情報(ユニークID無しの場合はnull)
	private int						m_card_id			= 0;	// カードID
	public int						cardID { get { return m_card_id; } }	// 表示中のカードID
	/// <summary>
	/// Preview state. It is changed only through SetCardLvMaxChangeState, so the state-change
	/// button is recomputed every time it moves.
	/// </summary>
	private	CardState				nowStatus			= CardState.Early;
	/// <summary>
	/// The six ids below are filled by SetMaxLevelCardID for the loaded card. A value of 0 is read
	/// as "none" by IsGodEvolution and IsLimitEvolution.
	/// </summary>
	private int						normalEvolutionCardID = 0; // 通常進化
	private int						godEvolutionCardID	= 0; // 神化進化
	private int						godLimitEvolutionCardID = 0; // 神化限界突破
	private int						normalLimitEvolutionCardID = 0; // 通常限界突破
	private int						normalExEvolutionCardID = 0; // 通常EX
	private int						godExEvolutionCardID = 0; // 神化EX
	/// <summary>
	/// Computed from card data in each set and read by GetNextBtnState; isMaxLv is also used by the
	/// button visibility check in the id-based set.
	/// </summary>
	private bool					isGod				= false; // 神化か
	private bool					isLimit				= false; // 限凸か
	private bool					isMaxLv				= false; // LVMAXか
	private bool					m_is_new			= false;
	/// <summary>
	/// Refreshed by updateCard from the displayed card's data, and read by open to hide the protect
	/// button for stack cards.
	/// </summary>
	private	bool					m_is_stack			= false;	// スタックカードか.
	private	ARTHUR_TYPE				m_arthur_type		= ARTHUR_TYPE.NULL;
	private JOB_TYPE				m_job_type			= JOB_TYPE.NULL;
	private SoundData2D				m_voice_data		= null;		// ボイスデータ
	/// <summary>
	/// Rebuilt by updateCard with distinct positive ids that Sound reports as playable; playVoice
	/// picks from this list.
	/// </summary>
	private List<int>				m_voice_id_list		= new List<int>();

	private	int						m_open_anim_idx		= 0;
	/// <summary>
	/// open_end_cb and close_end_cb are one-shot. openCB and closeCB set them to null after calling
	/// them, so they must be assigned again before each open or close.
	/// </summary>
	public	Action					open_end_cb			= null;
	public	Func<bool>				close_cb			= null;
	public	Action					close_end_cb		= null;
	/// <summary>
	/// Called by onClickGachaAgain on each press while open. Unlike the end callbacks, it is never
	/// cleared.
	/// </summary>
	public	Action					gachaagain_cb		= null;
	public	Func<bool>				scene_move_prev_cb	= null;

	/// <summary>
	/// Runner started by each set. While it is still running, open is not carried out at once; it
	/// queues itself as a callback on this runner.
	/// </summary>
	private SkillParameterCacheRunner.RunnerImpl skillParameterCache = null;

	public proto.CardInfo cardInfo
	{
		get
		{
			return	m_card_info;
		}
	}

	/// <summary>
	/// cardID always returns the loaded id. This property instead returns the id currently shown
	/// under the preview state.
	/// </summary>
	public int cardId
	{
		get
		{
			return GetEnableCardID();
		}
	}
//--------------------------------------------------------------------------------
//	mono
//--------------------------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		// 情報の初期化.
		m_state			= STATE.CLOSE;
		m_mode			= MODE.STATUS;
		nowStatus		= CardState.Early;

		// Initializes the battle plugin manager in team-battle mode only when no instance exists
		// yet; OnDestroy releases whatever instance is present.
		if (BattlePluginMgr.instanceNoCreate == null)
		{

			BattlePluginMgr.instance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
		}

		// The icon is created asynchronously, so m_card_icon stays null until the load callback
		// runs. updateCard and updateLockIcon return early until then.
		if(m_card_icon == null)
		{
			// アイコン生成.
			UIMgr.create2DAsync( "Card/Card10_00", null, delegate( GameObject obj )
			{
				if( obj == null )
				{
					return;
				}

				m_card_icon = obj.GetComponentInChildren<ui.common.CardIcon10_00>();
				if(m_card_icon != null)
				{
					WidgetChildColorChange	widget_child_color_change = m_card_icon.GetComponent<WidgetChildColorChange>();
					if(widget_child_color_change != null)
					{
						// ウィジェットの色制御を行わない.
						GameObject.Destroy(widget_child_color_change);
					}

					// ボタン制御.
					UIButtonMessage	button_msg			= m_card_icon.gameObject.AddComponent<UIButtonMessage>();
					button_msg.target					= this.gameObject;
					button_msg.functionName				= "onClickEnlargedCard";

					// レンダラーの制御.
					ui.common.CardImage	card_image	= null;
					card_image	= obj.GetComponent<ui.common.CardImage>();
					if( card_image != null )
					{
						card_image.CreateRenderer( null );
					}
				}

				// Parents the loaded object under m_card_icon_link_obj. This runs even when no
				// CardIcon10_00 component was found on it.
				GameObjectMgr.setTransform(ref obj, m_card_icon_link_obj.transform, true, true);
			}, this );
		}

		// cpkファイル読み込み.
		if(ServiceLocator<SoundMgr>.inst != null)
		{
			// Card voice cpk files are bound for the lifetime of this window; OnDestroy unbinds
			// the same list one name at a time.
			ServiceLocator<SoundMgr>.inst.bindCpks(CPKMgr.inst.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE));
		}
	}

	//! スタートイベント.
	private void	Start()
	{
		// Each data container is initialized only when its instance already exists.
		if(CardDataContainer.inst != null)
		{
			CardDataContainer.instance.initialize();
		}
		if(SkillDataContainer.inst != null)
		{
			SkillDataContainer.instance.initialize();
		}

		// BG変更
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_CardInfo00", "CardInfo_Window/Anm_Card/Bg_CardInfo00", this);

		// Every in/out panel starts inactive, and stays hidden until open starts its In animation.
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			// アニメーションイベント登録.
			m_inouts[i].gameObject.SetActive( false );
		}
	}

	//! フレーム更新.
	private	void	Update()
	{
		// ボイス.
		if(m_voice_data != null)
		{
			// Polls the playing voice each frame. Once it is invalid or has ended, stopVoice
			// releases it and resets the voice button to PLAY.
			if(!m_voice_data.isValid() || m_voice_data.isEnd())
			{
				stopVoice();
			}
		}
	}

	//! 破棄通知.
	protected override void OnDestroy()
	{
		if(ServiceLocator<SoundMgr>.inst != null)
		{
			// cpkファイルの登録解除.
			List<string>	cpk_name_list	= CPKMgr.inst.getCpkFileNameList(CPK_FILE_TYPE.CARD_VOICE);
			foreach(string cpk_name in cpk_name_list)
			{
				ServiceLocator<SoundMgr>.inst.unbindCpk(cpk_name);
			}
		}

		if(BattlePluginMgr.inst != null)
		{
			BattlePluginMgr.inst.release();
		}

		base.OnDestroy();
	}

//--------------------------------------------------------------------------------
// カード.
//--------------------------------------------------------------------------------

	/*! オープン.
		@param	decidebtn_type		OK,もう一度ガチャボタン.
		@param	is_use_protect_btn	保護ボタン.
		@param	is_use_profile_btn	切り替えボタン.
		@param	open_anim_idx		オープンアニメタイプ.
		@param	backbtn_type		戻るボタンタイプ.
		@param	disp_type			スキル枠情報確認.	*/
	public	bool	open( 
		DECIDEBTN_TYPE decidebtn_type							= DECIDEBTN_TYPE.NONE,
		bool is_use_protect_btn									= true,
		bool is_use_profile_btn									= true,
		int open_anim_idx										= 0,
		BACKBTN_TYPE backbtn_type								= BACKBTN_TYPE.BACK,
		CardInfoStatus.DISP_TYPE disp_type						= CardInfoStatus.DISP_TYPE.NONE)
	{
		// If the skill parameter cache from the last set is still running, this call is queued to
		// run again with the same arguments when the cache finishes. open then returns false now,
		// and the caller never sees the later result.
		if (AddSkillParameterCacheCallbackIfRunning(() => this.open(decidebtn_type, is_use_protect_btn, is_use_profile_btn, open_anim_idx, backbtn_type, disp_type)))
		{
			return false;
		}

		// Accepts both CLOSE and OUT, so a window that is still animating out can be reopened.
		if( !isClose() )
		{
			return	false;
		}

		m_open_anim_idx	= open_anim_idx;

		// 決定ボタン.
		bool						is_use_decide_btn		= decidebtn_type != DECIDEBTN_TYPE.NONE;
		bool						can_use_how_to_get_btn = false;
		CardInfoHowToGetCardBtn.OPEN_TYPE how_to_get_type	= CardInfoHowToGetCardBtn.OPEN_TYPE.SINGLE_OPEN;
		// Example for FUSION: an owned non-stack card whose uniqid the warehouse does not have
		// shows the decide button. The button stays hidden if the warehouse has it, if the card is
		// a stack card, if there is no card info, or if no warehouse manager exists.
		switch( decidebtn_type )
		{
		case DECIDEBTN_TYPE.OK:
			CardInfoDecideBtn.inst.setMode( CardInfoDecideBtn.MODE.OK );
			break;
		case DECIDEBTN_TYPE.GACHA_AGAIN:
			CardInfoDecideBtn.inst.setMode( CardInfoDecideBtn.MODE.GACHAAGAIN );
			break;
		case DECIDEBTN_TYPE.FUSION:
			CardInfoDecideBtn.inst.setMode( CardInfoDecideBtn.MODE.FUSION );
			is_use_decide_btn	= false;

			if( m_card_info != null )
			{
				CardWarehouseMgr	t_card_warehouse_mgr	= CardWarehouseMgr.inst;
				if( t_card_warehouse_mgr != null )
				{
					if( !CardMgr.inst.isStackCard(m_card_info.cardid) )
					{
						is_use_decide_btn	= !t_card_warehouse_mgr.isHaveCard( m_card_info.uniqid );
					}
				}
			}
			break;
		case DECIDEBTN_TYPE.HOWTO_SINGLE:
		case DECIDEBTN_TYPE.HOWTO_CLEAR:
			is_use_decide_btn	= false;
			// The blacklist check uses m_card_id, so set must run before open for this check to
			// match the shown card.
			can_use_how_to_get_btn = !CardHowToBlackListDataContainer.inst.IsExcludeCard( m_card_id );
			// 戻りタイプ.
			how_to_get_type	= decidebtn_type == DECIDEBTN_TYPE.HOWTO_SINGLE ? CardInfoHowToGetCardBtn.OPEN_TYPE.SINGLE_OPEN : CardInfoHowToGetCardBtn.OPEN_TYPE.CLEAR_DECK_OPEN;
			break;
		}
		CardInfoDecideBtn.inst.gameObject.SetActive( is_use_decide_btn );
		SetHowToBtnVisible( can_use_how_to_get_btn, how_to_get_type );

		// 保護ボタン.
		ProtectBtn.inst.gameObject.SetActive( is_use_protect_btn && !m_is_stack && true );

		// 切り替えボタン.
		CardInfoBtn.inst.gameObject.SetActive( is_use_profile_btn );

		// 戻るボタン.
		switch( backbtn_type )
		{
		case BACKBTN_TYPE.NONE:
			BackBtn.inst.gameObject.SetActive( false );
			break;
		case BACKBTN_TYPE.BACK:
			BackBtn.inst.gameObject.SetActive( true );
			BackBtn.inst.setMode( BackBtn.MODE.BACK );
			break;
		case BACKBTN_TYPE.CLOSE:
			BackBtn.inst.gameObject.SetActive( true );
			BackBtn.inst.setMode( BackBtn.MODE.CLOSE );
			break;
		case BACKBTN_TYPE.NEXT:
			BackBtn.inst.gameObject.SetActive( true );
			BackBtn.inst.setMode( BackBtn.MODE.NEXT );
			break;
		}

		// ステータスモード.
		setMode( MODE.STATUS );

		// ステータス画面のスキル詳細.
		if( disp_type != CardInfoStatus.DISP_TYPE.NONE )
		{
			// Only a value other than NONE changes the skill display; NONE keeps whatever the
			// status panel already had.
			m_status.setSkillDispType( disp_type );
		}

		// 状態切り替え.
		gameObject.SetActive( true );
		m_state	= STATE.IN;
		// Each panel reports back to openCB, and the state becomes OPEN only when no panel is
		// still playing.
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			m_inouts[i].ChangeInOutWithIndex( UI_InOut.ANIMATION.In, m_open_anim_idx, openCB );
		}

		return	true;
	}

	//! オープンアニメーションイベント.
	private	void	openAnimationEvent()
	{
		updateCard();
		m_card_icon.UpdateRenderer();
	}

	//! クローズ.
	public	void	close()
	{
		// Ignored unless the state is IN or OPEN. Closing during IN switches straight to OUT.
		if( !isOpen() )
		{
			return	;
		}

		// 状態切り替え.
		m_state	= STATE.OUT;
		// Each panel reports to closeCB, which finishes the close only once all panels have
		// stopped.
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			m_inouts[i].ChangeInOut( UI_InOut.ANIMATION.Out, closeCB );
		}

		//先にクローズ呼ばれると場合によって先呼ばれて内容消えてしまう可能性(0604の不具合)ここは即座に全てクローズ.
		TSingleton<PopupUIMgr>.instance.clear();
	}

	//! クローズアニメーションイベント.
	private	void	closeAnimationEvent()
	{
		// BACKキーで戻る場合、シーン移動禁止で戻れない場合あり.
		if( close_cb != null )
		{
			if( !close_cb() )
			{
				return ;
			}
		}
	}

	//! カード情報のセット.
	public	void	set(
		proto.CardInfo card_info,
		bool is_new								= false,
		ARTHUR_TYPE arthur_type					= ARTHUR_TYPE.NULL,
		JOB_TYPE job_type						= JOB_TYPE.NULL)
	{
		// Stores the arguments first, because updateCard, GetEnableCardID and the skill cache
		// callback all read these fields rather than the parameters.
		m_card_info					= card_info;
		m_card_id					= m_card_info != null ? m_card_info.cardid : 0;
		m_is_new					= is_new;
		m_arthur_type				= arthur_type;
		m_job_type					= job_type;

		// ボイスの停止.
		stopVoice();

		// 宴モードからに限界突破上限ボタンを非表示;
		TMonoBehaviourSingleton<CardInfoLvMaxStateChangeBtn>.inst.gameObject.SetActive(false);
		
		CardCsvData card_csv_data = CardDataContainer.inst.getCardCsvData(m_card_id);
		isGod = CardUtility.IsGodEvolutionCard(m_card_id);
		isLimit = card_csv_data.limit_count > 0;
		// All three of level, fame and love must be at their maximums. For example, lv 80 of
		// lv_max 80 with fame below fame_max leaves isMaxLv false.
		isMaxLv = card_info.lv == card_csv_data.lv_max && card_info.fame == card_csv_data.fame_max && card_info.love == card_csv_data.love_max;

        // The preview ids must be computed before SetCardLvMaxChangeState, because GetNextBtnState
        // reads them to choose the button's next state.
        SetMaxLevelCardID(m_card_id);
		SetCardLvMaxChangeState(CardState.Early);

		// 表示.
		gameObject.SetActive( true );
		// Both panels are activated so their set calls can update them. The setMode call in open
		// later hides one of the two.
		m_status.gameObject.SetActive( true );
		m_profile.gameObject.SetActive( true );

		// Runs while the window is briefly active, and returns early if the icon has not finished
		// loading.
		updateCard();

		// サル対応
		this.skillParameterCache = SkillParameterCacheRunner.StartCardInfo(m_card_info, this, _ => m_status.set(m_card_info, m_arthur_type, m_job_type));

		// 説明.
		m_profile.set( m_card_info );

		// 切り替えボタン.
		CardInfoBtn.inst.setMode( CardInfoBtn.MODE.STATUS );

		// 保護ボタン.
		ProtectBtn.inst.setMode( m_card_info.is_lock != 0 ? ProtectBtn.MODE.UNLOCK : ProtectBtn.MODE.LOCK );

		// 戻るボタン.
		BackBtn.inst.setMode( BackBtn.MODE.BACK );

        bool isFusionActive = true;

        if (DeckSl.inst != null)
        {
            isFusionActive = !DeckSl.inst.IsPartnerDeckView;
        }
        else
        {
            isFusionActive = !CardMgr.inst.isStackCard(m_card_id);
        }
        Debug.Log(string.Format("[CardInfoWindow] is_fusion_active({0})", isFusionActive));

		// 再度非表示.
		gameObject.SetActive( false );

	}

	//! レベル、中身指定.
	public	void	set(
		int card_id,
		int card_lv,
		int fame,
		int love						= 0,
		bool is_new						= false,
		bool is_click_lv_max		= false)
	{
		// With no owned card info, the lock handlers return early and the protect button is fixed
		// to LOCK.
		m_card_info					= null;
		m_card_id					= card_id;
		m_is_new					= is_new;
		m_arthur_type				= ARTHUR_TYPE.NULL;
		m_job_type					= JOB_TYPE.NULL;

		// ボイスの停止.
		stopVoice();

		// スタック情報.
		bool	is_stack			= false;

		// カード情報の取得.
		CardCsvData card_csv_data	= CardDataContainer.inst.getCardCsvData( card_id );
		// If the id has no card data, isGod, isLimit and isMaxLv keep their values from the
		// previous set, and is_stack stays false.
		if( card_csv_data != null )
		{
			// カードにより値を変える基礎データ
			isGod = CardUtility.IsGodEvolutionCard(card_id);
			isLimit = card_csv_data.limit_count > 0;
			// Only the level is compared here, unlike the card-info overload, which also needs
			// fame and love at their maximums.
			isMaxLv = card_lv == card_csv_data.lv_max;

			is_stack	= card_csv_data.is_stack != 0;
		}

	    SetMaxLevelCardID(card_id);

		// ボタン表示状態変更
        var isClassEvolutionCard = CardUtility.IsEvolutionState(card_id, CardUtility.EVO_STATE.EVO_STATE_KNIGHT);

		// Example: with is_click_lv_max true, a level below lv_max, a card that is not at the
		// knight stage and not a stack card, the button shows. At max level it shows only if a god
		// evolution id exists.
		TMonoBehaviourSingleton<CardInfoLvMaxStateChangeBtn>.inst.gameObject.SetActive(is_click_lv_max && (!isMaxLv || godEvolutionCardID != 0) && !isClassEvolutionCard && !is_stack);
		SetCardLvMaxChangeState(CardState.Early);

		// 表示.
		gameObject.SetActive( true );
		m_status.gameObject.SetActive( true );
		m_profile.gameObject.SetActive( true );

		updateCard();

		// サル対応
		{
			// The skill cache is started with id, level and love. The status panel is filled only
			// in the cache's callback, where fame is added.
			var card = new SkillParameterCacheRunner.Card(m_card_id, card_lv, love);
			this.skillParameterCache = SkillParameterCacheRunner.StartCardId(card, this, _ => m_status.set(m_card_id, card_lv, fame, love));
		}

		// 説明.
		m_profile.set( m_card_id, love );

		// 切り替えボタン.
		CardInfoBtn.inst.setMode( CardInfoBtn.MODE.STATUS );

		// 保護ボタン.
		ProtectBtn.inst.setMode( ProtectBtn.MODE.LOCK );

		// 戻るボタン.
		BackBtn.inst.setMode( BackBtn.MODE.BACK );

		// 再度非表示.
		gameObject.SetActive( false );
	}

	//! 報酬情報からのセット.
	public	void	set(
		proto.RewardInfo reward_info,
		bool is_click_lv_max		= false)
	{
		// Returns without changing anything when reward_typeid has no card data. Otherwise love is
		// converted through the card data's getLove, and the call is passed to the id-based
		// overload with is_new set to false.
		CardCsvData card_csv_data	= CardDataContainer.inst.getCardCsvData( reward_info.reward_typeid );
		if( card_csv_data == null )
		{
			return	;
		}

		// LOVE値.
		int love	= card_csv_data.getLove( reward_info.card_love );

		// セット.
		set(
			reward_info.reward_typeid,
			(int)reward_info.card_lv,
			(int)reward_info.card_fame,
			love,
			false,
			is_click_lv_max );
	}

	//!	入手方法ボタンを表示できるかどうか
	private void SetHowToBtnVisible( bool can_use_how_to_get_btn, CardInfoHowToGetCardBtn.OPEN_TYPE how_to_get_type = CardInfoHowToGetCardBtn.OPEN_TYPE.SINGLE_OPEN )
	{
		Debug.Log( can_use_how_to_get_btn );

		// Does nothing when the how-to button instance is absent. Otherwise the open type is
		// stored even when the button is hidden.
		if (CardInfoHowToGetCardBtn.inst != null)
		{
			CardInfoHowToGetCardBtn.inst.openType = how_to_get_type;

			// 排出カードに入っていれば入手方法ボタンを表示
			CardInfoHowToGetCardBtn.inst.gameObject.SetActive(can_use_how_to_get_btn);
		}
	}

//--------------------------------------------------------------------------------
//	状態取得.
//--------------------------------------------------------------------------------

	//! オープン中か.
	public	bool	isOpen()
		{	return	( m_state == STATE.OPEN || m_state == STATE.IN );		}

	//! オープン完了か.
	public	bool	isOpenEnd()
		{	return	m_state == STATE.OPEN;							}

	//! クローズ中か.
	public	bool	isClose()
		{	return	( m_state == STATE.CLOSE || m_state == STATE.OUT );		}

	//! クローズ完了か.
	public	bool	isCloseEnd()
		{	return	m_state == STATE.CLOSE;							}

//--------------------------------------------------------------------------------
//	操作イベント.
//--------------------------------------------------------------------------------

	// オープンコールバック.
	private	void	openCB()
	{
		// Called as each panel finishes. It returns while any panel is still playing, so the
		// switch to OPEN waits for the last one.
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			if( m_inouts[i].IsPlaying() )
			{
				return;
			}
		}
		m_state	= STATE.OPEN;
		if( open_end_cb != null )
		{
			open_end_cb();
			// Cleared after the call, so an open_end_cb assigned from inside the callback itself
			// is overwritten by this null.
			open_end_cb	= null;
		}
	}

	// クローズコールバック.
	private	void	closeCB()
	{
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			if( m_inouts[i].IsPlaying() )
			{
				return;
			}
		}

		// 拡大画像の終了.
		m_enlargedimg.close();

		// Hide.
		for( int i = 0; i < m_inouts.Length; i++ )
		{
			// Panels are hidden only after every animation has stopped and the enlarged image has
			// been closed. Only then does the state become CLOSE and close_end_cb fire.
			m_inouts[i].ChangeHide();
		}

		// 状態切り替え.
		m_state	= STATE.CLOSE;
		if( close_end_cb != null )
		{
			close_end_cb();
			close_end_cb	= null;
		}
	}
//--------------------------------------------------------------------------------
//	LOVE・ストーリー.
//--------------------------------------------------------------------------------

	//! LOVE上昇後の更新.
	public	void	onCardLoveUp()
	{
        // Refreshes both panels from their current data, then sends the deck limit filter request.
        // The team battle deck limit request is sent only in that request's completion callback,
        // and only if TeamBtMgr exists.
        m_status.update();
		m_profile.update();

		TSingleton<CardMgr>.inst.DeckLimitCardFilterSend(() =>
		{
			if(TSingleton<TeamBtMgr>.inst != null)
			{
				TSingleton<TeamBtMgr>.inst.DeckLimitShowSend(null);
			}
		});
	}

	//! LOVE最大時.
	public	void	onCardLoveUpMax()
	{
		m_status.setSkillDispType( CardInfoStatus.DISP_TYPE.SUPPORT );
	}

	/*!
	@brief ストーリー閲覧ボタン
	*/
	public void onSubStory()
	{
		// Shows the profile panel before asking it to focus the story section.
		setMode(MODE.PROFILE);
		m_profile.focusStory();
	}

//--------------------------------------------------------------------------------
//	操作.
//--------------------------------------------------------------------------------

	//! 戻る.
	public	void	notifyBack()
	{
		// Acts only in OPEN. The first back closes the enlarged image if it is showing, and the
		// next back closes the window; IN, OUT and CLOSE ignore it.
		switch( m_state )
		{
		case STATE.OPEN:
			{
				if( m_enlargedimg.isOpen() )
				{
					m_enlargedimg.close();
				}
				else
				{
					close();
				}
			}
			break;
		}
	}

	//! カードイメージ拡大.
	public	void	onClickEnlargedCard()
	{
		if( !isOpen() )
		{
			return	;
		}

		m_enlargedimg.open();
	}

	//! ステータスへ.
	public	void	onClickStatus()
	{
		if( !isOpen() )
		{
			return	;
		}

		setMode( MODE.STATUS );
	}

	//! プロフィールへ.
	public	void	onClickProfile()
	{
		if( !isOpen() )
		{
			return	;
		}

		setMode( MODE.PROFILE );
	}

	/*
	! 通常進化LV制限切り替え
	*/
	public void OnClickChangeStateNomalEvolutionLevelMax()
	{
		if( !isOpen())
		{
			return;
		}
		// Every preview handler keeps this order. The state is set first so that GetEnableCardID
		// returns the preview id, then updateCard runs, then status and profile are reset for that
		// id. The status flag is true for every preview state and false only for Early.
		SetCardLvMaxChangeState(CardState.NomalEvolutionLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}

	/*
	! 神化進化LV制限切り替え
	*/
	public void OnClickChangeStateGodEvolutionLevelMax()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.GodEvolutionLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}

	/*
	! 通常限凸LV制限切り替え
	*/
	public void OnClickChangeStateNormalLimitLevelMax()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.NormalLimitLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}

	/*
	! 神化限凸LV制限切り替え
	*/
	public void OnClickChangeStateGodLimitLevelMax()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.GodLimitLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}

	/*
	! 通常EXLV制限切り替え
	*/
	public void OnClickChangeStateNormalExLevelMaxs()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.NormalExLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}

	
	/*
	! 神化EXLV制限切り替え
	*/
	public void OnClickChangeStateGodExLevelMax()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.GodExLevelMax);
		updateCard();
		
		m_status.set(GetEnableCardID(), true);
		m_profile.set(GetEnableCardID());
	}


	/*
	! 初期LV制限切り替え
	*/
	public void OnClickChangeStateEarly()
	{
		if(!isOpen())
		{
			return;
		}
		SetCardLvMaxChangeState(CardState.Early);
		updateCard();
		
		m_status.set(GetEnableCardID(), false);
		m_profile.set(GetEnableCardID());
	}

	//! 上限カードセット.
	private void SetMaxLevelCardID(int card_Id)
	{
		// カードの上限リストの作成
		normalEvolutionCardID = CardUtility.GetLastEvolutionCardID(card_Id, false, true);
		// When both lookups give the same id, the god id is recomputed from the normal result with
		// the god flag off.
		godEvolutionCardID = CardUtility.GetLastEvolutionCardID(card_Id, true, true);
		if(normalEvolutionCardID == godEvolutionCardID)
		{
			godEvolutionCardID = CardUtility.GetLastEvolutionCardID(normalEvolutionCardID, false, true);
		}
		// The limit break and EX ids are derived from the normal and god final ids. A result of 0
		// means "none" to IsLimitEvolution.
		normalLimitEvolutionCardID = CardUtility.getLastLimitBreakCardID(normalEvolutionCardID, false);
		godLimitEvolutionCardID = CardUtility.getLastLimitBreakCardID(godEvolutionCardID, true);
		normalExEvolutionCardID = CardUtility.getExCardID(normalEvolutionCardID, false);
		godExEvolutionCardID = CardUtility.getExCardID(godEvolutionCardID, true);
	}

	//! 表示for切り替えカードid取得
	private int GetEnableCardID()
	{
		// Example: normal 1200, god 1100. NomalEvolutionLevelMax returns 1100 and
		// GodEvolutionLevelMax returns 1200, because these two states choose by id size, not by
		// type.
		switch(nowStatus)
		{
		case CardState.Early:
			return m_card_id;
		case CardState.NomalEvolutionLevelMax:
			if(godEvolutionCardID != 0)
				// 進化２重持ちか、どちらが先か
				return normalEvolutionCardID < godEvolutionCardID ? normalEvolutionCardID : godEvolutionCardID;
			else
				return normalEvolutionCardID;
		case CardState.GodEvolutionLevelMax:
			if(godEvolutionCardID != 0)
				// 進化２重持ちか、どちらが先か
				return normalEvolutionCardID < godEvolutionCardID ? godEvolutionCardID : normalEvolutionCardID;
			else
				return godEvolutionCardID;
		case CardState.NormalLimitLevelMax:
			return normalLimitEvolutionCardID;
		case CardState.GodLimitLevelMax:
			return godLimitEvolutionCardID;
		case CardState.NormalExLevelMax:
			return normalExEvolutionCardID;
		case CardState.GodExLevelMax:
			return godExEvolutionCardID;
		// Any value not listed falls back to the loaded card.
		default:
			return m_card_id;
		}
	}

	//! カードロック.
	public	void	onClickCardLock()
	{
		if( !isOpen() )
		{
			return	;
		}
		if( m_card_info == null )
		{
			return	;
		}
		// Locking proceeds only from 0 and unlocking only from exactly 1, so any other is_lock
		// value blocks both actions.
		if( m_card_info.is_lock != 0 )
		{
			return	;
		}
		// The lock flag is set locally before the request is sent. onCardLock then updates the
		// icon and button, or restores the flag and shows the error text.
		m_card_info.is_lock = 1;
		CardMgr.inst.CardLockSend( m_card_info );
	}

	//! カードロック解除.
	public	void	onClickCardUnlock()
	{
		if( !isOpen() )
		{
			return	;
		}
		if( m_card_info == null )
		{
			return	;
		}
		if( m_card_info.is_lock != 1 )
		{
			return	;
		}
		// Mirrors the lock path: the flag is cleared before the request is sent, and onCardUnlock
		// restores it to 1 if the request fails.
		m_card_info.is_lock = 0;
		CardMgr.inst.CardUnlockSend( m_card_info );
	}

	//! ボイス再生.
	public	void	onClickPlayVoice()
	{
		if( !isOpen() )
		{
			return	;
		}

		playVoice();
	}

	//! ボイス停止.
	public	void	onClickStopVoice()
	{
		if( !isOpen() )
		{
			return	;
		}

		stopVoice();
	}

	//! もう一度ガチャを引くボタンを押した.
	public	void	onClickGachaAgain()
	{
		if( !isOpen() )
		{
			return	;
		}

		if( gachaagain_cb != null )
		{
			gachaagain_cb();
		}
	}

	//! 合成.
	public	void	onClickFusion()
	{
		if( !isOpen() )
		{
			return	;
		}

		// Delegates the move to the exp fusion screen to the status panel.
		if( m_status != null )
		{
			m_status.onClickMoveExpFusion();
		}
	}

	//! カードロック完了コールバック.
	public	void	onCardLock( proto.CommonReceiveData recv )
	{
		// エラー.
		if( recv.res_code < 0 )
		{
			// Any negative res_code counts as an error; zero and positive values count as success.
			// On error the flag is rolled back to 0 and res_str is shown. An empty res_str shows
			// nothing, because dispBeltWindow skips it.
			if( m_card_info != null )
			{
				m_card_info.is_lock = 0;
			}
			dispBeltWindow( recv.res_str );
			return	;
		}

		// ロックアイコンの変更.
		updateLockIcon();

		// 保護ボタン.
		ProtectBtn.inst.setMode( ProtectBtn.MODE.UNLOCK );

		// 保護ダイアログ.
		dispBeltWindow( StrTable.getString( StrTable.MAIN_ID.CARD_INFO, 10, 0 ) );
	}

	//! カードロック解除完了コールバック.
	public	void	onCardUnlock( proto.CommonReceiveData recv )
	{
		// エラー.
		if( recv.res_code < 0 )
		{
			// Rolls back the early unlock to 1 and shows the server message.
			if( m_card_info != null )
			{
				m_card_info.is_lock = 1;
			}
			dispBeltWindow( recv.res_str );
			return	;
		}

		// ロックアイコンの変更.
		updateLockIcon();

		// 保護ボタン.
		ProtectBtn.inst.setMode( ProtectBtn.MODE.LOCK );

		// 保護ダイアログ.
		dispBeltWindow( StrTable.getString( StrTable.MAIN_ID.CARD_INFO, 10, 1 ) );
	}

	//! モード変更.
	private	void	setMode( MODE mode )
	{
		m_mode	= mode;
		// The toggle button is set to the mode not currently shown. For example, STATUS shows the
		// status panel and offers PROFILE.
		switch( m_mode )
		{
		case MODE.STATUS:
			m_status.gameObject.SetActive( true );
			m_profile.gameObject.SetActive( false );
			CardInfoBtn.inst.setMode( CardInfoBtn.MODE.PROFILE );
			break;
		case MODE.PROFILE:
			m_status.gameObject.SetActive( false );
			m_profile.gameObject.SetActive( true );
			CardInfoBtn.inst.setMode( CardInfoBtn.MODE.STATUS );
			break;
		}
	}

	// 神化カードを持っているか
	private	bool	IsGodEvolution()
	{
		return	godEvolutionCardID != 0;
	}

	// 限凸カードを持っているか
	private	bool	IsLimitEvolution(bool is_god)
	{
		if(is_god)
		{
			return	godLimitEvolutionCardID != 0;
		}
		else
		{
			return normalLimitEvolutionCardID != 0;
		}
	}

	// NextボタンのSetState情報取得
	private CardInfoLvMaxStateChangeBtn.CardState GetNextBtnState()
	{
		// Every case below returns directly, so this Early value is returned only when nowStatus
		// matches no case.
		CardInfoLvMaxStateChangeBtn.CardState cardState = CardInfoLvMaxStateChangeBtn.CardState.Early;
		switch(nowStatus)
		{
		// From Early, the first matching rule wins: god targets first, then god EX, then normal
		// EX, then normal limit break, and plain normal evolution otherwise.
		case CardState.Early:
			// 通常上限を押したとき
			if((m_card_id == normalEvolutionCardID && isMaxLv && IsGodEvolution()) ||
				(m_card_id == godEvolutionCardID && (normalEvolutionCardID < godEvolutionCardID && !isMaxLv)) ||
				(m_card_id == godEvolutionCardID && (normalEvolutionCardID > godEvolutionCardID && isMaxLv)) ||
				(isLimit && !isMaxLv && isGod))
			{
				// 神化限凸かどうか
				if(godEvolutionCardID == godLimitEvolutionCardID)
				{
					// When the god final id equals the god limit break id, the limit state is
					// offered instead of the evolution state.
					return CardInfoLvMaxStateChangeBtn.CardState.GodLimitLevelMax;
				}
				else
				{
					return CardInfoLvMaxStateChangeBtn.CardState.GodEvolutionLevelMax;
				}
			}
			else if((m_card_id == normalExEvolutionCardID && isMaxLv && godEvolutionCardID == godExEvolutionCardID) ||
						(m_card_id == godExEvolutionCardID && !isMaxLv))
			{
				return CardInfoLvMaxStateChangeBtn.CardState.GodExLevelMax;
			}
			// 神化上限を押したとき
			else if((m_card_id == godExEvolutionCardID && isMaxLv && normalEvolutionCardID == normalExEvolutionCardID) ||
				(m_card_id == normalExEvolutionCardID && !isMaxLv))
			{
				return CardInfoLvMaxStateChangeBtn.CardState.NomalExLevelMax;
			}
			// 神化上限を押したとき
			else if((normalEvolutionCardID == normalLimitEvolutionCardID) ||
				(m_card_id == normalLimitEvolutionCardID && !isMaxLv))
			{
				// The first test ignores m_card_id. Whenever the normal final id equals its limit
				// break id, NomalLimitLevelMax is chosen.
				return CardInfoLvMaxStateChangeBtn.CardState.NomalLimitLevelMax;
			}
			else
			{
				return CardInfoLvMaxStateChangeBtn.CardState.NomalEvolutionLevelMax;
			}
		// A normal preview steps from evolution to limit break to EX. It then offers a god state
		// if a god id exists and the loaded id is below it, or equals it while the normal id is
		// larger; otherwise it goes back to Early. Example: loaded 1000 with god 1100 gives a god
		// state.
		case CardState.NomalEvolutionLevelMax:
		case CardState.NormalLimitLevelMax:
		case CardState.NormalExLevelMax:
			// 通常上限を押したとき
			if(nowStatus == CardState.NomalEvolutionLevelMax && IsLimitEvolution(false) && normalLimitEvolutionCardID != normalExEvolutionCardID)
			{
				return CardInfoLvMaxStateChangeBtn.CardState.NomalLimitLevelMax;
			}
			else if(nowStatus == CardState.NormalLimitLevelMax && m_card_id != normalExEvolutionCardID && normalExEvolutionCardID > 0)
			{
				return CardInfoLvMaxStateChangeBtn.CardState.NomalExLevelMax;
			}
			else
			{
				// 神化進化所持しているか
				if(IsGodEvolution())
				{
					// 神化上限を押したとき
					if((m_card_id == godEvolutionCardID && normalEvolutionCardID > godEvolutionCardID) ||
						(m_card_id < godEvolutionCardID))
					{
						// 神化限凸かどうか
						if(godEvolutionCardID == godLimitEvolutionCardID)
						{
							return CardInfoLvMaxStateChangeBtn.CardState.GodLimitLevelMax;
						}
						else if(godEvolutionCardID == godExEvolutionCardID)
						{
							return CardInfoLvMaxStateChangeBtn.CardState.GodExLevelMax;
						}
						else
						{
							return CardInfoLvMaxStateChangeBtn.CardState.GodEvolutionLevelMax;
						}
					}
				}
				return CardInfoLvMaxStateChangeBtn.CardState.Early;
			}
		// God previews mirror this: evolution, then limit break, then EX. A normal state follows
		// only when the loaded id is the god id and the normal id is nonzero, different and
		// smaller; otherwise it goes back to Early.
		case CardState.GodEvolutionLevelMax:
		case CardState.GodLimitLevelMax:
		case CardState.GodExLevelMax:
			// 神化上限を押したとき
			if(nowStatus == CardState.GodEvolutionLevelMax && IsLimitEvolution(true) && godLimitEvolutionCardID != godExEvolutionCardID)
			{
				return CardInfoLvMaxStateChangeBtn.CardState.GodLimitLevelMax;
			}
			else if(nowStatus == CardState.GodLimitLevelMax && m_card_id != godExEvolutionCardID && godExEvolutionCardID > 0)
			{
				return CardInfoLvMaxStateChangeBtn.CardState.GodExLevelMax;
			}
			else
			{
				if(normalEvolutionCardID != 0 && normalEvolutionCardID != godEvolutionCardID)
				{
					// 神化上限を押したとき
					if(m_card_id == godEvolutionCardID &&
						normalEvolutionCardID < godEvolutionCardID)
					{
						// 通常限凸かどうか
						if(normalEvolutionCardID == normalLimitEvolutionCardID)
						{
							return CardInfoLvMaxStateChangeBtn.CardState.NomalLimitLevelMax;
						}
						else if(normalEvolutionCardID == normalExEvolutionCardID)
						{
							return CardInfoLvMaxStateChangeBtn.CardState.NomalExLevelMax;
						}
						else
						{
							return CardInfoLvMaxStateChangeBtn.CardState.NomalEvolutionLevelMax;
						}
					}
				}
				return CardInfoLvMaxStateChangeBtn.CardState.Early;
			}
		}
		return cardState;
	}

	//! 上限カードセット.
	private void SetCardLvMaxChangeState(CardState card_state)
	{
		// 現在の状態
		nowStatus = card_state;
		// nowStatus must be assigned first, because GetNextBtnState branches on it.
		TMonoBehaviourSingleton<CardInfoLvMaxStateChangeBtn>.inst.setCardState(GetNextBtnState());
	}

	//! ビルトダイアログ.
	private	void	dispBeltWindow( string msg )
	{
		// Null or empty messages are dropped. The callback passed to the dialog clears the
		// screen's wait wall.
		if(string.IsNullOrEmpty(msg))
		{
			return;
		}
		TSingleton<DialogMgr>.inst.openBeltDialog( msg, null, () =>
		{
			//カードがない場合黒くなるのを治すことができない.
			TSingleton<ScreenEffectMgr>.inst.clearWaitWall();
		}, transform );
	}

//--------------------------------------------------------------------------------
//	表示更新.
//--------------------------------------------------------------------------------

	//! カード情報の更新.
	private	void	updateCard()
	{
		// Needs both the loaded icon and a nonzero card id. Without them nothing is refreshed,
		// including rarity, the stack flag, the buttons and the voice list.
		if(m_card_icon == null)
		{
			return;
		}

		if(m_card_id == 0)
		{
			return;
		}
		// All display data comes from the preview id, not m_card_id, so a preview also changes the
		// rarity, stack flag, buttons and voices.
		int nowCardId = GetEnableCardID();
		m_card_icon.setDataFromID(nowCardId);
		m_card_icon.setNewIconVisibleForCardInfoWindow(m_is_new);

		// 拡大情報.
		m_enlargedimg.set( nowCardId );

		// ロック情報.
		m_card_icon.setLockIconVisible( m_card_info != null ? ( m_card_info.is_lock != 0 ) : false );

		// カード情報.
		CardCsvData card_csv_data = CardDataContainer.inst.getCardCsvData(nowCardId);

		// レア度.
		if(card_csv_data.rarity == 8)
		{
			// サルカードはレア度7
			m_rarity_icon.spriteName = String.Format("CardInfo_Rarity_{0:d2}", 7);
		}
		else
		{
			// Rarity is formatted to two digits, so 5 becomes CardInfo_Rarity_05. A positive
			// limit_count adds a suffix, so a limit count of 2 gives CardInfo_Rarity_05_02.
			m_rarity_icon.spriteName = String.Format("CardInfo_Rarity_{0:d2}", card_csv_data.rarity);
		}
		if(card_csv_data.limit_count > 0)
		{
			m_rarity_icon.spriteName += String.Format("_{0:d2}", card_csv_data.limit_count);
		}

		// スタックカード.
		m_is_stack	= card_csv_data.is_stack >= 1 && true;

		// LOVE_UPボタン.
		bool					use_love_up				= card_csv_data.love_max > 0;
		// Hidden when love_max is 0 or less.
		m_love_up_btn.SetActive(use_love_up);

		m_story_btn.SetActive(IsEnableStoryInfo(card_csv_data.id));

		// ボイス情報.
		m_voice_id_list.Clear();

		// Example: voices {12, 0, 12, 30} give [12, 30] if both ids are playable. Zeros and
		// repeats are skipped, and the original order is kept.
		foreach(int voice in card_csv_data.voices)
		{
			// 一応重複してたら消す.
			if(voice > 0 && m_voice_id_list.Contains(voice) == false
				&& Sound.isPlayableSound(voice))
			{
				m_voice_id_list.Add(voice);
			}
		}

		// ボイスボタン表示切替.
		TMonoBehaviourSingleton<VoiceBtn>.inst.gameObject.SetActive(m_voice_id_list.Count > 0 && true);
	}

	//! ロックアイコンの更新.
	private	void	updateLockIcon()
	{
		if(m_card_icon == null)
		{
			return;
		}

		// Reloads the whole icon from the owned card info, which carries the updated is_lock. With
		// no card info the icon is left as it is.
		if( m_card_info != null )
		{
			m_card_icon.setDataFromCardInfo( m_card_info );
		}
	}

	//! ボイス再生.
	private	void 	playVoice()
	{
		if(ServiceLocator<SoundMgr>.inst == null)
		{
			return;
		}

		if(m_voice_id_list.Count <= 0)
		{
			return;
		}

		// Random.Range with int arguments excludes the upper bound, so the index always falls
		// within the list.
		int sound_index = UnityEngine.Random.Range(0, m_voice_id_list.Count);
		m_voice_data = Sound.onShotVoice(m_voice_id_list[sound_index], 1f);

		// The button switches to STOP only when a voice actually started; Update or stopVoice
		// later resets it.
		if(m_voice_data != null)
		{
			TMonoBehaviourSingleton<VoiceBtn>.inst.setMode(VoiceBtn.MODE.STOP);
		}
	}

	//! ボイス停止.
	private	void 	stopVoice()
	{
		if(m_voice_data != null)
		{
			m_voice_data.release();
			m_voice_data	= null;
		}

		// The button is set to PLAY even when nothing was playing, so each set also resets it for
		// the new card.
		TMonoBehaviourSingleton<VoiceBtn>.inst.setMode(VoiceBtn.MODE.PLAY);
	}

	/// <summary>
	/// Wraps the callback so that the argument the runner passes is discarded.
	/// </summary>
	private bool AddSkillParameterCacheCallbackIfRunning(Action callback)
	{
		if (this.skillParameterCache == null)
		{
			return false;
		}
		// Returns true only when a cache exists and AddCallbackIfRunning returns true. With no
		// cache it returns false, so open goes ahead at once.
		return this.skillParameterCache.AddCallbackIfRunning(_ => callback());
	}

	//! ストーリーボタン出す判定
	public static bool IsEnableStoryInfo(int card_id)
	{
		// ストーリー情報があるか
		bool isStorySet = StorySubSectionDataContainer.inst.HasSection(card_id);
		// ストーリー解放状態か
		bool isStoryOk = HomeNotificationInfoEx.IsSubStoryUnlock(GameMgr.inst.NotificationInfo);
		// カード図鑑で開けるかどうか
		bool isCollectionOk = CardClMgr.inst.IsUseCardCollection(card_id);

		// All three checks run every time. The story button shows only when the card has a story
		// section, sub stories are unlocked in the notification info, and the card is usable in
		// the collection. Being static, it can be called without a window instance.
		return isStorySet && isStoryOk && isCollectionOk;
	}
}
}
