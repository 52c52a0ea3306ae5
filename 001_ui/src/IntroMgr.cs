/*
 * Runs the first-launch intro as a state machine polled each frame. On the normal path it
 * downloads the C0 data, plays the prologue movie, plays the C0 story, plays the opening movie,
 * waits for character creation and then hands off to home. A BRIDGE_LOGIN path instead does one
 * full resource download and goes straight to home. The main step and its sub step share one int,
 * and every assignment to step is written to PlayerPrefs so that initialize() can resume from it.
 * A second packed int records how far resource requests have gone, and its order lets
 * downloadSound, downloadC0 and downloadAssets return early once their stage is reached. Update
 * does nothing until initialize() sets a step, and a download error clears the step, which halts
 * it again.
 */
using UnityEngine;
using System.Collections;

//========================================================
/*!
*@brief	冒頭全般を管理するクラス
*/
//========================================================
public class IntroMgr : INSMonoBehaviour
{
	//========================================================
	/*!
	*@brief	イントロステップ
	*/
	//========================================================
	public enum STEP
	{
		/// <summary>
		/// Zero means nothing is saved, and m_step == 0 is also what makes Update idle; initialize
		/// restores only saved values from 1 to 6.
		/// </summary>
		NONE					= 0,	//!<なし(保存されていない)

		INTRO_DOWNLOAD_C0		= 1,	//!<C0ダウンロード
		INTRO_PROLOGUE			= 2,	//!<プロローグ
		INTRO_C0				= 3,	//!<物語(C0)
		INTRO_OPENING			= 4,	//!<オープニング
		INTRO_USERCREATE		= 5,	//!<キャラ名作成
		INTRO_END				= 6,	//!<終了
		/// <summary>
		/// initialize never restores this value, because it accepts only saved values below it, so
		/// a caller must assign it to step before calling initialize.
		/// </summary>
		BRIDGE_LOGIN			= 7,	//!<ブリッジログインでのロード
	}
	
	//========================================================
	/*!
	*@brief	リソース読み込みの状態
	*/
	//========================================================
	private enum RES_STEP
	{
		/// <summary>
		/// These values are compared with &lt; and &gt;=, so their order matters: a request helper
		/// skips its work when resStep has already reached its stage.
		/// </summary>
		SOUND				= 1,
		ASSETS_C0			= 2,
		MOVIE_PROLOGUE		= 3,
		MOVIE_OPENING		= 4,
		CPK					= 5,
		ASSETS				= 6,
		END					= 7,
	}

	//========================================================
	/*!
	*@brief	サブステップ
	*/
	//========================================================
	public enum SUB_STEP
	{
		//C0
		C0_INIT	 			= 0,
		/// <summary>
		/// No handler exists for C0_STORY, so stepC0 waits here until endStoryC0 moves it to
		/// C0_END.
		/// </summary>
		C0_STORY			= 1,
		C0_END				= 2,
		//USERCREATE
		USERCREATE_INIT		= 0,
		/// <summary>
		/// The USERCREATE values reuse the C0 numbers, since subStep is a bare int read according
		/// to the current step; stepUserCreate has no case for WAIT and waits for onDecideArthur.
		/// </summary>
		USERCREATE_WAIT		= 1,
		USERCREATE_DL_WAIT	= 2,
		USERCREATE_END		= 3,
		//全体終了処理
		END					= 4,
	}
	
	//========================================================
	/*!
	*@brief	動画のID
	*/
	//========================================================
	private enum MOVIE_ID
	{
		/// <summary>
		/// NONE makes downloadMovie and playMovie return without doing anything.
		/// </summary>
		NONE = -1,
		PROLOGUE,
		OPENING,
	}
	
	//========================================================
	/*!
	*@brief	紙芝居データ
	*/
	//========================================================
	public class CapterScript
	{
		/// <summary>
		/// script_id is handed to StoryMgr.StoryId in playStoryC0, and the cue sheet for sound_id
		/// is removed when the C0 story ends.
		/// </summary>
		public int		script_id;			//!<スクリプトID
		public int		sound_id;			//!<サウンドID
		public CapterScript( int script_id, int sound_id ) { this.script_id = script_id; this.sound_id = sound_id; }
	}
	
	//========================================================
	/*!
	*@brief	初期化が完了しているか
	*/
	//========================================================
	private bool						m_initialized 			= false;
	
	//========================================================
	/*!
	*@brief	イントロステップ上位8bit、下位8bitメインサブ
	*/
	//========================================================
	private int							m_step					= 0;
	/// <summary>
	/// Bits 8 to 15 hold the main step and bits 0 to 7 hold the sub step. For example, INTRO_C0 (3)
	/// with C0_END (2) is 0x0302 = 770, and (770 &amp; 0xFF00) &gt;&gt; 8 gives back 3.
	/// </summary>
	public  STEP						step						
    {
        get { return (STEP)((m_step & 0xFF00) >> 8); }
        set
        {
            // Each assignment saves the step and resets the sub step to 0, even when the same step
            // is assigned again, so callers must set step first and subStep after it.
            PlayerPrefs.SetInt(AES2.EncryptRJ256("intro_main_step"), (int)value);
            PlayerPrefs.Save();
            m_step = ((int)value << 8);
        }
    }
    public int subStep
    {
        get { return m_step & 0x00FF; }
        // The main-step bits are kept, so a value must stay within 0 to 255 or it runs into the
        // step bits.
        set { m_step = ((int)step << 8) + value; }
    }
	
	//========================================================
	/*!
	*@brief	リソース読み込みステップ上位8bit(メインステップ)、下位8bit（ダウンロード内ステップ）
	*/
	//========================================================
	private int							m_res_step				= 0;
	/// <summary>
	/// This uses the same packing as step but is not saved. Assigning it clears resSubStep, which
	/// downloadMovieCallback sets to 1 to mark that the movie has arrived.
	/// </summary>
	private RES_STEP					resStep						
    {
        get { return (RES_STEP)((m_res_step & 0xFF00) >> 8); }
        set { m_res_step = ((int)value << 8); }
    }
    private int resSubStep
    {
        get { return m_res_step & 0x00FF; }
        set { m_res_step = ((int)resStep << 8) + value; }
    }

	//========================================================
	/*!
	*@brief	紙芝居データ
	*/
	//========================================================
	//========================================================
	/*!
	*@brief	通信中か(ユーザー作成などの応答待ち)
	*/
	//========================================================
	public bool isConnecting
	{
		// instanceNoCreate is used so that this query never creates an HttpMgr; when none exists,
		// the result is false.
		get { return TSingleton<HttpMgr>.instanceNoCreate != null && TSingleton<HttpMgr>.instanceNoCreate.isBusy(); }
	}

	/// <summary>
	/// This stays null until initialize creates it, and both playStoryC0 and the C0_END handling
	/// read it.
	/// </summary>
	private CapterScript				m_capterscript			= null;
	public CapterScript					capterScript					
    {
        get { return m_capterscript; }
    }
	
	//========================================================
	/*!
	*@brief	動画ID
	*/
	//========================================================
	private MOVIE_ID					m_movie_id				= MOVIE_ID.NONE;
	
	//========================================================
	/*!
	*@brief	ムービー
	*/
	//========================================================
	private MoviePlayer_forMana			m_movie					= null;
	
	//========================================================
	/*!
	*@brief	ダウンロードバー
	*/
	//========================================================
	private ui.cmn.CmnDownloadBar		m_download_bar			= null;
	/// <summary>
	/// The bar is created asynchronously, so this stays false until the create callback in
	/// createDownloadBar has run.
	/// </summary>
	public bool							isDownloadBar					
    {
        get { return m_download_bar != null; }
    }

	//========================================================
	/*!
	*@brief	c0の再生チェックを行ったか
	*/
	//========================================================
	private bool 						m_is_c0_verify			= true;

	//========================================================
	/*!
	*@note	エラー登録されているか
	*@brief	エラー通知の登録しているか
	*/
	//========================================================
	private bool 						m_is_entry_error_callback = false;

	//========================================================
	/*!
	*@note	接続問題があったか
	*@brief	接続問題の通知
	*/
	//========================================================
	private bool 						m_is_connect_error 		  = false;

	//========================================================
	/*!
	*@note	破棄フラグ
	*@brief	シーン変更時に破棄するか
	*/
	//========================================================
	private bool						m_is_destroy 			  = false;

	//========================================================
	/*!
	*@brief	awake
	*/
	//========================================================
	void Awake()
	{
		m_is_entry_error_callback = false;
	}
	
	//========================================================
	/*!
	*@brief	毎フレーム更新
	*/
	//========================================================
	void Update()
	{
		// Covers the time before initialize and the time after a download error has cleared the
		// step.
		if(m_step == 0) { return; }
		
		switch( step )
		{
		// The C0 download and BRIDGE_LOGIN steps do not call downloadMgrProgress, so the bar is
		// not updated by this loop during them.
		case STEP.INTRO_DOWNLOAD_C0:			stepDownloadC0();										break;
			
		case STEP.INTRO_PROLOGUE:				stepPrologue();				downloadMgrProgress();		break;	
		case STEP.INTRO_C0:						stepC0();					downloadMgrProgress();		break;
		case STEP.INTRO_OPENING:				stepOpening();				downloadMgrProgress();		break;
		case STEP.INTRO_USERCREATE:				stepUserCreate(); 			downloadMgrProgress();		break;
		case STEP.BRIDGE_LOGIN:         		stepFullResourceDownload();								break;
		}
	}
	
	//========================================================
	/*!
	*@brief	終了
	*/
	//========================================================
	override protected void OnDestroy()
	{
		// The bar is kept across scenes by DontDestroyOnLoad, so it has to be destroyed here or it
		// would stay behind.
		destroyProgressBar();
		if( m_movie != null ) { m_movie.release(); m_movie = null; }
		base.OnDestroy();
	}

	//========================================================
	/*!
	*@brief	DLゲージを破棄
	*/
	//========================================================
	public void destroyProgressBar()
	{
		if( m_download_bar != null )
		{
			GameObject.Destroy( m_download_bar.gameObject );	//直ぐに破棄しないとSetActive(false)でゲージが
			// Nulling the field lets a later createDownloadBar build a new bar.
			m_download_bar  = null;
		}
	}

	//========================================================
	/*!
	*@brief	初期化
	*/
	//========================================================
	public void initialize()
	{		
        // A fresh DownloadMgr holds no subscription to download_error_callback, which is why the
        // flag on the next line is reset.
        TSingleton<DownloadMgr>.delete();
        TSingleton<DownloadMgr>.instance.initialize();
        m_is_entry_error_callback = false;

		m_is_c0_verify 		= true;
		m_is_connect_error 	= false;
		
		if( step == STEP.BRIDGE_LOGIN )
		{
			// The sub step and resStep are reset so that stepFullResourceDownload starts at case 0
			// with nothing yet requested; no download bar is created on this path.
			subStep = 0;
			resStep = 0;
			m_initialized = true;
			if( !m_is_entry_error_callback ) { TSingleton<DownloadMgr>.instance.m_download_error_callback += this.download_error_callback; m_is_entry_error_callback = true; }			
		}
		else if( !m_initialized )
		{
			//保存されているステップを読み込む
			int saved_step = PlayerPrefs.GetInt(AES2.EncryptRJ256("intro_main_step"), -1);
			if( 0 < saved_step && saved_step < (int)STEP.BRIDGE_LOGIN )	//有効のステップか
			{
				// This assignment writes the same value back to PlayerPrefs and resets the sub
				// step, so a resumed step starts again from its first sub step.
				step = (STEP)saved_step;
				m_capterscript = new IntroMgr.CapterScript( 10001, 100 );
				TSingleton<GameMgr>.instance.IsIntroMode = true;
				createDownloadBar();
				m_initialized = true;
				// stepPhase sets resStep to the stage already finished before the restored step.
				// Example: for a saved INTRO_C0, resStep becomes MOVIE_PROLOGUE, so downloadSound
				// and downloadC0 return at once.
				stepPhase( step );
				if( !m_is_entry_error_callback ) { TSingleton<DownloadMgr>.instance.m_download_error_callback += this.download_error_callback; m_is_entry_error_callback = true; }
			}
			else	//無効のステップであった場合はこちらで処理
			{
				//ダウンロード速度モードを簡易にして、C0のダウンロードから開始する
				ServiceLocator<SoundMgr>.instance.setDownloadMode( SoundMgr.DOWNLOAD_SOUND_MODE.EASY );
				// With sub step 0, stepDownloadC0 begins by moving to the intro scene.
				step = STEP.INTRO_DOWNLOAD_C0;
				resStep = 0;
				m_capterscript = new IntroMgr.CapterScript( 10001, 100 );
				TSingleton<GameMgr>.instance.IsIntroMode = true;
				createDownloadBar();
				m_initialized = true;
			}
		}
		else
		{
			// This branch handles a repeat call after initialization. The bar and intro mode are
			// set up again only if the initial download was completed earlier, and then the saved
			// step is resumed, or the C0 download is used when the saved value is out of range.
			if( PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1 )
			{
				m_capterscript = new IntroMgr.CapterScript( 10001, 100 );
				TSingleton<GameMgr>.instance.IsIntroMode = true;
				createDownloadBar();
				m_initialized = true;
			}
			int saved_step = PlayerPrefs.GetInt(AES2.EncryptRJ256("intro_main_step"), -1);
			if( 0 < saved_step && saved_step < (int)STEP.BRIDGE_LOGIN ) { step = (STEP)saved_step; }else { step = STEP.INTRO_DOWNLOAD_C0; }
			stepPhase( step );
		}
	}
	
	//========================================================
	/*!
	*@brief	ダウンロード速度モードを選択してよいか
	*/
	//========================================================
	public bool isSelectDownloadSoundMode()
	{
		SoundMgr snd = ServiceLocator<SoundMgr>.instance;
		
		// stepDownloadC0 and stepFullResourceDownload wait while this is true, meaning until a
		// mode has been chosen through setDownloadSoundMode.
		if( snd.isStandBy() && snd.downloadMode == SoundMgr.DOWNLOAD_SOUND_MODE.NULL )
		{
			return true;
		}
		
		return false;
	}
	
	//========================================================
	/*!
	*@brief	ダウンロード速度モードを設定
	*/
	//========================================================
	public void setDownloadSoundMode( SoundMgr.DOWNLOAD_SOUND_MODE mode )
	{
		SoundMgr snd = ServiceLocator<SoundMgr>.instance;
		
		// The request is ignored until SoundMgr reports that it is standing by.
		if( snd.isStandBy() )
		{
			ServiceLocator<SoundMgr>.instance.setDownloadMode( mode );
		}
	}

	//========================================================
	/*!
	*@brief	紙芝居終了
	*/
	//========================================================
	public void endStoryC0()
	{
		// step is assigned before subStep because setting step resets the sub step; stepC0 then
		// releases the story and goes on to the opening.
		step = STEP.INTRO_C0;
		subStep = (int)SUB_STEP.C0_END;
	}

	//========================================================
	/*!
	*@brief	ダウンロードのDL対象数が増えた時
	*/
	//========================================================
	public void notifyUpdateDisplay()
	{
		// Nothing happens before initialize. The bar is created if needed, because the number of
		// downloads has grown.
		if( !m_initialized ) { return; }

		createDownloadBar();
		
		switch( step )
		{
		// While the C0 story runs, this starts the opening movie download early if it has not been
		// requested yet. Its completion then chains into downloadAssets.
		case STEP.INTRO_C0:			if( (int)resStep < (int)RES_STEP.MOVIE_OPENING ) { resStep = RES_STEP.MOVIE_OPENING; m_movie_id = MOVIE_ID.OPENING; downloadMovie(); }	break;
		}
	}
	
	//========================================================
	/*!
	*@brief	シーンチェンジされた
	*/
	//========================================================
	public void notifyChangeScene()
	{
		// This acts only after a step handler has set m_is_destroy at the end of the intro, and it
		// clears the flag so the deletion happens once.
		if( m_is_destroy && ServiceLocator<IntroMgr>.instance != null )
		{
			ServiceLocator<IntroMgr>.delete();
			m_is_destroy = false;
		}
	}

	//========================================================
	/*!
	*@brief	動画ダウンロード完了
	*/
	//========================================================
	private void downloadMovieCallback()
	{
		// This marks the current resStep's movie as downloaded. stepPrologue and stepOpening poll
		// resSubStep > 0 for it.
		resSubStep = 1;
		
		// Only completion of the opening movie starts the asset download, and not after a
		// connection error.
		if( resStep == RES_STEP.MOVIE_OPENING && m_is_connect_error == false ) { downloadAssets(); }
	}

	//========================================================
	/*!
	*@brief	ダウンロード中にエラー
	*/
	//========================================================
	public void download_error_callback( string error_msg )
	{
		Dbg.LogError( error_msg + ": intro_mgr_download_error_callback" );
		
		m_is_connect_error = true;
		// Clearing m_step stops Update for every step. The step before clearing is kept so the
		// BRIDGE_LOGIN case below still matches.
		STEP prev_step = step;
		m_step = 0;
		m_is_entry_error_callback = false;

		// The bar is removed and any open web view is closed, because the intro stops here.
		destroyProgressBar();
        if (TSingleton<WebMgr>.instance != null)
        {
            TSingleton<WebMgr>.instance.closeWeb();
        }

		//ブリッジログイン中の場合は終了扱い
		switch( prev_step )
		{
		// Only a bridge login is moved to INTRO_END, and that value is saved. For the other steps
		// m_step is cleared without saving, so the step saved earlier stays in PlayerPrefs for the
		// next initialize.
		case STEP.BRIDGE_LOGIN:		step = STEP.INTRO_END;	subStep = 0;	break;	//終了処理
		}
		
		//後処理は一度だけ行う
		if( !m_is_c0_verify ) { return; }
		// Errors after the first one since initialize return above and start no second coroutine.
		m_is_c0_verify = false;

		StartCoroutine( dl_error_callback() );
	}
	
	//========================================================
	/*!
	*@brief	ダウンロード中にエラー
	*/
	//========================================================
	private IEnumerator dl_error_callback()
	{
		//ファイル読み込みが終わるまで待つ
		FileLoader loader = ServiceLocator<FileLoader>.instance;
		// The coroutine waits for file loading to stop, then waits for any patch update to finish
		// before resetting PatchSystem; a missing service skips its wait.
		if( loader != null )
		{
			while( true )
			{
				if( loader.isLoading() == false ) { break; }
				yield return null;
			}
		}

        Dbg.Log("Loader finalize start --- IntroMgr dl_drror !!");

		//パッチの更新が終わるのを待ってからリセットする
		PatchSystem patch_system = ServiceLocator<PatchSystem>.instance;
		if( patch_system != null )
		{
			while( true )
			{
				if( patch_system.isUpdating() == false ) { break; }
				yield return null;
			}
			
			// The reset runs only after isUpdating() has turned false, so an update in progress is
			// not reset.
			patch_system.reset();
		}
	}
	
	//========================================================
	/*!
	*@brief	動画のクリック
	*/
	//========================================================
	public void onClickMovie()
	{
		// playMovie registers this as the movie's click handler. Clicking a movie that is playing
		// and not paused pauses it and opens a dialog. One callback stops the movie, which ends
		// the step's wait because isPlaying becomes false; the other two callbacks given resume
		// playback.
		if( m_movie == null )	{ return; }
		if( m_movie.isPlaying() && !m_movie.isPause() )
		{
			m_movie.pause( true );
			TSingleton<DialogMgr>.instance.openTwoBtnDialog(
													StrTable.getString( StrTable.MAIN_ID.INTRO,  10, 0 ),
													StrTable.format(    StrTable.MAIN_ID.INTRO,  10, 1 ),
													StrTable.getString( StrTable.MAIN_ID.COMMON,  0, 0 ),
													StrTable.getString( StrTable.MAIN_ID.COMMON,  0, 10 ),
													()=>{ m_movie.stop(); },
													()=>{ m_movie.pause( false ); },
													null,
													()=>{ m_movie.pause( false ); },
													true );
		}
	}

	//========================================================
	/*!
	*@brief	キャラクター決定
	*/
	//========================================================
	public void onDecideArthur()
	{
		// This skips USERCREATE_WAIT and goes straight to waiting for the patch download; subStep
		// comes after step because setting step resets it.
		step = STEP.INTRO_USERCREATE;
		subStep = (int)SUB_STEP.USERCREATE_DL_WAIT;
	}
	
	//========================================================
	/*!
	*@brief	ステップからフェイズを設定
	*/
	//========================================================
	private void stepPhase( STEP phase )
	{
		// The intro scene is requested only when it is not already the current scene.
		if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene.SCENE_ID.SCENE_INTRO )
		{
			TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_INTRO, 0, 0, scene.SimpleSceneMgr.RENDITION.NONE );
		}
		
		switch( phase )
		{
		// Setting step here also resets the sub step, so every resumed phase starts from its first
		// sub step.
		case STEP.INTRO_DOWNLOAD_C0:			step = STEP.INTRO_DOWNLOAD_C0;		resStep = 0;						break;
		case STEP.INTRO_PROLOGUE:				step = STEP.INTRO_PROLOGUE;			resStep = RES_STEP.ASSETS_C0;		break;
		case STEP.INTRO_C0:						step = STEP.INTRO_C0;				resStep = RES_STEP.MOVIE_PROLOGUE;	break;
		case STEP.INTRO_OPENING:				step = STEP.INTRO_OPENING;			resStep = RES_STEP.MOVIE_OPENING;	break;
		// Asset download is requested right away. When stepUserCreate calls downloadAssets again
		// from sub step 0, it returns because resStep is already ASSETS.
		case STEP.INTRO_USERCREATE:				step = STEP.INTRO_USERCREATE;		downloadAssets();					break;
		}
	}
		
	//========================================================
	/*!
	*@brief	イントロダウンロードステップ
	*/
	//========================================================
	private void stepDownloadC0()
	{
		DownloadMgr dl_mgr = TSingleton<DownloadMgr>.instance;
		
		// A connection error forces case 4, which does nothing while the error is set, so this
		// step halts there.
		int sub_step = m_is_connect_error ? 4 : subStep;
		switch( sub_step )
		{
		//ゲームシーンへ移行
		case 0:
			// The sub step moves on before the scene request, so the request is made only once.
			subStep = 1;
			if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene.SCENE_ID.SCENE_INTRO )
			{
				TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_INTRO, 0, 0, scene.SimpleSceneMgr.RENDITION.NONE );
			}
			break;
		case 1:
			// This waits until the intro scene is active and a download sound mode has been
			// chosen.
			if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID == (int)scene.SCENE_ID.SCENE_INTRO && isSelectDownloadSoundMode() == false ) //ゲームシーンへ移行完了
			{
				subStep = 2;
				if (!m_is_entry_error_callback)
				{
					dl_mgr.m_download_error_callback += this.download_error_callback;
					m_is_entry_error_callback = true;
				}
				// The CSV and then the patch text must arrive before the sound and C0 downloads
				// are requested; the nested callbacks keep that order.
				TSingleton<CPKMgr>.instance.downloadCsv((DownloadMgr.LoadOnMemoryRequest csv_req) =>
				{
					TSingleton<CPKMgr>.instance.downloadPatchText((DownloadMgr.LoadOnMemoryRequest patch_req) =>
					{
						downloadSound();
						downloadC0();
					}, null);
				}, null);
			}
			break;
		//C0アセットダウンロードするか確認
		case 2:
			// When the request queue is empty, the tutorial progress events are sent whether or
			// not an error happened.
			if( dl_mgr.is_downloading == false )		//ダウンロード要求キューが終了
			{
				if( TSingleton<KPIMgr>.instance != null )
				{
					TSingleton<KPIMgr>.instance.TutorialProgressSend( TUTORIAL_PROGRESS.SOUND_END );
					TSingleton<KPIMgr>.instance.TutorialProgressSend( TUTORIAL_PROGRESS.DOWNLOAD1_END );
				}

				// After a download error, m_is_c0_verify is false and this step stays at sub step
				// 2.
				if( m_is_c0_verify )	//ダウンロード中にエラーが発生していない
				{
					subStep = 3;
				}
			}
			break;
		//C0ダウンロードが完了
		case 3:
			if( FS.IsAllComplete() )
			{
				subStep = 4;
			}
			break;
		//C0ダウンロード処理終了
		case 4:
			if( !m_is_connect_error )	//エラーがあった場合はC0は遊べない
			{
				// resStep is left at ASSETS_C0 from downloadC0, so the next step begins from that
				// stage.
				step = STEP.INTRO_PROLOGUE;
				// Assets are re-initialized for the scene change, and is_reinit_assets, which the
				// download helpers set while a patch is updating, is cleared.
				App async = TMonoBehaviourSingleton<App>.instance;
				App.InitAssetsReqData data = new App.InitAssetsReqData();
				data.req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE;
				async.initializeAssetsReq(data);
				TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;
			}
			break;
		}
	}

	
	//========================================================
	/*!
	*@brief	冒頭ダウンロードステップ
	*/
	//========================================================
	private void stepPrologue()
	{
		// A connection error selects sub step 4, which has no case here, so the step halts.
		int sub_step = m_is_connect_error ? 4 : subStep;
		switch( sub_step )
		{
		//動画(プロローグ)のダウンロード開始
		case 0:		subStep = 1;		resStep = RES_STEP.MOVIE_PROLOGUE;		m_movie_id = MOVIE_ID.PROLOGUE;		downloadMovie();	break;
		// Once the prologue movie has been downloaded, it is played. If playback cannot start, the
		// web view is closed and sub step 3 sees m_movie as null and moves on.
		case 1:		if( resSubStep > 0 ) { subStep = 2; if( !playMovie() ) { if( TSingleton<WebMgr>.instance != null ) { TSingleton<WebMgr>.instance.closeWeb(); } subStep = 3; } }	break;
		// Waits until the player has its movie controller before closing the web view over it.
		case 2:		if( m_movie != null && m_movie.movie_controller != null ) { if( TSingleton<WebMgr>.instance != null ) { TSingleton<WebMgr>.instance.closeWeb(); } subStep = 3; }	break;
		// This advances when the movie has ended, been stopped through the dialog, or never
		// started.
		case 3:		//物語(C0)へ
					if( m_movie == null || m_movie.isPlaying() == false )
					{
						step = STEP.INTRO_C0;
						// Asset re-initialization is requested only when it has not already
						// reached COMPLETE.
						if( TMonoBehaviourSingleton<App>.instance.INITASSTES_STATE != App.INITASSETS_STATE.COMPLETE )
						{
							App async 	        = TMonoBehaviourSingleton<App>.instance;
							App.InitAssetsReqData data = new App.InitAssetsReqData();
							data.req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE;
							async.initializeAssetsReq( data );
							TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;
						}
					}
					break;
		}
	}
	
	//========================================================
	/*!
	*@brief	物語(C0)ステップ
	*/
	//========================================================
	private void stepC0()
	{
		// Sub step 0 starts the story and then waits in C0_STORY. At C0_END the step moves to
		// INTRO_OPENING, the story is released, and the chapter's cue sheet is removed. Other
		// values do nothing.
		switch( (SUB_STEP)subStep )
		{
		//初期化へ
		case SUB_STEP.C0_INIT:			subStep = (int)SUB_STEP.C0_STORY;		playStoryC0();		break;
		//終了
		case SUB_STEP.C0_END:			step = STEP.INTRO_OPENING;			SoundMgr snd = ServiceLocator<SoundMgr>.instance;	TSingleton<StoryMgr>.instance.release();	snd.removeCueSheet( m_capterscript.sound_id );	break;
		}
	}
	
	//========================================================
	/*!
	*@brief	オープニングステップ
	*/
	//========================================================
	private void stepOpening()
	{	
		// Sub step 0 moves on, raises resStep to MOVIE_OPENING if it is lower, requests the
		// opening movie and fades the screen to black until the movie is ready.
		switch( subStep )
		{
		//以下アセットダウンロード　段階
		case 0:		subStep = 1;	if( (int)resStep < (int)RES_STEP.MOVIE_OPENING ) { resStep = RES_STEP.MOVIE_OPENING; }		m_movie_id = MOVIE_ID.OPENING;	downloadMovie(); TSingleton<ScreenEffectMgr>.instance.fade( Color.black, Color.black, 0, Global.LAYER.FADE, true, true );	break;
		// This waits while the loading UI is shown. It then goes on either when the movie has
		// arrived or when resStep has reached ASSETS, since reaching ASSETS clears resSubStep.
		case 1:		if( LoadingUIMgr.isShow() ) { return; } if( resSubStep > 0 || resStep >= RES_STEP.ASSETS ) { TSingleton<ScreenEffectMgr>.instance.clearFade(); subStep = 2; if( !playMovie() ) { subStep = 3; } }	break;
		// Unlike the prologue, no web view is closed here; this only waits for the movie
		// controller.
		case 2:		if( m_movie != null && m_movie.movie_controller != null ) { subStep = 3; }	break;
		// The next step, INTRO_USERCREATE, starts at sub step 0, which opens the character
		// creation scene.
		case 3:		if( m_movie == null || m_movie.isPlaying() == false )
					{
						step = STEP.INTRO_USERCREATE;
					}
					break;
		}
	}

	//========================================================
	/*!
	*@brief	キャラクター作成ステップ
	*/
	//========================================================
	private void stepUserCreate()
	{
		switch( (SUB_STEP)subStep )
		{
		//キャラクター作成画面へ
		case SUB_STEP.USERCREATE_INIT:			
			// No case exists for WAIT, so the step idles until onDecideArthur moves it to
			// USERCREATE_DL_WAIT.
			subStep = (int)SUB_STEP.USERCREATE_WAIT;	
			downloadAssets();
			// Moves to SCENE_INTRO_SLPL unless it is already the current scene.
			if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene.SCENE_ID.SCENE_INTRO_SLPL ) { TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_INTRO_SLPL, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT ); }
			break;
		case SUB_STEP.USERCREATE_DL_WAIT: 
			// instanceNoCreate is used, so a missing PatchSystem counts as finished and is not
			// created.
			PatchSystem patch_sys = ServiceLocator<PatchSystem>.instanceNoCreate;
			if( patch_sys == null )
			{
				subStep = (int)SUB_STEP.USERCREATE_END;
			}
			else if( patch_sys.isUpdating() == false )
			{
				// This ends when the patch system has finished, or when an earlier run already
				// marked the initial download complete.
				if( patch_sys.isFinished() || PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0) == 1 )
				{
					subStep = (int)SUB_STEP.USERCREATE_END;
				}
				else
				{
					// Otherwise the patch list is requested and then the assets; a failed list
					// request is routed through download_error_callback.
					patch_sys.requestPatchList( ( bool ret ) =>
					{
						if( ret == false ) { download_error_callback( "PatchSystem.requestPatchList() failed." ); return; }
						downloadAssets();
					});
				}
			}
			break;
		// This is the last step of the normal path: intro mode is turned off, INTRO_END is saved,
		// and resStep is set to its last stage.
		case SUB_STEP.USERCREATE_END:
			TSingleton<GameMgr>.instance.IsIntroMode = false;
			step = STEP.INTRO_END;
			resStep = RES_STEP.END;

			// Marking the initial download complete changes how a repeated initialize call behaves
			// and lets USERCREATE_DL_WAIT end without a patch check.
			PlayerPrefs.SetInt(AES2.EncryptRJ256("init_dl_complete"), 1);
			PlayerPrefs.Save();
			if( TMonoBehaviourSingleton<App>.instance.is_reinit_assets )
			{
				App async 	        = TMonoBehaviourSingleton<App>.instance;
				App.InitAssetsReqData data = new App.InitAssetsReqData();
				data.req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE;
				async.initializeAssetsReq( data );
				TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;
			}
			// notifyChangeScene deletes this manager once the scene changes to home.
			m_is_destroy = true;
			TSingleton<GameMgr>.instance.gotoHomeFromStart( Home.NaviBehaviourID.FirstLogin );
			break;
		}
	}
	
	//========================================================
	/*!
	*@brief	フルリソースダウンロード
	*/
	//========================================================
	private void stepFullResourceDownload()
	{
		// This is the BRIDGE_LOGIN path. Sub steps 0 and 1 match stepDownloadC0, then the sound,
		// the opening movie and all assets are requested together.
		DownloadMgr dl_mgr = TSingleton<DownloadMgr>.instance;
		
		switch( subStep )
		{
		case 0:		subStep = 1;	if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID != (int)scene.SCENE_ID.SCENE_INTRO ) { TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID( (int)scene.SCENE_ID.SCENE_INTRO, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT ); }	break;
		case 1:		if( TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID == (int)scene.SCENE_ID.SCENE_INTRO && isSelectDownloadSoundMode() == false ) //ゲームシーンへ移行完了
					{
						subStep = 2;
						if( !m_is_entry_error_callback ) { dl_mgr.m_download_error_callback += this.download_error_callback; m_is_entry_error_callback = true; }
						TSingleton<CPKMgr>.instance.downloadCsv((DownloadMgr.LoadOnMemoryRequest csv_req) =>
						{
							TSingleton<CPKMgr>.instance.downloadPatchText((DownloadMgr.LoadOnMemoryRequest patch_req) =>
							{
								downloadSound();
								m_movie_id = MOVIE_ID.OPENING;
								// The movie is requested with no callbacks, so resSubStep is not
								// set; nothing on this path waits for it.
								TSingleton<CPKMgr>.instance.downloadCpkFile( TSingleton<CPKMgr>.instance.getCsvData( CPK_FILE_TYPE.MOVIE, (int)m_movie_id ), null, null );
								downloadAssets();
							}, null);
						}, null);
					}
					break;
		// This uses instance, not instanceNoCreate, and waits until the patch system is idle and
		// finished and the download queue is empty.
		case 2:		PatchSystem patch_sys = ServiceLocator<PatchSystem>.instance;
					if( patch_sys.isUpdating() == false )		//パッチリストのダウンロード確認
					{
						if( patch_sys.isFinished() && dl_mgr.is_downloading == false )
						{
							subStep = 3;
						}
					}
					break;
		case 3:		if( FS.IsAllComplete() ) { subStep = 4; }	break;
		// The sub step is moved off 4 first, and the step change below leaves no handler for
		// INTRO_END, so the finishing work runs once.
		case 4:		subStep = 5;
					TSingleton<GameMgr>.instance.IsIntroMode = false;
					step = STEP.INTRO_END;
					resStep = RES_STEP.END;
					// The bridge key is stored without encryption, so it is deleted by its plain
					// name; the initial download is then marked complete.
					PlayerPrefs.DeleteKey( "iniesta_bridge" );
					PlayerPrefs.SetInt(AES2.EncryptRJ256("init_dl_complete"), 1);
					PlayerPrefs.Save();
					if( TSingleton<WebMgr>.instance != null ) { TSingleton<WebMgr>.instance.closeWeb(); }
					App async 	        = TMonoBehaviourSingleton<App>.instance;
					App.InitAssetsReqData data = new App.InitAssetsReqData();
					data.req_type = App.InitAssetsReqData.REQ_TYPE.CHANGE_SCENE;
					async.initializeAssetsReq( data );
					TMonoBehaviourSingleton<App>.instance.is_reinit_assets = false;
					// The manager is deleted on the next scene change, as on the normal path.
					m_is_destroy = true;
					TSingleton<GameMgr>.instance.gotoHomeFromStart( Home.NaviBehaviourID.ReLogin );
					break;
		}
	}
	
	//========================================================
	/*!
	*@brief	ダウンロードゲージの作成
	*/
	//========================================================
	private void createDownloadBar()
	{
		// The bar is created asynchronously. The callback checks again, because two requests can
		// both pass this test before either one completes, and the later object is destroyed.
		if( m_download_bar != null ) { return; }

		UIMgr.create2DAsync( "Cmn_DownloadBar", Global.getAnchor(Global.ANCHOR.RT).transform, ( GameObject obj ) =>
		{
			if( obj == null ) { return; }
			if( m_download_bar != null ) { GameObject.Destroy( obj ); return; }

			// The bar survives scene changes, is placed under the UI root and starts hidden until
			// downloadMgrProgress shows it.
			DontDestroyOnLoad( obj );
			obj.transform.parent = Global.getUIRoot().transform;
			m_download_bar = obj.GetComponent<ui.cmn.CmnDownloadBar>();
			m_download_bar.initialize();
			m_download_bar.gameObject.SetActive( false );
		}, this );
	}
	
	//========================================================
	/*!
	*@brief	ダウンロード状況表示
	*/
	//========================================================
	private void downloadMgrProgress()
	{
		// This shows the bar only while more than one request is pending. Example: 2 of 5 done
		// shows 2/5 with the progress; a single request stays hidden; when done reaches the
		// request count, the bar is hidden and FS.Syncfs is called.
		if( m_download_bar != null )
		{
			//後から増えていく可能性があるので
			DownloadMgr dl_mgr = TSingleton<DownloadMgr>.instance;
			if( dl_mgr.is_downloading == true )	//ダウンロード中
			{
				if( dl_mgr.download_done_count >= dl_mgr.download_request_count ) 
				{
					m_download_bar.gameObject.SetActive( false );
					FS.Syncfs( null );
				}
				else if( dl_mgr.download_request_count == 1 )
				{
					m_download_bar.gameObject.SetActive( false );
				}
				else
				{
					m_download_bar.gameObject.SetActive( true );
					m_download_bar.setProgress( dl_mgr.download_done_count, dl_mgr.download_request_count, dl_mgr.getProgress() );
				}
			}
			else
			{
				if( m_download_bar.gameObject.activeInHierarchy )
				{
					m_download_bar.gameObject.SetActive( false );
				}
			}
		}
	}
	
	//========================================================
	/*!
	*@brief	音ダウンロード
	*/
	//========================================================
	private void downloadSound()
	{
		// Requests the sound download once; resStep then blocks a repeat request.
		if( resStep >= RES_STEP.SOUND ) { return; }
		
		ServiceLocator<SoundMgr>.instance.startSoundCpkDownload();
		resStep = RES_STEP.SOUND;
	}
	
	//========================================================
	/*!
	*@brief	C0ダウンロード
	*/
	//========================================================
	private void downloadC0()
	{
		// Requests patch data 1 and routes a failed request to download_error_callback. If the
		// patch system is updating, assets are flagged for re-initialization. resStep advances
		// even when no PatchSystem exists.
		if( resStep >= RES_STEP.ASSETS_C0 ) { return; }

		PatchSystem patch_sys = ServiceLocator<PatchSystem>.instanceNoCreate;
		if( patch_sys != null )
		{
			patch_sys.requestPatchData( 1, ( bool ret ) =>
			{
				if( ret == false )	
				{
					download_error_callback( "PatchSystem.requestPatchData( 1 ) failed." );
					if( m_download_bar != null ) { m_download_bar.gameObject.SetActive( false ); }
					return;
				}
			});
			if( patch_sys.isUpdating() ) { TMonoBehaviourSingleton<App>.instance.is_reinit_assets = true; }
		}
		resStep = RES_STEP.ASSETS_C0;
	}
	
	//========================================================
	/*!
	*@brief	アセットのダウンロード
	*/
	//========================================================
	private void downloadAssets()
	{
		// Starts the MovieMgr download and the full patch data request, with the same failure
		// handling and re-initialization flag as downloadC0; later calls return at once.
		if( resStep >= RES_STEP.ASSETS ) { return; }
		
		TSingleton<MovieMgr>.instance.download();
		PatchSystem patch_sys = ServiceLocator<PatchSystem>.instanceNoCreate;
		if( patch_sys != null )
		{
			patch_sys.requestPatchData( ( bool ret ) =>
			{
				if( ret == false )	
				{ 
					download_error_callback( "PatchSystem.requestPatchData() failed." );
					if( m_download_bar != null ) { m_download_bar.gameObject.SetActive( false ); }
					return;
				}
			});
			if( patch_sys.isUpdating() ) { TMonoBehaviourSingleton<App>.instance.is_reinit_assets = true; }
		}
		resStep = RES_STEP.ASSETS;
	}
	
	//========================================================
	/*!
	*@brief	動画のダウンロード
	*/
	//========================================================
	private void downloadMovie()
	{
		// A failed download is only logged. resSubStep stays 0, so the step that is waiting for
		// the movie keeps waiting.
		if( m_movie_id == MOVIE_ID.NONE ) { return; }
		
		TSingleton<CPKMgr>.instance.downloadCpkFile( TSingleton<CPKMgr>.instance.getCsvData( CPK_FILE_TYPE.MOVIE, (int)m_movie_id ), 
		( string path ) =>
		{
			downloadMovieCallback();
		},
		( string error ) =>
		{
			Dbg.LogError( "movie download error : " + error );
		});
	}
	
	//========================================================
	/*!
	*@brief	動画の再生
	*/
	//========================================================
	private bool playMovie()
	{
		// Any earlier player is released before a new one is made. The finish callback nulls
		// m_movie, and false is returned when MovieMgr.play gave back null.
		if( m_movie_id == MOVIE_ID.NONE ) { return false; }
		
		if( m_movie != null ) { m_movie.release(); }
		
		m_movie = TSingleton<MovieMgr>.instance.play( TSingleton<CPKMgr>.instance.getCsvData( CPK_FILE_TYPE.MOVIE, (int)m_movie_id ),
		1f,
		() => { m_movie = null; } ,
		onClickMovie,
		null );
		
		return ( m_movie != null) ? true : false;
	}
	
	//========================================================
	/*!
	*@brief	C0ストーリーの再生
	*/
	//========================================================
	private void playStoryC0()
	{
		// StoryMgr is initialized only when it does not exist yet; an existing instance is reused
		// as it is, with the chapter's script id set before the start request.
		if( TSingleton<StoryMgr>.instanceNoCreate == null ) { TSingleton<StoryMgr>.instance.initialize(); }
		StoryMgr story 	= TSingleton<StoryMgr>.instance;
		story.StoryId		= m_capterscript.script_id;
		story.StoryMainStartSend();
	}
}
