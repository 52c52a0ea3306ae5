/*
 * Sends mission list, reward claim and external-link check requests through ProtoMgr and keeps the
 * returned missions split into two arrays: state not 2 (not yet received) and state 2 (received).
 * Each Send sets isDataLoading, and each On handler clears it first, even on error. A negative
 * res_code opens a dialog and returns without touching the arrays or firing an event. The reward
 * and URL handlers update the arrays, re-sort them when changed, and then fire their event. Unlike
 * ItemCache, they don't clear that event afterwards.
 */
using System;
using System.Linq;
using proto;
using proto_cl;
using UnityEngine;


public class MissionMgr : TSingleton<MissionMgr>
{
	//------------------------------------------------------------------------------------------------------------------------
	public MissionMgr()
	{

	}
		
	public event Action<MissionRewardReceiveData> OnMissionRewardReceiveFunc;
	public event Action<MissionURLOpenReceiveData> OnURLOpenCheckReceiveFunc;

	private DateTime lastUpdateTime;
	//------------------------------------------------------------------------------------------------------------------------
	// ミッション一覧データ受信中かどうか
	//------------------------------------------------------------------------------------------------------------------------
	private bool m_bDataLoading = false;
	/// <summary>
	/// Set to true by a Send and back to false when a response handler starts. If requests overlap,
	/// the first response clears it.
	/// </summary>
	public	bool	isDataLoading	{
		get {return this.m_bDataLoading;}
		private set { this.m_bDataLoading = value;}
	}


	//------------------------------------------------------------------------------------------------------------------------
	// ミッション一覧データ
	//------------------------------------------------------------------------------------------------------------------------
	private MissionInfo[] m_MissionData_NO_recive;	// not報酬受取済みMissionData
	/// <summary>
	/// Holds missions whose state is not 2.
	/// </summary>
	public	MissionInfo[]	MissionData_NO_recive	{
		get {return this.m_MissionData_NO_recive;}
		private set { this.m_MissionData_NO_recive = value;}
	}
	//------------------------------------------------------------------------------------------------------------------------
	// ミッション一覧データ
	//------------------------------------------------------------------------------------------------------------------------
	private MissionInfo[]	m_MissionData_recive;	// 報酬受取済みMissionData
	/// <summary>
	/// Holds missions whose state is 2.
	/// </summary>
	public	MissionInfo[]	MissionData_recive	{
		get {return this.m_MissionData_recive;}
		private set { this.m_MissionData_recive = value;}
	}
	//------------------------------------------------------------------------------------------------------------------------
	// ミッション一覧データを要求する。
	//------------------------------------------------------------------------------------------------------------------------
	public void MissionListShowSend(bool is_reward = false)
	{
		this.isDataLoading = true;	// リスエスト

		var sendData = new MissionShowSendData();
		// The optional flag is sent as 1 or 0.
		sendData.is_reward = is_reward ? 1 : 0;

		ProtoMgr.instance.MissionShowSend(sendData);
	}
	//------------------------------------------------------------------------------------------------------------------------
	// ミッション一覧データ受信
	//------------------------------------------------------------------------------------------------------------------------
	public	void	OnMissionListReceive( MissionShowReceiveData data, CommonReceiveData common_data )
	{
		this.isDataLoading = false;

		// Only a negative res_code counts as an error here. Its dialog uses GOTO_HOME, while the
		// other handlers use CLOSE.
		if (common_data.res_code < 0)
		{
			DialogMgr	dialogMgr	= TSingleton<DialogMgr>.I;
			dialogMgr.openErrorDialogDefault(ref common_data, DialogMgr.ERROR_DIALOG_CB.GOTO_HOME );
			return;
		}


		// A null missions array clears both arrays, so readers must handle null.
		if (data.missions == null)
		{
			this.MissionData_NO_recive	= null;
			this.MissionData_recive		= null;
			return;
		}

		// Server order is kept within each array, so states [0, 2, 1] split into [0, 1] and [2].
		this.MissionData_NO_recive	= (data.missions.Where( a => a.state != 2 )).ToArray();
		this.MissionData_recive		= (data.missions.Where( a => a.state == 2 )).ToArray();
	}

	//------------------------------------------------------------------------------------------------------------------------
	// 報酬取得を送信
	//------------------------------------------------------------------------------------------------------------------------
	public void MissionRewardReceiveSend( int[] missionids )
	{
		this.isDataLoading = true;
		
		var sendData = new MissionRewardSendData();
		sendData.missionids		= missionids;
		
		ProtoMgr.instance.MissionRewardSend(sendData);
	}
	//------------------------------------------------------------------------------------------------------------------------
	// 報酬取得受け取り
	//------------------------------------------------------------------------------------------------------------------------
	public	void	OnMissionRewardReceive( MissionRewardReceiveData data, CommonReceiveData common_data )
	{
		this.isDataLoading = false;

		if (common_data.res_code < 0)
		{
			DialogMgr	dialogMgr	= TSingleton<DialogMgr>.I;
			dialogMgr.openErrorDialogDefault(ref common_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		// The not-received array is fully replaced by receive_missions with state-2 entries
		// filtered out.
		this.MissionData_NO_recive	= (data.receive_missions.Where( a => a.state != 2 )).ToArray();

		// reward_missions are appended only when the received array already has entries. The
		// merged array is sorted by view_prio, then missionid, so (prio 1, id 5), (0, 9), (1, 3)
		// becomes (0, 9), (1, 3), (1, 5).
		if (this.MissionData_recive != null && this.MissionData_recive.Length > 0)
		{
			this.MissionData_recive = (this.MissionData_recive.Concat(data.reward_missions)).ToArray();
			Array.Sort( this.MissionData_recive, (a,b) => { return ( a.view_prio == b.view_prio ) ? a.missionid - b.missionid : a.view_prio - b.view_prio; }  );
		}

		// The subscriber stays registered and fires again on later rewards.
		if( OnMissionRewardReceiveFunc != null ) {
			OnMissionRewardReceiveFunc( data );
		}
	}

	// 外部リンクを開くレスポンスを送信
	public void SendURLOpenCheck( string openURL )
	{
		this.isDataLoading = true;
		MissionURLOpenSendData sendData = new MissionURLOpenSendData ();
		sendData.open_url = openURL;
		ProtoMgr.instance.MissionURLOpenSend( sendData ); 
	}

	// 外部リンクを開いたレスポンスチェック
	public void OnURLOpenCheck( MissionURLOpenReceiveData receiveData, CommonReceiveData ret2 )
	{
		this.isDataLoading = false;
		if( ret2.res_code < 0 ) {
			DialogMgr dialogMgr = TSingleton<DialogMgr>.I;
			dialogMgr.openErrorDialogDefault( ref ret2, DialogMgr.ERROR_DIALOG_CB.CLOSE );
			return;
		}

		// ミッション情報があれば更新
		if( receiveData.upd_missions != null ) {
			// Each updated mission replaces the entry with the same missionid in the not-received
			// array, or failing that in the received one. Ids found in neither are ignored.
			// Entries stay in their array even if their state changed.
			bool isNoRecivedUpdate = false;	// 未受け取りデータ更新したか
			bool isNRecivedUpdate = false;	// 受け取り済みデータ更新したか
			foreach( MissionInfo mission_info in receiveData.upd_missions ) {
				// 対象検索(未受け取り)
				int i = ( this.MissionData_NO_recive == null ) ? -1 : Array.FindIndex( this.MissionData_NO_recive, (a) => { return a.missionid == mission_info.missionid; } );
				if( i != -1 ) {
					// 未受け取りを更新
					this.MissionData_NO_recive[ i ] = mission_info;
					isNoRecivedUpdate = true;	// 未受け取りデータ更新
					continue;
				}

				// 対象検索(受け取り済み)
				i = ( this.MissionData_recive == null ) ? -1 : Array.FindIndex( this.MissionData_recive, (a) => { return a.missionid == mission_info.missionid; } );
				if( i != -1 ) {
					// 受け取り済みを更新
					this.MissionData_recive[ i ] = mission_info;
					isNRecivedUpdate = true;	// 受け取り済みデータ更新
					continue;
				}
			}
			// 未受け取りデータ更新
			if( isNoRecivedUpdate ) {
				// The not-received array is sorted by higher state first, then ascending
				// view_prio, then missionid. With states 0 and 1, the state-1 mission comes first.
				Array.Sort(this.MissionData_NO_recive, (a, b) => {	// 並び替え実行
					if( a.state != b.state ) {						// 状態違い
						return b.state - a.state;					// 状態で逆順に(既存項目は状態0で存在するため)
					}

					return ( a.view_prio == b.view_prio ) ? a.missionid - b.missionid : a.view_prio - b.view_prio;
				});	
			}
			// 受け取り済みデータ更新
			if( isNRecivedUpdate ) {
				// The received array is sorted by view_prio, then missionid, the same order used
				// after a reward claim.
				Array.Sort(this.MissionData_recive, (a, b) => {		// 並び替え実行
					return ( a.view_prio == b.view_prio ) ? a.missionid - b.missionid : a.view_prio - b.view_prio;
				});	
			}
		}

		// Fires even when upd_missions was null, after any array updates.
		if( OnURLOpenCheckReceiveFunc != null ) {
			OnURLOpenCheckReceiveFunc( receiveData );
		}
	}

}
