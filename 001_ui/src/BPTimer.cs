/*
 * Drives a PointTimer from the user's BP fields. Awake subscribes to both GameMgr user-info events
 * and applies the current values at once, OnDestroy unsubscribes, and every local count change is
 * written back to User.bp.
 */
using UnityEngine;

public class BPTimer : PointTimer
{
	protected void Awake()
	{
		GameMgr gameMgr = TSingleton<GameMgr>.instance;
		gameMgr.onUserInfoReceiveCallback += OnUserInfoReceiveCallback;
		gameMgr.onUserInfoBpReceiveCallback += OnUserInfoReceiveCallback;
		OnUserInfoReceiveCallback(gameMgr.User);
	}
	protected override void OnDestroy()
	{
		if( TSingleton<GameMgr>.instance != null )
		{
			GameMgr gameMgr = TSingleton<GameMgr>.instance;
			gameMgr.onUserInfoReceiveCallback -= OnUserInfoReceiveCallback;
			gameMgr.onUserInfoBpReceiveCallback -= OnUserInfoReceiveCallback;
		}
		base.OnDestroy();
	}

	protected override void UpdateLocalData()
	{
		if( TSingleton<GameMgr>.instance != null && TSingleton<GameMgr>.instance.User != null )
			TSingleton<GameMgr>.instance.User.bp = this.m_now;
	}

	void OnUserInfoReceiveCallback(proto.UserInfo gu)
	{
		// Awake passes gameMgr.User as it is, so a null user just leaves the timer unset.
		if( gu == null )
			return;

		Set(gu.bp, gu.bp_max);
		SetTimer(gu.bp_next_sec, gu.bp_heal_sec);
	}
}
