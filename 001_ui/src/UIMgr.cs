using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI管理:2D(NGUI)が主な対象.
/// </summary>
public class UIMgr
{
	//=============================================
	// 定数.
	//=============================================
	/** UIのアセットが格納されているディレクトリ.  */
	private static readonly string UI_ASSETS_PATH = "03_UI_Assets/";

	//=============================================
	// メソッド.
	//=============================================
	/// <summary>
	/// UIの非同期生成.
	/// </summary>
	/// <param name="UIName">生成するUIのリソース名.</param>
	/// <param name="anchor">UIをぶら下げる場所.</param>
	/// <param name="L">UIを配置する処理優先順位.</param>
	/// <param name="I_Callback">生成完了時に呼ばれるコールバック.</param>
	/// <param name="I_CallbackParam">コールバックに渡すユーザーデータ.</param>
	public static void create2DAsync( string UIName, Global.ANCHOR anchor, Global.LAYER L, Action<GameObject> I_Callback, object I_CallbackParam = null )
	{
		// All overloads resolve the folder from the name itself, so callers pass only the resource
		// name.
		GameObjectMgr.create2DAsync( UIName, getAssetPath( UIName ), anchor, L, I_Callback, I_CallbackParam, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	/// <summary>
	/// UIの非同期生成.
	/// </summary>
	/// <param name="UIName">生成するUIのリソース名.</param>
	/// <param name="pos">UIの座標.</param>
	/// <param name="rot">UIの回転.</param>
	/// <param name="anchor">UIをぶら下げる場所.</param>
	/// <param name="L">UIを配置する処理優先順位.</param>
	/// <param name="I_Callback">生成完了時に呼ばれるコールバック.</param>
	/// <param name="I_CallbackParam">コールバックに渡すユーザーデータ.</param>
	public static void create2DAsync( string UIName, Vector3 pos, Quaternion rot, Global.ANCHOR anchor, Global.LAYER L, Action<GameObject> I_Callback, object I_CallbackParam )
	{
		GameObjectMgr.create2DAsync( UIName, getAssetPath( UIName ), pos, rot, anchor, L, I_Callback, I_CallbackParam, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	/// <summary>
	/// UIの非同期生成.
	/// </summary>
	/// <param name="UIName">生成するUIのリソース名.</param>
	/// <param name="parent_trans">親のトランスフォーム.</param>
	/// <param name="I_Callback">生成完了時に呼ばれるコールバック.</param>
	/// <param name="I_CallbackParam">コールバックに渡すユーザーデータ.</param>
	public static void create2DAsync( string UIName, Transform parent_trans, Action<GameObject> I_Callback, object I_CallbackParam )
	{
		GameObjectMgr.create2DAsync( UIName, getAssetPath( UIName ), parent_trans, I_Callback, I_CallbackParam, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	/// <summary>
	/// UIの非同期生成.
	/// </summary>
	/// <param name="UIName">生成するUIのリソース名.</param>
	/// <param name="pos">座標.</param>
	/// <param name="rot">回転.</param>
	/// <param name="parent_trans">親のトランスフォーム.</param>
	/// <param name="I_Callback">生成完了時に呼ばれるコールバック.</param>
	/// <param name="I_CallbackParam">コールバックに渡すユーザーデータ.</param>
	public static void create2DAsync( string UIName, Vector3 pos, Quaternion rot, Transform parent_trans, Action<GameObject> I_Callback, object I_CallbackParam )
	{
		GameObjectMgr.create2DAsync( UIName, getAssetPath( UIName ), pos, rot, parent_trans, I_Callback, I_CallbackParam, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	/// <summary>
	/// リソースのパスを取得.
	/// </summary>
	/// <param name="name">UIのリソース名.</param>
	/// <returns>アセットのパス.</returns>
	public static string getAssetPath( string name )
	{
		string path = UI_ASSETS_PATH;
		List<string> dir_list = new List<string>();

		// The name is split at each underscore, and every piece but the last becomes a folder.
		// When the last piece is a plain integer, the piece before it is dropped as well, so
		// numbered variants share a folder.
		for ( int i=0 ; i<name.Length ; i++ )
		{
			int start_num = i;
			// i becomes the underscore position; the loop increment then steps past it to the
			// start of the next piece.
			i = name.IndexOf( '_', i );

			if ( i < 0 )
			{
				int num;
				// Example: "Loading_Load01" gives "03_UI_Assets/Loading/Loading_Load01", while
				// "Shop_Item_01" gives "03_UI_Assets/Shop/Shop_Item_01", since "01" parses and
				// "Item" is removed. A name with no underscore keeps nothing, even if it is all
				// digits.
				if ( dir_list.Count > 0 && int.TryParse( name.Substring( start_num ), out num ) )
				{
					dir_list.RemoveAt( dir_list.Count - 1 );
				}
				break;
			}

			dir_list.Add( name.Substring( start_num, i-start_num ) );
		}

		for ( int i=0 ; i<dir_list.Count ; i++ )
		{
			path += dir_list[i] + "/";
		}
		// The full original name is appended as the file part, underscores included. An empty name
		// yields just the root folder.
		path += name;

		return ( path );
	}
}
