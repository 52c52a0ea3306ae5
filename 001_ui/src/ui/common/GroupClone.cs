/*
 * Clones the scene objects named in the serialized part list, parenting and positioning each
 * clone, and keeps them in m_parts so OnDestroy can destroy them. Unlike the prefab-loading group,
 * all creation happens synchronously within createParts, which sets the created flag at its end.
 */
using UnityEngine;
using System;

namespace ui.common
{
	/// <summary>
	/// 汎用グループ
	/// </summary>
	public class GroupClone : INSMonoBehaviour {
			
		[Serializable]
		protected class PartData {
			public GameObject 	org_obj;	// クローン対象.
			public GameObject	parent_obj;		// 親オブジェクト.
			public string 	name;			// 作成するObjectの名前.nullならば設定しない.
			public Vector3  	pos;			// ローカル位置.
		};
			
		[SerializeField]
		protected PartData[] m_partdatas;
		
		
		protected GameObject[]	m_parts = null;							// パーツのリスト.	
		protected bool m_parts_create = false;
		
		[SerializeField]
		protected bool m_is_awake_create = true;			// Awake時にcreatePartsを実行するか.
		
		public GameObject[]	parts {
			get {return m_parts;}
		}
			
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
			// With no part list the method returns without setting the created flag, so a later
			// call tries again.
			if(m_partdatas == null) {
				return;
			}
		
			m_parts = new GameObject[m_partdatas.Length];
			for (int i = 0; i < m_partdatas.Length; i++) {
				PartData data = m_partdatas[i];
				int idx = i;
				
				// クローン元のオブジェクトが設定されていなければスキップ.
				if(data.org_obj == null) continue;
					
				GameObject org_obj = GameObject.Instantiate(data.org_obj);
					
				// 名前設定.
				if(!string.IsNullOrEmpty(data.name)) {
					org_obj.name = data.name;
				}
				
				Transform parent_trans = null;
				if(data.parent_obj != null) {
					parent_trans = data.parent_obj.transform;
				}else{
					// Without a parent object, the clone goes under this group's own transform.
					parent_trans = transform;
				}
				
				// ボタンの親設定.
				GameObjectMgr.setTransform( ref org_obj, parent_trans, true, true);
				
				// ローカル位置を合わせる.
				org_obj.transform.localPosition = data.pos;
				
				m_parts[idx] = org_obj;
			}
			
			m_parts_create = true;
		}
	}
}
