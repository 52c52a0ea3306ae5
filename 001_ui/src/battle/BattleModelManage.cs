/*
 * Keeps the loaded character models for a battle in twelve slots, indexed by the integer value of
 * the member type. CreatePlayer and CreateEnemy reserve a slot with a numbered ModelInfo and then
 * load asynchronously. When a load completes, the model is kept only if the slot still holds that
 * number; otherwise the model is released. After setup, the hit-target nodes are wired into the
 * member data. GetModelInfo hides slots whose model is not ready yet. The bulk operations walk all
 * slots.
 */
using System;
using UnityEngine;
using chr;
using animation_event;

namespace battle
{
	/// <summary>
	/// モデルを管理するクラス.
	/// </summary>
	public class BattleModelManage : BattleManageBase< BattleModelManage > {
		//---- inner class ----------------------------------------------------
		/// <summary>
		/// モデル情報.
		/// </summary>
		public class ModelInfo {
			/// <summary>
			/// Used to detect whether a slot was reserved again or cleared while its model was
			/// loading.
			/// </summary>
			public int number;					// 戦闘での数（番号）.
			public CharaModel chara_model;
			public ARTHUR_TYPE arthur_type;
			public int costume_id;
			public int[] parts_ids;
			/// <summary>
			/// Set only for enemies. Players keep it empty and are compared by type, costume and
			/// parts instead.
			/// </summary>
			public string model_id = string.Empty;
			
			public ModelInfo( int no ) {
				number = no;
			}
			
			/// <summary>
			/// トランスフォーム.
			/// </summary>
			public Transform modelTransform{ get{ return chara_model.ModelTransform; } }
			/// <summary>
			/// モデルコントロールコンポーネント.
			/// </summary>
			public ModelControlBase modelControl{ get{ return chara_model.Control; } }
			/// <summary>
			/// モデルアニメーションコンポーネント
			/// </summary>
			public ModelAnimation modelAnimation{ get{ return modelControl.modelAnimation; } }
			
			/// <summary>
			/// モデル座標取得
			/// </summary>
			public Vector3 GetPosition() {
				return modelTransform.position;
			}
			
			/// <summary>
			/// モデル座標設定
			/// </summary>
			public void SetPosition( Vector3 position ) {
				modelTransform.position = position;
			}
			
			/// <summary>
			/// モデル回転取得
			/// </summary>
			public Quaternion GetRotation() {
				return modelTransform.rotation;
			}
			
			/// <summary>
			/// モデル回転
			/// </summary>
			public void SetRotation( Quaternion rotation ) {
				modelTransform.rotation = rotation;
			}
			
			/// <summary>
			/// 指定方向のクォータニオンを求める
			/// </summary>
			public Quaternion CalcQuaternionDirectionToPositionXZ( Vector3 target_position ) {
				return StaticFunctionBattle.CalcQuaternionDirectionToPositionXZ( chara_model.ModelObject, target_position );
			}
			
			/// <summary>
			/// モデルのノード取得
			/// </summary>
			/// <param name="node_name"></param>
			/// <returns></returns>
			public Transform GetNodeTransform( string node_name ) {
				return AnimationEventDefs.GetNodeTransform( chara_model.ModelObject, node_name );
			}
			
			/// <summary>
			/// 同じ見た目のモデルかどうか
			/// </summary>
			public bool isSameModel( ARTHUR_TYPE check_arthur_type, int check_costume_id, int[] check_parts_ids ) {
				// Costume IDs must match. A positive costume is enough by itself, and type and
				// parts are then ignored. With costume 0, the type must match and the parts must
				// match ignoring order: the lengths must be equal and each own part must appear in
				// the other list. A null list and an empty list count as equal.
				if( check_costume_id != costume_id ) { return false; }
				if( costume_id > 0 ) { return true; }
				if( check_arthur_type != arthur_type ) { return false; }
				if( check_parts_ids != null && parts_ids != null ) {
					if( check_parts_ids.Length != parts_ids.Length ) { return false; }
					for( int i = 0; i < parts_ids.Length; i++ ) {
						bool chk = false;
						for( int i2 = 0; i2 < check_parts_ids.Length; i2++ ) {
							if( check_parts_ids[i2] != parts_ids[i] ) { continue; }
							chk = true;
							break;
						}
						if( chk == false ) { return false; }
					}
				} else if( check_parts_ids != null && parts_ids == null ) {
					if( check_parts_ids.Length != 0 ) { return false; }
				} else if( check_parts_ids == null && parts_ids != null ) {
					if( parts_ids.Length != 0 ) { return false; }	// 無いはず
				}
				
				return true;
			}
			/// <summary>
			/// チャリスモデル
			/// </summary>
			public bool isSameModel( string check_model_id ) {
				// An ordinal, case-sensitive match of the model ID string.
				return ( string.Compare( check_model_id, model_id ) == 0 );
			}
		}
		
		//---- constant variable --------------------------------
		/// <summary>
		/// プレイヤーの攻撃ターゲットノード.
		/// </summary>
		public static readonly string PLAYER_TARGET_NODE_NAME = "chr_Spine1";
		/// <summary>
		/// エネルミーの攻撃ターゲットノードのフォーマット文字列.
		/// </summary>
		public static readonly string ENEMY_TARGET_NODE_NAME_FMT = "chr_target_0{0:d}";

		//---- member function -----------------------------------
		private ModelInfo[] m_modelinfos = new ModelInfo[ 12 ];

		/// <summary>
		/// Slots may be null or only reserved. Callers should prefer GetModelInfo, which filters
		/// both.
		/// </summary>
		public ModelInfo[] modelInfos{ get{ return m_modelinfos; } }
		
		protected override void Awake()
		{
			base.Awake();
			if (TSingleton<DefaultPartsContainer>.instanceNoCreate == null)
			{
				TSingleton<DefaultPartsContainer>.ensuredInstance.initialize( null );
			}
			for (int i = 0; i < m_modelinfos.Length; i++)
			{
				// Explicitly empties every slot when the component wakes.
				m_modelinfos[i] = null;
			}
		}
		
		/// <summary>
		/// The index is the member type's integer value, so it must be below 12. Returns null when
		/// the loader is absent, the slot is empty, the model is still loading, or its object has
		/// been destroyed.
		/// </summary>
		public ModelInfo GetModelInfo(BATTLE5_MEMBER_TYPE member_type)
		{
			if(TSingleton< chr.ChrLoader >.instance == null) {
				return null;
			}
			ModelInfo modelinfo = m_modelinfos[(int)member_type];
			if (modelinfo == null) { return null; }
			if (modelinfo.chara_model == null) { return null; }
			if (modelinfo.chara_model.ModelObject == null) { return null; }
			return modelinfo;
		}
		
		// モデル作成（プレイヤー）
		public void CreatePlayer(
			int model_number,
			ARTHUR_TYPE type,
			int costume,
			int[] parts,
			BATTLE5_MEMBER_TYPE member,
			Action< ModelInfo > callback
		) {
			Action< ModelInfo > get_callback = callback;
			BATTLE5_MEMBER_TYPE member_type = member;
			int number = model_number;
			ARTHUR_TYPE arthur_type = type;
			int costume_id = costume;
			int[] parts_ids = parts;

			// Without a callback, nothing is reserved or loaded.
			if( get_callback == null ) {
				return;
			}
			
			// 作成中のモデルインフォを作る
			m_modelinfos[ ( int )member_type ] = new ModelInfo( number );
			
			TSingleton< chr.ChrLoader >.ensuredInstance.LoadPlayerModelAsync( arthur_type, costume_id, parts_ids, false,
				delegate( CharaModel chara_model ){
					if( chara_model == null ) {
						get_callback( null );
						return;
					}
					ModelInfo model_info = m_modelinfos[ ( int )member_type ];
					// If the slot was cleared or re-reserved with another number, the loaded model
					// is discarded and the caller gets null.
					if( ( model_info == null ) || ( model_info.number != number ) ) {
						// 既に作り直しされている、情報が破棄されている場合.
						TSingleton< ChrLoader >.ensuredInstance.ReleaseChrModel( chara_model );
						get_callback( null );
						return;
					}
					model_info.chara_model = chara_model;
					// The object is renamed after its member type.
					model_info.chara_model.ModelObject.name = member_type.ToString();
					
					model_info.arthur_type = arthur_type;
					model_info.costume_id = costume_id;
					model_info.parts_ids = parts_ids;
					model_info.model_id = string.Empty;
					chara_model.Control.setType( ModelControlBase.TYPE.PLAYER );
					
					chara_model.BattleSetup(
						member_type,
						arthur_type,
						delegate() {
							// 被弾ターゲットノードの設定.
							if( ( model_info.modelAnimation != null ) && ( TSingleton< BattleParamMgr >.instanceNoCreate != null ) ) {
								MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( member_type );
								member_data.target_transform = model_info.modelAnimation.GetNodeTransform( PLAYER_TARGET_NODE_NAME );
							}
							get_callback( model_info );
						}
					);
				}
			);
		}
		
		// モデル作成（エネミー）
		public void CreateEnemy(
			int model_number,
			string id,
			BATTLE5_MEMBER_TYPE member,
			Action< ModelInfo > callback
		) {
			Action< ModelInfo > get_callback = callback;
			BATTLE5_MEMBER_TYPE member_type = member;
			int number = model_number;
			string model_id = id;

			if( get_callback == null ) {
				return;
			}
			
			// 作成中のモデルインフォを作る
			m_modelinfos[ ( int )member_type ] = new ModelInfo( number );
			
			TSingleton< ChrLoader >.ensuredInstance.LoadChrModelAsync( model_id,
				delegate( CharaModel chara_model ) {
					if( chara_model == null ) {
						get_callback( null );
						return;
					}
					ModelInfo model_info = m_modelinfos[ ( int )member_type ];
					if( ( model_info == null ) || ( model_info.number != number ) ) {
						// 既に作り直しされている、情報が破棄されている場合.
						TSingleton< ChrLoader >.ensuredInstance.ReleaseChrModel( chara_model );
						get_callback( null );
						return;
					}
					model_info.chara_model = chara_model;
					model_info.chara_model.ModelObject.name = member_type.ToString();
					
					// Enemies carry no type, costume or parts, only the model ID, which
					// isSameModel(string) compares.
					model_info.arthur_type = ARTHUR_TYPE.NULL;
					model_info.costume_id = 0;
					model_info.parts_ids = null;
					model_info.model_id = model_id;
					chara_model.Control.setType( ModelControlBase.TYPE.ENEMY );
					
					chara_model.BattleSetup(
						member_type,
						ARTHUR_TYPE.NULL,
						delegate() {
							// 被弾ターゲットノードの設定.
							if( ( model_info.modelAnimation != null ) && ( model_info.modelAnimation.model_nodelist != null ) ) {
								// One enemy model sets hit targets for every enemy slot from
								// ENEMY1 upward, node i going to member ENEMY1 + i.
								for( int i = 0; i < Const.ENEMY_BATTLE_MAX; ++i  ) {
									BATTLE5_MEMBER_TYPE target_member = ( BATTLE5_MEMBER_TYPE )( ( int )BATTLE5_MEMBER_TYPE.ENEMY1 + i );
									// For example, i = 0 looks up "chr_target_00" for ENEMY1, and
									// i = 1 looks up "chr_target_01" for ENEMY2.
									string node_name = string.Format( ENEMY_TARGET_NODE_NAME_FMT, i );
									Transform node_transform = model_info.modelAnimation.model_nodelist.GetNodeTransform( node_name );
									if( TSingleton< BattleParamMgr >.instance != null ) {
										MemberData member_data = TSingleton< BattleParamMgr >.instance.getMemberData( target_member );
										member_data.target_transform = node_transform;
									}
								}
							}
							get_callback( model_info );
						}
					);
				}
			);
		}
		
		// モデル破棄
		public void DeleteModel( BATTLE5_MEMBER_TYPE member_type )
		{
			// An empty slot is left as is. Clearing a reserved slot also makes a pending load
			// discard its model when it finishes.
			if( m_modelinfos[ ( int )member_type ] == null ) {
				return;
			}
			if( TSingleton< ChrLoader >.instance != null ) {
				TSingleton< ChrLoader >.ensuredInstance.ReleaseChrModel( m_modelinfos[ ( int )member_type ].chara_model );
				m_modelinfos[ ( int )member_type ].chara_model = null;
			}
			m_modelinfos[ ( int)member_type ].chara_model = null;
			m_modelinfos[ ( int )member_type ] = null;
		}
		
		// 向きを変更
		public bool SetDirection( Vector3 direction, BATTLE5_MEMBER_TYPE member_type )
		{
			// Fails when the model is not ready. The rotation faces along the given direction.
			ModelInfo model_info = GetModelInfo( member_type );
			if (model_info == null) {
				return false;
			}
			
			model_info.SetRotation( Quaternion.LookRotation( direction ) );
			return true;
		}

		// モデルにパーティクルをアタッチする.
		public bool Attach( BATTLE5_MEMBER_TYPE member_type, string node_name, GameObject attach_object, bool is_follow ){
			ModelInfo model_info = GetModelInfo( member_type );
			if (model_info == null) {
				return false;
			}

			model_info.modelControl.attachControl.AddAttach( node_name, attach_object, is_follow );
			// The node list is rebuilt after the attach so later node lookups include the new
			// object.
			model_info.modelAnimation.UpdateNodeList();
			
			return true;
		}

		/// <summary>
		/// モデルを全てActive設定する.
		/// </summary>
		/// <param name="is_active">trueでアクティブ.</param>
		public void SetActiveAll( bool is_active )
		{
			// Slots without a control are skipped. The same pattern is used for clearing status
			// and cancelling actions below.
			foreach (ModelInfo model_info in m_modelinfos)
			{
				if (model_info == null)
				{
					continue;
				}
				if (model_info.modelControl != null) {
					model_info.modelControl.SetActive( is_active );
				}
			}
		}

		/// <summary>
		/// モデルのステータスをクリア.
		/// </summary>
		public void ClearAllModelStatus()
		{
			foreach (ModelInfo model_info in m_modelinfos)
			{
				if (model_info == null)
				{
					continue;
				}
				if (model_info.modelControl != null) {
					model_info.modelControl.clearStatus();
				}
			}
		}

		/// <summary>
		/// 全ての行動キャンセル.
		/// </summary>
		public void ClearAllCancelAction()
		{
			foreach (ModelInfo model_info in m_modelinfos)
			{
				if (model_info == null)
				{
					continue;
				}
				if (model_info.modelControl != null) {
					model_info.modelControl.CancelAction( false );
				}
			}
		}

		/// <summary>
		/// exclude_list must not be null, because Contains is called on it for each user slot.
		/// Slots without a ready model are skipped.
		/// </summary>
		public void ChangePlayerStepBack( System.Collections.Generic.List< BATTLE5_MEMBER_TYPE > exclude_list ) {
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i ) {
				BATTLE5_MEMBER_TYPE member_type = ( BATTLE5_MEMBER_TYPE )( ( int )BATTLE5_MEMBER_TYPE.USER1 + i );
				if( exclude_list.Contains( member_type ) ) {
					continue;
				}
				ModelInfo model_info = GetModelInfo( member_type );
				if( model_info == null ) {
					continue;
				}
				model_info.modelControl.ChangeStepBack( null );
			}
		}
		/// <summary>
		/// Applies to every user slot with a ready model, with no exclusions.
		/// </summary>
		public void ChangePlayerStepIn(){
			for( int i = 0; i < Const.BATTLE5_USER_MAX; ++i ) {
				BATTLE5_MEMBER_TYPE member_type = ( BATTLE5_MEMBER_TYPE )( ( int )BATTLE5_MEMBER_TYPE.USER1 + i );
				ModelInfo model_info = GetModelInfo( member_type );
				if( model_info == null ) {
					continue;
				}
				model_info.modelControl.ChangeStepIn( null );
			}
		}
	}
}
