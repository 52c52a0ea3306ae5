/*
 * Plays a CRI Mana movie packed in a CPK archive through a state machine that update advances on
 * each call. The public play finds the archive in the install directory or streaming assets and
 * starts an asynchronous bind; checkBindComplete moves to SETUP when it finishes. The screen then
 * fades to black, the private play builds the NGUI movie and background textures with a Mana
 * controller, and playback runs until PlayEnd, Stop or Error. END fades out again, and END_WAIT
 * fires the end callback and releases everything, returning to NONE. The main and sub steps share
 * one integer, m_step.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// 動画再生クラス
/// </summary>
public class MoviePlayer_forMana
{
	/// <summary>
	/// The order matters: isPlaying treats every value from BIND through PLAY as playing by numeric
	/// range.
	/// </summary>
	private enum STEP
	{
		NONE,
		BIND,
		SETUP,
		SETUP_WAIT,
		PLAY,
		END,
		END_WAIT,
	}

	public CriManaMovieController movie_controller{ get { return m_movie_controller; } }

#region property

	/// <summary>
	/// Movie name inside the archive, e.g. an archive named op.cpk gives op.usm.
	/// </summary>
	private static readonly string USM_FILE_FORMAT = "{0}.usm";

	private CriFsBinder m_movie_binder = new CriFsBinder();
	private float m_movie_speed = 1.0f;

	private GameObject m_movie_obj;
	private GameObject m_bg_obj;

	private CriManaMovieController m_movie_controller;
	private UITexture m_movie_img;
	private UITexture m_bg_img;

	/// <summary>
	/// The high byte holds the main step and the low byte the sub step.
	/// </summary>
	private int m_step = (int)STEP.NONE;

	private CpkFileCsvData m_cpk_csvdata;
	/// <summary>
	/// Set at the first visible Playing frame; END uses it to choose whether the not-played
	/// callback fires.
	/// </summary>
	private bool m_movie_played;
	private Action m_end_callback;
	private Action m_click_callback;
	private Action	m_notplayed_callback;

	private CriFsBindRequest m_bind_request;
	/// <summary>
	/// 0 means no archive is bound, so release skips the unbind.
	/// </summary>
	private uint m_bind_id;

	#endregion

	#region public

	/// <summary>
	/// リリース
	/// </summary>
	public void release()
	{
		UnityEngine.Object.Destroy(m_movie_obj);
		m_movie_obj = null;
		m_movie_img = null;
		m_movie_controller = null;
		// This material is created with new Material in the private play, so it is destroyed
		// explicitly.
		if (null != m_bg_img && null != m_bg_img.material) {
			UnityEngine.Object.Destroy(m_bg_img.material);
		}
		m_bg_img = null;
		UnityEngine.Object.Destroy(m_bg_obj);
		m_bg_obj = null;
		m_bg_img = null;
		
		// Returning to NONE makes isEnd true.
		setMainStep(STEP.NONE);
		if (0 != m_bind_id)
		{
			CriFsBinder.Unbind(m_bind_id);
			m_bind_id = 0;
		}
		m_cpk_csvdata = null;

		if (null != m_bind_request)
		{
			m_bind_request.Dispose();
			m_bind_request = null;
		}

		m_movie_played = false;
		m_end_callback = null;
		m_click_callback = null;
		m_notplayed_callback = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void update()
	{
		// The bind check runs first, so a bind finishing this call moves to SETUP and is handled
		// in the same call.
		checkBindComplete();

		ScreenEffectMgr sc = TSingleton<ScreenEffectMgr>.CurrentInstance;
		switch (getMainStep()) {
		// セットアップ
		case STEP.SETUP:
			fadeBlackOut();
			setMainStep(STEP.SETUP_WAIT);
			break;

		// セットアップ待ち
		case STEP.SETUP_WAIT:
			if (!sc.isFade(Global.LAYER.FADE)) {
				// Objects are built only after the fade-out finishes; without csv data the private
				// play returns false and the flow goes to END.
				setMainStep(play() ? STEP.PLAY : STEP.END);
			}
			break;

		// 再生中
		case STEP.PLAY:
			if (null == m_movie_controller) {
				return;
			}
			switch (m_movie_controller.player.status) {
			case CriMana.Player.Status.Ready:
				// Once prepared, the controller's material is put on the texture before playback
				// starts.
				m_movie_img.material = m_movie_controller.material;
				m_movie_img.shader = m_movie_controller.material.shader;
				m_movie_controller.Play();
				setSubStep(1);
				break;

			case CriMana.Player.Status.Playing:
				// A sub step of 1 or less with an enabled renderer marks the first visible frame;
				// sub step 2 keeps this from repeating.
				if ((getSubStep() <= 1) && m_movie_controller.target.enabled) {
					m_movie_played = true;
					fadeBlackIn();
					setSubStep(2);
				}
				break;

			case CriMana.Player.Status.PlayEnd:
				// After Stop the player reports Stop, which moves the flow to END.
				m_movie_controller.Stop();
				setSubStep(3);
				break;

			case CriMana.Player.Status.Stop:
			case CriMana.Player.Status.Error:
				setMainStep(STEP.END);
				break;
			}
			break;

		// 終了
		case STEP.END:
			// END only starts the fade-out and reports the unplayed case; cleanup waits for
			// END_WAIT.
			setMainStep(STEP.END_WAIT);
			fadeBlackOut();
			// The not-played callback fires only when no Playing frame was shown, e.g. after an
			// Error status.
			if (!m_movie_played) {
				if (null != m_notplayed_callback) {
					m_notplayed_callback();
					m_notplayed_callback = null;
				}
			}
			break;

		// 終了待ち
		case STEP.END_WAIT:
			if (!sc.isFade(Global.LAYER.FADE)) {
				setMainStep(STEP.NONE);
				fadeBlackIn();
				if (null != m_end_callback) {
					// ここで release が呼ばれると無限ループになる可能性あり
					m_end_callback();
					m_end_callback = null;
				}
				// Runs after the callback has been cleared, returning the player to NONE and
				// dropping the rest of its state.
				release();
			}
			break;
		}
	}

	/// <summary>
	/// ムービー再生
	/// </summary>
	public bool play(CpkFileCsvData cpk_csvdata, Action end_callback = null, Action click_callback = null, Action notplayed_callback = null)
	{
		// Null data calls the end callback directly and leaves the current state untouched.
		if(null == cpk_csvdata)
		{
			Dbg.LogError("movie play error! null cpk_csvdata");
			if(null != end_callback)
			{
				end_callback();
			}
			return false;
		}

		// Clears any previous movie and its callbacks before the new ones are stored.
		release();

		setMainStep(STEP.BIND);

		m_cpk_csvdata = cpk_csvdata;
		m_end_callback = end_callback;
		m_click_callback = click_callback;
		m_notplayed_callback = notplayed_callback;

		string installed_cpk_path = string.Empty;
		string install_cpk_dir_cpk_path = Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, m_cpk_csvdata.cpk_name);
		string streaming_assets_cpk_path = Path.Combine(CriWare.streamingAssetsPath, m_cpk_csvdata.cpk_name);

		// The install directory wins over streaming assets when both hold the archive.
		if (File.Exists(install_cpk_dir_cpk_path)) { installed_cpk_path = install_cpk_dir_cpk_path;
		}
		else if (File.Exists(streaming_assets_cpk_path)) { installed_cpk_path = streaming_assets_cpk_path; }

		// Neither location has the archive, so the step returns to NONE and the end callback fires
		// at once.
		if( string.IsNullOrEmpty(installed_cpk_path) )
		{
			Dbg.LogError( "not installed cpk file : " + m_cpk_csvdata.cpk_name );
			setMainStep(STEP.NONE);

			if (null != m_end_callback)
			{
				m_end_callback();
				m_end_callback = null;
			}
			return false;
		}

		// 指定された cpk を読み込む
		m_bind_request = CriFsUtility.BindCpk(m_movie_binder, installed_cpk_path);

		// True only means the bind has started; playback itself is driven by update.
		return true;
	}

	/// <summary>
	/// ムービー強制終了
	/// </summary>
	public void stop()
	{
		// Disposing a pending bind means checkBindComplete never moves to SETUP, so the END path
		// runs instead.
		setMainStep(STEP.END);
		if (null != m_bind_request) {
			m_bind_request.Dispose();
			m_bind_request = null;
		}
		if (null == m_movie_controller) {
			return;
		}
		m_movie_controller.player.Stop();
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void pause(bool is_pause)
	{
		if (null == m_movie_controller) {
			return;
		}
		m_movie_controller.player.Pause(is_pause);
	}

	/// <summary>
	/// 再生速度設定
	/// </summary>
	public void setSpeed(float speed)
	{
		m_movie_speed = 1f;
		if (null == m_movie_controller) {
			return;
		}
		m_movie_controller.player.SetSpeed(m_movie_speed);
	}

	/// <summary>
	/// 一時停止中判定
	/// </summary>
	public bool isPause()
	{
		if (null == m_movie_controller) {
			return false;
		}
		return m_movie_controller.player.IsPaused();
	}

	/// <summary>
	/// 再生中判定
	/// </summary>
	public bool isPlaying()
	{
		STEP step = getMainStep();
		// True for BIND, SETUP, SETUP_WAIT and PLAY.
		return ((int)step >= (int)STEP.BIND) && ((int)step <= (int)STEP.PLAY) ? true : false;
	}

	/// <summary>
	/// 終了判定
	/// </summary>
	public bool isEnd()
	{
		// NONE is also the state before any play call.
		return (int)getMainStep() == (int)STEP.NONE ? true : false;
	}

	public void onClickMovie()
	{
		if (null != m_click_callback) {
			m_click_callback();
		}
	}

	#endregion

	#region private

	/// <summary>
	/// ムービー再生
	/// </summary>
	private bool play()
	{
		if(null == m_cpk_csvdata)
		{
			return false;
		}

		GameObject anchor = Global.getAnchor(Global.ANCHOR.C);

		// ムービーオブジェクトの作成
		m_movie_img = NGUITools.AddWidget<UITexture>(anchor);
		m_movie_img.name = "MovieLayer";
		// Height follows a 16:9 ratio of the width, e.g. a width of 1280 gives 720.
		m_movie_img.transform.localScale = new Vector3(Global.UISCREEN_W, Global.UISCREEN_W/16f*9f, 0f);
		m_movie_img.transform.localPosition = new Vector3(0f, 0f, Global.getLayerZ(Global.LAYER.MOVIE));
		m_movie_img.pivot = UIWidget.Pivot.Center;
		m_movie_img.color = Color.white;
		m_movie_obj = m_movie_img.gameObject;

		// コリジョン追加
		BoxCollider bc = m_movie_obj.AddComponent<BoxCollider>();
		// The collider matches the texture's scale, so the whole movie area receives clicks.
		bc.size = m_movie_obj.transform.localScale;
		MovieEvents events = m_movie_obj.AddComponent<MovieEvents>();
		events.setMovie(this);
		// UIButtonMessage sends OnClick to MovieEvents.onClickMovie on this object, which forwards
		// to this player's click callback.
		if(null != m_click_callback)
		{
			UIButtonMessage buttonMessage = m_movie_obj.GetComponent<UIButtonMessage>();
			if(buttonMessage == null)
			{
				buttonMessage = m_movie_obj.AddComponent<UIButtonMessage>();
				buttonMessage.target = m_movie_obj;
				buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
				buttonMessage.functionName = "onClickMovie";
			}
		}

		// ManaControllerセットアップ
		m_movie_controller = m_movie_obj.AddComponent<CriManaMovieController>();
		m_movie_controller.target = m_movie_obj.AddComponent<MeshRenderer>();
		// Loads the movie from the bound archive through m_movie_binder.
		m_movie_controller.player.SetFile(m_movie_binder, string.Format( USM_FILE_FORMAT, Path.GetFileNameWithoutExtension(m_cpk_csvdata.cpk_name)), CriMana.Player.SetMode.New);
		m_movie_controller.player.SetSpeed(m_movie_speed);
		// 再生するムービーを登録して再生準備
		m_movie_controller.playOnStart = false;
		m_movie_controller.loop = false;

		// Uses the stored SEVolume preference, or 1.0 when none is saved.
		SetVolume(m_movie_controller , UnityEngine.PlayerPrefs.HasKey("SEVolume")?UnityEngine.PlayerPrefs.GetFloat("SEVolume"):1.0f);
		// The flag is true when the Volume key is missing or stores 0.
		SetMute(m_movie_controller , (!UnityEngine.PlayerPrefs.HasKey("Volume")) || UnityEngine.PlayerPrefs.GetInt("Volume" , 0) == 0);

		// update waits for the Ready status that follows this Prepare.
		m_movie_controller.player.Prepare();

		// 背景オブジェクトの作成
		m_bg_img = NGUITools.AddWidget<UITexture>(anchor);
		m_bg_img.name = "MovieBG";
		m_bg_img.transform.localScale = new Vector3
			(
				Global.UISCREEN_W, 
				Global.UISCREEN_H,
				0f
				);
		// Offset 5 on z from the movie layer.
		m_bg_img.transform.localPosition = new Vector3
			(
				0f, 
				0f, 
				Global.getLayerZ(Global.LAYER.MOVIE) + 5f
				);
		m_bg_img.pivot = UIWidget.Pivot.Center;
		// A material of its own, destroyed in release.
		m_bg_img.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		m_bg_img.color = Color.black;
		m_bg_obj = m_bg_img.gameObject;

		return true;
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	private void fadeBlackOut() {
		// The fade is skipped only when a scene manager exists and its flag is false; with no
		// scene manager it proceeds.
		if(TSingleton<scene.SimpleSceneMgr>.CurrentInstance != null && !TSingleton<scene.SimpleSceneMgr>.CurrentInstance.isRetainsEndRenditionOfThisFrame)
		{
			return;
		}
		// Fades from clear to black over 0.5 s on the FADE layer, which SETUP_WAIT and END_WAIT
		// poll.
		TSingleton<ScreenEffectMgr>.CurrentInstance.fade(Color.clear, Color.black, 0.5f, Global.LAYER.FADE, false, true);
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	private void fadeBlackIn() {
		if(TSingleton<scene.SimpleSceneMgr>.CurrentInstance != null && !TSingleton<scene.SimpleSceneMgr>.CurrentInstance.isRetainsEndRenditionOfThisFrame)
		{
			return;
		}
		TSingleton<ScreenEffectMgr>.CurrentInstance.fade(Color.black, Color.clear, 0.5f, Global.LAYER.FADE, false, true);
	}

	/// <summary>
	/// 指定されたcpkが読み込まれているかチェック
	/// </summary>
	private void checkBindComplete()
	{
		if(null != m_bind_request)
		{
			if(!m_bind_request.isDone)
			{
				return;
			}

			// A bind error is logged but still leads to SETUP, leaving m_bind_id at 0.
			if(m_bind_request.error != null)
			{
				Dbg.LogError(m_bind_request.error);

				setMainStep(STEP.SETUP);	// 強制的にセットアップに遷移
				m_bind_request.Dispose();
				m_bind_request = null;
				return;
			}

			// 読み込みが終わったら、バインドリクエストからバインドIDを取得
			
			m_bind_id = m_bind_request.bindId;
			
			// ムービー再生アニメーションに遷移
			setMainStep(STEP.SETUP);
			
			// バインドリクエストは解放する
			m_bind_request.Dispose();
			// The request is disposed once consumed, so later calls skip this check.
			m_bind_request = null;
		}
	}

	/// <summary>
	/// メインのステップ設定
	/// </summary>
	private void setMainStep(STEP step)
	{
		// Setting a main step resets the sub step to 0, e.g. PLAY (4) stores 0x400.
		m_step = (int)step << 8;
		Dbg.LogWarning("main_step=" + step);
	}

	/// <summary>
	/// サブステップ設定
	/// </summary>
	private void setSubStep(int sub_step)
	{
		// Keeps the main step and adds the sub step, e.g. PLAY with sub step 2 stores 0x402.
		m_step = ((int)getMainStep() << 8) + sub_step;
		Dbg.LogWarning("sub_step=" + sub_step);
	}

	/// <summary>
	/// メインステップ取得
	/// </summary>
	private STEP getMainStep()
	{
		// Reads the high byte back as the main step.
		return (STEP)((m_step & 0xFF00) >> 8);
	}

	/// <summary>
	/// サブステップ取得
	/// </summary>
	private int getSubStep()
	{
		// Reads the low byte as the sub step.
		return m_step & 0x00FF;
	}

	/// <summary>
	/// movieのSE音量変更
	/// </summary>
	private void	SetVolume(CriManaMovieController criMana,float volume)
	{
		Debug.Log("SetVolume");
		criMana.player.SetVolume(volume);
	}
	/// <summary>
	/// movieのSE音量変更
	/// </summary>
	private void	SetMute(CriManaMovieController criMana,bool flag)
	{
		// Only a false flag acts, setting the player's volume to 0; true keeps the volume from
		// SetVolume.
		if(!flag)
		{
			Debug.Log("SetMute");
			criMana.player.SetVolume(0.0f);
		}
			
	}
	#endregion
}
