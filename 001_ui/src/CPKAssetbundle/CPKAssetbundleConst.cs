/*
 * Holds names, extensions and path rules for CPK packs and their table files, along with
 * converters used while reading those tables. Table paths are relative strings joined with "/",
 * while pack paths are absolute, under StorageUtil.installTargetPath/CPK. ConvertCPKPath,
 * ConvertString2Type and ConvertString2SceneID first strip CR and LF through trimEndSequence, so
 * values taken from the end of a text line still match. Unmatched type names give System.Object,
 * and unmatched scene names give SCENE_NULL.
 */
using System;
using System.IO;
using UnityEngine;

namespace CPKAssetbundle
{
    public class CPKAssetbundleConst
    {
        /// <summary>
        /// 圧縮パック拡張子
        /// </summary>
        public static readonly string cpk_extention = ".cpk";

        /// <summary>
        /// アセットバンドル拡張子
        /// </summary>
        public static readonly string assetbundle_extention = ".unity3d";

        /// <summary>
        /// ファイルテーブルフォルダ
        /// </summary>
        public static readonly string file_table_directory = "text/file_table";
        
        /// <summary>
        /// アセットバンドルを使用するテーブルフォルダ
        /// </summary>
        public static readonly string assetbundle_table_directory = "assetbundle_table";

        /// <summary>
        /// CPKシーンテーブル
        /// </summary>
        public static readonly string cpk_scene_table_directory = "cpk_scene_table";
        
        /// <summary>
        /// ファイルテーブル拡張子
        /// </summary>
        public static readonly string file_table_extention = ".txt";

        /// <summary>
        /// CPKファイルが置かれているインストール先のディレクトリ
        /// </summary>
        public static readonly string cpk_install_directory = StorageUtil.installTargetPath + "/CPK";

        /// <summary>
        /// CPKのダウンロード先ディレクトリ
        /// </summary>
        public static readonly string cpk_download_directory = "CPK";

        public static string GetResourceAssetBundleTablePath()
        {
            // The result is "text/file_table/assetbundle_table".
            return file_table_directory + "/" + assetbundle_table_directory;
        }

        public static string GetResourceCPKSceneTablePath()
        {
            // The result is "text/file_table/cpk_scene_table".
            return file_table_directory + "/" + cpk_scene_table_directory;
        }

        /// <summary>
        /// テーブル区切り文字 csv形式
        /// </summary>
        public static readonly string text_separate = ",";
    
        /// <summary>
        /// アセットバンドルが許容されるオブジェクトの種別
        /// </summary>
        public static readonly Type[] assetbundle_object_type = new Type[]
        {
            typeof( GameObject ),
            typeof( AnimationClip ),
            typeof( AudioClip ),
            typeof( Texture ),
            typeof( Texture2D ),
            typeof( Texture3D ),
            typeof( TextAsset ),
        };

        /// <summary>
        /// CPKファイルの名前を取得
        /// </summary>
        public static string ConvertCPKFileName( string file_name )
        {
            // A null or empty name gives ""; "map01" gives "map01.cpk".
            if( string.IsNullOrEmpty( file_name ) == true )
            {
                return string.Empty;
            }
            return file_name + cpk_extention;
        }

        /// <summary>
        /// CPKファイルのパスを取得
        /// </summary>
        public static string ConvertCPKPath( string file_name )
        {
			// trimEndSequence runs before the null check in ConvertCPKFileName, so file_name must
			// not be null. An empty name yields the CPK directory itself.
			file_name = trimEndSequence( file_name );

            // Like cpk_install_directory this adds the CPK subfolder. Example: "map01"
            // becomes installTargetPath/CPK/map01.cpk.
            return Path.Combine( cpk_install_directory, ConvertCPKFileName( file_name ) );
        }

        /// <summary>
        /// 文字をTypeに変換
        /// </summary>
        public static Type ConvertString2Type( string name )
        {
            name = trimEndSequence( name );

            // The short type name is compared. Material and Shader are in
            // AssetBundleDef.OBJECT_TYPE but not in this list, so here they yield System.Object.
            foreach( Type type in assetbundle_object_type )
            {
                // アセットの種類が登録済みの種類に含まれているかチェック
                if( name.CompareTo( type.Name ) == 0 )
                {
                    return type;
                }
            }
            return typeof( System.Object );
        }

        /// <summary>
        /// 文字をSCENE_IDに変換
        /// </summary>
        public static scene.SCENE_ID ConvertString2SceneID( string name )
        {
            name = trimEndSequence( name );

            if( string.IsNullOrEmpty( name ) == false )
            {
                // Integer values from 0 up to the name count minus 2 are cast to SCENE_ID, and
                // each one's ToString is compared with the name. With five declared names, for
                // example, values 0 to 3 are checked and the last name is not.
                for( int i = 0 ; i < Enum.GetNames(typeof( scene.SCENE_ID )).Length - 1; ++i )
                {
                    scene.SCENE_ID scene_id = (scene.SCENE_ID)i;

                    if( name.CompareTo( scene_id.ToString() ) == 0 )
                    {
                        return (scene.SCENE_ID)i;
                    }
                }
            }
            return scene.SCENE_ID.SCENE_NULL;
        }

		/// <summary>
		/// 改行コードを取り除く
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string trimEndSequence( string name )
		{
			// Every CR and LF anywhere in the string is removed, and nothing else is, so
			// "Scene\r\n" becomes "Scene" while spaces stay. The name must not be null.
			return name.Replace(Convert.ToChar(13).ToString(), string.Empty).Replace(Convert.ToChar(10).ToString(), string.Empty);
		}
    }
}
