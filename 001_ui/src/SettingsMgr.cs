/*
 * Builds the game's settings object and fills it from a key/value settings file. On the first
 * call, initialize creates the Settings object, takes the login UUID from PlayerPrefs or a new
 * GUID, and fixes OS, carrier, market and language. Every call then loads the settings file
 * asynchronously through FileLoader and parses it with loadSettings, which reports true to the
 * callback. Derived properties combine the parsed fields into bridge URLs, a game ID and a market
 * name, so they give useful results only after the load has finished.
 */
using UnityEngine;


public sealed class SettingsMgr : TSingleton<SettingsMgr> {

	public class Settings {
		public string login_php_host;
		public string login_php_root;
		public string login_php_port;
		public bool login_php_https;
		public string auth_check;
		public string share_code_verify;
		public string auth_select;
		public string login_uuid;
		public string login_id;
		public string login_pw;
		public string login_clver;
		public int os;
		public int carrier;
		public int market;
		public int lang;
		public string device;
		public string token;
		public string os_ver;
		public string res_patch_url;
		public string res_img_url;
		public string res_cpk_url;
		public bool bridge_release;
		public string bridge_type_id;
		public string bridge_master_game_id;
		public string bridge_master_url;
		public string bridge_test_game_id;
		public string bridge_test_url;
		public string bridge_result_url;
		public bool enable_smart_beat;
		public bool advertise_release;
		public bool download_patch;
		public bool galbelia;

		public string info_url;
		public string ui_font_name;
		public string ui_font_path;
		public string smart_beat_key;
		public bool tag_use;
		public string coin_name;	// 有償通貨の表示名


		// 他の Setting に分けてもいい
		public string bridgeGameId {
			// bridge_release chooses between the master and test values. bridgeUrl below makes the
			// same choice, so the ID and URL always come from the same side.
			get{ return (bridge_release)? bridge_master_game_id: bridge_test_game_id; }
		}
		public string bridgeUrl {
			get{ return (bridge_release)? bridge_master_url: bridge_test_url; } 
		}
		public string marketName {
			get{ return StrTable.getString( StrTable.MAIN_ID.COMMON, 50, (int)market ); } 
		}

		public bool isBrowserMarket {
			get{
				// Reads market from the SettingsMgr singleton's settings, not from this object's
				// field, so the manager must exist. WEBGL, SQUARE_ZENVIVEL_ACCOUNT and YAHOO count
				// as browser markets.
				switch( (MARKET_TYPE)TSingleton<SettingsMgr>.instanceNoCreate.settings.market ) {
					case MARKET_TYPE.WEBGL:
					case MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT:
					case MARKET_TYPE.YAHOO:
						return true;
					default:
						return false;
				}
			}
		}
	}


	private static readonly string SETTINGS_FILE_PATH = "settings/settings.cfg";


	private Settings m_settings;


	public Settings settings {
		get{ return m_settings; }
	}
	// UI設定ファイルのフォント名
	public string ui_font_name {
		get{ return ( m_settings != null )? m_settings.ui_font_name: null; }
	}
	// UIフォントのフルパス
	public string ui_font_path {
		get{ return ( m_settings != null )? m_settings.ui_font_path: null; }
	}
	public string bridgeRegisterUrl {  // Unity から呼び出す場合
		get {
			// A URL is built only on the listed platforms; on any other platform, or before
			// initialize, the result is empty. The template's {UUID}, {gameId} and {typeId}
			// placeholders are filled from the login UUID, the chosen game ID and bridge_type_id.
			// For example, a template ending in id={UUID} with UUID abc becomes id=abc.
			if( m_settings != null && ( Application.platform == RuntimePlatform.Android ||
										Application.platform == RuntimePlatform.WindowsEditor ||
										Application.platform == RuntimePlatform.IPhonePlayer ||
										Application.platform == RuntimePlatform.OSXPlayer ||
										Application.platform == RuntimePlatform.OSXEditor ||
										Application.platform == RuntimePlatform.WebGLPlayer ) )
			{
				string url = string.Empty;

				url = m_settings.bridgeUrl.Replace( "{UUID}", m_settings.login_uuid ).Replace( "{gameId}", m_settings.bridgeGameId ).Replace( "{typeId}", m_settings.bridge_type_id );

				// With galbelia set, the master URL and game ID are always used, whatever
				// bridge_release says.
				if(m_settings.galbelia){
					url = m_settings.bridge_master_url.Replace( "{UUID}", m_settings.login_uuid ).Replace( "{gameId}", m_settings.bridge_master_game_id ).Replace( "{typeId}", m_settings.bridge_type_id );
				}

				return url;
			}
			return string.Empty;
		}
	}
	public string bridgeUpdateUrl {  // JavaScript から呼び出す場合
		get{
			// Replace swaps every occurrence of reg, wherever it appears, for update, so a path
			// segment /reg/ becomes /update/. The register URL is computed twice, once for the
			// check and once for the result.
			return ( string.IsNullOrEmpty(bridgeRegisterUrl) )? string.Empty: bridgeRegisterUrl.Replace("reg","update");
		}
	}
	public string bridgeResultUrl {
		// Only {gameId} is filled here. Unlike bridgeRegisterUrl, this has no platform check and
		// reads m_settings directly, so initialize must have run.
		get{ return m_settings.bridge_result_url.Replace( "{gameId}", m_settings.bridgeGameId ); }
	}

	private BRIDGE_CHANNEL_TYPE GetWebGLChannel()
	{
		BRIDGE_CHANNEL_TYPE type = BRIDGE_CHANNEL_TYPE.NONE;

		string channel_id = null;

		int value = 0;

		if( int.TryParse( channel_id, out value )) {
			return (BRIDGE_CHANNEL_TYPE)value;
		}

		return type;
	}


	private MARKET_TYPE BridgeChannelToMarket( BRIDGE_CHANNEL_TYPE type )
	{
		// Only YAHOO and SQUARE_ZENVIVEL_ACCOUNT have their own market; every other channel, NONE
		// included, maps to WEBGL.
		switch( type ) {
			case BRIDGE_CHANNEL_TYPE.YAHOO: return MARKET_TYPE.YAHOO;
			case BRIDGE_CHANNEL_TYPE.SQUARE_ZENVIVEL_ACCOUNT: return MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT;
		}
		return MARKET_TYPE.WEBGL;
	}


	// 初期化
	public void initialize( System.Action<bool> callback )
	{
		// The object is built only on the first call. A later initialize keeps the UUID and fixed
		// values and reparses the file over the same object, so keys missing from the file keep
		// their earlier values.
		if( m_settings == null ) {
			m_settings = new Settings();
			// The UUID is read from PlayerPrefs under an encrypted key and decrypted. The key from
			// Global.key_uuid is tried first, then Global.key_pre_uuid, and a new GUID is made
			// only if both give an empty string. This method does not write the new GUID back.
			m_settings.login_uuid = AES2.DecryptRJ256( PlayerPrefs.GetString( AES2.EncryptRJ256(Global.key_uuid) ) );
			if( string.IsNullOrEmpty( m_settings.login_uuid )) {
				m_settings.login_uuid = AES2.DecryptRJ256( PlayerPrefs.GetString( AES2.EncryptRJ256(Global.key_pre_uuid) ) );
				if( string.IsNullOrEmpty( m_settings.login_uuid ))
					m_settings.login_uuid = System.Guid.NewGuid().ToString();
			}
			// システムから取得できるの
			m_settings.os = (int)OS_TYPE.ANDROID;
			m_settings.carrier = (int)CARRIER_TYPE.APPLICATION;
			m_settings.market  = (int)MARKET_TYPE.AMAZON;
			m_settings.lang = (int)LANG_TYPE.JP;
			m_settings.device = SystemInfo.deviceModel;
			m_settings.token = string.Empty;
			m_settings.os_ver = SystemInfo.operatingSystem;
		}

		load( SETTINGS_FILE_PATH, callback );
	}

	// ファイル読み込み
	private void load( string file_path, System.Action<bool> callback )
	{
		System.Action<bool> end_callback = callback;

		// The file is read asynchronously, so the callback runs later. If the loaded object is not
		// a TextAsset, it reports false and the settings keep the values set in initialize.
		ServiceLocator<FileLoader>.instanceNoCreate.loadAsync( file_path, delegate( string file_name, UnityEngine.Object obj )
			{
				UnityEngine.TextAsset textAsset = obj as UnityEngine.TextAsset;

				if( textAsset == null ){
					Dbg.LogError( "SettingsMgr::load: not found! file_name=" + file_name );
					if( end_callback != null )
						end_callback( false );
					return;
				}

				loadSettings( textAsset.text, end_callback );
			}
		);
	}

	// ファイル解析
	private void loadSettings( string text, System.Action<bool> callback )
	{
		CSV csv = new CSV();
		csv.setData( text );

		// Each row holds a key in its first cell and its value in the next. Blank keys and keys
		// starting with # are skipped, and unknown keys are ignored. nextLine runs for every row,
		// so skipped rows do not stall the loop. Fields with no case here, such as res_patch_url
		// or info_url, stay null.
		while( !csv.isLineEnd() ) {
			string key = csv.popString( string.Empty );
			if( key.CompareTo( string.Empty ) != 0 && key[0] != '#' ) {
				switch( key ) {
				case "login_php_host":		m_settings.login_php_host = csv.popString( string.Empty ); break;
				case "login_php_root":		m_settings.login_php_root = csv.popString( string.Empty ); break;
				case "login_php_port":		m_settings.login_php_port = csv.popString( string.Empty ); break;
				case "login_php_https":		m_settings.login_php_https = csv.popBool( false ); break;
				case "auth_check":			m_settings.auth_check = csv.popString( string.Empty ); break;
				case "login_id":			m_settings.login_id = csv.popString( string.Empty ); break;
				case "login_pw":			m_settings.login_pw = csv.popString( string.Empty ); break;
				case "login_clver":			m_settings.login_clver = csv.popString( string.Empty ); break;
				case "bridge_release":		m_settings.bridge_release = csv.popBool( false ); break;
				case "bridge_master_game_id":		m_settings.bridge_master_game_id = csv.popString( string.Empty ); break;
				case "bridge_master_url":			m_settings.bridge_master_url = csv.popString( string.Empty ); break;
				case "bridge_test_game_id":			m_settings.bridge_test_game_id = csv.popString( string.Empty ); break;
				case "bridge_test_url":				m_settings.bridge_test_url = csv.popString( string.Empty ); break;
				case "bridge_result_url":			m_settings.bridge_result_url = csv.popString( string.Empty ); break;
				case "share_code_verify":		m_settings.share_code_verify = csv.popString( string.Empty ); break;
				case "auth_select":				m_settings.auth_select = csv.popString( string.Empty ); break;
				case "bridge_type_id_for_android":		m_settings.bridge_type_id = csv.popString( string.Empty ); break;
				// A true galbelia also switches the market, so the value set at startup is replaced.
				case "galbelia":							m_settings.galbelia = csv.popBool( false ); if( m_settings.galbelia ) m_settings.market =(int)MARKET_TYPE.SQUARE_ZENVIVEL_ACCOUNT; break;
				case "advertise_release":				m_settings.advertise_release = csv.popBool( false ); break;
				case "download_patch":					m_settings.download_patch = csv.popBool( false ); break;
				case "ui_font_name":					m_settings.ui_font_name = csv.popString( string.Empty ); break;
				case "ui_font_path":					m_settings.ui_font_path = csv.popString( string.Empty ); break;
				case "smart_beat_key":					m_settings.smart_beat_key = csv.popString( string.Empty ); break;
				case "tag_use":							m_settings.tag_use = csv.popBool( false ); break;
				case "coin_name":						m_settings.coin_name = csv.popString( string.Empty ); break;




				}
			}
			csv.nextLine();
		}

		// Parsing never reports failure, so reaching this point always gives true.
		if( callback != null ) callback( true );
	}
}
