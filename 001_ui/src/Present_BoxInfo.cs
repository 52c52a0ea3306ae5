/*
 * Fills one row of the present box list and lets the player claim that present. updateItem picks
 * this row's entry from PresentMgr's present list by m_index and passes it to setParam. The base
 * class sets the icon, name, count and message, then this class adds the elapsed-time label, the
 * deadline labels and the claim button. The button's click becomes a receive request to
 * PresentMgr, and the reply is passed to the Present scene, which shows the result and refreshes
 * the list.
 */
using System;
using UnityEngine;

public class Present_BoxInfo : Present_ListItem
{
	/// <summary>
	/// Each cached field starts null and its property fills it on first read by finding a child by
	/// name; if that child is missing from the prefab, the field stays null and the lookup runs
	/// again on every read.
	/// </summary>
	private Transform m_btn_get;
	private UIButtonMessage m_btn_msg_get;

	private Transform m_limit_date;
	private Transform m_limit_day;
	private UILabel m_label_limit_day;
	private Transform m_limit_time;
	private UILabel m_label_limit_time;

	protected Transform m_recieve_day;
	protected UILabel m_label_recieve_day;

	//! 受取ボタン
	private Transform btnGet {
		get {
			if(m_btn_get == null ) {
				m_btn_get = transform.FindChild( "GetBtn" );
			}
			return m_btn_get;
		}
	}
	//! 受取ボタンメッセージ
	private UIButtonMessage getBtnMsg {
		get {
			// Reading btnGet first runs the transform lookup; the component is then taken from the
			// cached field, and the result is null when the child is absent.
			if( m_btn_msg_get == null && btnGet != null ) {
				m_btn_msg_get = m_btn_get.GetComponent<UIButtonMessage>();
			}
			return m_btn_msg_get;
		}
	}
	//! 受取日ラベル
	protected Transform recieveDay {
		get {
			if( m_recieve_day == null ) {
				m_recieve_day = transform.FindChild( "Label_ReceivedDate" );
			}
			return m_recieve_day;
		}
	}
	//! 受取日ラベルアタッチ
	protected UILabel recieveDayLabel {
		get {
			if( m_label_recieve_day == null && recieveDay != null ) {
				m_label_recieve_day = m_recieve_day.GetComponent<UILabel>();
			}
			return m_label_recieve_day;
		}
	}
	//! 受取期限ラベル
	private Transform limitDate {
		get {
			if( m_limit_date == null ) {
				m_limit_date = transform.FindChild( "Label_LimitDate" );
			}
			return m_limit_date;
		}
	}
	//! 受取期限日ラベル
	private Transform limitDay {
		get {
			if( m_limit_day == null) {
				m_limit_day = transform.FindChild( "Label_LiDay" );
			}
			return m_limit_day;
		}
	}
	//! 受取期限日ラベルアタッチ
	private UILabel limitDayLabel {
		get {
			if( m_label_limit_day == null && limitDay != null ) {
				m_label_limit_day = m_limit_day.GetComponent<UILabel>();
			}
			return m_label_limit_day;
		}
	}
	//! 受取期限時ラベル
	private Transform limitTime {
		get {
			if( m_limit_time == null ) {
				m_limit_time = transform.FindChild( "Label_LiTime" );
			}
			return m_limit_time;
		}
	}
	//! 受取期限時ラベルアタッチ
	private UILabel limitTimeLabel {
		get {
			if( m_label_limit_time == null && limitTime != null ) {
				m_label_limit_time = m_limit_time.GetComponent<UILabel>();
			}
			return m_label_limit_time;
		}
	}

	//! パラメータセット
	protected override bool setParam( proto.PresentBoxInfo _param ) {
		// A null entry stops here with false, so none of the labels below are touched; otherwise
		// the base has already stored present_info.
		if( !base.setParam( _param ) ) {
			return false;
		}
		// The base stores present_info, so add_elapsed_sec comes from the same entry as _param.
		setRecieveDay( present_info.add_elapsed_sec );
		setLimitTime( _param.limit_tm );
		setButton();

		return true;
	}

	//! 受取日セット
	protected void setRecieveDay( long _time ) {
		// The value is treated as seconds and cast to int before it becomes a TimeSpan.
		int d_sec = (int)_time;
		TimeSpan span = new TimeSpan( 0, 0, d_sec );

		if( recieveDayLabel ) {
			// Only the largest nonzero unit is shown: 90000 seconds is 1 day 1 hour and gives
			// entry 0 with 1; 5400 seconds gives entry 1 with 1 hour; anything under an hour,
			// including 0, gives entry 2 with the minutes.
			if( span.Days > 0 ) {
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 0, span.Days );
			} else if( span.Hours > 0 ) {
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 1, span.Hours );
			} else {
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 2, span.Minutes );
			}
		}
	}

	//! 受取期限日時セット
	private void setLimitTime( long _unix ) {
		// Zero or a negative value means no deadline, so all three deadline objects are hidden and
		// no text is written.
		if( _unix <= 0L ) {
			if( limitDate ) {
				limitDate.gameObject.SetActive( false );
			}
			if( limitDay ) {
				limitDay.gameObject.SetActive( false );
			}
			if( limitTime ) {
				limitTime.gameObject.SetActive( false );
			}

			return;
		}

		// The value is read as Unix seconds and shown in the device's local time zone.
		DateTime d_time = Global.UnixTime.FromUnixTime( _unix ).ToLocalTime();

		// The deadline caption is only switched on; its text is left as it is in the prefab.
		if( limitDate ) {
			limitDate.gameObject.SetActive( true );
		}
		// Testing the label property also caches the transform, so limitDay is non-null inside
		// this block; the same holds for limitTime below.
		if( limitDayLabel ) {
			limitDay.gameObject.SetActive( true );

			m_label_limit_day.text = d_time.ToString( "yyyy/MM/dd" );
		}
		if( limitTimeLabel ) {
			limitTime.gameObject.SetActive( true );

			m_label_limit_time.text = d_time.ToString( "HH:mm" );
		}
	}

	//! ボタンセット
	private void setButton() {
		// The click is routed to getPresent on this object by method name, so renaming getPresent
		// breaks the button without a compile error.
		if( getBtnMsg != null ) {
			m_btn_msg_get.target = gameObject;
			m_btn_msg_get.functionName = "getPresent";
		}
	}

	//! 受取処理
	private void getPresent() {
		if( present_info == null ) {
			return;
		}

		// Taps made while the manager reports busy are dropped, so only one receive request is in
		// flight at a time.
		if( ServiceLocator<PresentMgr>.Instance != null && !ServiceLocator<PresentMgr>.Instance.is_busy ) {
			ServiceLocator<PresentMgr>.Instance.PresentBoxRecvSend( present_info.presentid, getPresentCallback );
		}
	}

	private void getPresentCallback( proto.PresentBoxRecvReceiveData _param ) {
		if( TSceneBaseBehaviourSingleton<Present>.Instance != null ) {
			// A reward counts as received when the reply lists any present id; a failure counts
			// when it lists any failed id.
			bool isGetReward = _param.presentid != null && _param.presentid.Length > 0;
			bool isFailed = _param.failed_presentid != null && _param.failed_presentid.Length > 0;
			// The lack of coins is read from the first auto-fusion result only.
			bool isCoinLack = !Utility.ArrayUtility.isNullOrEmpty( _param.auto_fusion_result ) && _param.auto_fusion_result[ 0 ].is_gold_not_enough != 0;
			TSceneBaseBehaviourSingleton<Present>.Instance.createGetMessage(
				isGetReward,
				isFailed,
				PresentBoxUtility.hasMaterialUsedReward( _param ),
				PresentBoxUtility.hasLoveupUsedReward( _param ),
				isCoinLack,
				false,
				PresentBoxUtility.getHonorRewards( _param ) );

			// The list is refreshed after the message is created, so the claimed present drops out
			// of the rows.
			TSceneBaseBehaviourSingleton<Present>.Instance.updatePresentShow();
		}
	}

	protected override bool updateItem() {
		if( ServiceLocator<PresentMgr>.Instance == null ) {
			return false;
		}

		proto.PresentBoxInfo[] list = ServiceLocator<PresentMgr>.Instance.GetPresentList();

		// An index past the end of the list returns false and leaves this row showing its previous
		// content.
		if( list == null || list.Length <= m_index ) {
			return false;
		}

		return setParam( list[ m_index ] );
	}
}
