/*
 * Saves an in-progress play session to text files under the install folder and restores it on the
 * next start. Each save writes three files in order: a header with the format version, the app
 * version name and the session kind; a common file with user, card, deck and deck-selection state;
 * and one file for the session's mode, taken from the explore or result managers. load reads the
 * header first and rejects it on a version mismatch. It then restores the common file into GameMgr
 * and CardMgr before the mode file, and reports which mode succeeded or which step failed. All
 * file access goes through _save and _load, which build paths under the save folder and pass the
 * text through AES2.EncryptRJ256 and DecryptRJ256; a separate ID file holding the invite ID is
 * written once after user info arrives and is read back by getInviteID.
 */
using System.Collections.Generic;

/// <summary>
/// Accessed through TSingleton&lt;SaveDataMgr&gt;; the three header fields below carry state from
/// _loadHeader to the checks in load, so they hold meaningful values only after a header has been
/// read.
/// </summary>
public sealed class SaveDataMgr : TSingleton<SaveDataMgr>
{
    /// <summary>
    /// Values returned by load. The six success values share their numbers with SAVE_DATA_KIND, so
    /// S_EXPLORE is 0 like EXPLORE and S_TEAMRACE is 5 like TEAMRACE; failures are negative and
    /// name the step that stopped the load, from the header read (E_HEADER) to the mode file
    /// (E_DATA).
    /// </summary>
    public enum LOAD_RESULT
    {
        S_EXPLORE = 0,
        S_SOLOBATTLE = 1,
        S_TEAMBATTLE = 2,
        S_PVP = 3,
        S_PVPONLINE = 4,
        S_TEAMRACE = 5,

        E_EMPTY = -1,
        E_HEADER = -2,
        E_VERSION = -3,
        E_KIND = -4,
        E_COMMON = -5,
        E_DATA = -6,
    }

    /// <summary>
    /// Session kind stored in the header under "kind" and read back into m_kind; load switches on
    /// it to choose which mode file to read. NONE is the starting value of m_kind and the fallback
    /// passed when parsing the stored kind, and it matches no case in load.
    /// </summary>
    private enum SAVE_DATA_KIND
    {
        EXPLORE = 0,
        SOLOBATTLE = 1,
        TEAMBATTLE = 2,
        PVP = 3,
        PVPONLINE = 4,
        TEAMRACE = 5,

        NONE = -1,
    }

    /// <summary>
    /// Written into every header as "version"; _isValidVersion rejects headers below
    /// SAVE_DATA_LOWVERSION. With both at 400, a header written by this code passes, while 399 or
    /// the -1 default fails with E_VERSION. The low version must not exceed SAVE_DATA_VERSION, or
    /// headers written by this code would fail their own check.
    /// </summary>
    private const int SAVE_DATA_VERSION = 400;
    private const int SAVE_DATA_LOWVERSION = 400;

    /// <summary>
    /// Bare file names joined onto the save directory by _getFilePath. The header and common files
    /// belong to every save and each session kind has its own data file; the ID file is kept apart
    /// and is not in deleteSaveData's list.
    /// </summary>
    private static readonly string SAVE_FOLDER_NAME = "save";
    private static readonly string SAVE_HEADER_FILE_NAME = "sh.txt";
    private static readonly string SAVE_COMMON_FILE_NAME = "cm.txt";
    private static readonly string SAVE_EXPLORE_FILE_NAME = "ex.txt";
    private static readonly string SAVE_SOLOBATTLE_FILE_NAME = "sb.txt";
    private static readonly string SAVE_TEAMBATTLE_FILE_NAME = "tb.txt";
    private static readonly string SAVE_PVP_FILE_NAME = "pv.txt";
    private static readonly string SAVE_PVP_ONLINE_FILE_NAME = "vs.txt";
    private static readonly string SAVE_TEAMRACE_FILE_NAME = "tr.txt";
    private static readonly string SAVE_ID_FILE_NAME = "id.txt";

    /// <summary>
    /// Version from the last loaded header; it is -1 until _loadHeader succeeds, which is below
    /// SAVE_DATA_LOWVERSION, so the version check fails while no header has been read.
    /// </summary>
    private int m_version = -1;
    /// <summary>
    /// App version name from the header; empty until loaded, and an empty or null value makes
    /// _isValidVersion fail.
    /// </summary>
    private string m_bundle_version = string.Empty;
    /// <summary>
    /// Kind from the header, read only by load's switch.
    /// </summary>
    private SAVE_DATA_KIND m_kind = SAVE_DATA_KIND.NONE;

    /// <summary>
    /// Prepares the save folder and hooks saveID to the user-info callback. It must run before any
    /// save, because _save writes into the folder without creating it and File.WriteAllText throws
    /// when the directory is missing. Returns true on every path that does not throw.
    /// </summary>
    public bool initialize()
    {
        // CreateDirectory does nothing when the folder already exists, so calling initialize again
        // leaves existing save files in place.
        System.IO.Directory.CreateDirectory(_getDirectoryPath());
        // saveID detaches itself after one successful write, so each initialize call leads to at
        // most one write of the ID file, on the first non-null user info received.
        GameMgr.instance.onUserInfoReceiveCallback += saveID;
        return true;
    }

    /// <summary>
    /// Writes an explore session as header (kind EXPLORE), common file, explore file, in that
    /// order, so a failure partway leaves the earlier files already written. An IOException leaves
    /// them on disk and shows an error dialog. Any other exception deletes all three, so no partial
    /// set is left for load.
    /// </summary>
    public void saveExplore()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.EXPLORE);
            _saveCommon();
            _saveExplore();
        }
        catch (System.IO.IOException ex)
        {
            // IO failures are logged and reported to the player through a belt dialog built from a
            // string-table message; files written before the failure stay on disk.
            Dbg.LogError("saveExplore: " + ex.Message);
            DialogMgr.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 4));
        }
        catch (System.Exception ex)
        {
            // Every non-IO exception ends here; this catch must stay after the IOException one,
            // since C# picks the first matching block. Listed files that were never created are
            // skipped by _deleteSaveData.
            UnityEngine.Debug.LogError("saveExplore: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_EXPLORE_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }

    /// <summary>
    /// Same three-step sequence and error handling as saveExplore, with kind SOLOBATTLE in the
    /// header and the solo battle writer as the third step.
    /// </summary>
    public void saveSoloBattle()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.SOLOBATTLE);
            _saveCommon();
            _saveSoloBattle();
        }
        catch (System.IO.IOException ex)
        {
            Dbg.LogError("saveExplore: " + ex.Message);
            DialogMgr.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 4));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("saveSoloBattle: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_SOLOBATTLE_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }

    /// <summary>
    /// Same sequence and error handling as saveExplore, with kind TEAMBATTLE and the team battle
    /// writer.
    /// </summary>
    public void saveTeamBattle()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.TEAMBATTLE);
            _saveCommon();
            _saveTeamBattle();
        }
        catch (System.IO.IOException ex)
        {
            Dbg.LogError("saveExplore: " + ex.Message);
            DialogMgr.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 4));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("saveTeamBattle: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_TEAMBATTLE_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }

    /// <summary>
    /// Same sequence and error handling as saveExplore, with kind PVP and the PvP writer.
    /// </summary>
    public void savePvP()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.PVP);
            _saveCommon();
            _savePvP();
        }
        catch (System.IO.IOException ex)
        {
            Dbg.LogError("saveExplore: " + ex.Message);
            DialogMgr.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 4));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("savePvPBattle: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_PVP_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }

    /// <summary>
    /// Same sequence and error handling as saveExplore, with kind PVPONLINE and the online PvP
    /// writer.
    /// </summary>
    public void savePvPOnline()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.PVPONLINE);
            _saveCommon();
            _savePvPOnline();
        }
        catch (System.IO.IOException ex)
        {
            Dbg.LogError("saveExplore: " + ex.Message);
            DialogMgr.instance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.PROTO_ERR, 0, 4));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("savePvPOnlineBattle: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_PVP_ONLINE_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }

    /// <summary>
    /// Same header, common and mode-file sequence with kind TEAMRACE, but with only the general
    /// catch. Every exception, IO errors included, is logged and the three files are deleted, and
    /// no dialog is shown.
    /// </summary>
    public void saveTeamRace()
    {
        try
        {
            _saveHeader(SAVE_DATA_KIND.TEAMRACE);
            _saveCommon();
            _saveTeamRace();
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("saveTeamRace: " + ex.Message);
            string[] fileNames = new string[] { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_TEAMRACE_FILE_NAME };
            _deleteSaveData(fileNames);
        }
    }


    /// <summary>
    /// Restores the session described by the header in a fixed order: header, version check, common
    /// file, mode file. Each failing step returns its own code, so a caller can tell a missing
    /// header (E_HEADER) from an outdated one (E_VERSION). Nothing here catches exceptions, so
    /// decryption, JSON or conversion errors from the helpers reach the caller and do not become a
    /// LOAD_RESULT.
    /// </summary>
    public LOAD_RESULT load()
    {
        // _loadHeader returns false only when the header file is absent; otherwise it fills the
        // three fields that the next two steps read.
        if ( !_loadHeader() )
            return SaveDataMgr.LOAD_RESULT.E_HEADER;

        // Must follow _loadHeader, since it compares the freshly loaded fields with the constants
        // and the running app's version name.
        if ( !_isValidVersion() )
            return LOAD_RESULT.E_VERSION;

        // Every branch loads the common file first; it restores user and card state into GameMgr
        // and CardMgr, and that state stays applied even if the mode step then returns E_DATA.
        switch( m_kind )
        {
        case SAVE_DATA_KIND.EXPLORE:
            // explore
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            // The mode loaders return false only when _load gives null, that is, when their file
            // is absent.
            if( !_loadExplore() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_EXPLORE;

        case SAVE_DATA_KIND.SOLOBATTLE:
            // soloバトル
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            if( !_loadSoloBattle() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_SOLOBATTLE;

        case SAVE_DATA_KIND.TEAMBATTLE:
            // team戦
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            if( !_loadTeamBattle() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_TEAMBATTLE;

        case SAVE_DATA_KIND.PVP:
            // PvP
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            if( !_loadPvP() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_PVP;

        case SAVE_DATA_KIND.PVPONLINE:
            // pvpオンライン
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            if( !_loadPvPOnline() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_PVPONLINE;

        case SAVE_DATA_KIND.TEAMRACE:
            // teamrace
            if( !_loadCommon() )
                return LOAD_RESULT.E_COMMON;
            if( !_loadTeamRace() )
                return LOAD_RESULT.E_DATA;
            return LOAD_RESULT.S_TEAMRACE;
        }

        // Reached when m_kind is NONE or any value outside the six cases.
        return LOAD_RESULT.E_KIND;
    }

    /// <summary>
    /// Removes the header, the common file and all six mode files, skipping any that are absent.
    /// The ID file is not listed, so the saved invite ID survives.
    /// </summary>
    public void deleteSaveData()
    {
        string[] fileNames = new string[]
        {
            SAVE_HEADER_FILE_NAME,
            SAVE_COMMON_FILE_NAME,
            SAVE_EXPLORE_FILE_NAME,
            SAVE_SOLOBATTLE_FILE_NAME,
            SAVE_TEAMBATTLE_FILE_NAME,
            SAVE_PVP_FILE_NAME,
            SAVE_PVP_ONLINE_FILE_NAME,
            SAVE_TEAMRACE_FILE_NAME
        };
        _deleteSaveData(fileNames);
    }

    /// <summary>
    /// Only the header's presence is checked, so this can return true while the common or mode file
    /// is absent; load reports those cases as E_COMMON or E_DATA.
    /// </summary>
    public bool isExistSaveData()
    {
        return _isExistSaveData(SAVE_HEADER_FILE_NAME);
    }

    /// <summary>
    /// Passes only when all three checks hold: a version of at least SAVE_DATA_LOWVERSION, a
    /// non-empty bundle version, and that bundle version equal to the running app's. A save made
    /// under a different app version name is rejected even when its format version matches.
    /// </summary>
    private bool _isValidVersion()
    {
        // With SAVE_DATA_LOWVERSION at 400, a stored 400 passes and a stored 399 fails.
        if( m_version < SAVE_DATA_LOWVERSION )
            return false;

        if ( string.IsNullOrEmpty(m_bundle_version) )
            return false;

        // string.Compare returns 0 only when the two names compare equal. Any difference, for
        // example "1.0.0" stored against "1.0.1" running, gives a non-zero result and rejects the
        // save.
        if ( string.Compare(m_bundle_version, AppInfo.GetVersionName()) != 0 ) {
            return false;
        }

        return true;
    }



    // ファイルがあるか
    private bool _isExistSaveData(string _path)
    {
        // File.Exists returns false for a missing file rather than throwing; _load and
        // _deleteSaveData rely on this to treat absence as a normal case.
        string path = _getFilePath(_path);
        return System.IO.File.Exists(path);
    }

    /// <summary>
    /// Rebuilt on every call from StorageUtil.installTargetPath with a "/" separator, giving
    /// "&lt;root&gt;/save".
    /// </summary>
    private string _getDirectoryPath()
    {
        return StorageUtil.installTargetPath + "/" + SAVE_FOLDER_NAME;
    }

    /// <summary>
    /// Joins a bare file name onto the save directory, so "cm.txt" becomes
    /// "&lt;root&gt;/save/cm.txt"; every caller passes one of the name constants above.
    /// </summary>
    private string _getFilePath(string _path)
    {
        return _getDirectoryPath() + "/" + _path;
    }

    /// <summary>
    /// Shared writer for every file. The JSON text goes through AES2.EncryptRJ256 and the result
    /// replaces the file; errors from encoding or writing propagate to the caller, which for the
    /// public save methods is their catch blocks.
    /// </summary>
    private void _save(string _path, string _json)
    {
        string path = _getFilePath(_path);
        UnityEngine.Debug.Log( path );
        // WriteAllText creates or overwrites the file, so each save replaces the previous file of
        // the same name and never appends to it.
        System.IO.File.WriteAllText(path, AES2.EncryptRJ256(_json));
    }

    /// <summary>
    /// Shared reader: returns null when the file is absent, which every loader treats as "not
    /// found", and otherwise the text returned by AES2.DecryptRJ256. A file that exists is never
    /// turned into null here.
    /// </summary>
    private string _load(string _path)
    {
        if ( !_isExistSaveData(_path) )
            return null;

        string path = _getFilePath(_path);

        string loadJson = string.Empty;
        loadJson  = AES2.DecryptRJ256(System.IO.File.ReadAllText(path));   
        return loadJson;
    }

        //-------------------------------------------------------------------
        // base
        //-------------------------------------------------------------------
    private void _saveHeader(SAVE_DATA_KIND _kind)
    {
        // The header is a JSON object with three keys, and _loadHeader reads the same keys, so
        // renaming one here needs the same change there.
        Dictionary<string, object> headerDictionary = new Dictionary<string, object>();
        
        // ファイル管理情報
        headerDictionary.Add( "version", SAVE_DATA_VERSION );
        // Storing the running app's version name ties the save to this build; after any change of
        // that name, _isValidVersion rejects the file.
        headerDictionary.Add( "bundle_version", AppInfo.GetVersionName() );
        // The enum value itself is handed to MiniJSON; _loadHeader reads it back through ToString
        // and Global.parseEnum, not a numeric cast.
        headerDictionary.Add( "kind", _kind );


        _save(SAVE_HEADER_FILE_NAME, MiniJSON.Json.Serialize(headerDictionary));
    }

    /// <summary>
    /// Reads the header into m_version, m_bundle_version and m_kind. Returns false only when the
    /// file is absent. Content that is not a JSON object throws at the first key lookup; a missing
    /// version key converts to 0 and then fails the version check.
    /// </summary>
    private bool _loadHeader()
    {
        string headerJson = _load(SAVE_HEADER_FILE_NAME);
        if (headerJson == null)
            return false;

        System.Collections.IDictionary headerDictionary = MiniJSON.Json.Deserialize(headerJson) as System.Collections.IDictionary;
        
        // Convert.ToInt32 narrows whatever numeric object the JSON parser produced, and a null
        // from a missing key converts to 0.
        m_version = System.Convert.ToInt32(headerDictionary["version"]);
        // A missing key gives null here, which _isValidVersion rejects.
        m_bundle_version = (string)headerDictionary["bundle_version"];
        // NONE is the fallback passed to parseEnum, and a NONE kind makes load return E_KIND.
        m_kind = Global.parseEnum<SAVE_DATA_KIND>( headerDictionary["kind"].ToString(), SAVE_DATA_KIND.NONE );
        return true;
    }

    /// <summary>
    /// Builds one JSON object from GameMgr's user info and CardMgr's cards, decks and deck
    /// selection, and writes it as the common file. Arrays that are null or empty are left out
    /// rather than written as [], and the loader reads an absent key back as a null array. A user
    /// with no jobs therefore saves no "jobs" key and reloads with jobs still null.
    /// </summary>
    private void _saveCommon()
    {
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        // userInfo is used directly, while the cardMgr null check below decides whether the card,
        // deck and selection sections are written at all.
        GameMgr gameMgr = TSingleton<GameMgr>.instance;
        CardMgr cardMgr = TSingleton<CardMgr>.instance;
        proto.UserInfo userInfo = gameMgr.userInfo;

        // ユーザー情報
        Dictionary<string, object> userInfoDictionary = new Dictionary<string, object>();
        // The nested dictionary is attached before it is filled; it is the same object, so the
        // fields added afterwards are included when saveJson is serialized.
        saveJson.Add("userinfo", userInfoDictionary);

        // UserInfo
        userInfoDictionary.Add( "userid", userInfo.userid );
        // Each key written here has a matching read in _loadCommon with a fixed target type, so
        // adding, renaming or retyping a field means changing both sides.
        userInfoDictionary.Add( "name", userInfo.name );
        userInfoDictionary.Add( "active_arthur_type", userInfo.active_arthur_type );
        userInfoDictionary.Add( "arthur_rank", userInfo.arthur_rank );
        userInfoDictionary.Add( "lv", userInfo.lv );
        userInfoDictionary.Add( "exp", userInfo.exp );
        userInfoDictionary.Add( "now_lv_exp", userInfo.now_lv_exp );
        userInfoDictionary.Add( "next_lv_exp", userInfo.next_lv_exp );
        userInfoDictionary.Add( "fame", userInfo.fame );
        userInfoDictionary.Add( "leader_card_uniqid", userInfo.leader_card_uniqid );
        userInfoDictionary.Add( "leader_cardid", userInfo.leader_cardid );
        userInfoDictionary.Add( "comment", userInfo.comment );
        userInfoDictionary.Add( "ap", userInfo.ap );
        userInfoDictionary.Add( "ap_max", userInfo.ap_max );
        userInfoDictionary.Add( "ap_next_sec", userInfo.ap_next_sec );
        userInfoDictionary.Add( "ap_heal_sec", userInfo.ap_heal_sec );
        userInfoDictionary.Add( "bp", userInfo.bp );
        userInfoDictionary.Add( "bp_max", userInfo.bp_max );
        userInfoDictionary.Add( "bp_next_sec", userInfo.bp_next_sec );
        userInfoDictionary.Add( "bp_heal_sec", userInfo.bp_heal_sec );
        userInfoDictionary.Add( "card_max_extend", userInfo.card_max_extend );
        userInfoDictionary.Add( "card_num", userInfo.card_num );
        userInfoDictionary.Add( "card_max", userInfo.card_max );
        userInfoDictionary.Add( "friend_max", userInfo.friend_max );
        userInfoDictionary.Add( "friend_max_extend", userInfo.friend_max_extend );
        userInfoDictionary.Add( "gold", userInfo.gold );
        userInfoDictionary.Add( "fp", userInfo.fp );
        userInfoDictionary.Add( "coin", userInfo.coin );
        userInfoDictionary.Add( "coin_free", userInfo.coin_free );
        userInfoDictionary.Add( "enter_state", userInfo.enter_state );
        userInfoDictionary.Add( "navi_type", userInfo.navi_type );
        userInfoDictionary.Add( "inviteid", userInfo.inviteid );
        userInfoDictionary.Add( "deck_max_per_arthur", userInfo.deck_max_per_arthur );
        
        // JobInfo
        if( userInfo.jobs != null && userInfo.jobs.Length > 0 )
        {
            // Each job keeps only its four stat values, in array order; the loader rebuilds the
            // array at the same indices, and any other JobInfo fields come back at their defaults.
            List<object> jobListJson = new List<object>(userInfo.jobs.Length);
            userInfoDictionary.Add( "jobs", jobListJson);

            for( int i=0; i<userInfo.jobs.Length; i++ )
            {
                proto.JobInfo info = userInfo.jobs[i];
                
                Dictionary<string, object> jobDictionary = new Dictionary<string, object>();
                jobListJson.Add(jobDictionary);

                jobDictionary.Add( "hp", info.hp );
                jobDictionary.Add( "atkp", info.atkp );
                jobDictionary.Add( "intp", info.intp );
                jobDictionary.Add( "mndp", info.mndp );
            }
        }

        //-------------------------------------------------------------------
        // CardInfo
        //-------------------------------------------------------------------
        if ( cardMgr != null )
        {
            // The cardinfo list is written only when there is at least one card; an empty
            // collection saves no key and reloads as a null card array.
            if( cardMgr.cardshow_data.card_array != null && cardMgr.cardshow_data.card_array.Length > 0 )
            {
                proto.CardInfo[] cards = cardMgr.cardshow_data.card_array;
                List<object> cardJsonList = new List<object>(cards.Length);
                saveJson.Add("cardinfo", cardJsonList);

                for( int i=0; i<cards.Length; i++ )
                {
                    proto.CardInfo info = cards[i];
                    Dictionary<string, object> cardJsonDictionary = new Dictionary<string, object>();
                    cardJsonList.Add(cardJsonDictionary);

                    cardJsonDictionary.Add( "uniqid", info.uniqid );
                    cardJsonDictionary.Add( "cardid", info.cardid );
                    cardJsonDictionary.Add( "lv", info.lv );
                    cardJsonDictionary.Add( "lv_max", info.lv_max );
                    cardJsonDictionary.Add( "exp", info.exp );
                    cardJsonDictionary.Add( "love", info.love );
                    
                    // Skill levels are written as a flat list in index order, only when present
                    // and non-empty.
                    if( info.skill_lv != null && info.skill_lv.Length > 0 )
                    {
                        List<short> skillLvList = new List<short>(info.skill_lv.Length);
                        cardJsonDictionary.Add( "skill_lv", skillLvList );
                        
                        for( int s=0; s<info.skill_lv.Length; s++ )
                        {
                            skillLvList.Add( info.skill_lv[s] );
                        }
                    }

                    cardJsonDictionary.Add( "hp", info.hp );
                    cardJsonDictionary.Add( "atkp", info.atkp );
                    cardJsonDictionary.Add( "intp", info.intp );
                    cardJsonDictionary.Add( "mndp", info.mndp );
                    cardJsonDictionary.Add( "next_lv_exp", info.next_lv_exp );
                    cardJsonDictionary.Add( "now_lv_exp", info.now_lv_exp );
                    cardJsonDictionary.Add( "add_exp", info.add_exp );
                    cardJsonDictionary.Add( "base_add_price", info.base_add_price );
                    cardJsonDictionary.Add( "is_lock", info.is_lock );
                    cardJsonDictionary.Add( "create_time", info.create_time );

                    // Passive entries keep only hp and atkp, in array order.
                    if( info.passive != null && info.passive.Length > 0 )
                    {
                        List<object> passiveJsonList = new List<object>(info.passive.Length);
                        cardJsonDictionary.Add( "passive", passiveJsonList );

                        // パッシブ
                        for( int pa=0; pa<info.passive.Length; pa++ )
                        {
                            proto.PassiveInfo passivegInfo = info.passive[pa];
                            Dictionary<string, object> passiveJsonDictionary = new Dictionary<string, object>();
                            passiveJsonList.Add(passiveJsonDictionary);

                            passiveJsonDictionary.Add( "hp", passivegInfo.hp );
                            passiveJsonDictionary.Add( "atkp", passivegInfo.atkp );
                        }
                    }
                }
            }

            //-------------------------------------------------------------------
            // DeckInfo
            //-------------------------------------------------------------------
            if( cardMgr.cardshow_data.decks != null && cardMgr.cardshow_data.decks.Length > 0 )
            {

                proto.DeckInfo[] decks = cardMgr.cardshow_data.decks;
                List<object> deckJsonList = new List<object>(decks.Length);
                saveJson.Add("deckinfo", deckJsonList);

                for( int i=0; i<decks.Length; i++ )
                {
                    proto.DeckInfo info = decks[i];
                    Dictionary<string, object> deckJsonDictionary = new Dictionary<string, object>();
                    deckJsonList.Add(deckJsonDictionary);

                    deckJsonDictionary.Add( "arthur_type", info.arthur_type );
                    deckJsonDictionary.Add( "idx", info.idx );
                    deckJsonDictionary.Add( "job_type", info.job_type );
                    deckJsonDictionary.Add( "leader_card_idx", info.leader_card_idx );

                    // Member card IDs are stored as a list of longs in slot order; a null or empty
                    // member array is omitted and reloads as null.
                    if( info.card_uniqid != null && info.card_uniqid.Length > 0 )
                    {
                        List<long> cardUniqIdList = new List<long>(info.card_uniqid.Length);
                        deckJsonDictionary.Add( "card_uniqid", cardUniqIdList );
                        
                        for( int c=0; c<info.card_uniqid.Length; c++ )
                        {
                            cardUniqIdList.Add( info.card_uniqid[c] );
                        }
                    }

                    deckJsonDictionary.Add( "name", info.name );
                    deckJsonDictionary.Add( "is_active", info.is_active );
                    deckJsonDictionary.Add( "is_rental", info.is_rental );
                    deckJsonDictionary.Add( "deck_rank", info.deck_rank );
                }
            }



            // The selection object is written whenever CardMgr exists, even with no cards or
            // decks, so its two values are restored independently of the lists.
            Dictionary<string, object> selDeckTypeJson = new Dictionary<string, object>();
            saveJson.Add("selectdeck", selDeckTypeJson);

            selDeckTypeJson.Add( "select_deck_arthur_type", cardMgr.select_deck_arthur_type );
            selDeckTypeJson.Add( "select_deck_arthur_type_idx", cardMgr.select_deck_arthur_type_idx );
        }

        _save(SAVE_COMMON_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Rebuilds user info, cards, decks and the deck selection from the common file and hands them
    /// to GameMgr.setUserInfo and CardMgr.restoration. Returns false only when the file is absent;
    /// after parsing it returns true, so malformed content appears as exceptions or default values.
    /// A key absent from the JSON reads as null, after which numeric and flag fields become 0,
    /// string fields null, and lists stay null.
    /// </summary>
    private bool _loadCommon()
    {
        // ロード実行
        string commonJson = _load(SAVE_COMMON_FILE_NAME);
        if ( commonJson == null )
            return false;

        // The content must be a JSON object; otherwise the cast gives null and the first key
        // lookup below throws.
        System.Collections.IDictionary commonDictionary = MiniJSON.Json.Deserialize(commonJson) as System.Collections.IDictionary;



        GameMgr gameMgr = TSingleton<GameMgr>.instance;
        CardMgr cardMgr = TSingleton<CardMgr>.instance;
        proto.UserInfo userInfo = null;
        proto.CardInfo[] cardInfo = null;
        proto.DeckInfo[] deckInfo = null;

        // Defaults passed to restoration when the file has no selectdeck object, as happens when
        // CardMgr was null at save time.
        sbyte selDeckArthurType = -1;
        sbyte selDeckArthurTypeIdx = -1;

        //-------------------------------------------------------------------
        // userinfo
        //-------------------------------------------------------------------
        System.Collections.IDictionary userInfoJson = commonDictionary["userinfo"] as System.Collections.IDictionary;
        // A fresh UserInfo is built rather than patching the current one, so every field that
        // _saveCommon does not write reaches GameMgr at its default value.
        userInfo = new proto.UserInfo();

        // Each numeric field is converted to its exact target type; a stored value outside that
        // type's range makes Convert throw OverflowException instead of wrapping around.
        userInfo.userid = System.Convert.ToInt32(userInfoJson["userid"]);
        userInfo.name = (string)userInfoJson["name"];
        userInfo.active_arthur_type = System.Convert.ToSByte(userInfoJson["active_arthur_type"]);
        userInfo.arthur_rank = System.Convert.ToInt32(userInfoJson["arthur_rank"]);
        userInfo.lv = System.Convert.ToInt32(userInfoJson["lv"]);
        userInfo.exp = System.Convert.ToInt32(userInfoJson["exp"]);
        userInfo.now_lv_exp = System.Convert.ToInt32(userInfoJson["now_lv_exp"]);
        userInfo.next_lv_exp = System.Convert.ToInt32(userInfoJson["next_lv_exp"]);
        userInfo.fame = System.Convert.ToInt32(userInfoJson["fame"]);
        userInfo.leader_card_uniqid = System.Convert.ToInt64(userInfoJson["leader_card_uniqid"]);
        userInfo.leader_cardid = System.Convert.ToInt32(userInfoJson["leader_cardid"]);
        userInfo.comment = (string)userInfoJson["comment"];
        userInfo.ap = System.Convert.ToInt32(userInfoJson["ap"]);
        userInfo.ap_max = System.Convert.ToInt32(userInfoJson["ap_max"]);
        userInfo.ap_next_sec = System.Convert.ToInt32(userInfoJson["ap_next_sec"]);
        userInfo.ap_heal_sec = System.Convert.ToInt32(userInfoJson["ap_heal_sec"]);
        userInfo.bp = System.Convert.ToInt32(userInfoJson["bp"]);
        userInfo.bp_max = System.Convert.ToInt32(userInfoJson["bp_max"]);
        userInfo.bp_next_sec = System.Convert.ToInt32(userInfoJson["bp_next_sec"]);
        userInfo.bp_heal_sec = System.Convert.ToInt32(userInfoJson["bp_heal_sec"]);
        userInfo.card_max_extend = System.Convert.ToInt32(userInfoJson["card_max_extend"]);
        userInfo.card_num = System.Convert.ToInt32(userInfoJson["card_num"]);
        userInfo.card_max = System.Convert.ToInt32(userInfoJson["card_max"]);
        userInfo.friend_max = System.Convert.ToInt32(userInfoJson["friend_max"]);
        userInfo.friend_max_extend = System.Convert.ToInt32(userInfoJson["friend_max_extend"]);
        userInfo.gold = System.Convert.ToInt32(userInfoJson["gold"]);
        userInfo.fp = System.Convert.ToInt32(userInfoJson["fp"]);
        userInfo.coin = System.Convert.ToInt32(userInfoJson["coin"]);
        userInfo.coin_free = System.Convert.ToInt32(userInfoJson["coin_free"]);
        userInfo.enter_state = System.Convert.ToSByte(userInfoJson["enter_state"]);
        userInfo.navi_type = System.Convert.ToSByte(userInfoJson["navi_type"]);
        userInfo.inviteid = (string)userInfoJson["inviteid"];
        userInfo.deck_max_per_arthur = System.Convert.ToInt32(userInfoJson["deck_max_per_arthur"]);


        // jobs
        System.Collections.IList jobs = userInfoJson["jobs"] as System.Collections.IList;
        // An absent or empty list leaves userInfo.jobs null, matching the save side that omits
        // empty arrays; each entry is placed at the index it was saved from.
        if( jobs != null && jobs.Count > 0 )
        {
            userInfo.jobs = new proto.JobInfo[jobs.Count];

            for (int i = 0; i < jobs.Count; i++ )
            {
                System.Collections.IDictionary jobJsonDictionary = (System.Collections.IDictionary)jobs[i];

                proto.JobInfo job = new proto.JobInfo();

                job.hp = System.Convert.ToInt32(jobJsonDictionary["hp"]);
                job.atkp = System.Convert.ToInt32(jobJsonDictionary["atkp"]);
                job.intp = System.Convert.ToInt32(jobJsonDictionary["intp"]);
                job.mndp = System.Convert.ToInt32(jobJsonDictionary["mndp"]);

                userInfo.jobs[i] = job;
            }
        }


        //-------------------------------------------------------------------
        // cards
        //-------------------------------------------------------------------
        System.Collections.IList cards = commonDictionary["cardinfo"] as System.Collections.IList;
        // cardInfo stays null when the list is absent or empty, and restoration then receives that
        // null.
        if( cards != null && cards.Count > 0 )
        {
            cardInfo = new proto.CardInfo[cards.Count];
            for (int i = 0; i < cards.Count; i++ )
            {
                proto.CardInfo card = new proto.CardInfo();
                // An entry that is not a JSON object casts to null and throws at its first key
                // lookup.
                System.Collections.IDictionary cardJsonDictionary = cards[i] as System.Collections.IDictionary;

                card.uniqid = System.Convert.ToInt64(cardJsonDictionary["uniqid"]);
                card.cardid = System.Convert.ToInt32(cardJsonDictionary["cardid"]);
                card.lv = System.Convert.ToInt32(cardJsonDictionary["lv"]);
                card.lv_max = System.Convert.ToInt32(cardJsonDictionary["lv_max"]);
                card.exp = System.Convert.ToInt32(cardJsonDictionary["exp"]);
                card.love = System.Convert.ToInt32(cardJsonDictionary["love"]);

                // Like the other nested lists, an absent skill list leaves card.skill_lv null;
                // each level is narrowed to short with Convert.ToInt16.
                System.Collections.IList skilLvl = cardJsonDictionary["skill_lv"] as System.Collections.IList;
                if( skilLvl != null && skilLvl.Count > 0 )
                {
                    card.skill_lv = new short[skilLvl.Count];
                    for( int s=0; s<skilLvl.Count; s++ )
                    {
                        card.skill_lv[s] = System.Convert.ToInt16(skilLvl[s]);
                    }
                }

                card.hp = System.Convert.ToInt32(cardJsonDictionary["hp"]);
                card.atkp = System.Convert.ToInt32(cardJsonDictionary["atkp"]);
                card.intp = System.Convert.ToInt32(cardJsonDictionary["intp"]);
                card.mndp = System.Convert.ToInt32(cardJsonDictionary["mndp"]);
                card.next_lv_exp = System.Convert.ToInt32(cardJsonDictionary["next_lv_exp"]);
                card.now_lv_exp = System.Convert.ToInt32(cardJsonDictionary["now_lv_exp"]);
                card.add_exp = System.Convert.ToInt32(cardJsonDictionary["add_exp"]);
                card.base_add_price = System.Convert.ToInt32(cardJsonDictionary["base_add_price"]);
                card.is_lock = System.Convert.ToSByte(cardJsonDictionary["is_lock"]);
                card.create_time = System.Convert.ToInt32(cardJsonDictionary["create_time"]);

                // An absent passive list leaves card.passive null; each entry restores only the hp
                // and atkp that were saved.
                System.Collections.IList passives = cardJsonDictionary["passive"] as System.Collections.IList;
                if( passives != null && passives.Count > 0 )
                {
                    card.passive = new proto.PassiveInfo[passives.Count];
                    for( int pa=0; pa<passives.Count; pa++ )
                    {
                        proto.PassiveInfo passive = new proto.PassiveInfo();
                        System.Collections.IDictionary passiveJsonDictionary = passives[pa] as System.Collections.IDictionary;

                        passive.hp = System.Convert.ToInt32(passiveJsonDictionary["hp"]);
                        passive.atkp = System.Convert.ToInt32(passiveJsonDictionary["atkp"]);

                        card.passive[pa] = passive;
                    }
                }

                cardInfo[i] = card;
            }
        }

        //-------------------------------------------------------------------
        // deckinfo
        //-------------------------------------------------------------------
        System.Collections.IList decks = commonDictionary["deckinfo"] as System.Collections.IList;

        // deckInfo stays null when the list is absent or empty, and restoration then receives that
        // null.
        if( decks != null && decks.Count > 0 )
        {
            deckInfo = new proto.DeckInfo[decks.Count];
            for (int i = 0; i < decks.Count; i++ )
            {
                proto.DeckInfo deck = new proto.DeckInfo();
                // Holds one deck object from the deckinfo list, read with the same keys
                // _saveCommon wrote for decks.
                System.Collections.IDictionary cardJsonDictionary = decks[i] as System.Collections.IDictionary;

                deck.arthur_type = System.Convert.ToSByte(cardJsonDictionary["arthur_type"]);
                deck.idx = System.Convert.ToSByte(cardJsonDictionary["idx"]);
                deck.job_type = System.Convert.ToSByte(cardJsonDictionary["job_type"]);
                deck.leader_card_idx = System.Convert.ToSByte(cardJsonDictionary["leader_card_idx"]);

                
                // An absent member list leaves deck.card_uniqid null; each ID is read back as a
                // long in its saved slot.
                System.Collections.IList c_uniqids = cardJsonDictionary["card_uniqid"] as System.Collections.IList;
                if( c_uniqids != null && c_uniqids.Count > 0 )
                {
                    deck.card_uniqid = new long[c_uniqids.Count];
                    for( int uniq=0; uniq<c_uniqids.Count; uniq++ )
                    {
                        deck.card_uniqid[uniq] = System.Convert.ToInt64(c_uniqids[uniq]);
                    }
                }


                deck.name = (string)cardJsonDictionary["name"];
                deck.is_active = System.Convert.ToSByte(cardJsonDictionary["is_active"]);
                deck.is_rental = System.Convert.ToSByte(cardJsonDictionary["is_rental"]);
                deck.deck_rank = System.Convert.ToSByte(cardJsonDictionary["deck_rank"]);

                deckInfo[i] = deck;
            }
        }


        // The two -1 defaults are replaced only when a selectdeck object is present.
        System.Collections.IDictionary selDeckTypeJson = commonDictionary["selectdeck"] as System.Collections.IDictionary;
        if( selDeckTypeJson != null )
        {
            selDeckArthurType = System.Convert.ToSByte( selDeckTypeJson["select_deck_arthur_type"] );
            selDeckArthurTypeIdx = System.Convert.ToSByte( selDeckTypeJson["select_deck_arthur_type_idx"] );
        }


        // User info is applied before cards and decks. Both calls take their arguments by ref, and
        // the locals are not read afterward.
        if (gameMgr != null)
        {
            gameMgr.setUserInfo(ref userInfo);
        }

        cardMgr.restoration(ref cardInfo, ref deckInfo, selDeckArthurType, selDeckArthurTypeIdx);

        return true;
    }


    /// <summary>
    /// Saves the explore position: arthur type, stage name, floor name and costume ID from
    /// ExploreMgr's current execution data. When no ExploreMgr is available, an empty object is
    /// still written, and the loader then reads every key as null.
    /// </summary>
    private void _saveExplore()
    {
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ExploreMgr exploreMgr = ServiceLocator<ExploreMgr>.instance;
        if ( exploreMgr != null )
        {
            ExploreMgr.ExploreExecuteData data = exploreMgr.ExecData;
            saveJson.Add("arthur_type", data.enter_data.arthur_type);
            saveJson.Add("stage_name", data.StageName);
            saveJson.Add("floor_name", data.FloorName);
            saveJson.Add("costume_id", data.enter_data.avatar.costumeid);
        }
        
        _save(SAVE_EXPLORE_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Rebuilds a minimal ExploreExecuteData holding only the arthur type, stage name and first
    /// floor name, and stores the costume ID in ResultMgr rather than in the explore data. Returns
    /// false only when the explore file is absent.
    /// </summary>
    private bool _loadExplore()
    {
        string exploreJson = _load(SAVE_EXPLORE_FILE_NAME);
        if ( exploreJson == null )
            return false;

        // Creates and initializes ResultMgr when none exists yet, so temp_info can be written
        // below; an existing instance is reused with whatever temp_info it already holds.
        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary exploreDictionary = MiniJSON.Json.Deserialize(exploreJson) as System.Collections.IDictionary;

        ExploreMgr exploreMgr = ServiceLocator<ExploreMgr>.instance;
        ResultMgr resultMgr = ResultMgr.instance;

        ExploreMgr.ExploreExecuteData data = new ExploreMgr.ExploreExecuteData();
        data.enter_data = new proto.ExploreStartReceiveData();
        data.enter_data.stage = new proto.ExploreStageInfo();
        // Every one of the EXPLORE_STAGE_FLOOR_MAX slots receives an object rather than null, and
        // only index 0 gets a name below.
        data.enter_data.stage.floors = new proto.ExploreFloorInfo[Const.EXPLORE_STAGE_FLOOR_MAX];
        for (int i = 0; i < Const.EXPLORE_STAGE_FLOOR_MAX; i++)
        {
            data.enter_data.stage.floors[i] = new proto.ExploreFloorInfo();
        }

        data.enter_data.arthur_type = System.Convert.ToSByte(exploreDictionary["arthur_type"]);
        data.enter_data.stage.stage_name = (string)exploreDictionary["stage_name"];
        data.enter_data.stage.floors[0].floor_name = (string)exploreDictionary["floor_name"];
        // Replaces ExploreMgr's execution data outright; fields not set above keep their
        // constructor defaults.
        exploreMgr.ExecData = data;

        // The costume ID goes to ResultMgr.temp_info, the same place the battle loaders put it.
        resultMgr.temp_info.costume_id = System.Convert.ToInt32(exploreDictionary["costume_id"]);

        return true;
    }


    //-------------------------------------------------------------------
    // soloバトル
    //-------------------------------------------------------------------
    private void _saveSoloBattle()
    {
        // Records the solo battle state held in ResultMgr.temp_info: boss name, progress, costume,
        // input commands, enemy dead bits, win flag and tower fields. When ResultMgr is null, an
        // empty object is written.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ResultMgr resultMgr = ResultMgr.instance;

        if (resultMgr != null)
        {
            saveJson.Add("boss_name", resultMgr.temp_info.boss_name);
            saveJson.Add("progress", resultMgr.temp_info.progress);
            saveJson.Add("costume_id", resultMgr.temp_info.costume_id);

            // input_cmds and enemy_dead_bits are copied into Lists so the serializer writes JSON
            // arrays; both are read through .Length, so both arrays must be non-null when this
            // runs.
            List<string> input_cmdsList = new List<string>(resultMgr.temp_info.input_cmds.Length);
            saveJson.Add("input_cmds", input_cmdsList);
            for (int i = 0; i < resultMgr.temp_info.input_cmds.Length; i++)
            {
                input_cmdsList.Add(resultMgr.temp_info.input_cmds[i]);
            }


            List<int> enemy_dead_bitsList = new List<int>(resultMgr.temp_info.enemy_dead_bits.Length);
            saveJson.Add("enemy_dead_bits", enemy_dead_bitsList);
            for (int i = 0; i < resultMgr.temp_info.enemy_dead_bits.Length; i++)
            {
                enemy_dead_bitsList.Add(resultMgr.temp_info.enemy_dead_bits[i]);
            }

            saveJson.Add("boss_id", resultMgr.temp_info.boss_id);
            saveJson.Add("is_win", resultMgr.temp_info.is_win);

            saveJson.Add("is_tower", resultMgr.temp_info.is_tower);
            saveJson.Add("tower_id", resultMgr.temp_info.tower_id);
        }

        _save(SAVE_TEAMBATTLE_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Reads the solo battle file back into ResultMgr.temp_info, creating ResultMgr first when
    /// needed; returns false only when the file is absent.
    /// </summary>
    private bool _loadSoloBattle()
    {
        string soloBattleJson = _load(SAVE_TEAMBATTLE_FILE_NAME);
        if ( soloBattleJson == null )
            return false;

        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary soloBattleDictionary = MiniJSON.Json.Deserialize(soloBattleJson) as System.Collections.IDictionary;

        ResultMgr resultMgr = ResultMgr.instance;
        resultMgr.temp_info.boss_name = (string)soloBattleDictionary["boss_name"];
        resultMgr.temp_info.progress = System.Convert.ToInt32(soloBattleDictionary["progress"]);
        resultMgr.temp_info.costume_id = System.Convert.ToInt32(soloBattleDictionary["costume_id"]);

        System.Collections.IList input_cmds = soloBattleDictionary["input_cmds"] as System.Collections.IList;
        // When the stored list is absent or empty, temp_info.input_cmds keeps its previous value
        // rather than being cleared.
        if( input_cmds != null && input_cmds.Count > 0 )
        {
            resultMgr.temp_info.input_cmds = new string[input_cmds.Count];
            for (int i = 0; i < input_cmds.Count; i++ )
            {
                resultMgr.temp_info.input_cmds[i] = (string)input_cmds[i];
            }
        }

        System.Collections.IList enemy_dead_bits = soloBattleDictionary["enemy_dead_bits"] as System.Collections.IList;
        // As with the commands, an absent or empty list leaves the previous enemy_dead_bits array
        // in place.
        if( enemy_dead_bits != null && enemy_dead_bits.Count > 0 )
        {
            resultMgr.temp_info.enemy_dead_bits = new int[enemy_dead_bits.Count];
            for (int i = 0; i < enemy_dead_bits.Count; i++ )
            {
                resultMgr.temp_info.enemy_dead_bits[i] = System.Convert.ToInt32(enemy_dead_bits[i]);
            }
        }

        resultMgr.temp_info.boss_id = System.Convert.ToInt32(soloBattleDictionary["boss_id"]);
        // Convert.ToBoolean takes the true/false values the JSON parser produced, and a missing
        // key reads as false.
        resultMgr.temp_info.is_win = System.Convert.ToBoolean(soloBattleDictionary["is_win"]);
        resultMgr.temp_info.is_tower = System.Convert.ToBoolean(soloBattleDictionary["is_tower"]);
        resultMgr.temp_info.tower_id = System.Convert.ToInt32(soloBattleDictionary["tower_id"]);

        return true;
    }

    //-------------------------------------------------------------------
    // teambattle
    //-------------------------------------------------------------------
    private void _saveTeamBattle()
    {
        // Records only the room ID, boss name and costume ID for a team battle; when ResultMgr is
        // null, an empty object is written.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ResultMgr resultMgr = ResultMgr.instance;

        if (resultMgr != null)
        {
            saveJson.Add("room_id", resultMgr.temp_info.room_id);
            saveJson.Add("boss_name", resultMgr.temp_info.boss_name);
            saveJson.Add("costume_id", resultMgr.temp_info.costume_id);
        }

        _save(SAVE_TEAMBATTLE_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Restores the three team battle values into ResultMgr.temp_info, creating ResultMgr when
    /// needed; returns false only when the file is absent.
    /// </summary>
    private bool _loadTeamBattle()
    {
        string teamBattleJson = _load(SAVE_TEAMBATTLE_FILE_NAME);
        if ( teamBattleJson == null )
            return false;

        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary teamBattleDictionary = MiniJSON.Json.Deserialize(teamBattleJson) as System.Collections.IDictionary;

        ResultMgr resultMgr = ResultMgr.instance;
        // The room ID is read as a 64-bit value to match the long it was saved from.
        resultMgr.temp_info.room_id = System.Convert.ToInt64(teamBattleDictionary["room_id"]);
        resultMgr.temp_info.boss_name = (string)teamBattleDictionary["boss_name"];
        resultMgr.temp_info.costume_id = System.Convert.ToInt32(teamBattleDictionary["costume_id"]);

        return true;
    }


    //-------------------------------------------------------------------
    // PvP
    //-------------------------------------------------------------------
    private void _savePvP()
    {
        // Records the PvP battle ID, win and retire flags, costume, battle mode and input
        // commands; input_cmds must be non-null because its Length is read.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ResultMgr resultMgr = ResultMgr.instance;

        if (resultMgr != null)
        {
            saveJson.Add("battle_id", resultMgr.temp_info.battle_id);
            saveJson.Add("is_win", resultMgr.temp_info.is_win);
            saveJson.Add("is_pvp_retire", resultMgr.temp_info.is_pvp_retire);
            saveJson.Add("costume_id", resultMgr.temp_info.costume_id);
            saveJson.Add("pvp_battle_mode", resultMgr.temp_info.pvp_battle_mode);

            List<string> input_cmdsList = new List<string>(resultMgr.temp_info.input_cmds.Length);
            saveJson.Add("input_cmds", input_cmdsList);
            for (int i = 0; i < resultMgr.temp_info.input_cmds.Length; i++)
            {
                input_cmdsList.Add(resultMgr.temp_info.input_cmds[i]);
            }
        }

        _save(SAVE_PVP_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Restores the PvP values into ResultMgr.temp_info, creating ResultMgr when needed; returns
    /// false only when the file is absent.
    /// </summary>
    private bool _loadPvP()
    {
        string pvpJson = _load(SAVE_PVP_FILE_NAME);
        if ( pvpJson == null )
            return false;

        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary pvpDictionary = MiniJSON.Json.Deserialize(pvpJson) as System.Collections.IDictionary;

        ResultMgr resultMgr = ResultMgr.instance;
        resultMgr.temp_info.battle_id = System.Convert.ToInt32(pvpDictionary["battle_id"]);
        resultMgr.temp_info.is_win = System.Convert.ToBoolean(pvpDictionary["is_win"]);
        // The retire flag is read only when its key exists and is set to false otherwise, so files
        // written without that key still load.
        if( pvpDictionary.Contains("is_pvp_retire") )
        {
            resultMgr.temp_info.is_pvp_retire = System.Convert.ToBoolean(pvpDictionary["is_pvp_retire"]);
        }
        else
        {
            resultMgr.temp_info.is_pvp_retire = false;
        }

        resultMgr.temp_info.costume_id = System.Convert.ToInt32(pvpDictionary["costume_id"]);
        resultMgr.temp_info.pvp_battle_mode = System.Convert.ToInt32(pvpDictionary["pvp_battle_mode"]);

        // An absent or empty command list leaves temp_info.input_cmds at its previous value.
        System.Collections.IList input_cmds = pvpDictionary["input_cmds"] as System.Collections.IList;
        if( input_cmds != null && input_cmds.Count > 0 )
        {
            resultMgr.temp_info.input_cmds = new string[input_cmds.Count];
            for (int i = 0; i < input_cmds.Count; i++ )
            {
                resultMgr.temp_info.input_cmds[i] = (string)input_cmds[i];
            }
        }

        return true;
    }

    //-------------------------------------------------------------------
    // pvpオンライン
    //-------------------------------------------------------------------
    private void _savePvPOnline()
    {
        // Records the online PvP room ID, win flag, costume, battle mode and input commands;
        // input_cmds must be non-null because its Length is read.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ResultMgr resultMgr = ResultMgr.instance;

        if (resultMgr != null)
        {
            saveJson.Add("room_id", resultMgr.temp_info.room_id);
            saveJson.Add("is_win", resultMgr.temp_info.is_win);
            saveJson.Add("costume_id", resultMgr.temp_info.costume_id);
            saveJson.Add("pvp_battle_mode", resultMgr.temp_info.pvp_battle_mode);

            List<string> input_cmdsList = new List<string>(resultMgr.temp_info.input_cmds.Length);
            saveJson.Add("input_cmds", input_cmdsList);
            for (int i = 0; i < resultMgr.temp_info.input_cmds.Length; i++)
            {
                input_cmdsList.Add(resultMgr.temp_info.input_cmds[i]);
            }
        }

        _save(SAVE_PVP_ONLINE_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Restores the online PvP values into ResultMgr.temp_info, creating ResultMgr when needed;
    /// returns false only when the file is absent.
    /// </summary>
    private bool _loadPvPOnline()
    {
        string pvponlineJson = _load(SAVE_PVP_ONLINE_FILE_NAME);
        if ( pvponlineJson == null )
            return false;

        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary pvponlineDictionary = MiniJSON.Json.Deserialize(pvponlineJson) as System.Collections.IDictionary;

        ResultMgr resultMgr = ResultMgr.instance;
        // An absent or empty command list further down leaves temp_info.input_cmds at its previous
        // value.
        resultMgr.temp_info.room_id = System.Convert.ToInt64(pvponlineDictionary["room_id"]);
        resultMgr.temp_info.is_win = System.Convert.ToBoolean(pvponlineDictionary["is_win"]);
        resultMgr.temp_info.costume_id = System.Convert.ToInt32(pvponlineDictionary["costume_id"]);
        resultMgr.temp_info.pvp_battle_mode = System.Convert.ToInt32(pvponlineDictionary["pvp_battle_mode"]);

        System.Collections.IList input_cmds = pvponlineDictionary["input_cmds"] as System.Collections.IList;
        if( input_cmds != null && input_cmds.Count > 0 )
        {
            resultMgr.temp_info.input_cmds = new string[input_cmds.Count];
            for (int i = 0; i < input_cmds.Count; i++ )
            {
                resultMgr.temp_info.input_cmds[i] = (string)input_cmds[i];
            }
        }

        return true;
    }

    //-------------------------------------------------------------------
    // saveteamrace
    //-------------------------------------------------------------------
    private void _saveTeamRace()
    {
        // Records the team race floor ID, room ID and costume ID; when ResultMgr is null, an empty
        // object is written.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();

        ResultMgr resultMgr = ResultMgr.instance;

        if (resultMgr != null)
        {
            saveJson.Add("floor_id", resultMgr.temp_info.floor_id);
            saveJson.Add("room_id", resultMgr.temp_info.room_id);
            saveJson.Add("costume_id", resultMgr.temp_info.costume_id);
        }

        _save(SAVE_TEAMRACE_FILE_NAME, MiniJSON.Json.Serialize(saveJson));
    }

    /// <summary>
    /// Restores the three team race values into ResultMgr.temp_info, creating ResultMgr when
    /// needed; returns false only when the file is absent.
    /// </summary>
    private bool _loadTeamRace()
    {
        string teamRaceJson = _load(SAVE_TEAMRACE_FILE_NAME);
        if ( teamRaceJson == null )
            return false;

        if ( ResultMgr.instanceNoCreate == null )
            ResultMgr.newInstance.initialize();

        System.Collections.IDictionary teamRaceDictionary = MiniJSON.Json.Deserialize(teamRaceJson) as System.Collections.IDictionary;
        

        ResultMgr resultMgr = ResultMgr.instance;
        // Both IDs are read as 64-bit values, and a missing key converts to 0.
        resultMgr.temp_info.floor_id = System.Convert.ToInt64(teamRaceDictionary["floor_id"]);
        resultMgr.temp_info.room_id = System.Convert.ToInt64(teamRaceDictionary["room_id"]);
        resultMgr.temp_info.costume_id = System.Convert.ToInt32(teamRaceDictionary["costume_id"]);

        return true;
    }

    // セーブデータ削除
    private void _deleteSaveData(string[] _path_list)
    {
        // Deletes each name in turn. Absent files are skipped, but an exception from File.Delete
        // stops the loop and leaves the later names in place.
        foreach (string path in _path_list)
        {
            _deleteSaveData(path);
        }
    }

    /// <summary>
    /// Checking existence first makes deleting a file that was never written a silent no-op.
    /// </summary>
    private void _deleteSaveData(string _path)
    {
        if (!_isExistSaveData(_path))
            return;

        string path = _getFilePath(_path);
        System.IO.File.Delete(path);
        UnityEngine.Debug.Log("Delete Save Data: " + _path);
    }

    //ID保存
    private void saveID(proto.UserInfo _data)
    {
        // Callback attached in initialize. It writes only the invite ID into its own file and then
        // detaches itself, so later user-info updates do not rewrite it. A null argument returns
        // early and leaves the handler attached for the next call.
        if ( _data == null )
        {
            return;
        }

        // The ID file holds a single-key object, which getInviteID reads back under the same
        // "inviteid" key.
        Dictionary<string, object> saveJson = new Dictionary<string, object>();
        saveJson.Add("inviteid", _data.inviteid);

        _save(SAVE_ID_FILE_NAME, MiniJSON.Json.Serialize(saveJson));

        Dbg.Log( "Save ID:" + _data.inviteid );

        // イベント解除
        GameMgr.instance.onUserInfoReceiveCallback -= saveID;
    }

    //ID読み込み
    public string getInviteID()
    {
        // Returns the saved invite ID, or string.Empty when the file is absent or empty, is not a
        // JSON object, or lacks the key.
        string idJson = _load(SAVE_ID_FILE_NAME);
        if (idJson == null || idJson.Length <= 0)
        {
            return string.Empty;
        }

        System.Collections.IDictionary saveJson = null;
        // Only parsing and the key lookup are inside the try; _load above runs outside it, so an
        // exception while reading or decoding the file reaches the caller.
        try
        {
            saveJson = MiniJSON.Json.Deserialize(idJson) as System.Collections.IDictionary;

            if ( saveJson == null )
                return string.Empty;

            // A missing key gives null here, and the resulting NullReferenceException is caught
            // below and becomes string.Empty; a non-string value is returned as its ToString text.
            return saveJson["inviteid"].ToString();
        }
        catch
        {
            return string.Empty;
        }
    }
};
