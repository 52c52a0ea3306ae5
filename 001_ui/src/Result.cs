/*
 * Shows the result screen by handing its work to a handler object chosen from the kind of the last
 * result. PreStart picks the handler and hooks startAnim to the scene manager's end-of-transition
 * callback; PostStart loads the background, creates the battle plugin if none exists and waits for
 * card data to refresh. OnUpdate then polls the handler's initialize until it succeeds, calls run
 * once and afterwards update every frame. OnDestroy releases the handler, the result and PvP data
 * unless a retry or replay still needs them, a battle plugin this scene created, and unhooks
 * startAnim.
 */
using UnityEngine;
using System.Collections;

using proto;


/// <summary>
/// リザルト画面処理
/// </summary>
public class Result : TSceneBaseBehaviourSingleton<Result> 
{
    //-----------------------------------------------.
    // const.
    //-----------------------------------------------.
    private enum STEP
	{
		/// <summary>
		/// INIT waits for the handler to finish initializing; RUN forwards every frame to its
		/// update.
		/// </summary>
		INIT,		//初期化
		RUN,		//処理
	}

	//背景
	[SerializeField] private UITexture[] m_bg_img = null;


	//-----------------------------------------------.
	// メンバ.
	//-----------------------------------------------.
	//画面タイプ別処理
	private ResultFunctionBase m_function;

	//ステップ
	private STEP m_step;

	//クラスオーナーフラグ
	bool m_is_battleplugin_init;

    private ui.cmn.CmnWindowItemUse m_item_use_window;


	//! 初期化
	protected override void Awake()
	{
        base.Awake();
    }

	//! 非同期初期化
	protected override IEnumerator PreStart()
	{
        ResultMgr.ResultData res_data = TSingleton<ResultMgr>.Instance.res_data;
		//クエスト(エピソード)種類による処理を決定
		switch(res_data.kind)
		{
		// Kinds not listed here leave m_function null, and the update, next and startAnim paths
		// then do nothing.
		case ResultMgr.RESULT_KIND.EXPLORE:
			Dbg.Log("ExploreResult!");
            m_function = new ExploreResultFunction();
            break;
		case ResultMgr.RESULT_KIND.SOLOBATTLE:
		case ResultMgr.RESULT_KIND.TEAMBATTLE:
			Dbg.Log("TeamBattleResult!");
			m_function = new TeamBattleResultFunction();
			break;
		case ResultMgr.RESULT_KIND.STORY_MAIN:
		case ResultMgr.RESULT_KIND.STORY_SUB:
        case ResultMgr.RESULT_KIND.SOLO_STORY_TEAMBATTLE:
		case ResultMgr.RESULT_KIND.STORY_TEAMBATTLE:
			Dbg.Log("StoryResult!");
			m_function = new StoryResultFunction();
            break;
		case ResultMgr.RESULT_KIND.PVP:
			Dbg.Log("PvPResult!");
			m_function = new PvPResultFunction();
			break;
		case ResultMgr.RESULT_KIND.TEAMRACE:
			Dbg.Log("TeamRaceResult!");
			m_function = new TeamRaceResultFunction();
			break;
		case ResultMgr.RESULT_KIND.PETIT_RAID:
			Dbg.Log("PetitRaidResult!");
			m_function = new PetitRaidResultFunction();
			break;
		}

		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback += startAnim;

		yield return null;
	}

	//! 基本非同期初期化
	protected override IEnumerator PostStart()
	{
		//状態初期化
		m_step = STEP.INIT;

		//背景設定
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Result00", m_bg_img[0], this);

        //戦闘プラグイン処理
        if (TSingleton<battle.BattlePluginMgr>.instanceNoCreate == null) 
		{
			// The plugin is created only when no instance exists, and the flag records that this
			// scene owns it so OnDestroy releases only a plugin it created.
			TSingleton<battle.BattlePluginMgr>.EnsuredInstance.initialize(BATTLE5_MODE.TEAMBATTLE, true);
			m_is_battleplugin_init = true;
		}
        //リザルト用のカードデータを更新
        TSingleton<CardMgr>.Instance.CardCategoryGetSend();
        // Yields each frame until the card request started above is no longer busy.
        while (TSingleton<CardMgr>.Instance.is_busy)
		{
			yield return true;
		}

        yield return null;
    }

	//! 更新	
	protected override void OnUpdate()
	{
		//各画面タイプ毎に処理
		if(m_function != null)
		{
			//ステップ別で処理
			switch(m_step) 
			{
			// initialize is polled every frame until it returns true; run is then called once and
			// the step advances so it is not repeated.
			case STEP.INIT:
				//初期化処理が完了したら実行
				if(m_function.initialize())
				{
					//リザルト表示処理	
					m_function.run();

					//ステップ変更
					m_step = STEP.RUN;
				}
				break;
			case STEP.RUN:
				m_function.update();
				break;
			}
		}
	}

	//! 破棄時
	protected override void OnDestroy()
	{
		if(m_function != null)
		{
			//画面リソースを削除
			m_function.release();
			m_function = null;
		}

		// リトライ時は解放しない
		if (ResultMgr.Instance != null && !ResultMgr.Instance.temp_info.is_retry)
		{
			TSingleton<ResultMgr>.Instance.release();
		}

		// The PvP data is kept while a replay or a retry still needs it.
		if(TSingleton<PvPMgr>.Instance != null && !PvPMgr.Instance.replay && !PvPMgr.Instance.beforeRetryPlayBack)
		{
			TSingleton<PvPMgr>.Instance.release();
		}

		if(m_is_battleplugin_init)
		{
			if(TSingleton<battle.BattlePluginMgr>.Instance != null) 
			{
				TSingleton<battle.BattlePluginMgr>.Instance.release();
			}
			//解放したタイミングでクラスオーナーフラグクリア
			m_is_battleplugin_init = false;
		}
        //Singletonを使用しているため破棄処理
        if (m_item_use_window != null)
        {
            Destroy(m_item_use_window.gameObject);
            m_item_use_window = null;
        }
        // Unhooks startAnim so the scene manager stops calling into this destroyed scene.
        TSingleton<scene.SimpleSceneMgr>.Instance.rendition_end_callback -= startAnim;

		base.OnDestroy();
	}

	//! 次へボタン処理
	public void onNext()
	{
		if(m_function != null)
		{
			//次へボタン処理
			m_function.onNext();
		}
	}

	//! リトライ処理
	public void onRetry() 
	{
		//遷移前にアニメを止めておく
		m_function.onNext();

		//リトライ処理
		m_function.onRetry();
	}

	//! リプレイ処理
	public void onReplay()
	{
		//遷移前にアニメを止めておく
		m_function.onNext();
		
		//リプレイ処理
		m_function.onReplay();
	}

	//! 戻る
	public override void notifyBack() {
		// Back input is ignored on this screen.
		return;
	}

	//! 使うやつ
	protected override void registAddScenes()
	{
		base.registAddScenes();

		//Addシーンを登録
		m_addscene_list.Add(new AddScene("CardInfo", true));
		m_addscene_list.Add(new AddScene("BuddyInfo", true));
	}

    //! シーン遷移終了後の処理をコール
    private void startAnim()
    {
        // Covers the case where PreStart found no handler for the result kind.
        if (m_function == null)
        {
            return;
        }

        m_function.startAnim();
    }

}
