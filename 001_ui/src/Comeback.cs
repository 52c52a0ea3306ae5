using UnityEngine;
using scene;

/**
 帰還シーン.
*/
public class Comeback : SceneBaseBehaviour
{
	/**
	 シーンデータの表示をUIに設定.
	 ページ遷移やシーンの開始、ポップアップの終了時などに、UIの表示を最新状態に合わせるため最初に呼ばれる.
	 各画面用のSceneDataを継承し生成、メンバ変数に表示するデータを保存、
	 このcallbackを外部から受けることで表示データを各画面に供給。
	 各画面の表示情報は、このcallbackから使用したい情報を読みだして、表示していく
	 */
	public override void notifyUpdateDisplay()
	{
		// The saved load result picks which interrupted mode gets its end or result sent to the
		// server; any other value sends nothing.
		switch ((SaveDataMgr.LOAD_RESULT)TSingleton<SimpleSceneMgr>.instance.nowPageData)
		{
		// if: fall back from explore
		case SaveDataMgr.LOAD_RESULT.S_EXPLORE:
			ServiceLocator<ExploreMgr>.instance.ExploreEndSend();
			break;

		// if: fall back from solo battle
		case SaveDataMgr.LOAD_RESULT.S_SOLOBATTLE:
			// true is passed only here, for the solo battle end.
			TSingleton<ResultMgr>.instance.TeamBattleSoloEndSend(true);
			break;

		// if: fall back from team battle
		case SaveDataMgr.LOAD_RESULT.S_TEAMBATTLE:
			TSingleton<ResultMgr>.instance.TeamBattleResultSend();
			break;

		// if: fall back from PvP battle
		case SaveDataMgr.LOAD_RESULT.S_PVP:
			TSingleton<ResultMgr>.instance.PvPEndSend();
			break;

		// if: fall back from online PvP battle
		case SaveDataMgr.LOAD_RESULT.S_PVPONLINE:
			TSingleton<ResultMgr>.instance.PvPOnlineResultSend();
			break;

		// if: fall back from team race battle
		case SaveDataMgr.LOAD_RESULT.S_TEAMRACE:
			TSingleton<ResultMgr>.instance.TeamRaceResultSend();
			break;
		}
	}
}
