/*
 * Base row for the present lists. It finds its name, count and message labels by child name and
 * caches them on first use. setParam() reloads the row through the subclass's updateItem.
 * setParam(entry) keeps the entry in present_info and fills the icon and labels from its reward
 * and comment.
 */
using UnityEngine;
using ui.common;

public class Present_ListItem : DynamicPickerItem {
	[SerializeField]
	private RewardIcon m_reward_icon;

	[SerializeField]
	private GameObject m_icon_bg_obj;
	/// <summary>
	/// present_info holds the entry last applied by setParam; subclasses read it after calling the
	/// base.
	/// </summary>
	protected proto.RewardInfo m_reward_info;

	protected Transform m_item_name;
	protected UILabel m_label_item_name;

	protected Transform m_item_num;
	protected UILabel m_label_item_num;

	protected Transform m_item_message;
	protected UILabel m_label_item_message;

	protected proto.PresentBoxInfo present_info;

	//! アイテム名
	protected Transform itemName {
		get {
			if( m_item_name == null ) {
				m_item_name = transform.FindChild( "Label_ItemName" );
			}
			return m_item_name;
		}
	}
	//! アイテム名ラベル
	protected UILabel itemNameLabel {
		get {
			if( m_label_item_name == null && itemName != null ) {
				m_label_item_name = m_item_name.GetComponent<UILabel>();
			}
			return m_label_item_name;
		}
	}

	//! アイテム数
	protected Transform itemNum {
		get {
			if( m_item_num == null ) {
				m_item_num = transform.FindChild( "Label_ItemNum" );
			}
			return m_item_num;
		}
	}
	//! アイテム数ラベル
	protected UILabel itemNumLabel {
		get {
			if( m_label_item_num == null && itemNum != null ) {
				m_label_item_num = m_item_num.GetComponent<UILabel>();
			}
			return m_label_item_num;
		}
	}

	//! 説明
	protected Transform itemMessage {
		get {
			if( m_item_message == null ) {
				m_item_message = transform.FindChild( "Label_Message" );
			}
			return m_item_message;
		}
	}
	//! 説明ラベル
	protected UILabel itemMessageLabel {
		get {
			if( m_label_item_message == null && itemMessage != null ) {
				m_label_item_message = m_item_message.GetComponent<UILabel>();
			}
			return m_label_item_message;
		}
	}
	//! パラメータリセット
	public bool setParam() {
		// Runs the subclass's updateItem, which looks up the current data for this row's index.
		return updateItem();
	}

	//! パラメータセット
	protected virtual bool setParam( proto.PresentBoxInfo _param ) {
		// A null entry returns false and leaves present_info and every label unchanged.
		if( _param == null ) {
			return false;
		}
		present_info = _param;

		setIcon( present_info.reward );
		setName( present_info.reward );
		setNum( present_info.reward );
		setMessage( present_info.comment );

		return true;
	}

	//! アイコンセット
	protected void setIcon( proto.RewardInfo _param ) {
		m_reward_icon.setReward( _param, false, false );
		// Card-stack, SPHR and card rewards hide the icon background; every other reward type
		// shows it.
		switch( (REWARD_TYPE)_param.type ) {
		case REWARD_TYPE.CARD_STACK:
		case REWARD_TYPE.SPHR:
		case REWARD_TYPE.CARD:
			m_icon_bg_obj.SetActive( false );
			break;
		default:
			m_icon_bg_obj.SetActive( true );
			break;
		}
	}
	//! アイテム名セット
	protected void setName( proto.RewardInfo _param ) {
		if( itemNameLabel != null ) {
			m_label_item_name.text = Reward.getName( _param, m_label_item_name );
		}
	}

	//! アイテム数セット
	protected void setNum( proto.RewardInfo _param ) {
		if( itemNumLabel != null ) {
			// A count of zero or less hides the count label instead of showing a number.
			if( _param.num > 0 ) {
				m_label_item_num.text = StrTable.format( StrTable.MAIN_ID.COMMON, 10, 0, _param.num );
				m_label_item_num.gameObject.SetActive( true );
			}
			else {
				m_label_item_num.gameObject.SetActive( false );
			}
		}
	}
	//! 説明セット
	protected void setMessage( string _param ) {
		if( itemMessageLabel != null ) {
			m_label_item_message.text = StrTable.convTag( _param );
		}
	}
}
