/*
 * Collects the constants, folder names and string-to-enum conversions that the asset bundle tools
 * and loaders share. The path helpers build locations from Application.dataPath. File tables go
 * under Resources/AssetBundleTable, while settings folders sit beside the data folder, one level
 * up. Table text is turned into the nested enums through Global.parseEnum, each call passing its
 * own default value, or into one of the listed Unity object types, with System.Object returned for
 * unknown type names. The extension helpers return an empty string for null or empty names, so
 * callers never get a bare extension back.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// アセットバンドル定義
/// </summary>
public class AssetBundleDef
{
    /// <summary>
    /// アセットバンドル拡張子
    /// @note   「.unity3d」に設定していると、プレイヤーにいれるときに拡張子を変えないと、Unityがどう「.unity3d」をインポートしようとする
    /// @note   「.bytes」に設定すると、テキストになる
    /// </summary>
    public static readonly string ASSETBUNDLE_EXTENSION = ".bytes";

    /// <summary>
    /// テキステーブルの区切り文字
    /// </summary>
    public static readonly string TEXT_SEPARATE = ",";

    // ================================================================================
    // ファイルテーブル定義
    // ================================================================================

    /// <summary>
    /// ファイルテーブルフォルダ名
    /// </summary>
    public static readonly string FILETABLE_FOLDER_NAME = "AssetBundleTable";

    /// <summary>
    /// ファイルテーブル拡張子
    /// </summary>
    public static readonly string FILETABLE_EXTENSION = ".txt";

    /// <summary>
    /// csvテーブル拡張子
    /// </summary>
    public static readonly string CSVTABLE_EXTENSION = ".csv";

    // ================================================================================
    // ツール内定義
    // ================================================================================
    /// <summary>
    /// プロジェクト内リソースフォルダ名
    /// </summary>
    public static readonly string RESOURCES_FOLDER_NAME = "Resources";

    /// <summary>
    /// ツール設定フォルダ名
    /// </summary>
    public static readonly string SETTING_FOLDER_NAME = "ToolSettings/AssetBundleEditorSettings/Android";

    /// <summary>
    /// SCENEのツール設定フォルダ名
    /// </summary>
    public static readonly string SCENE_SETTING_FOLDER_NAME = "ToolSettings/SimpleSceneListSettings";

    /// <summary>
    /// SCENE_FILEの出力先フォルダ名
    /// </summary>
    public static readonly string SCENE_SETTING_DISTINATIONFOLDER_NAME = "scene_asset_table";

    /// <summary>
    /// ツール設定ファイル名
    /// </summary>
    public static readonly string SETTING_FILE_NAME = "settings_master.csv";

    /// <summary>
    /// ツール設定ファイル名
    /// </summary>
    public static readonly string SETTING_FILE_LOACL_NAME = "settings_local.csv";

    /// <summary>
    /// ダウンロードするためのファイル出力フォーマット
    /// cpkバージョン	ファイルパス	ファイルバージョン	ファイルチェック番号	bundle化前のファイル名	bundle化前のファイル番号	bundle化前のファイル名	bundle化前のファイル番号
    /// </summary>
    public static readonly string PATCH_LIST_FORMAT = "{0},{1},{2},{3},{4},{5},{6},{7}";


    /// <summary>
    /// AssetBundleを取得するNameリストファイル名
    /// </summary>
    public static readonly string SCENE_SETTING_FILE_NAME = "scene_setting.csv";

    /// <summary>
    /// ダウンロードするためのリストファイル名
    /// </summary>
    public static readonly string PATCH_LIST_FILE_NAME = "patch.txt";
    /// <summary>
    /// ダウンロードするためのリストファイル名
    /// </summary>
    public static readonly string PATCH_LIST_FILE_LOCAL_NAME = "patch_local.txt";


    /// <summary>
    /// 空文字
    /// </summary>
    public static readonly string TAG_EMPTY = string.Empty;
    /// <summary>
    /// Both ConvertString2ObjectType and CheckObjectType consult this list, but in different ways.
    /// ConvertString2ObjectType matches the short Type.Name, so "Texture2D" matches and
    /// "UnityEngine.Texture2D" does not. CheckObjectType compares Type objects exactly. Adding a
    /// type here makes both accept it.
    /// </summary>
    public static readonly System.Type[] OBJECT_TYPE = new System.Type[]{
	                                                  		typeof(GameObject),
	                                                  		typeof(AnimationClip),
	                                                  		typeof(AudioClip),
	                                                  		typeof(Texture),
	                                                  		typeof(Texture2D),
	                                                  		typeof(Texture3D),
	                                                  		typeof(TextAsset),
														    typeof(Material),
														    typeof(Shader),
    };

    /// <summary>
    /// アセットバンドルのファイル名を取得
    /// </summary>
    /// <param name="a_file_name"></param>
    /// <returns></returns>
	public static string ConvertAssetBundleFileName(string a_file_name )
	{
		// A null or empty name yields string.Empty rather than ".bytes", so a missing name cannot
		// become a file made only of the extension; "ui_common" becomes "ui_common.bytes".
		if( string.IsNullOrEmpty( a_file_name ) == true )
		{
			return string.Empty;
		}
		return a_file_name + ASSETBUNDLE_EXTENSION;
	}

    /// <summary>
    /// テーブルファイルの名前を取得
    /// </summary>
    /// <param name="a_file_name"></param>
    /// <returns></returns>
	public static string ConvertTableFileName( string a_file_name )
	{
		// The same rule applies with ".txt": "scene01" becomes "scene01.txt", and null becomes "".
		if( string.IsNullOrEmpty( a_file_name ) == true )
		{
			return string.Empty;
		}
		return a_file_name + FILETABLE_EXTENSION;
	}

    /// <summary>
    /// テーブルファイル名のパス作成
    /// </summary>
    /// <returns></returns>
	public static string GetFileTablePath()
	{
		// Only the relative folder name is returned, with no Resources or data path in front,
		// unlike the overload below, which builds the absolute path on disk.
		return FILETABLE_FOLDER_NAME;
	}

	/// <summary>
    /// フォルダがなかったら作る
    /// </summary>
    /// <param name="a_remake_folder"></param>
    /// <returns></returns>
	public static string GetFileTablePath( bool a_remake_folder )
	{
        // The result is Application.dataPath/Resources/AssetBundleTable.
        string path = Application.dataPath;
	
		path        = Path.Combine( path, RESOURCES_FOLDER_NAME );
		path        = Path.Combine( path, FILETABLE_FOLDER_NAME );

		// The folder is created only when it is missing and the caller asked for it; otherwise the
		// path is returned even if nothing exists there, so callers that pass false must check
		// existence themselves.
		if( (!Directory.Exists( path )) && (a_remake_folder == true) )
        {
            Directory.CreateDirectory(path);
        }
		return path;
	}

    /// <summary>
    /// 設定ファイルのパスを取得
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
	static public bool GetSettingDirectoryPath( ref string path, bool make )
	{
		// Application.dataPath points at the Assets folder in the editor, so its parent directory
		// places the settings outside Assets, next to it.
		path = Path.GetDirectoryName( Application.dataPath );
		
		// SETTING_FOLDER_NAME is a non-empty readonly string, so this branch is the one taken; the
		// else branch would only check that the parent folder exists.
		if( string.IsNullOrEmpty( SETTING_FOLDER_NAME ) == false )
		{
			path = Path.Combine( path, SETTING_FOLDER_NAME );
            if (Directory.Exists(path) == false)
			{
                // When make is false and the folder is missing, the method returns false but path
                // still holds the combined location, so a caller gets the intended path even on
                // failure.
                if (make == true)
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }
			}
		}
		else
		{
            if (Directory.Exists(path) == false)
			{
				return false;
			}
		}
		// A true result means the folder either already existed or was just created.
		return true;
	}

    /// <summary>
    /// 設定ファイルのパスを取得
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
	static public bool GetSettingDirectoryPath( ref string path , string custom_setting_folder_name , bool a_make )
	{
		// This works like the overload above, but the folder comes from the caller. A null or
		// empty name means the parent of the data folder itself is checked, and it is never
		// created.
		path = Path.GetDirectoryName( Application.dataPath );
		
		if( string.IsNullOrEmpty( custom_setting_folder_name ) == false )
		{
			path = Path.Combine( path, custom_setting_folder_name );
            if (Directory.Exists(path) == false)
            {
                if (a_make == true)
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }
            }
		}
		else
		{
            if (Directory.Exists(path) == false)
			{
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// アセットバンドルの種類に変換
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public System.Type ConvertString2ObjectType( string name ) {
        // This is a linear scan comparing the short type name with CompareTo. Any name not in
        // OBJECT_TYPE, such as "Sprite", yields typeof(System.Object). The name must not be null.
        foreach( System.Type type in OBJECT_TYPE ) {
            if( name.CompareTo( type.Name ) == 0 ) {
                return type;
            }
        }
        return typeof( System.Object );
    }

    /// <summary>
    /// リソースタイプに変換
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public RESOURCE_TYPE ConvertString2ResourceType( string name ) {
        // RESOURCE_TYPE.Other is passed to Global.parseEnum alongside the name as its default.
        return Global.parseEnum<RESOURCE_TYPE>( name , RESOURCE_TYPE.Other );
    }

    /// <summary>
    /// アセットバンドルのテーブルコマンド
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public ASSETBUNDLE_TABLE_COMMAND ConvertString2AssetBundleTableCommand( string name ) {
        return Global.parseEnum<ASSETBUNDLE_TABLE_COMMAND>( name , ASSETBUNDLE_TABLE_COMMAND.None );
    }

    /// <summary>
    /// アセットバンドルロード種類を取得
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public ASSETBUNDLE_LOAD_TYPE ConvertString2AssetbundleLoadType( string name ) {
        // 改行コードを取り除く 
        name = name.Replace(System.Convert.ToChar(13).ToString(), string.Empty ).Replace(System.Convert.ToChar(10).ToString(), string.Empty );

        // Once the CR and LF are gone, "Immediate\r" parses as Immediate; None is the default
        // handed to Global.parseEnum.
        return Global.parseEnum<ASSETBUNDLE_LOAD_TYPE>( name , ASSETBUNDLE_LOAD_TYPE.None );
    }

    /// <summary>
    /// シーンテーブルのコマンド
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public SCENE_TABLE_COMMAND ConvertString2SceneTableCommand( string name ) {
        // 改行コードを取り除く 
        name = name.Replace(System.Convert.ToChar(13).ToString(), string.Empty ).Replace(System.Convert.ToChar(10).ToString(), string.Empty );

        // The same stripping means "Scene\r\n" compares as "Scene"; SCENE_TABLE_COMMAND.None is
        // the default passed.
        return Global.parseEnum<SCENE_TABLE_COMMAND>( name , SCENE_TABLE_COMMAND.None );
    }

    /// <summary>
    /// シーン終了時の解放
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public SCENE_END_RELEASE ConvertString2SceneEndRelease( string name ) {
        // 改行コードを取り除く 
        name = name.Replace(System.Convert.ToChar(13).ToString(), string.Empty ).Replace(System.Convert.ToChar(10).ToString(), string.Empty );

        // Remain is the default passed here, so bundles are kept at scene end unless the text says
        // Release.
        return Global.parseEnum<SCENE_END_RELEASE>( name , SCENE_END_RELEASE.Remain );
    }

    /// <summary>
    /// シーン分割
    /// </summary>
    static public DIVIDE_TYPE ConvertString2DivideType( string name ) {
        // Unlike the three converters above, no CR/LF stripping happens here before parsing;
        // DIV_ON is the default passed.
        return Global.parseEnum<DIVIDE_TYPE>( name , DIVIDE_TYPE.DIV_ON );
    }

    /// <summary>
    /// バンドル分割
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public PACK_TYPE ConvertString2PackType( string name ) {
        // PACK_BIN, one file for everything, is the default passed.
        return Global.parseEnum<PACK_TYPE>( name , PACK_TYPE.PACK_BIN );
    }

    /// <summary>
    /// ヘッダー有無タイプ
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static public HEADER_TYPE ConvertString2HeaderType( string name ) {
        // EXIST is the default passed, so a table is assumed to have a header unless it says NON.
        return Global.parseEnum<HEADER_TYPE>( name , HEADER_TYPE.EXIST );
    }

    /// <summary>
    /// タイプに登録されているタイプかチェック
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    static public bool CheckObjectType( System.Type type ) {
        // Types are compared by reference, so derived types do not count: Texture2D passes because
        // it is listed, but RenderTexture, which derives from Texture, returns false.
        foreach( System.Type _type in OBJECT_TYPE ) {
            if( _type == type ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 拡張子がちゃんとファイルテーブルになっているかチェック
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    static public bool CheckFileTable( string fileName ) {
        // Contains checks the whole name rather than its ending, case-sensitively, so
        // "a.txt.bytes" passes and "table.TXT" does not.
        if( fileName.Contains( FILETABLE_EXTENSION ) == true ) {
            return true;
        }
        return false;
    }

    // ================================================================================
    // ENUM定義
    // ================================================================================

    /// <summary>
    /// リソースタイプ
    /// </summary>
    public enum RESOURCE_TYPE
    {
        Font,           /// フォント
        ResidentModel,  /// キャラクター（常駐化したいモデル）
        Model,          /// キャラクター
        Script,         /// スクリプト
        Material,       /// マテリアル
        TextAsset,      /// ファイル類
        Texture,        /// テクスチャ
        GameObject,     /// ゲームオブジェクト
        Other,          /// その他各種データ
    }

    /// <summary>
    /// アセットバンドルテーブルコマンド
    /// </summary>
    public enum ASSETBUNDLE_TABLE_COMMAND
    {
        FileInfo,           /// ファイル情報
        None,               /// なし
    }

    /// <summary>
    /// アセットバンドルロードの種類
    /// </summary>
    public enum ASSETBUNDLE_LOAD_TYPE
    {
        Immediate,      /// 即時ロード
        Retain,         /// 保持して、ロード
        None,           /// なし
    }

    /// <summary>
    /// シーンテーブルのコマンド
    /// </summary>
    public enum SCENE_TABLE_COMMAND
    {
        Scene,              /// シーン
        LoadInfo,           /// ロード情報
        None,               /// なし
    }

    /// <summary>
    /// シーン終了時の解放
    /// </summary>
    public enum SCENE_END_RELEASE
    {
        /// <summary>
        /// Remain, the second member, is what ConvertString2SceneEndRelease passes as its default.
        /// </summary>
        Release,     /// 解放
        Remain,      /// 保持
    }

    /// <summary>
    /// 分割タイプ
    /// </summary>
    public enum DIVIDE_TYPE
    {
        DIV_OFF,    /// 分割しない
        DIV_ON,     /// 分割する
    }

    /// <summary>
    /// バンドル分割
    /// </summary>
    public enum PACK_TYPE
    {
        PACK_BIN,    /// 1ファイルで固める
        PACK_BUNDLE, /// バンドル単位で固める
    }

    /// <summary>
    /// ヘッダー有無タイプ
    /// </summary>
    public enum HEADER_TYPE
    {
        NON,     /// ヘッダーなし
        EXIST,   /// ヘッダーあり
    }

    /// <summary>
    /// The nested types in this class include no converter for this enum.
    /// </summary>
    public enum ENCODE_TYPE
    {
        Normal,   // 通常
        Encode,   // 暗号
    }
}
