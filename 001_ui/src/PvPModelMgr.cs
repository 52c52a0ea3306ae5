/*
 * Loads and keeps the 3D assets of a PvP scene: one map model, one player model per battle member
 * slot, and named character placement tables. createMap reuses the loaded map when its id matches
 * and otherwise releases it before an async load. createPlayer loads a player model, puts it in
 * its member slot and places it with the current placement data. addPlacementData and
 * getPlacementData both make the placement they handle the current one, so a placement has to be
 * loaded or looked up before players can be positioned by it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using battle;

public class PvPModelMgr : TSingleton<PvPModelMgr>
{
	public void initialize()
	{
	}
	public void release()
	{
		m_placement_list.Clear();

		// Each loader is released only if its singleton instance exists.
		if(TSingleton<chr.ChrLoader>.instance != null)
			TSingleton<chr.ChrLoader>.instance.Release();
		if(TSingleton<battle.MapLoader>.instance != null)
			TSingleton<battle.MapLoader>.instance.Release();

		TSingleton<PvPModelMgr>.delete();
	}
	
	public void createMap(int map_id, Action<bool> res_callback)
	{
		if( m_map_model != null )
		{
			// The same map id returns true at once without reloading.
			if( m_map_model.MapId == map_id ){
				res_callback(true);
				return;
			}

			TSingleton<battle.MapLoader>.instance.ReleaseMapModel( m_map_model );
			m_map_model = null;
		}

		// m_map_model takes whatever the loader returns, and the callback gets true only for a
		// non-null model.
		TSingleton<battle.MapLoader>.instance.LoadMapModelAsync( map_id, 
		delegate( MapModel v ){
			m_map_model = v;
			res_callback( v != null );
		});
	}

	public void createPlayer( BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE placement_type, ARTHUR_TYPE arthur_type, int costume_id, int[] equip_list, Action<bool> res_callback ){

		TSingleton<chr.ChrLoader>.instance.LoadPlayerModelAsync( arthur_type, costume_id, equip_list, false, 
		delegate( CharaModel v ){
			if( v == null ){
				res_callback( false );
				return;
			}

			// The old model in this slot is released only after the new load succeeds, so a failed
			// load keeps the old one.
			if( m_player_model[(int)member_type] != null ){
				TSingleton<chr.ChrLoader>.instance.ReleaseChrModel( m_player_model[(int)member_type] );
				m_player_model[(int)member_type] = null;
			}

			m_player_model[(int)member_type] = v;
			v.Control.setType(ModelControlBase.TYPE.PLAYER);
			// The callback reports true only after setup has finished naming, animating and
			// placing the model.
			v.BattleSetup( member_type, arthur_type, delegate(){
				v.ModelObject.name = member_type.ToString();
				v.Control.playWaitAnimation(false, false);

				if( m_current_placement != null ){
					// The model is stored by member_type but positioned by placement_type, and the
					// two may differ.
					m_current_placement.output( placement_type, v.ModelObject.transform );
				}

				if( TSingleton<battle.BattleParamMgr>.instance != null ){
					MemberData memberData = TSingleton<battle.BattleParamMgr>.instance.getMemberData( member_type );
					memberData.target_transform = v.Control.modelAnimation.GetNodeTransform(BattleModelManage.PLAYER_TARGET_NODE_NAME);
				}

				res_callback(true);
			});

		});
	}

	public MapModel getMapModel()
	{
		return m_map_model;
	}
	public CharaModel getPlayerModel(BATTLE5_MEMBER_TYPE member_type)
	{
		if( member_type < BATTLE5_MEMBER_TYPE.MAX ) {
			return m_player_model[(int)member_type];
		}
		return null;
	}


	// 配置データクラス
	public class PlacementData
	{
		public int idx;
		public String name;

		public class Data
		{
			public Vector3     position;
			public Quaternion  rotation;
		};

		/// <summary>
		/// Twelve slots indexed by BATTLE5_MEMBER_TYPE. The loader fills 1 to 4 for players and 5
		/// to 8 for enemies, and any other slot stays at zero position and identity rotation.
		/// </summary>
		public Data[] data = new Data[12];

		public PlacementData( String name )
		{
			this.name = name;
			for(int ctr=0; ctr<12; ctr++){
				data[ctr] = new Data();
				data[ctr].position = Vector3.zero;
				data[ctr].rotation = Quaternion.identity;
			}
		}

		public void output(BATTLE5_MEMBER_TYPE member_type, Transform tf )
		{
			int idx = (int)member_type;
			tf.position = data[idx].position;
			tf.rotation = data[idx].rotation;
		}
	};

	public void loadPlacementData( String name, Action<bool> res_callback )
	{
		String file_path = String.Format("Resources/text/Placement/PvP/Character/{0}.txt", name);
		
		var loader = ServiceLocator<FileLoader>.instance;
		loader.loadAsync(file_path, (fpath, obj) =>{
			if( obj == null ){
				if( res_callback != null ){ res_callback(false); }
				return;
			}
			
			PlacementData work = new PlacementData( name );
			TextAsset ta = obj as TextAsset;
			// Splitting on every newline character and dropping empty entries handles both LF and
			// CRLF files.
			String[] lines = ta.text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			foreach (String element in lines) {
				// Empty fields are dropped, so a blank column would shift every later column.
				String[] str = element.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				switch(str[0]){
				case "Player":
					int id = int.Parse(str[1]);
					// Player ids 0 to 3 map to slots 1 to 4; for example "Player,2,..." fills slot
					// 3. Ids out of range are skipped.
					if( 0<=id && id<4 ) {
						int ctr = 1+id;
						work.data[ctr].position = new Vector3( float.Parse(str[2]), float.Parse(str[3]), float.Parse(str[4])  );
						// Columns 5 to 7 become x, y and z, w is fixed at 1, and the components
						// are used as given.
						work.data[ctr].rotation = new Quaternion( float.Parse(str[5]), float.Parse(str[6]), float.Parse(str[7]), 1.0f );
					}
					break;

				case "Enemy":
					id = int.Parse(str[1]);
					if( 0<=id && id<4 ) {
						int ctr = 5+id;
						work.data[ctr].position = new Vector3( float.Parse(str[2]), float.Parse(str[3]), float.Parse(str[4])  );
						work.data[ctr].rotation = new Quaternion( float.Parse(str[5]), float.Parse(str[6]), float.Parse(str[7]), 1.0f );
					}
					break;
				}
			}

			// Registered even when no row matched, so a file with no valid rows still reports
			// success.
			addPlacementData( work );
			
			// callback
			if( res_callback != null ){ res_callback(true); }
			return;
		}, null, 0, false);

		
	}

	public bool addPlacementData( PlacementData data )
	{
		if( data == null )
			return false;

		// Nameless data is rejected because placements are looked up by name.
		if( data.name.Length == 0 )
			return false;

		PlacementData tmp = getPlacementData( data.name );

		// 上書き
		if( tmp != null ){
			// getPlacementData refreshed tmp.idx, so the old entry is replaced at its current
			// position.
			m_placement_list[tmp.idx] = data;
		}
		else {
			m_placement_list.Add( data );
		}

		// The added data becomes current whether it replaced an entry or was appended.
		m_current_placement = data;
		return true;
	}

	public PlacementData getPlacementData( String name )
	{
		for(int ctr=0, max=m_placement_list.Count; ctr<max; ctr++) {
			if( m_placement_list[ctr].name == name ){
				// The index is refreshed on each lookup. The lookup also changes the current
				// placement, which affects later createPlayer calls.
				m_placement_list[ctr].idx = ctr;
				m_current_placement = m_placement_list[ctr];
				return m_placement_list[ctr];
			}
		}
		return null;
	}

	MapModel m_map_model = null;
	CharaModel[] m_player_model = new CharaModel[(int)BATTLE5_MEMBER_TYPE.MAX];

	PlacementData m_current_placement = null;
	List<PlacementData> m_placement_list = new List<PlacementData>();
}
