/*
 * Opens a belt that shows the current team battle's stage name and difficulty, read from the
 * TeamBtMgr singleton's boss group and boss info.
 */
using UnityEngine;

/// <summary>
/// ステージ情報ベルト.
/// </summary>
public class TeamRmStageInfoBelt : UI_InOutObject
{
    [SerializeField]
    private UILabel m_stage_label;

    [SerializeField]
    private UILabel m_floor_label;

		/// <summary>
		/// 開く.
		/// </summary>
		public override void Open(System.Action a=null)
		{
				// Without a TeamBtMgr instance the belt is not opened and its labels are left
				// unchanged.
				if (TSingleton<TeamBtMgr>.getInstance () == null) {
						return;
				}
				base.Open (a);
				proto.TeamBattleBossGroupInfo bossGroup =TSingleton<TeamBtMgr>.getInstance ().mbossGrpInfo;
				proto.TeamBattleBossInfo bossinfo = TSingleton<TeamBtMgr>.getInstance ().mbossInfo;
				m_stage_label.text 			= bossGroup.name;  		// ステージ名表示
				m_floor_label.text 	= bossinfo.difficulty; 	// 難易度表示
		}

}
