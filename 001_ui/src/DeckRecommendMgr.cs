/*
 * Caches the server's team battle recommend deck list. Request sends one query and stores the
 * callback, which OnRecvTeamBattleRecommendDeckShow runs once after saving the reply; when a reply
 * is already cached, the callback runs at once. isReserved stays true while a reply is awaited,
 * and Initialize drops the cache so the next Request queries again.
 */
using System;
using System.Linq;
using proto_cl;
using proto;

class DeckRecommendMgr : TSingleton<DeckRecommendMgr>
{
	/// <summary>
	/// Fallback for missing data; its recommendid holds -1 to -4, so each arthur index reads a
	/// negative value.
	/// </summary>
	readonly TeamBattleRecommendDeckInfo nullData = new TeamBattleRecommendDeckInfo
		{ bossid = -1, name = string.Empty, attr = 0, recommendid = new []{ -1, -2, -3, -4 } };

	TeamBattleRecommendDeckShowReceiveData recvData = null;
	System.Action recvCallback = null;

	public bool isReserved { get; private set; }

	public bool Initialize() {
		recvData = null;
		return true;
	}

	public void Request(System.Action async) {
		if (recvData != null) {
			async();
			return;
		}

		recvCallback = async;

		var req = new TeamBattleRecommendDeckShowSendData();
		ProtoMgr.instance.TeamBattleRecommendDeckShowSend(req);
		isReserved = true;
	}

	public void OnRecvTeamBattleRecommendDeckShow(ref TeamBattleRecommendDeckShowReceiveData recv, proto.CommonReceiveData commonRecv) {
		isReserved = false;
		if (recv == null) {
			return;
		}
		recvData = recv;
		if (recvCallback != null) {
			var cb = recvCallback;
			recvCallback = null;
			cb();
		}
	}

	public TeamBattleRecommendDeckInfo GetRecommendData(string name) {
		if (recvData == null || recvData.recommends == null) {
			return nullData;
		}

		var data = Array.Find(recvData.recommends, a => a.name == name);
		if (data == null) {
			return nullData;
		}
		return data;
	}
	public TeamBattleRecommendDeckInfo GetRecommendData(int index) {
		if (index < 0 || recvData == null || recvData.recommends == null) {
			return nullData;
		}

		if (recvData.recommends.Length <= index) {
			return nullData;
		}

		return recvData.recommends[index];
	}

	public int GetImportantTypeFromIndex(int bossIndex, ARTHUR_TYPE arthur) {
		return GetRecommendData(bossIndex).recommendid[(int)arthur - 1];
	}


	/// <summary>
	/// Null means no reply has arrived yet, while an empty array means the reply carried no
	/// recommends.
	/// </summary>
	public string[] GetBossNameList() {
		if (recvData == null) {
			return null;
		}

		if(recvData.recommends == null) {
			return new string[]{ }; // サーバーにデータがないパターン
		}
		else {
			return recvData.recommends.Select(a => a.name).ToArray();
		}
	}
}
