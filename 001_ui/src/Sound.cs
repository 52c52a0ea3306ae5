/*
 * Gives static entry points for playing sounds and setting volumes. Each looks up SoundMgr with
 * instanceNoCreate, so it never creates one; when none exists, the call does nothing and returns
 * null, false or -1. Enums name BGM, sound effect and category IDs, and changeSceneBGM maps a
 * scene to a BGM ID. SoundDataBase and SoundData3D hold a playing sound's ID, category, playback
 * handle and fade. SoundData3D's per-frame update feeds the fade into the source volume and
 * releases the source once playback ends.
 */
using UnityEngine;

#region Sound
public sealed class Sound
{
	public enum BGM_ID
	{
		/// <summary>
		/// Several names share one value, so HOME, STORY_SELECT, SUBSTORY_SELECT and
		/// EXPLORE_STAGESELECT all play the same track and compare equal.
		/// </summary>
		HOME						= 10010,
		STORY_SELECT				= 10010,
		SUBSTORY_SELECT				= 10010,
		EXPLORE_STAGESELECT			= 10010,
		EXPLORE_STAGE00				= 10020,
		EXPLORE_STAGE01				= 10030,
		EXPLORE_STAGE02				= 10040,
		EXPLORE_STAGE03				= 10050,
		EXPLORE_STAGE04				= 10060,
		EXPLORE_STAGE05				= 10070,
		EXPLORE_STAGE06				= 10080,
		EXPLORE_STAGE07				= 10090,
		EXPLORE_STAGE08				= 10100,
		TEAMBATTLE_BATTLE00			= 10200,
		TEAMBATTLE_BATTLE01			= 10210,
		TEAMBATTLE_BATTLE02			= 10220,
		STORY_BATTLE00				= 10250,
		STORY_BOSS00				= 10260,
	}
	public enum SE_ID
	{
		BUTTON_DECIDE00			= 1001000,
		BUTTON_CANCEL00			= 1003000,
		BUTTON_CANCEL01			= 1004000,
		BUTTON_ERROR			= 1005000,
		BUTTON_SCROLL			= 1006000,
		BUTTON_CHANGE			= 1007000,
		BUTTON_SLIDE			= 1008000,

		ITEM_GET00				= 1012000,	// 通常時のカードやアイテムの獲得音
		GOLD_GET00				= 1009000,	// Gold獲得 100時は1009002にしてください。
		EVENT_POINT_GET00		= 1011000,

		ARTHUR_LVUP				= 1037002,	// 勇者レベルアップ

		FRIEND_ENTRY00			= 1055000,
		FRIEND_EXIT00			= 1056000,

		GATYA_NORMAL_CARD				= 1016100,	// ガチャ結果 通常カード N or R or SR
		GATYA_SUPER_CARD				= 1016200,	// ガチャ結果 通常カード SSR
		GATYA_ULTRA_CARD				= 1016300,	// ガチャ結果 通常カード UR
		GATYA_MILLION_CARD				= 1016400,	// ガチャ結果 通常カード ミリオンカード
		GATYA_SPHERE_EVENT				= 1029000,	// ガチャ結果 球体 レアまたはユニットボール

		MIXED_SUCCESS00			= 1023000,
		MIXED_SUCCESS01			= 1024000,
		MIXED_SUCCESS02			= 1025000,
		MIXED_LVUP00				= 1026000,
		MIXED_LVUP01				= 1027000,
		MIXED_CARD_FLY			= 1028100,

		EXPLORE_START			= 1017000,

		/// <summary>
		/// BATTLE_HAND_SELECT and BATTLE_HAND_CANCEL share a value, and BATTLE_HAND_SELECT_ERROR
		/// equals BUTTON_ERROR.
		/// </summary>
		BATTLE_HAND_SELECT		= 1003003,
		BATTLE_HAND_CANCEL		= 1003003,
		BATTLE_HAND_SELECT_ERROR= 1005000,
		BATTLE_TARGET_DECIDE	= 1043000,
		BATTLE_TIME_COUNT		= 1052000,

		LOVE_GAUGE_COUNTUP		= 2308001,

		ONLINE_ENEMY_ENTRY		= 1064001,
		ONLINE_ENEMY_EXIT		= 1064002,
		ONLINE_BATTLE_START		= 1064003,
	}

	public enum SOUND_CATEGORY
	{
		BGM					= 0,
		SE					= 1,
		SE3D				= 2,
		VOICE				= 3,
		VOICE3D				= 4,
		JINGLE				= 5,
	}

	// 各 sound の初期値
	public const float DEFAULT_BGM_VOL	= 1.0f;
	public const float DEFAULT_SE_VOL	= 1.0f;
	public const float DEFAULT_VOICE_VOL= 1.0f;
	public const float DEFAULT_BGM_FADE_TIME	= 2.0f;

	#region static members.
	// 音のオンオフ(オプション画面でON状態を保存しておくこと)
	static bool	m_save_is_enable_sound = true;
	/// <summary>
	/// Changes the manager's state without touching the saved flag, so a later applySaveEnableSound
	/// can undo it.
	/// </summary>
	public static void setEnableSound( bool in_isEnable )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return;
		sm.setEnableSound(in_isEnable);
	}

	// 音のオンオフを呼ぶ時は(オプション設定画面で切り替えた時以外の)基本的にこちらを呼ぶ
	public static void saveEnableSound()
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return;

		// Snapshots the manager's current on/off state, which applySaveEnableSound restores. The
		// flag starts true, so applying before any save turns sound on.
		m_save_is_enable_sound = sm.isEnableSound;
	}
	public static void applySaveEnableSound()
	{
		setEnableSound( m_save_is_enable_sound );
	}
	public static bool isSaveEnableSound()
	{
		return m_save_is_enable_sound;
	}

	public static void setVolumeBGM( float volume )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return;
		sm.setCategoryVolume( SOUND_CATEGORY.BGM, volume );
	}
	public static int getBGMID()
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return -1;
		return sm.bgmId;
	}
	public static bool changeBGM( int id, float fadeTime=DEFAULT_BGM_FADE_TIME )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return false;
		return sm.playBGM( id, fadeTime );
	}
	/// <summary>
	/// The 2.0f default matches DEFAULT_BGM_FADE_TIME; the enum is cast and passed to the int
	/// overload.
	/// </summary>
	public static bool changeBGM(BGM_ID id, float fadeTime=2.0f)
	{
		return changeBGM( (int)id, fadeTime );
	}

	public static void changeSceneBGM( scene.SCENE_ID in_current_scene_id, int in_current_map_id )
	{
		// The scenes listed below get a BGM ID. Title and story pass -1 to changeBGM, and any
		// unlisted scene returns without changing the music. in_current_map_id is not read.
		int bgm_id = -1;
		switch( in_current_scene_id)
		{
		case scene.SCENE_ID.SCENE_HOME:
		case scene.SCENE_ID.SCENE_RESULT:
		case scene.SCENE_ID.SCENE_DECK:
		case scene.SCENE_ID.SCENE_CARDEXPFUSION:
		case scene.SCENE_ID.SCENE_CARDEVOFUSION:
		case scene.SCENE_ID.SCENE_CARDFUSIONRESULT:
		case scene.SCENE_ID.SCENE_CARDSELL:
		case scene.SCENE_ID.SCENE_GACHARESULT:

		case scene.SCENE_ID.SCENE_FRIEND:
		case scene.SCENE_ID.SCENE_PROFILE_BG:
		case scene.SCENE_ID.SCENE_CARDCL:
		case scene.SCENE_ID.SCENE_SHOP:
		case scene.SCENE_ID.SCENE_ITEMINVENTORY:
		case scene.SCENE_ID.SCENE_PRESENT:
		case scene.SCENE_ID.SCENE_TEAM_START_ONE:
		case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
		case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
		case scene.SCENE_ID.SCENE_TOWER_QUEST_ENTRY:
			bgm_id = (int)Sound.BGM_ID.HOME;
			break;
		case scene.SCENE_ID.SCENE_STORY_MENU:
			bgm_id = (int)Sound.BGM_ID.STORY_SELECT;
			break;
		case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
			bgm_id = (int)Sound.BGM_ID.SUBSTORY_SELECT;
			break;
		case scene.SCENE_ID.SCENE_TITLE:
		case scene.SCENE_ID.SCENE_STORY:
			bgm_id = -1;
			break;
		case scene.SCENE_ID.SCENE_STAGE:
			bgm_id = getStageBGMID();
			break;
		default:
			return;
		}
		Sound.changeBGM( bgm_id );
	}

	// 探索のステージ毎のBGM
	public static int getStageBGMID()
	{
		ExploreMgr exploreMgr = ServiceLocator<ExploreMgr>.instanceNoCreate;
		// There is no map to ask without ExploreMgr, so -1 is returned.
		if( exploreMgr == null )
			return -1;

		ExploreStageMapCsvData currentMapData = exploreMgr.StageMapData;

		// カレント取れなかったらチュートリアルのbgmにしとく
		if( currentMapData != null )
			return currentMapData.bgmID;
		return (int)BGM_ID.EXPLORE_STAGE00;
	}

	public static void setVolumeSE( float volume )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return;
		sm.setCategoryVolume( SOUND_CATEGORY.SE, volume );
	}

	public static SoundData2D onShotSE( int id, float volume=DEFAULT_SE_VOL, float delayTime=0.0f )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return null;
		return sm.playSE( id, volume, delayTime );
	}
	/// <summary>
	/// This overload passes no delay, so the sound plays with delayTime 0.
	/// </summary>
	public static SoundData2D onShotSE( SE_ID id, float volume=DEFAULT_SE_VOL )
	{
		return Sound.onShotSE( (int)id, volume );
	}

	public static void setVolumeVoice( float volume )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return;
		sm.setCategoryVolume( SOUND_CATEGORY.VOICE, volume );
	}

	public static SoundData2D onShotVoice( int id, float volume=DEFAULT_VOICE_VOL )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return null;
		return sm.playVoice(id, volume);
	}

	public static SoundData2D onShotArthurVoice( string settingName, ARTHUR_TYPE type, int subID=0, float volume=DEFAULT_VOICE_VOL )
	{
		// Returns null without playing when the voice data container has not been created.
		if( TSingleton<BattleVoiceCsvDataContainer>.instanceNoCreate == null )
			return null;

		int voiceID = TSingleton<BattleVoiceCsvDataContainer>.instanceNoCreate.getBattleVoiceID( settingName, type, subID );
		if( voiceID == 0 )
			return null;	// まだ音声ファイルが存在しない

		return Sound.onShotVoice( voiceID, volume );
	}

	public static SoundData2D onShotJingle( int id, float volume=DEFAULT_VOICE_VOL )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return null;
		return sm.playJingle(id, volume);
	}

	public static bool isPlayableSound( int id )
	{
		SoundMgr sm = ServiceLocator<SoundMgr>.instanceNoCreate;
		if( sm == null )
			return false;

		return sm.isPlayableSound( id );
	}
	#endregion
}
#endregion


#region SoundDataBase
/// <summary>
/// The base type reports invalid and ended and updates nothing; subclasses override these. release
/// resets the fade.
/// </summary>
public class SoundDataBase
{
	public virtual void release()
	{
		fade.reset();
	}
	public virtual void update(float delta)
	{
	}

	public virtual bool	isValid()
	{
		return false;
	}
	public virtual bool	isEnd()
	{
		return true;
	}

	public virtual bool	isDegressOverlay()
	{
		return false;
	}

	public	int				id;
	public Sound.SOUND_CATEGORY		category;
	public CriAtomExPlayback	playback;
	/// <summary>
	/// Lerp that drives the volume during a fade; each object gets its own.
	/// </summary>
	public Lerp	fade = new Lerp();
}
#endregion

#region SoundData3D
public class SoundData3D : SoundDataBase
{
	public override void release()
	{
		base.release();

		// Destroys the source component, not its GameObject, after base.release has reset the
		// fade. source is then null, so isValid turns false.
		UnityEngine.Object.Destroy( source );
		source = null;
	}

	public override void update(float delta)
	{
		// Order matters. An invalid sound is left alone, and an ended one is released before any
		// fade work. The fade writes volume only while it is running, so the last value stays once
		// it ends.
		if( !isValid() )
			return;

		if( isEnd() ) {
			release();
			return;
		}

		if( !fade.isEnd() ) {
			fade.update( delta );
			volume = (float)fade.getValue();
		}
	}

	public override bool isValid()
	{
		return	source != null &&
				source.status != CriAtomSource.Status.Error &&
				true;
	}

	public override bool isEnd()
	{
		// An invalid source counts as ended, so a source in the Error state also reads as ended.
		return	( !isValid() || source.status == CriAtomSource.Status.PlayEnd ) &&
					true;
	}

	/// <summary>
	/// These accessors read source directly and need it to be non-null, so they cannot be used
	/// after release.
	/// </summary>
	public GameObject	gameObject
	{
		get{ return source.gameObject; }
	}

	public float volume{
		get { return source.volume; }
		set{ source.volume = value; }
	}

	public	CriAtomSource	source;
}
#endregion
