/*
 * Plays and mixes the game's audio through CriAtom: it binds cpk archives through one named CPKMgr
 * binder, loads a cue sheet per cue id on demand with a play count, and tracks BGM, SE, voice and
 * jingle sounds as SoundData objects. initialize must run after CriWareInitializer is ready; it
 * registers the binder, reads the download mode and volumes from PlayerPrefs and binds the initial
 * cpk files. finalize releases every sound and cue sheet, unbinds every cpk and unregisters the
 * binder. LateUpdate advances fades with real time, releases finished sounds, drops cue sheets
 * whose play count reaches zero, and restores the BGM master volume once jingles stop. The
 * download methods build cpk name lists per mode, hand them to CPKMgr, and call initialize again
 * when a download ends or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared state: two BGM slots in m_bgm_data, other playing sounds in m_sound_data_list, loaded cue
/// sheets with play counts in m_cuesheet_info_list, and deferred releases in m_destroy_list.
/// </summary>
public class SoundMgr : INSMonoBehaviour {

    /// <summary>
    /// Every value sent to CriAtom.SetCategoryVolume is clamped into this range; the stored
    /// category volumes themselves are not clamped.
    /// </summary>
    private const float	MIN_VOL			= 0.0f;
    private const float	MAX_VOL			= 1.0f;

    /// <summary>
    /// The BGM master is the resting value of the lerped m_bgm_master_vol. Jingles pull it down to
    /// 0.1 and LateUpdate brings it back here. The SE and voice masters are fixed multipliers.
    /// </summary>
    private const float	MASTER_BGM_VOL	= 0.8f;
    private const float	MASTER_SE_VOL	= 0.8f;
    private const float	MASTER_VOICE_VOL = 1.0f;
    
    /// <summary>
    /// Passed to SetVoicePriority when a 2D cue starts; jingles reuse SE_PRIORITY.
    /// </summary>
    private const int	BGM_PRIORITY	= 10;
    private const int	VOICE_PRIORITY	= 5;
    private const int	SE_PRIORITY		= 0;

#region define

    /// <summary>
    /// setCategoryVolume addresses this array by index: 0 for BGM, 1 for SE, 2 for VOICE and 3 for
    /// JINGLE. Reordering it changes which CriAtom category each volume reaches.
    /// </summary>
    private static readonly string[] CATEGORY_NAME = {
        "BGM", "SE", "VOICE", "JINGLE"
    };

    /// <summary>
    /// Indexes into m_bgm_data. CURRENT holds the track that is playing or fading in, LAST the one
    /// fading out; sizeof_BGM_KIND (2) sizes the array.
    /// </summary>
    private enum BGM_KIND {
        CURRENT = 0,
        LAST,
        sizeof_BGM_KIND,
    }

    /// <summary>
    /// Together with the acb name this is the key for cue sheet lookup. A jingle has no entry of
    /// its own, so cnvCueSheetCategory files it under BGM.
    /// </summary>
    public enum CUESHEET_CATEGORY {
        BGM = 0,
        SE,
        VOICE,

        sizeof_CUESHEET_CATEGORY,
    }

    /// <summary>
    /// NULL (0) is treated as unset: initialize replaces it with EASY, and the download list
    /// builders send it to their EASY branch.
    /// </summary>
    public enum DOWNLOAD_SOUND_MODE {
        NULL = 0,
        EASY,
        ALL,
    }

    /// <summary>
    /// The field starts at FAILED (0), so isStandBy is true before any bind. isLoading covers
    /// DOWNLOAD and BIND_CPK.
    /// </summary>
    public enum LOAD_STATUS {
        FAILED = 0,
        DOWNLOAD,
        BIND_CPK,
        FINISH,
    }

    // cuesheet情報
    public class CueSheetInfo {
        /// <summary>
        /// Cue sheet name; it equals the acb file name, which is also the key CriAtom.GetAcb and
        /// RemoveCueSheet use.
        /// </summary>
        public string						name;
        public CUESHEET_CATEGORY			category;
        /// <summary>
        /// Counts sounds that use this sheet. It starts at 1 for the sound that created it,
        /// PrepareAcb adds one on reuse, and releaseSound subtracts one and removes the sheet at
        /// zero or below.
        /// </summary>
        public int							play_count = 1;
        public CriAtomCueSheet				cuesheet;
    }

#endregion // define

#region public 定数
    /// <summary>
    /// Every bind, unbind and getBinder call in this class goes through the binder registered under
    /// this name.
    /// </summary>
    public static readonly string BINDER_NAME = "SoundBinder";
    /// <summary>
    /// Bound from StreamingAssets in initialize. It is also the first entry of
    /// getInitialBindCpkList, where it is bound again only if it exists among installed files.
    /// </summary>
    private static readonly string INIT_CPK_NAME = "CueSheet_First.cpk";

    /// <summary>
    /// {0:d4} zero-pads to four digits, so id 12 gives "cv_ep0012.cpk"; the arthur format pads to
    /// three (7 gives "cv_arthur_007.cpk"); the character format does not pad.
    /// </summary>
    public static readonly string STORY_VOICE_FILE_NAME_FORMAT = "cv_ep{0:d4}.cpk";
    public static readonly string ARTHUR_VOICE_FILE_NAME_FORMAT = "cv_arthur_{0:d3}.cpk";
    public static readonly string CHARACTER_VOICE_FILE_NAME_FORMAT = "cv_chara_{0}.cpk";

    /// <summary>
    /// Each cue id has its own archive pair named after it: cue 1234 uses "1234.acb" and, when
    /// present in the binder, "1234.awb".
    /// </summary>
    private static readonly string ACB_NAME_FORMAT = "{0}.acb";
    private static readonly string AWB_NAME_FORMAT = "{0}.awb";
#endregion
#region メンバ変数
    // 初期化済みか
    private bool						m_initialized;

    // ダウンロードモード選択状態
    private DOWNLOAD_SOUND_MODE			m_download_mode;
    /// <summary>
    /// The setter does not persist the mode; setDownloadMode also writes it to PlayerPrefs.
    /// </summary>
    public DOWNLOAD_SOUND_MODE downloadMode{
      get{ return m_download_mode; }
      set{ m_download_mode = value; }
    }

    // 読み込み状態
    private LOAD_STATUS					m_load_status;
    public LOAD_STATUS loadStatus{
      get{ return m_load_status; }
      private set{ m_load_status = value; }
    }
    /// <summary>
    /// True while a download or cpk bind is pending; isStandBy is the matching FINISH-or-FAILED
    /// test.
    /// </summary>
    public bool isLoading{
      get{ return ((loadStatus == LOAD_STATUS.DOWNLOAD) || (loadStatus == LOAD_STATUS.BIND_CPK)); }
    }

    // BGMID
    private int							m_bgm_id = -1;
    /// <summary>
    /// -1 means no BGM is requested; playBGM compares against it to skip restarting the same track.
    /// </summary>
    public int bgmId{
      get{ return m_bgm_id; }
    }
    
    // BGMデータ
    private SoundData2D[]				m_bgm_data = new SoundData2D[(int)BGM_KIND.sizeof_BGM_KIND];
    
    // サウンドデータリスト
    [SerializeField]
    private List< SoundDataBase >		m_sound_data_list = new List< SoundDataBase >();

    // サウンドが有効か
    private bool						m_is_enable_sound = true;
    public bool isEnableSound{
      get{ return m_is_enable_sound; }
    }

    // カテゴリボリューム
    private float						m_bgm_vol = 1.0f;
    /// <summary>
    /// Also drives the JINGLE category, because setCategoryVolume handles SE, SE3D and JINGLE
    /// together.
    /// </summary>
    private float						m_se_vol = 1.0f;
    private float						m_voice_vol = 1.0f;

    // マスターBGMボリューム
    private float						m_last_time;
    /// <summary>
    /// Multiplier on the BGM category volume. initialize fixes it at 0.8, playJingle lerps it to
    /// 0.1 over 0.1 s, and LateUpdate lerps it back to 0.8 over 2 s after the last jingle ends.
    /// </summary>
    private Lerp						m_bgm_master_vol;

    // CriAtomComponent
    private CriAtom						m_atom;

    // 読み込まれているcuesheet
    private List< CueSheetInfo >		m_cuesheet_info_list = new List< CueSheetInfo >();

    // ダウンロードすべきサウンドcpk
    private List<string>				m_download_soundcpk_list = new List<string>();
    /// <summary>
    /// The setter is public but the getter is private. When the list is non-empty,
    /// startSoundCpkDownload downloads exactly these names instead of computing its own list, then
    /// clears it.
    /// </summary>
    public List<string> downloadSoundCpkList{
      private get{ return m_download_soundcpk_list; }
      set{ m_download_soundcpk_list = value; }
    }

    // 初期cpk用コールバック
    public Action						m_confirm_download_cpk_num_callback;

    // リリース削除指定リスト
    private List<SoundDataBase> m_destroy_list = new List<SoundDataBase>();

#endregion // メンバ変数
	/// <summary>
	/// Runs after every Update so sounds started this frame are already listed. Order: BGM master
	/// lerp, BGM slot fades, finished sound release, destroy list pruning, then the timestamp.
	/// </summary>
	void LateUpdate() {
		// Uses realtimeSinceStartup rather than Time.deltaTime, so fades keep running when
		// Time.timeScale is 0.
		float deltaTime = Time.realtimeSinceStartup - m_last_time;
			
		// BGMのマスターボリュームをLerp
		if (!m_bgm_master_vol.isEnd()) {
			m_bgm_master_vol.update(deltaTime);
			setCategoryVolume(Sound.SOUND_CATEGORY.BGM, m_bgm_vol);
		}

		// BGMのフェード処理
		for (int i = 0; i < m_bgm_data.Length; ++i) {
			SoundData2D data_2d = m_bgm_data[ i ];
			if (data_2d != null) {
				// 前の曲の終了 or フェードアウト終了でリリース
				if ((i == (int)BGM_KIND.LAST) && (data_2d.isEnd() || data_2d.fade.isEnd())) {
					releaseSound(data_2d);
					m_bgm_data[i] = null;
					continue;
				}
				data_2d.update(deltaTime);
			}
		}

		// 再生中の音をUpdate
		for (int i = 0; i < m_sound_data_list.Count; ) {
			SoundDataBase data = m_sound_data_list[i];
			if (data.isEnd()) {
				Sound.SOUND_CATEGORY keep_category = data.category;
				releaseSound(data);
				m_sound_data_list.RemoveAt(i);
				// Restores the BGM only when the ducking lerp has finished and left the master
				// below 0.8, and only once no jingle is left playing. Example: two jingles drop
				// the master to 0.1; the first ending changes nothing, the second starts a 0.1 to
				// 0.8 lerp.
				if (keep_category == Sound.SOUND_CATEGORY.JINGLE &&
					m_bgm_master_vol.isEnd() &&
					m_bgm_master_vol.getValue() < MASTER_BGM_VOL) {
					// ジングルたちが終わったか調べる
					bool isRemainJingle = false;
					for(int idx=0;idx<m_sound_data_list.Count;++idx) {
						if(m_sound_data_list[idx].category == Sound.SOUND_CATEGORY.JINGLE) {
							isRemainJingle = true;
							break;
						}
					}

					// ない場合はボリューム戻し
					if(isRemainJingle == false) {
						// Starts from the current value rather than 0.1 so no jump is heard; 2.0
						// is the recovery time in seconds.
						m_bgm_master_vol.init( m_bgm_master_vol.getValue(), MASTER_BGM_VOL, 2.0f, 0, Lerp.MODE.ONCE);
					}
				}
				
			} else {
				data.update(deltaTime);
				++i;
			}
		}

		// リリース指定のリストを削除
		int release_index = 0;
		// Drops null or finished entries without calling release on them; entries that are still
		// playing wait for execDestroy.
		while(release_index < m_destroy_list.Count) {
			if(m_destroy_list[release_index] == null || m_destroy_list[release_index].isEnd()) {
				m_destroy_list.RemoveAt(release_index);
				continue;
			}
			++release_index;
		}

		// Taken after all updates so the next frame's delta spans exactly one LateUpdate to the
		// next.
		m_last_time = Time.realtimeSinceStartup;
	}

    /// <summary>
    /// finalize returns at once when the manager was never initialized, so disabling early is
    /// harmless.
    /// </summary>
    private void OnDisable() {
        finalize();
    }

	//-----------------------------------------------------
	// public メソッド
	//-----------------------------------------------------

    public bool initialize() {

        // Without CriWare nothing is touched and false is returned, so callers can retry later.
        if(CriWareInitializer.IsInitialized() == false) {
            return false;
        }

        // A repeat call first tears everything down, which is how the download callbacks rebind
        // freshly downloaded files.
        if(m_initialized) {
            finalize();
        }

        m_initialized = false;

        // CriAtomComponent取得
        m_atom = FindObjectOfType<CriAtom>();
        if(m_atom != null) {
            m_atom.gameObject.transform.parent = this.transform;
        }

        // バインダー登録
        TSingleton<CPKMgr>.instance.registBinder(BINDER_NAME);

        // DLモード
        m_download_mode = (DOWNLOAD_SOUND_MODE)PlayerPrefs.GetInt("DOWNLOAD_SOUND_MODE", (int)DOWNLOAD_SOUND_MODE.EASY);
        // A missing key defaults to EASY, and a stored 0 (NULL) is also turned into EASY.
        if(m_download_mode == DOWNLOAD_SOUND_MODE.NULL) {
            m_download_mode = DOWNLOAD_SOUND_MODE.EASY;
        }

        // ダウンロードリストのクリア
        m_download_soundcpk_list.Clear();

        // マスターボリューム設定
        m_bgm_master_vol.init(MASTER_BGM_VOL, MASTER_BGM_VOL, 0.0f, 0, Lerp.MODE.ONCE);

        // ボリュームの初期設定
        InitializeVolume();

        // Resetting the timestamp keeps the first LateUpdate after a reinitialize from seeing a
        // huge delta.
        m_last_time = Time.realtimeSinceStartup;

        // BGM再生ID
        m_bgm_id = -1;

        // Binding is skipped while CPKMgr is not initialized; the shown code treats that case as the
        // Editor elsewhere.
        if(TSingleton<CPKMgr>.instance.is_initialized) {
            // StreamingAssetsにある初期cpkをBind
            bindCpkFromStreamingAssets(INIT_CPK_NAME);

            // ダウンロードモードに応じて必要なcpkをBind
            initialCpkBind();
        }

        // Set even when CPKMgr is not initialized and nothing was bound, so playback calls then
        // fail only on the missing acb check.
        m_initialized = true;
        
        return true;
    }

    /// <summary>
    /// Each category defaults to 1.0 when its PlayerPrefs key is absent.
    /// </summary>
    private void InitializeVolume() {
        // カテゴリボリューム設定
        setCategoryVolume(Sound.SOUND_CATEGORY.BGM, PlayerPrefs.GetFloat("BGMVolume", 1.0f));
        setCategoryVolume(Sound.SOUND_CATEGORY.SE, PlayerPrefs.GetFloat("SEVolume", 1.0f));
        setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, PlayerPrefs.GetFloat("VoiceVolume", 1.0f));

		// A non-zero "Volume" int mutes all three categories through setEnableSound while keeping
		// the stored volumes.
		bool cond_voice_mute = PlayerPrefs.GetInt("Volume", 0) != 0;
		// ボイスミュート判定
		setEnableSound(!cond_voice_mute);
    }

	/// <summary>
	/// Every CriAtom call is guarded by CriWareInitializer.IsInitialized, but the arrays and lists
	/// are cleared either way, so the manager ends empty even after CriWare shuts down.
	/// </summary>
	public void finalize() {
		if(!m_initialized) {
			return;
		}

		// BGM停止
        for(int i=0;i<m_bgm_data.Length;i++) {
			if(m_bgm_data[i] != null) {
                if(CriWareInitializer.IsInitialized() == true) {
                    releaseSound(m_bgm_data[i]);
                }
				m_bgm_data[i] = null;
			}	
		}
		
		// 再生中リストクリア
		if(CriWareInitializer.IsInitialized() == true) {
			for(int i=0;i<m_sound_data_list.Count;i++) {
				releaseSound(m_sound_data_list[i]);
			}
		}
		m_sound_data_list.Clear();
        // 再生BGM
        m_bgm_id = -1;
        // cuesheet削除
        if(CriWareInitializer.IsInitialized() == true) {
            // Removes every cue sheet regardless of its play count, since all sounds were released
            // above.
            removeCueSheetAll();
        }
        // 全cpk unbind
        unbindCpkAll();
        
        // バインダーの登録解除
        TSingleton<CPKMgr>.instance.unregistBinder(BINDER_NAME);
        
        m_atom = null;

        // Leaves isStandBy true after teardown even if a bind was pending.
        loadStatus = LOAD_STATUS.FINISH;

        // 遅延削除リストのクリア
        m_destroy_list.Clear();
        
        m_initialized = false;
    }

	// ダウンロードモード設定
	public void setDownloadMode(DOWNLOAD_SOUND_MODE mode) {
		// Persists the mode so the next initialize reads it back.
		PlayerPrefs.SetInt("DOWNLOAD_SOUND_MODE", (int)mode);
		
		m_download_mode = mode;
	}

    // C0ボイスのDL候補取得
    public List<string> getC0DownloadCandidateNameList() {
        // Returns at most one name: the story voice cpk for the intro chapter's sound_id, and only
        // when CPKMgr has a CSV row for it and the file is not installed. Example: sound_id 3
        // looks up "cv_ep0003.cpk".
        List<string> candidate_list = new List<string>();

        if(TSingleton<CPKMgr>.instance.is_initialized == false) {
            return candidate_list;
        }

        // プロローグのDL情報を取得
        IntroMgr intro_mng = ServiceLocator<IntroMgr>.instance;
        if(intro_mng != null) {
            if(intro_mng.capterScript != null) {
                CpkFileCsvData cpk_csv = TSingleton<CPKMgr>.instance.getCsvData(string.Format(STORY_VOICE_FILE_NAME_FORMAT, intro_mng.capterScript.sound_id));
                if(cpk_csv != null && TSingleton<CPKMgr>.instance.isExistCpkFile(cpk_csv.cpk_name) == false) {
                    candidate_list.Add(cpk_csv.cpk_name);
                }
            }
        }

        return candidate_list;
    }

    // DLすべきサウンドのcpk名リスト取得
    public List<string> getDownloadCandidateNameList(DOWNLOAD_SOUND_MODE mode) {
        // ALL asks for the full sound types with FULL and NONE download types. EASY and any other
        // mode ask for the full types with the EASY download type plus the easy-only types with
        // NONE.
        List<string> candidate_list = new List<string>();

        if(TSingleton<CPKMgr>.instance.is_initialized == false) {
            return candidate_list;
        }

        List<CPK_FILE_TYPE> sound_type_list = new List<CPK_FILE_TYPE>();
        sound_type_list.Add(CPK_FILE_TYPE.BGM);
        sound_type_list.Add(CPK_FILE_TYPE.SE);
        sound_type_list.Add(CPK_FILE_TYPE.BATTLE_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.TEAMBATTLE_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.CARD_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.NAVI_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.CHAT_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.ALL_CARD_VOICE);
        sound_type_list.Add(CPK_FILE_TYPE.ALL_NAVI_VOICE);

        switch(mode) {
        case DOWNLOAD_SOUND_MODE.ALL: {
            candidate_list.AddRange(TSingleton<CPKMgr>.instance.getCpkFileNameList(sound_type_list, DOWNLOAD_TYPE.FULL));
            candidate_list.AddRange(TSingleton<CPKMgr>.instance.getCpkFileNameList(sound_type_list, DOWNLOAD_TYPE.NONE));
            break;
        }
        case DOWNLOAD_SOUND_MODE.EASY:
        default: {
            List<CPK_FILE_TYPE> easy_sound_type_list = new List<CPK_FILE_TYPE>();
            easy_sound_type_list.Add(CPK_FILE_TYPE.EASY_BGM);
            easy_sound_type_list.Add(CPK_FILE_TYPE.EASY_SE);
            easy_sound_type_list.Add(CPK_FILE_TYPE.EASY_BATTLE_VOICE);
            easy_sound_type_list.Add(CPK_FILE_TYPE.EASY_TEAMBATTLE_VOICE);
            easy_sound_type_list.Add(CPK_FILE_TYPE.EASY_NAVI_VOICE);

            candidate_list.AddRange(TSingleton<CPKMgr>.instance.getCpkFileNameList(sound_type_list, DOWNLOAD_TYPE.EASY));
            candidate_list.AddRange(TSingleton<CPKMgr>.instance.getCpkFileNameList(easy_sound_type_list, DOWNLOAD_TYPE.NONE));
            break;
        }
        }

        // In intro mode the prologue voice, if still missing, is appended to whatever the mode
        // produced.
        if(TSingleton<GameMgr>.instance.IsIntroMode) {
            candidate_list.AddRange(getC0DownloadCandidateNameList());
        }

        return candidate_list;
    }

    public List<string> getDownloadCandidateNameList() {
        return getDownloadCandidateNameList(m_download_mode);
    }
	
	// DL必要なサウンドファイルのリスト取得
	public List<string> getNeedUpdateSoundFileList() {
        // 必要なサウンドファイルリスト取得
        List<string> need_file_name_list = getDownloadCandidateNameList();
        
        // 持っている不要なファイルも削除対象に加える
        string[] exist_file_path_list = Directory.GetFiles(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "*.cpk");
        // Installed cpk files not in the candidate list are appended, so
        // CPKMgr.getNeedUpdateFileList receives both needed and extra files. Directory.GetFiles
        // throws if the install directory does not exist.
        foreach(string path in exist_file_path_list) {
            string file_name = Path.GetFileName(path);
            if(need_file_name_list.Contains(file_name) == false) {
                need_file_name_list.Add(Path.GetFileName(path));
            }
        }
        
        // CPK基底のメソッドを利用
        return TSingleton<CPKMgr>.instance.getNeedUpdateFileList(need_file_name_list);
	}

    // サウンドダウンロード
    public void startSoundCpkDownload() {
        // An empty pre-set list means a full mode-based download whose completion reinitializes;
        // otherwise only the pre-set names are fetched with no completion callback.
        if(downloadSoundCpkList.Count <= 0) {
            List<string> need_update_file_name_list = getNeedUpdateSoundFileList();

            // cpkのbind解除
            unbindCpks(need_update_file_name_list);

            // The files are unbound first so none of them stays bound through the binder while it
            // is downloaded.
            TSingleton<CPKMgr>.instance.downloadCpkFiles(need_update_file_name_list.ToArray(),
                // コールバック
                OnDownloadEnd,
                // エラーコールバック
                OnDownloadErrorCallback
            );

            // ダウンロード通知コールバック
            if (m_confirm_download_cpk_num_callback != null) {
                // The notification fires once and is then cleared, so it has to be set again
                // before the next download.
                m_confirm_download_cpk_num_callback();
                m_confirm_download_cpk_num_callback = null;
            }
        } else {
            // cpkのbind解除
            unbindCpks(downloadSoundCpkList);

            // IntroMgr用の個別ダウンロード
            TSingleton<CPKMgr>.instance.downloadCpkFiles(downloadSoundCpkList.ToArray(),
                // コールバック
                null,
                // エラーコールバック
                OnDownloadErrorCallback
            );
        }

        // Cleared in both branches so the next call computes its list again.
        m_download_soundcpk_list.Clear();
    }
    
    
    // DLの必要な状況かどうか
    public bool isUpdateSoundCpk() {
        // Returns true when CPKMgr is not initialized.
        if(TSingleton<CPKMgr>.instance.is_initialized == false) {
            // Editor用
            return true;
        }

        // EASY and unset modes always report that a download is needed; only ALL checks whether
        // files are present.
        if(m_download_mode != DOWNLOAD_SOUND_MODE.ALL) {
            // 常時ダウンロードモード以外は問答無用でダウンロード
            return true;
        }

        // 常時ダウンロードモードの場合はcpkの有無を確認し、その結果に応じて
        return isExistCpk() == false;
    }
    
    // cpkが存在しているか
    public bool isExistCpk() {
        if(TSingleton<CPKMgr>.instance.is_initialized == false) {
            // Editor用
            return true;
        }

        // Returns false at the first missing candidate; an empty candidate list counts as all
        // present.
        List<string> candidate_list = getDownloadCandidateNameList();
        
        for(int i=0;i<candidate_list.Count;++i) {
            if(TSingleton<CPKMgr>.instance.isExistCpkFile(candidate_list[i]) == false) {
                return false;
            }
        }

        return true;
    }

	// DLモード切り替え
	public void download4ChangeMode (DOWNLOAD_SOUND_MODE mode) {
		if(mode == m_download_mode) {return;}

		// The old mode is kept so its file list can be compared after finalize has released and
		// unbound everything.
		DOWNLOAD_SOUND_MODE last_mode = m_download_mode;

		// 初期状態に戻す
		finalize();

		// 必要ないファイルを削除
		List<string> delete_candidate_list = getDownloadCandidateNameList(last_mode);
		if(delete_candidate_list != null && delete_candidate_list.Count > 0) {
			// 新しいモードでも必要ならリストから外す
			List<string> candidate_list = getDownloadCandidateNameList(mode);
			if(candidate_list != null && candidate_list.Count > 0) {
				for(int i=0;i<candidate_list.Count;++i) {
					if(delete_candidate_list.Contains(candidate_list[i])) {
						delete_candidate_list.Remove(candidate_list[i]);

						if(delete_candidate_list.Count <= 0) {
							break;
						}
					}
				}
			}

			// Deletes files only after finalize, so none of them is still bound.
			for(int i=0;i<delete_candidate_list.Count;++i) {
				TSingleton<CPKMgr>.instance.deleteCpkFile(delete_candidate_list[i]);
			}
		}

		// Persists the new mode before isExistCpk, which reads m_download_mode.
		setDownloadMode(mode);

		// When any file of the new mode is missing the download scene is pushed.
		if(isExistCpk() == false) {
			TSingleton<scene.SimpleSceneMgr>.instance.pushNowAndChange (
				(int)scene.SCENE_ID.SCENE_DOWNLOAD, 0, 0L, 1L,
				scene.SimpleSceneMgr.RENDITION.DEFAULT, null
			);
		}
	}

    // StreamingAssetからcpkを登録
    public void bindCpkFromStreamingAssets(string file_name, Action comp_cb = null) {
        // 読み込み ステータス
        loadStatus = LOAD_STATUS.BIND_CPK;
        // Status is BIND_CPK until CPKMgr's completion callback sets FINISH and then runs comp_cb.
        TSingleton<CPKMgr>.instance.bindCpk(BINDER_NAME, file_name, CPKMgr.STORAGE_TYPE.STREAMING_ASSETS, () => {
													// 読み込み ステータス
													loadStatus = LOAD_STATUS.FINISH;
													
													if(comp_cb != null) {
														comp_cb();
													}
                                                ;});
    }

    // cpkを登録
    public void bindCpk(string file_name, Action comp_cb = null) {
		// 読み込み ステータス
		loadStatus = LOAD_STATUS.BIND_CPK;
        TSingleton<CPKMgr>.instance.bindCpk(BINDER_NAME, file_name, CPKMgr.STORAGE_TYPE.INSTALL, () => {
                                                    // 読み込み ステータス
													loadStatus = LOAD_STATUS.FINISH;
													
													if(comp_cb != null) {
														comp_cb();
													}
                                                ;});
    }

    public void bindCpks(List<string> file_name_list, Action comp_cb = null) {
        // 読み込み ステータス
        loadStatus = LOAD_STATUS.BIND_CPK;
        // One callback covers the whole batch; status becomes FINISH before comp_cb runs.
        TSingleton<CPKMgr>.instance.bindCpks(BINDER_NAME, file_name_list.ToArray(), CPKMgr.STORAGE_TYPE.INSTALL, () => {
													// 読み込み ステータス
													loadStatus = LOAD_STATUS.FINISH;

													if(comp_cb != null) {
														comp_cb();
													}
													;});
    }

    // cpkを登録解除
    public void unbindCpk(string binder_name) {
        // The argument is passed to CPKMgr as the cpk to unbind from the BINDER_NAME binder.
        TSingleton<CPKMgr>.instance.unbindCpk(BINDER_NAME, binder_name);
    }
    public void unbindCpks(List<string> file_name_list) {
        for(int i = 0;i < file_name_list.Count;++i) {
            unbindCpk(file_name_list[i]);
        }
    }
    // 登録したcpkをすべて登録解除
    public void unbindCpkAll() {
        TSingleton<CPKMgr>.instance.unbindCpkAll(BINDER_NAME);
    }


    // CueSheet追加
    public CueSheetInfo addCueSheet(string acb_file_name, string awb_file_name, CUESHEET_CATEGORY category) {
        // An existing sheet with the same name and category is returned as is, without raising its
        // play count.
        CueSheetInfo cuesheet_info = getCueSheetInfo(acb_file_name, category);
        if(cuesheet_info != null) {
            return cuesheet_info;
        }

        // A new record starts with play_count 1. The cue sheet is registered under the acb file
        // name, which is the name PrepareAcb later passes to GetAcb.
        cuesheet_info = new CueSheetInfo();
        cuesheet_info.name = acb_file_name;
        cuesheet_info.category = category;
        
        // 生成
        cuesheet_info.cuesheet = CriAtom.AddCueSheet(acb_file_name, acb_file_name, awb_file_name, TSingleton<CPKMgr>.instance.getBinder(BINDER_NAME));
        
        m_cuesheet_info_list.Add(cuesheet_info);

        return cuesheet_info;
    }
    // CueSheet追加
    public CueSheetInfo addCueSheet(CpkFileCsvData cpk_csv) {
        if(cpk_csv == null) {
            return null;
        }
        // The acb name comes from the cpk name, so "cv_ep0012.cpk" gives "cv_ep0012.acb"; no awb
        // name is passed and the category comes from the CSV file type.
        return addCueSheet(getACBFileName(Path.GetFileNameWithoutExtension(cpk_csv.cpk_name)), String.Empty, cnvCueSheetCategory(cpk_csv.type));
    }
    public CueSheetInfo addCueSheet(int cuesheet_id) {
        // Returns null when CPKMgr has no CSV row for that story voice file.
        return addCueSheet(TSingleton<CPKMgr>.instance.getCsvData(string.Format(STORY_VOICE_FILE_NAME_FORMAT, cuesheet_id)));
    }

    // CueSheet削除
    public void removeCueSheet(string acb_file_name) {
        // Every record with this name is dropped, whatever its category or play count.
        CriAtom.RemoveCueSheet(acb_file_name);

        // The index advances only when nothing is removed, because RemoveAt shifts the next record
        // into place.
        for(int i=0;i<m_cuesheet_info_list.Count;) {
            CueSheetInfo cuesheet_info = m_cuesheet_info_list[i];

            if(cuesheet_info.name == acb_file_name) {
                m_cuesheet_info_list.RemoveAt(i);
                continue;
            }

            i++;
        }
    }
    public void removeCueSheet(CpkFileCsvData cpk_csv) {
        if(cpk_csv == null) {
            return;
        }
        removeCueSheet(getACBFileName(Path.GetFileNameWithoutExtension(cpk_csv.cpk_name)));
    }
    public void removeCueSheet(int cuesheet_id) {
        removeCueSheet(TSingleton<CPKMgr>.instance.getCsvData(string.Format(STORY_VOICE_FILE_NAME_FORMAT, cuesheet_id)));
    }
    // 全cuesheet情報リスト削除
    public void removeCueSheetAll() {
        // Removes each tracked sheet from CriAtom before clearing the list.
        for(int i=0;i<m_cuesheet_info_list.Count;i++) {
            CriAtom.RemoveCueSheet(m_cuesheet_info_list[i].name);
        }

        m_cuesheet_info_list.Clear();
    }

    // 音鳴らしていいかの設定
    public void setEnableSound(bool is_enable) {
        // Reapplies every stored category volume so the mute flag takes effect at once, and
        // unmuting restores the previous levels.
        m_is_enable_sound = is_enable;

        setCategoryVolume(Sound.SOUND_CATEGORY.BGM, m_bgm_vol);
        setCategoryVolume(Sound.SOUND_CATEGORY.SE, m_se_vol);
        setCategoryVolume(Sound.SOUND_CATEGORY.VOICE, m_voice_vol);
    }

    // カテゴリのボリューム設定
    public void setCategoryVolume(Sound.SOUND_CATEGORY category, float vol) {
        // Stores the requested volume, then sends the effective value. Example: BGM 0.5 times
        // master 0.8 gives 0.4; SE 1.0 times 0.8 gives 0.8 for both SE and JINGLE; voice uses its
        // value times 1.0. Categories not listed change nothing.
        switch(category) {
        case Sound.SOUND_CATEGORY.BGM: {
            m_bgm_vol = vol;
            // While sound is disabled 0 is sent but m_bgm_vol keeps the requested value.
            vol = (isEnableSound == true) ? m_bgm_vol * (float)m_bgm_master_vol.getValue() : 0;
            CriAtom.SetCategoryVolume(CATEGORY_NAME[0], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
            break;
        }
        case Sound.SOUND_CATEGORY.SE:
        case Sound.SOUND_CATEGORY.SE3D:
        case Sound.SOUND_CATEGORY.JINGLE: {
            m_se_vol = vol;
            vol = (isEnableSound == true) ? m_se_vol * MASTER_SE_VOL : 0;
            CriAtom.SetCategoryVolume(CATEGORY_NAME[1], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
            // ジングルはSEと同じ扱い
            CriAtom.SetCategoryVolume(CATEGORY_NAME[3], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
            break;
        }
        case Sound.SOUND_CATEGORY.VOICE:
        case Sound.SOUND_CATEGORY.VOICE3D: {
            m_voice_vol = vol;
            vol = (isEnableSound == true) ? m_voice_vol * MASTER_VOICE_VOL : 0;
            CriAtom.SetCategoryVolume(CATEGORY_NAME[2], Mathf.Clamp(vol, MIN_VOL, MAX_VOL));
            break;
        }
        }
    }
    // カテゴリのボリューム取得
    public float getCategoryVolume(Sound.SOUND_CATEGORY category) {
        // Returns the stored, unscaled volume; categories not listed give -1.
        switch(category) {
        case Sound.SOUND_CATEGORY.BGM: {
            return m_bgm_vol;
        }
        case Sound.SOUND_CATEGORY.SE:
        case Sound.SOUND_CATEGORY.SE3D:
        case Sound.SOUND_CATEGORY.JINGLE: {
            return m_se_vol;
        }
        case Sound.SOUND_CATEGORY.VOICE:
        case Sound.SOUND_CATEGORY.VOICE3D: {
            return m_voice_vol;
        }
        }

        // -1 is outside the valid 0 to 1 range, so callers can tell an unhandled category.
        return -1;
    }

    // BGM再生
    public bool playBGM(int id, float fade_time = 2.0f) {
        // 停止
        if(id == -1) {
            // Stopping moves CURRENT into LAST and fades it from its volume to 0; LateUpdate
            // releases it once the fade ends. Resetting the id lets the same track be played again
            // later.
            m_bgm_id = id;

            // Only one track fades out at a time, so an older fading track is released at once.
            if(m_bgm_data[(int)BGM_KIND.LAST] != null) {
                releaseSound(m_bgm_data[(int)BGM_KIND.LAST]);
                m_bgm_data[(int)BGM_KIND.LAST] = null;
            }

            // すでにある曲はフェードし、新しい曲はフェードイン
            m_bgm_data[(int)BGM_KIND.LAST] = m_bgm_data[(int)BGM_KIND.CURRENT];
            m_bgm_data[(int)BGM_KIND.CURRENT] = null;

            // CURRENT can be empty here when nothing was playing, so the fade is set up only if a
            // track moved.
            if (m_bgm_data[(int)BGM_KIND.LAST] != null) {
                m_bgm_data[(int)BGM_KIND.LAST].fade.init(m_bgm_data[(int)BGM_KIND.LAST].volume, 0, fade_time, 0, Lerp.MODE.ONCE);
            }

            return true;
        }

        // 同じ曲だったら何もしない
        if(id == m_bgm_id) {
            return true;
        }

        // BGM再生
        SoundData2D data = playSound2D(Sound.SOUND_CATEGORY.BGM, id, 0.0f, BGM_PRIORITY);

        // 再生に失敗したら何もしない
        if(data == null) {
            // A false return leaves the current BGM and m_bgm_id untouched; it happens when the
            // cue's acb is not in the binder.
            return false;
        }


        // BGM sounds are not added to m_sound_data_list; they live only in the two m_bgm_data
        // slots.
        m_bgm_id = id;

        // すでにある曲はフェードし、新しい曲はフェードイン
        if (m_bgm_data[(int)BGM_KIND.CURRENT] != null) {
            // A track still fading out is released at once so the previous CURRENT can take the
            // LAST slot.
            if (m_bgm_data[(int)BGM_KIND.LAST] != null) {
                releaseSound(m_bgm_data[(int)BGM_KIND.LAST]);
                m_bgm_data[(int)BGM_KIND.LAST] = null;
            }

            m_bgm_data[(int)BGM_KIND.LAST] = m_bgm_data[(int)BGM_KIND.CURRENT];
            m_bgm_data[(int)BGM_KIND.CURRENT] = null;

            if (m_bgm_data[(int)BGM_KIND.LAST] != null) {
                m_bgm_data[(int)BGM_KIND.LAST].fade.init(m_bgm_data[(int)BGM_KIND.LAST].volume, 0, fade_time, 0, Lerp.MODE.ONCE);
            }
        }

        m_bgm_data[(int)BGM_KIND.CURRENT] = data;
        // The new track was created with volume 0, and its fade runs from 0 to 1 over fade_time.
        m_bgm_data[(int)BGM_KIND.CURRENT].fade.init(0, 1, fade_time, 0, Lerp.MODE.ONCE);

        return true;
    }

    // SE再生
    public SoundData2D playSE(int id, float vol = 1.0f, float overlay_volume_ratio = 0.0f) {
        // overlay_volume_ratio is stored on the new sound; each later non-BGM sound lowers its
        // volume by that fraction.
        SoundData2D data = playSound2D(Sound.SOUND_CATEGORY.SE, id, vol, SE_PRIORITY, overlay_volume_ratio);

        // 再生に失敗したら何もしない
        if(data == null) {
            return null;
        }

        return data;
    }

    // ボイス再生
    public SoundData2D playVoice(int id, float vol = 1.0f) {
        // Voices use VOICE_PRIORITY and the default overlay ratio 0.
        SoundData2D data = playSound2D(Sound.SOUND_CATEGORY.VOICE, id, vol, VOICE_PRIORITY);

        // 再生に失敗したら何もしない
        if(data == null) {
            return null;
        }

        return data;
    }

    // ジングル再生
    public SoundData2D playJingle(int id, float vol = 1.0f) {
        // A non-null result only means the acb exists; the cue itself starts later in the
        // PrepareAcb coroutine.
        SoundData2D data = playSound2D(Sound.SOUND_CATEGORY.JINGLE, id, vol, SE_PRIORITY);

        // 再生に失敗したら何もしない
        if(data == null) {
            return null;
        }

        // マスターボリューム下げ
        m_bgm_master_vol.init(m_bgm_master_vol.getValue(), 0.1f, 0.1f, 0, Lerp.MODE.ONCE);

        // The master was just set to lerp from its current value to 0.1 over 0.1 s.
        return data;
    }

    // リリースの遅延
    public void registDestory(SoundDataBase data) {
        // Null is ignored, and the same sound can be queued more than once.
        if(data == null) {
            return;
        }
        // 遅延削除指定リストに追加
        m_destroy_list.Add(data);
    }

    // リリースの実行
    public void execDestroy() {
        // Releases in queue order through sound_data.release directly rather than releaseSound, so
        // no cue sheet play count changes.
        while(m_destroy_list.Count > 0) {
            SoundDataBase sound_data = m_destroy_list[0];
            // 削除指定リストから削除
            m_destroy_list.RemoveAt(0);
            
            if(sound_data != null) {
                // リリース処理
                sound_data.release();
            }
        }
    }
    // リリースの実行
    public void execDestroy(Sound.SOUND_CATEGORY category, int id) {
        // Releases only queued entries whose category and id both match, and drops any null
        // entries met along the way.
        if(m_destroy_list.Count <= 0) {
            return;
        }

        for(int i=0;i<m_destroy_list.Count;) {
            var sound_data = m_destroy_list[i];
            if(sound_data == null) {
                // nullは削除指定リストから削除
                m_destroy_list.RemoveAt(i);
                continue;
            }

            // The index advances only for entries that stay, since RemoveAt shifts the next entry
            // into place.
            if(category != sound_data.category || id != sound_data.id) {
                ++i;
                continue;
            }

            // 削除指定リストから削除
            m_destroy_list.RemoveAt(i);

            // リリース処理
            sound_data.release();
        }
    }

    // 再生できるサウンドか
    public bool isPlayableSound(string acb_file_name) {
        // Playable means the acb is present in the bound cpk files; a missing binder also gives
        // false.
        if(isExistACBFile(acb_file_name) == false) {
            // ダウンロードされていない
            return false;
        }
        return true;
    }
    public bool isPlayableSound(int cue_id) {
        if(isExistACBFile(cue_id) == false) {
            // ダウンロードされていない
            return false;
        }
        return true;
    }

    public bool isStandBy() {
        // FAILED counts as stand-by, so the initial value also reports ready.
        if(loadStatus == LOAD_STATUS.FINISH || loadStatus == LOAD_STATUS.FAILED) {
            return true;
        }
        return false;
    }

	//-----------------------------------------------------
	// private メソッド
    //-----------------------------------------------------
    
    // ダウンロード終了
    private void OnDownloadEnd() {
        // initialize finalizes first and then binds the newly downloaded files.
        initialize();
    }
    // エラーコールバック
    private void OnDownloadErrorCallback(string url) {
        // エラー通知のコールバック解除
        TSingleton<DownloadMgr>.instance.m_download_error_callback -= OnDownloadErrorCallback;

        // The handler removes itself from DownloadMgr's error callback before reinitializing, so
        // one failure triggers one reinitialize.
        initialize();
    }

    // 起動時にbindするcpk
    private void initialCpkBind() {
        // 読み込み ステータス
        LOAD_STATUS prev_status = loadStatus;
        // The previous status is kept so it can be put back if nothing gets bound.
        loadStatus = LOAD_STATUS.BIND_CPK;

        // The list depends on the download mode and starts with INIT_CPK_NAME.
        List<string> need_bind_cpk_list = getInitialBindCpkList(downloadMode);
		List<string> confirmed_bind_cpk_list = new List<string>();
		// cpk ダウンロード完了判定
		foreach (string file_name in need_bind_cpk_list) {
			// Only files that CPKMgr reports as installed are bound, so a missing file does not
			// fail the batch.
			if (TSingleton<CPKMgr>.instance.isExistCpkFile (file_name)) {
				confirmed_bind_cpk_list.Add (file_name);
			}
		}

		// 1つも持っていなかった場合はbindしない
		if(confirmed_bind_cpk_list.Count > 0) {
			// bindCpks also sets FINISH before calling this callback.
			bindCpks(confirmed_bind_cpk_list, () => {
				// 読み込み ステータス
				loadStatus = LOAD_STATUS.FINISH;
			});
		} else {
			// 読み込み ステータス (a bind already in progress keeps its status)
			loadStatus = prev_status;
		}
    }

    /// <summary>
    /// Returns an empty list when CPKMgr is not initialized. Otherwise only BGM and SE file types
    /// are collected, with download type NONE plus FULL for ALL, or NONE plus EASY for every other
    /// mode.
    /// </summary>
    private List<string> getInitialBindCpkList(DOWNLOAD_SOUND_MODE mode) {
        List<string> ret_file_name_list = new List<string>();
        if(TSingleton<CPKMgr>.instance.is_initialized == false) {
            // Editor用
            return ret_file_name_list;
        }

        ret_file_name_list.Add(INIT_CPK_NAME);

        List<CpkFileCsvData> bind_data_list = new List<CpkFileCsvData>();

        List<DOWNLOAD_TYPE> sound_type_list = new List<DOWNLOAD_TYPE>();
        sound_type_list.Add(DOWNLOAD_TYPE.NONE);

        switch(mode) {
        case DOWNLOAD_SOUND_MODE.ALL: {
            sound_type_list.Add(DOWNLOAD_TYPE.FULL);
            bind_data_list.AddRange(TSingleton<CPKMgr>.instance.getCsvDataList(CPK_FILE_TYPE.BGM, sound_type_list));
            bind_data_list.AddRange(TSingleton<CPKMgr>.instance.getCsvDataList(CPK_FILE_TYPE.SE, sound_type_list));
            break;
        }
        case DOWNLOAD_SOUND_MODE.EASY:
        default: {
            sound_type_list.Add(DOWNLOAD_TYPE.EASY);
            bind_data_list.AddRange(TSingleton<CPKMgr>.instance.getCsvDataList(CPK_FILE_TYPE.BGM, sound_type_list));
            bind_data_list.AddRange(TSingleton<CPKMgr>.instance.getCsvDataList(CPK_FILE_TYPE.SE, sound_type_list));
            break;
        }
        }

        foreach(CpkFileCsvData data in bind_data_list) {
            ret_file_name_list.Add(data.cpk_name);
        }

        return ret_file_name_list;
    }

    // cuesheet情報を取得
    private CueSheetInfo getCueSheetInfo(string acb_file_name, CUESHEET_CATEGORY category) {
        // Both name and category must match; the first match wins.
        return m_cuesheet_info_list.FirstOrDefault(cue => (cue.name == acb_file_name && cue.category == category));
    }
    // cuesheetの準備
    private IEnumerator PrepareAcb(CUESHEET_CATEGORY category, int id, Action<CriAtomExAcb> cb) {
        // Coroutine used by playSound2D: it gets or creates the cue sheet, waits for it to load,
        // then passes the acb to cb.
        string acb_file_name = getACBFileName(id);

        CueSheetInfo cuesheet_info = getCueSheetInfo(acb_file_name, category);

        // A new sheet starts with play_count 1; reusing a sheet adds one, and releaseSound later
        // takes it back.
        if(cuesheet_info == null) {
            string awb_file_name = getAWBFileName(id);
            // The awb is passed only when it exists in the binder; otherwise null.
            cuesheet_info = addCueSheet(acb_file_name, isExistAWBFile(awb_file_name) ? awb_file_name : null, category);
        } else {
            cuesheet_info.play_count++;
        }

        // 読み込みが終わるまで待つ
        while(cuesheet_info != null && cuesheet_info.cuesheet != null && cuesheet_info.cuesheet.IsLoading) {
            // Yields one frame at a time while CriAtom is still loading the sheet.
            yield return null;
        }

        // GetAcb can return null, which the playSound2D callback treats as failure and releases
        // the sound.
        if(cb != null) {
            cb(CriAtom.GetAcb(acb_file_name));
        }
    }

    // 2Dサウンド再生
    private SoundData2D playSound2D(Sound.SOUND_CATEGORY category, int id, float vol = 1.0f, int priority = 0, float overlay_volume_ratio = 0.0f) {
        // SEとBGMとVoiceとジングルのみ
        if(category != Sound.SOUND_CATEGORY.BGM && category != Sound.SOUND_CATEGORY.SE && category != Sound.SOUND_CATEGORY.VOICE && category != Sound.SOUND_CATEGORY.JINGLE) {
        
            return null;
        }

        // Only BGM, SE, VOICE and JINGLE reach this point; any other category returned null above.
        SoundData2D sound_data = new SoundData2D();
        sound_data.id = id;
        sound_data.category = category;

        // The player is created before the playability check, so the failure path must release it.
        sound_data.player = new CriAtomExPlayer();
        sound_data.volume = vol;
        sound_data.degressVolumeRatioOverlay = overlay_volume_ratio;

        // cpkをダウンロードしている場合、再生
        if(isPlayableSound(id) == true) {
            // Playback is asynchronous: this method returns the sound before the cue starts, and a
            // later acb or start failure releases it inside the callback.
            StartCoroutine(PrepareAcb(cnvCueSheetCategory(category), id, (CriAtomExAcb acb) => {
                if (acb == null) {
                    releaseSound(sound_data);
                    return;
                }

                // The cue id is both the acb name and the cue inside it.
                sound_data.player.SetCue(acb, id);
				sound_data.player.SetVoicePriority (priority);
                sound_data.player.Start();
                // A player left in Error after Start is released immediately.
                if (sound_data.player.GetStatus() == CriAtomExPlayer.Status.Error) {
                    releaseSound(sound_data);
                    return;
                }
            }));
        } else {
            // Not playable means the acb is not in the binder; the new player is released and null
            // returned.
            releaseSound (sound_data);

            return null;
        }
		
		// BGM is kept out of both the ducking and the list; it is handled by the m_bgm_data slots.
		if(category != Sound.SOUND_CATEGORY.BGM) {
			// 重なり減衰による音量設定はBGM以外のカテゴリを対象にする
			var sound_list = m_sound_data_list.FindAll(n => n.isDegressOverlay());
			// Every listed sound that uses overlay ducking is lowered by its own ratio before the
			// new sound joins the list, so the new sound never ducks itself.
			if(sound_list != null && sound_list.Count > 0) {
				for(int i=0;i<sound_list.Count;++i) {
					SoundData2D sound = (SoundData2D)sound_list[i];
					if(sound == null) {continue;}

					// 減衰中ならそれを見る
					float current_vol = sound.volume;
					// A sound still fading is measured from its current fade value instead of its
					// base volume.
					if(!sound.fade.isEnd()) {
						current_vol = (float)sound.fade.e;
					}

					// 音量を下げる
					float new_vol = current_vol - (current_vol * sound.degressVolumeRatioOverlay);
					// Example: base 1.0 with ratio 0.3 and no fade gives 0.7; a fade currently at
					// 0.7 gives 0.49. The fade runs from the base volume over 0.2 s.
					sound.fade.init(sound.volume, new_vol, 0.2f, 0, Lerp.MODE.ONCE);
				}
			}

			// Listing the sound lets LateUpdate update it and release it once it ends.
			m_sound_data_list.Add(sound_data);
		}

        return sound_data;
    }
    // 3Dサウンド再生
    private SoundData3D playSound3D(Sound.SOUND_CATEGORY category, int id, GameObject gameobj, float vol = 1.0f) {
        // A null object or a category other than SE3D and VOICE3D gives null without creating
        // anything.
        if(gameobj == null) {
            return null;
        }

        // SEとVoiceのみ
        if(category != Sound.SOUND_CATEGORY.SE3D && category != Sound.SOUND_CATEGORY.VOICE3D) {
            return null;
        }

        SoundData3D sound_data = new SoundData3D();
        sound_data.id = id;
        sound_data.category = category;

        // Adds a CriAtomSource component to the given object and plays the cue id on it.
        sound_data.source = gameobj.gameObject.AddComponent<CriAtomSource>();
        sound_data.source.volume = vol;
        sound_data.source.Play(id);

        // 再生に失敗したら破棄
        if(sound_data.source.status == CriAtomSource.Status.Error) {
            // Releases the sound when the source reports Error right after Play.
            releaseSound(sound_data);
            return null;
        }

        m_sound_data_list.Add(sound_data);

        return sound_data;
    }
    private SoundData3D playSound3D(Sound.SOUND_CATEGORY category, int id, Vector3 pos, float vol = 1.0f) {
        // The new object has no parent, so its local position equals its world position.
        GameObject sound_gameobj = new GameObject();
        sound_gameobj.transform.localPosition = pos;

        SoundData3D data = playSound3D(category, id, sound_gameobj, vol);

        // 再生に失敗したら破棄
        if(data == null) {
            // The object was created only for this sound, so it is destroyed when playback fails.
            Destroy(sound_gameobj);
            return null;
        }

        return data;
    }

    // リリース
    private void releaseSound(SoundDataBase sound_data) {
        // The sheet is found from the cue id and the converted category, the same key PrepareAcb
        // used when it counted this sound.
        string acb_file_name = getACBFileName(sound_data.id);

        CueSheetInfo cuesheet_info = getCueSheetInfo(acb_file_name, cnvCueSheetCategory(sound_data.category));
        // With no matching cue sheet only the sound itself is released; no counter changes.
        if(cuesheet_info == null) {
            // With no matching sheet only the sound is released.
            sound_data.release();
            return;
        }

        // cuesheet情報のカウンタを減らす
        cuesheet_info.play_count--;

        // Example: two SEs of cue 100 share "100.acb" with count 2; the first release leaves 1 and
        // keeps the sheet, the second reaches 0 and removes it from CriAtom and the list.
        if(cuesheet_info.play_count <= 0) {
            // cuesheet情報を削除
            CriAtom.RemoveCueSheet(cuesheet_info.name);
            m_cuesheet_info_list.Remove(cuesheet_info);
        }

        // 再生停止
        sound_data.release();
    }
	
	/// <summary>
	/// A size of -1 from the binder is taken as not found.
	/// </summary>
	private bool isExistACBFile(string file_name) {
		CriFsBinder binder = TSingleton<CPKMgr>.instance.getBinder(BINDER_NAME);
		return binder != null && (-1 != binder.GetFileSize(file_name));
	}
    private bool isExistACBFile(int cue_id) {
        return isExistACBFile(getACBFileName(cue_id));
	}

    /// <summary>
    /// Same binder size test as the acb check, applied to the awb name.
    /// </summary>
    private bool isExistAWBFile(string file_name) {
		CriFsBinder binder = TSingleton<CPKMgr>.instance.getBinder(BINDER_NAME);
		return binder != null && (-1 != binder.GetFileSize(file_name));
	}
    private bool isExistAWBFile(int cue_id) {
        return isExistAWBFile(getAWBFileName(cue_id));
    }

    //-----------------------------------------------------
    // static メソッド
    //-----------------------------------------------------
    // acb名
    private static string getACBFileName(string cue_name) {
        return string.Format(ACB_NAME_FORMAT, cue_name);
    }
    /// <summary>
    /// Example: cue id 42 gives "42.acb".
    /// </summary>
    private static string getACBFileName(int cue_id) {
        return getACBFileName(cue_id.ToString());
    }
    // awb名
    private static string getAWBFileName(string cue_name) {
        return string.Format(AWB_NAME_FORMAT, cue_name);
    }
    /// <summary>
    /// Example: cue id 42 gives "42.awb".
    /// </summary>
    private static string getAWBFileName(int cue_id) {
        return getAWBFileName(cue_id.ToString());
    }

    // Soundカテゴリをcuesheet用カテゴリに変換
    public static CUESHEET_CATEGORY cnvCueSheetCategory(Sound.SOUND_CATEGORY category) {
        // Categories not listed below, such as JINGLE, keep this BGM default.
        CUESHEET_CATEGORY cuesheet_category = CUESHEET_CATEGORY.BGM;

        switch(category) {
        case Sound.SOUND_CATEGORY.BGM: {
            cuesheet_category = CUESHEET_CATEGORY.BGM;
            break;
        }
        case Sound.SOUND_CATEGORY.SE:
        case Sound.SOUND_CATEGORY.SE3D: {
            cuesheet_category = CUESHEET_CATEGORY.SE;
            break;
        }
        case Sound.SOUND_CATEGORY.VOICE:
        case Sound.SOUND_CATEGORY.VOICE3D: {
            cuesheet_category = CUESHEET_CATEGORY.VOICE;
            break;
        }
        }

        return cuesheet_category;
    }

    public static CUESHEET_CATEGORY cnvCueSheetCategory(CPK_FILE_TYPE category) {
        // CPK file types not listed below keep this BGM default.
        CUESHEET_CATEGORY cuesheet_category = CUESHEET_CATEGORY.BGM;

        switch(category) {
        case CPK_FILE_TYPE.BGM: case CPK_FILE_TYPE.STORY_BGM: case CPK_FILE_TYPE.EVENT_BGM: case CPK_FILE_TYPE.EASY_BGM: {
            cuesheet_category = CUESHEET_CATEGORY.BGM;
            break;
        }
        case CPK_FILE_TYPE.BUILT_IN_SE: case CPK_FILE_TYPE.SE: case CPK_FILE_TYPE.STORY_SE: case CPK_FILE_TYPE.EVENT_SE: case CPK_FILE_TYPE.EASY_SE: {
            cuesheet_category = CUESHEET_CATEGORY.SE;
            break;
        }
        case CPK_FILE_TYPE.BATTLE_VOICE: case CPK_FILE_TYPE.TEAMBATTLE_VOICE: case CPK_FILE_TYPE.CARD_VOICE: case CPK_FILE_TYPE.NAVI_VOICE: 
        case CPK_FILE_TYPE.STORY_VOICE: case CPK_FILE_TYPE.EVENT_VOICE: case CPK_FILE_TYPE.EASY_BATTLE_VOICE: case CPK_FILE_TYPE.EASY_TEAMBATTLE_VOICE: case CPK_FILE_TYPE.EASY_NAVI_VOICE: 
        case CPK_FILE_TYPE.ALL_CARD_VOICE: case CPK_FILE_TYPE.ALL_NAVI_VOICE: {
            cuesheet_category = CUESHEET_CATEGORY.VOICE;
            break;
        }
        }

        return cuesheet_category;
    }
}
