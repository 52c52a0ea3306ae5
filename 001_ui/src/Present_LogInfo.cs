/*
 * Row of the claim history list: it takes its entry from PresentMgr's history list and shows a
 * marker for automatically used materials.
 */
using UnityEngine;

public class Present_LogInfo : Present_ListItem {

	[SerializeField]
	private GameObject m_auto_mat_used_obj;

	//! パラメータセット
	protected override bool setParam( proto.PresentBoxInfo _param ) {
		if( !base.setParam( _param ) ) {
			return false;
		}

		// The marker shows when auto fusion or auto love-up was used for this entry.
		m_auto_mat_used_obj.SetActive( _param.auto_fusion_used != 0 || _param.auto_loveup_used != 0 );

		return true;
	}

	protected override bool updateItem() {
		if( ServiceLocator<PresentMgr>.Instance == null ) {
			return false;
		}

		proto.PresentBoxInfo[] list = ServiceLocator<PresentMgr>.Instance.GetHistoryList();

		if( list == null || list.Length <= m_index ) {
			return false;
		}

		return setParam( list[ m_index ] );
	}
}
