/*
 * Wraps TeamBtMgr for the tower quest screens. Initialize sets TeamBtMgr to solo play with the
 * tower boss type, the send methods forward requests through it, and the query methods read the
 * tower-quest show response it holds in mtowerQuestShow. SetTowerQuestShowInfo copies that
 * response's floor and lose-count fields into this manager's properties, and SelectQuest turns a
 * floor number into a boss selection on TeamBtMgr. Ranking data is requested separately and kept
 * in m_rankData when a reply has entries. release deletes this singleton, and also deletes
 * TeamBtMgr unless the next scene is the battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using proto;

namespace tower_quest
{
	public class TowerQuestMgr : TSingleton<TowerQuestMgr>
	{
		/// <summary>
		/// Set only by onTowerRankingShow, when a reply holds at least one ranking entry;
		/// m_loadCheck tells whether the last reply did.
		/// </summary>
		public TowerRankingShowReceiveData m_rankData;
		public bool m_loadCheck;

//		データ管理定義
		//	tower_questの現在情報取得
		public int challengeFloor { get; private set; }
		public int lastBattleFloor { get; private set; }
		public int nCurrent { get; private set; }
		public int nAll { get; private set; }
		public string strAllClear { get; private set; }

		public int questDeckNo { get; set; }
		public int questFloor { get; set; }

		//	過去クエスト一覧で選択中のランクとフロア
		public int pastSelectRank { get; set; }
		public int pastSelectFloor { get; set; }

		//	初期化(Board入場からはじまる)
		public bool Initialize()
		{
			TSingleton<TeamBtMgr>.instance.Initialize(TeamBtMgr.PLAY_MODE.SOLO);
			if (TSingleton<TeamBtMgr>.instance != null)
			{
				TSingleton<TeamBtMgr>.instance.SetBossType(TeamBtMgr.BOSS_TYPE.TOWER);
			}

			return false;
		}

		//	解放(TowerQuest入場からおわる)
		public void release()
		{
			//	スマートホンの戻るキーでTitleにもどったときのため
			scene.SCENE_ID id = (scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nextSceneID;
			// TeamBtMgr survives only when the next scene is the battle scene; for any other next
			// scene it is deleted along with this manager.
			if (id != scene.SCENE_ID.SCENE_BATTLE)
			{
				TSingleton<TeamBtMgr>.delete();
			}

			//	TowerQuestMgrのみ終了
			TSingleton<TowerQuestMgr>.delete();
		}

		//	送受信
		public void TowerQuestShowSend(int userid, System.Action<CommonReceiveData> recvfunc)
		{
			if (TSingleton<TeamBtMgr>.instance == null) return;

			TSingleton<TeamBtMgr>.instance.TowerQuestShowSend(userid, recvfunc);
		}
		public void TowerQuestStartSend(sbyte deckno, sbyte towerid, ref TeamSlPl.PartnerData[] partnerlist, System.Action<CommonReceiveData> recvfunc)
		{
			if (TSingleton<TeamBtMgr>.instance == null) return;

			TSingleton<TeamBtMgr>.instance.SetStageBossSelect();
			TSingleton<TeamBtMgr>.instance.TeamBattleSoloStartSend(deckno, towerid, ref partnerlist, recvfunc);
		}

		//	TQManager内のデータ取得先に送受信データを登録
		public void SetTowerQuestShowInfo()
		{
			if (TSingleton<TeamBtMgr>.instance == null) return;

			// These properties reflect whatever response TeamBtMgr holds at the time of the call
			// and are not refreshed until this runs again.
			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;

			challengeFloor = data.floor;
			lastBattleFloor = data.last_battle_floor;
			nCurrent = data.lose_count_now;
			nAll = data.lose_count_max;
			strAllClear = data.all_clear_text;
		}

		//	クエスト選択関数
		public void SelectQuest(int nFloor)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return;

			//	クエストデータ取得
			TowerQuestFloorInfo floor = GetQuest(nFloor);
			if (floor == null) return;

			//	mgrのボスリストから情報を取得
			List<TeamBtBossData> bossList = mgr.mbossList;
			int nBoss = -1;
			// Only the first boss of each group is compared; the first group whose lead boss id
			// equals the floor's boss id is chosen.
			for (int i = 0; i < bossList.Count; i++)
			{
				if (bossList[i].BossGroupInfo.bosses[0].bossid == floor.boss.bossid)
				{
					nBoss = i;
					break;
				}
			}

			//	ボス情報のみ見つかってない状態
			if (nBoss < 0) return;

			//	ボス情報登録関数を使用する
			mgr.SetBossSelectGroupIndex(nBoss);
			// The difficulty index is always reset to the first entry for tower floors.
			mgr.SetBossSelectDiffIndex(0);

			//	クエストフロア情報を登録する
			questFloor = nFloor;
			// For the floor now being challenged, questDeckNo keeps its earlier value; any other
			// floor sets it to that floor's rank.
			if (challengeFloor != nFloor)
			{
				//	倒すランク
				questDeckNo = floor.rank;
			}
		}

		//	先週のおこなったランク情報の落とす
		public List<TowerQuestRankInfo> GetListPastRank()
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			int rankChallnege = 0;

			//	現在進行中のデータを取得
			TowerQuestFloorInfo currentFloor = GetChallengeQuest();
			if (currentFloor != null)
			{
				rankChallnege = currentFloor.rank;
			}

			// Ranks are sorted highest first and the rank of the floor now being challenged is
			// dropped; with no challenge floor, rankChallnege stays 0, so only rank-0 entries are
			// removed.
			return data == null ? null : data.ranks
				.OrderByDescending(d => d.rank)
				.Where(d => d.rank != rankChallnege)
				.ToList();
		}

		public bool IsExistChallengeQuest()
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return false;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			// Floor 0 in the show response means there is no current challenge.
			return data.floor != 0;
		}
		public bool IsExistPastQuest()
		{
			List<TowerQuestRankInfo> rankInfo = GetListPastRank();
			return rankInfo != null && 0 < rankInfo.Count;
		}

		//	クエストフロア情報の取得
		public TowerQuestFloorInfo GetQuest( int floor )
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			return data == null ? null : data.floors
				.FirstOrDefault(d => d.floor == floor);
		}
		//	現在挑戦できるクエストフロア情報の取得
		public TowerQuestFloorInfo GetChallengeQuest()
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			if (data == null) return null;

			if (data.floor < 1) return null;

			return data.floors.FirstOrDefault(a => a.floor == data.floor);
		}

		//	該当ランクのクエストフロア情報全てを取得
		public List<TowerQuestFloorInfo> GetRankQuest(int rank)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			// Sorted by floor, highest first, so index 0 is the top floor of that rank.
			return data.floors
				.OrderByDescending(a => a.floor)
				.Where(a => a.rank == rank)
				.ToList();
		}

		//	該当ランクの0番目を取得する
		//	ランク指定なしの場合は1位ランカーを返す
		public TowerQuestFloorInfo GetRankTopQuest(int rank = 0)
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			List<TowerQuestRankInfo> rankList = GetListPastRank();
			if (rankList == null || rankList.Count < 1) return null;
			// With no rank given, the first entry of the past-rank list, which is the highest past
			// rank, is used; the result is the highest floor of that rank.
			if (rank < 1)
			{
				rank = rankList[0].rank;
			}

			List<TowerQuestFloorInfo> floors = GetRankQuest(rank);
			if (floors == null || floors.Count < 1) return null;
			return floors[0];
		}

		public TowerQuestWinInfo GetWinInfo()
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if (mgr == null) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			// Only the first win entry is returned; a missing or empty array gives null.
			return (data != null && data.win != null && 0 < data.win.Length) ? data.win[0] : null;
		}
		public TowerQuestLoseInfo GetLoseInfo()
		{
			TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
			if ( mgr == null ) return null;

			TowerQuestShowReceiveData data = TSingleton<TeamBtMgr>.instance.mtowerQuestShow;
			return (data != null && data.lose != null && 0 < data.lose.Length) ? data.lose[ 0 ] : null;
		}


		public void TowerRankingShowSend( int towerId )
		{
			TowerRankingShowSendData sendData = new TowerRankingShowSendData();
			sendData.towerid = towerId;

			proto_cl.ProtoMgr.instance.TowerRankingShowSend( sendData );
		}

		// ランキング受信
		public void onTowerRankingShow(TowerRankingShowReceiveData ss, CommonReceiveData e)
		{
			// Any nonzero result code opens the default error dialog with the go-to-title callback
			// and skips the ranking screen.
			if (e.res_code != 0)
			{
				TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref e, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
				return;
			}

			// The ranking screen opens either way, and the flag tells it whether data is
			// available; m_rankData keeps the previous reply when this one is empty.
			if (ss.ranking != null && 0 < ss.ranking.Length)
			{
				m_rankData = ss;
				m_loadCheck = true;

				TSceneBaseBehaviourSingleton<TowerQuestRanking>.instance.onOpen(true);
			}
			else
			{
				m_loadCheck = false;
				TSceneBaseBehaviourSingleton<TowerQuestRanking>.instance.onOpen(false);
			}
		}
	}
}
