/*
 * Plays in/out animations or hides the object only when the requested screen type appears in the
 * inout_list set in the Inspector.
 */
using System;
using UnityEngine;

public class Present_InOut : UI_InOut {

	[SerializeField]
	private INOUT_TYPE[] inout_list;

	public enum INOUT_TYPE {
		start,  // スタート画面.
		box,    // プレゼント箱.
		log,    // 受取履歴.
	}

	public bool ChangeInOut( INOUT_TYPE _type, ANIMATION _anim, Action _cb = null ) {
		if( inout_list == null ) {
			return false;
		}
		// A null list, or a type not in the list, returns false and changes nothing.
		foreach( INOUT_TYPE type in inout_list ) {
			if( _type == type ) {
				return ChangeInOut( _anim, _cb );
			}
		}
		return false;
	}

	public bool ChangeHide( INOUT_TYPE _type ) {
		if( inout_list == null ) {
			return false;
		}
		foreach( INOUT_TYPE type in inout_list ) {
			if( _type == type ) {
				HideObject();
				return true;
			}
		}
		return false;
	}

}
