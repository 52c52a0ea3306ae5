/*
 * Builds child objects from prefabs that are loaded asynchronously, as listed in the serialized
 * part list, and reports when all of them have finished. Each load callback names, parents and
 * positions its object, stores it at its own index in m_parts and counts down. The last callback,
 * failed or not, calls OnCreateParts, which sets the created flag and runs the one-shot callback.
 * OnDestroy destroys whatever parts were stored.
 */
using UnityEngine;
using System;

namespace ui.common
{
	/// <summary>
	/// 汎用グループ
	/// </summary>
	public class Group : INSMonoBehaviour {
			
		[Serializable]
		protected class PartData {
			public string 	prefab_name;	// プレハブ名.
			public GameObject	parent_obj;		// 親オブジェクト.
			/// <summary>
			/// An empty or null value keeps the name the created object already has.
			/// </summary>
			public string 	name;			// 作成するObjectの名前.nullならばprefab名.
			public Vector3  	pos;			// ローカル位置.
		};
			
		[SerializeField]
		protected PartData[] m_partdatas;
		
		public GameObject[]	parts {
			get {return m_parts;}
		}
		
		protected GameObject[]	m_parts = null;							// パーツのリスト.	
		protected bool m_parts_create = false;
		/// <summary>
		/// Invoked once by OnCreateParts and cleared before the call, so the callback may register
		/// a new one.
		/// </summary>
		protected Action	m_parts_create_cb = null;
			
		[SerializeField]
		protected bool m_is_awake_create = true;			// Awake時にcreatePartsを実行するか.
			
			
		protected virtual void Awake() {
			if(!m_is_awake_create) return;
			createParts();
		}
		protected override void OnDestroy() {
			if( m_parts != null ) {
				for( int i = 0; i < m_parts.Length; i++ ) {
					if( m_parts[i] != null ) {
						UnityEngine.Object.Destroy(m_parts[i]);
					}
				}
				m_parts = null;
			}
			
			base.OnDestroy();
		}
			
			
			// パーツ生成.
		public void createParts() {
			if(m_parts_create) return;
			m_parts_create = false;
			// Without a part list, completion is reported at once; an empty list starts no loads,
			// so OnCreateParts is not reached.
			if(m_partdatas == null) {
				OnCreateParts();
				return;
			}
			
			int create_num = m_partdatas.Length;
			m_parts = new GameObject[m_partdatas.Length];
			for (int i = 0; i < m_partdatas.Length; i++) {
				PartData data = m_partdatas[i];
				// A per-iteration copy, since the for variable i is shared across iterations and
				// the callbacks run later.
				int idx = i;
				UIMgr.create2DAsync( data.prefab_name, null, delegate( GameObject org_obj ) {
					
					if(org_obj == null) {
						// Failed loads count toward completion too and leave a null slot in
						// m_parts.
						create_num--;
						if(create_num <= 0) {
							OnCreateParts();
						}
						return;
					}
					
					// 名前設定.
					if(!string.IsNullOrEmpty(data.name)) {
						org_obj.name = data.name;
					}
					
					Transform parent_trans = null;
					if(data.parent_obj != null) {
						parent_trans = data.parent_obj.transform;
					}else{
						parent_trans = transform;
					}
					
					// ボタンの親設定.
					GameObjectMgr.setTransform( ref org_obj, parent_trans, true, true);
					
					// ローカル位置を合わせる.
					org_obj.transform.localPosition = data.pos;
					
					m_parts[idx] = org_obj;
						
					create_num--;
					if(create_num <= 0) {
						OnCreateParts();
					}
					return;
				}, this );
			}
		}
			
			// パーツ作成完了.
		protected virtual void OnCreateParts() {
			m_parts_create = true;
			if(m_parts_create_cb != null) {
				var cb = m_parts_create_cb;
				m_parts_create_cb = null;
				cb();
			}
		}
		
	}
	
};
