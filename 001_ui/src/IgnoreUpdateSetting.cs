/*
 * Loads two lists of integer IDs, one of scene IDs and one of protocol method IDs, from CSV
 * settings files, and answers whether a given ID is in either list. initialize clears both lists
 * and starts both asynchronous loads through FileLoader. Each load adds the first column of every
 * row to its list. The two completion handlers share two flag pairs, and whichever finishes second
 * calls back with true only when both files loaded.
 */
using System.Collections.Generic;
using UnityEngine;


public sealed class IgnoreUpdateSetting : TSingleton<IgnoreUpdateSetting>
{
	private List<int> m_ignore_scene_id_list = new List<int>();
	private List<int> m_ignore_proto_id_list = new List<int>();

	public bool isIgnoreSceneID(scene.SCENE_ID scene_id){ return m_ignore_scene_id_list.Contains((int)scene_id); }
	public bool isIgnoreProtoID(proto.PROTO_METHOD_DEF proto_id){ return m_ignore_proto_id_list.Contains((int)proto_id); }

	private static readonly string IGNORE_SCENE_SETTINGS_PATH = "settings/ignore_check_scene.csv";
	private static readonly string IGNORE_PROTO_SETTINGS_PATH = "settings/ignore_check_proto.csv";

	public void initialize( System.Action<bool> callback)
	{
		System.Action<bool> end_callback = callback;

		m_ignore_scene_id_list.Clear();
		m_ignore_proto_id_list.Clear();

		// Item1 marks that a load has reported and Item2 holds its result. Both handlers capture
		// both tuples, so each can see the other's state. Example: the scene load succeeds and the
		// proto load fails, so the second handler to run calls back with false.
		CSharpExtension.Tuple<bool,bool> is_ignore_scene_load = new CSharpExtension.Tuple<bool,bool>(false,false);
		CSharpExtension.Tuple<bool,bool> is_ignore_proto_load = new CSharpExtension.Tuple<bool,bool>(false,false);
		load(IGNORE_SCENE_SETTINGS_PATH,m_ignore_scene_id_list,delegate(bool result){
			is_ignore_scene_load.Item1 = true;
			is_ignore_scene_load.Item2 = result;
			if( is_ignore_scene_load.Item1 && is_ignore_proto_load.Item1 ) {
				if( end_callback != null )
					end_callback( is_ignore_scene_load.Item2 && is_ignore_proto_load.Item2 );
			}
			return;
		});

		load(IGNORE_PROTO_SETTINGS_PATH,m_ignore_proto_id_list,delegate(bool result){
			is_ignore_proto_load.Item1 = true;
			is_ignore_proto_load.Item2 = result;
			if( is_ignore_scene_load.Item1 && is_ignore_proto_load.Item1 ) {
				if( end_callback != null )
					end_callback( is_ignore_scene_load.Item2 && is_ignore_proto_load.Item2 );
			}
			return;
		});
	}

	private void load( string file_path, List<int> ignore_list, System.Action<bool> callback )
	{
		System.Action<bool> end_callback = callback;
		List<int> ignore_list_tmp = ignore_list;

		ServiceLocator<FileLoader>.instanceNoCreate.loadAsync(
			file_path,
			delegate(string file_name, UnityEngine.Object obj)
			{
				UnityEngine.TextAsset textAsset = obj as UnityEngine.TextAsset;

				// A file that fails to load leaves its list empty, so every ID tests as not
				// ignored.
				if( textAsset == null ){
					Dbg.LogError( "IgnoreUpdateSetting::load: not found! file_name=" + file_name );
					if( end_callback != null )
						end_callback( false );
					return;
				}

				CSV csv = new CSV();
				csv.setData( textAsset );

				while( !csv.isLineEnd() ) {
					ignore_list_tmp.Add( csv.popInt(0) );
					csv.nextLine();
				}

				if( end_callback != null )
					end_callback( true );

				return;
			}
		);
	}
}
