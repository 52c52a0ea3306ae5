/*
 * Sends tutorial progress with the device model to the server through ProtoMgr.
 */
using proto;
using proto_cl;
using UnityEngine;

public class KPIMgr : TSingleton<KPIMgr>
{
	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize()
	{
		release();
		return true;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void release()
	{
	}

	/// <summary>
	/// チュートリアルの進行状況をサーバーへ送信
	/// </summary>
	public void TutorialProgressSend(TUTORIAL_PROGRESS progress)
	{
		var send_data = new TutorialProgressSendData();
		// The sbyte cast wraps values above 127, e.g. 200 becomes -56.
		send_data.stepid = (sbyte)progress;
		send_data.model = SystemInfo.deviceModel;

		ProtoMgr.instance.TutorialProgressSend(send_data);
	}
}
