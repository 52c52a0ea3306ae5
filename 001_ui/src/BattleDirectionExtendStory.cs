/*
 * Runs story battles by reusing the solo presentation for continue, retire and card play, and
 * changing what differs for stories. initialize reads the story battle id, and
 * loadNPCEventScriptor tries a story event for that id first, falling back to the solo event. The
 * battle result goes only to StoryMgr, so the solo end request is not sent here. When BattleMgr
 * reports an arena battle, the info belt is never opened or closed and the auto button is not
 * moved.
 */
using UnityEngine;
using proto;

/// <summary>
/// バトル演出：Storyバトル
/// </summary>
public class BattleDirectionExtendStory : BattleDirectionExtendSolo
{
	/// <summary>
	/// Stays -1 when there is no StoryMgr or no battle data.
	/// </summary>
	int m_btl_id = -1;

	/** コンストラクタ */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public BattleDirectionExtendStory()
		: base()
	{
	}

	/**
	 * 初期化
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override bool initialize()
	{
		if (!base.initialize())
		{
			return false;
		}

		// Either a missing StoryMgr or missing data gives a null, which maps to -1 below.
		StoryBattleCsvData data = TSingleton<StoryMgr>.Instance == null ? null : TSingleton<StoryMgr>.Instance.BattleCsvData;
		m_btl_id = data == null ? -1 : data.id;
		
		return true;
	}

	/**
	* NPC用、Scriptorをローディングする
	*/
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override Scriptor loadNPCEventScriptor()
	{
		// Each step passes the story id and the arena flag, with the same per-step extra argument
		// as the solo version.
		Scriptor result = null;
		switch (BattleDirectionMgr.Instance.direction.step)
		{
			case BattleDirectionBase.STEP.BATTLESTART:
			case BattleDirectionBase.STEP.BATTLESTART_END:
				result = NPCEventMgr.Instance.play(
					NPCEventMgr.EVENT_TYPE.STORYBATTLE,
					m_btl_id,
					battle.BattleMgr.Instance.is_arena,
					BattleDirectionMgr.Instance.direction.step);
				break;

			case BattleDirectionBase.STEP.BATTLEEND:
			{
				result = NPCEventMgr.Instance.play(
						NPCEventMgr.EVENT_TYPE.STORYBATTLE,
						m_btl_id,
						battle.BattleMgr.Instance.is_arena,
						BattleDirectionMgr.Instance.direction.step,
						battle.BattleParamMgr.Instance.battle_end_type);
				}
				break;
			
			default:
				result = NPCEventMgr.Instance.play(
						NPCEventMgr.EVENT_TYPE.STORYBATTLE,
						m_btl_id,
						battle.BattleMgr.Instance.is_arena,
						BattleDirectionMgr.Instance.direction.step,
						battle.BattleParamMgr.Instance.battle_result_param);
				break;
			}

			// With no story event for this step, the solo event for the same step is loaded.
			if (result == null) {
				result = base.loadNPCEventScriptor();
			}

			return result;
	}

	/**
	 * バトル終了終了コールバック
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void cbBattleEndDirectEnd()
	{
        //アーサー単独なので完全勝利を条件にする
        bool is_party_victoly = (battle.BattleParamMgr.Instance.battle_end_type == battle.BATTLE_END_TYPE.ENEMY_WIN) ? false : true;
        //ストーリーバトル
        TSingleton<StoryMgr>.Instance.onStoryBattleResult(is_party_victoly);
	}

	/**
	 * バトル開始演出
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void battleStart()
	{
		// Panel setup is the same as in the solo version, but the continue window, the item set
		// and the nextBattleType reset are not done here.
		if (!ui.battle.ArthurPanelSet.Instance.isInitialized())
		{
			for (int ii = 0; ii < Const.BATTLE5_USER_MAX; ii++)
			{
				BATTLE5_MEMBER_TYPE member_type =
					BATTLE5_MEMBER_TYPE.USER1 + ii;

				ui.battle.ArthurPanelBase arthurPanel
					= ui.battle.ArthurPanelSet.Instance.arthurpanels[ii];

				battle.MemberData memberData =
					battle.BattleParamMgr.Instance.getMemberData(member_type);

				if (memberData == null)
				{
					continue;
				}

				switch (arthurPanel.getPanelType())
				{
					case ui.battle.ArthurPanelBase.PANEL_TYPE.SELF:
						{
							ui.battle.ArthurPanel panel = (ui.battle.ArthurPanel)arthurPanel;

							panel.initialize(member_type, memberData);
						}
						break;
					case ui.battle.ArthurPanelBase.PANEL_TYPE.MEMBER:
						{
							ui.battle.ArthurMemberPanel memberPanel
								= (ui.battle.ArthurMemberPanel)arthurPanel;

							memberPanel.initialize(member_type, memberData);
							memberPanel.setPlayerType(ui.battle.ArthurMemberPanel.PLAYER_TYPE.NPC);
						}
						break;

					default:
						break;
				}

				arthurPanel.inout(true);
				arthurPanel.show(true);
			}
		}

		//ユーザーパネルセットのディスプレイ設定(１キャラのみ)
		ui.battle.ArthurPanelSet.Instance.setDisplay(ui.battle.ArthurPanelSet.DISPLAY.NORMAL);
	}

	/**
	 * 各種UIのIn/Outをする
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inoutUI(bool sw)
	{
		ui.battle.Diagram.Instance.inout(sw);

		// Unlike the solo version, the retire button is not moved.
		ui.battle.BuddyBtn.Instance.inout(sw);
	}

	/**
	 * 速度変更UIのIn/Outをする
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public override void inoutSpeedUI(bool sw)
	{
		// In arena battles only the speed button is moved, never the auto button.
		if (!battle.BattleMgr.Instance.is_arena) {
			ui.battle.AutoBtn.Instance.inout(sw);
			ui.battle.SpeedChangeBtn.Instance.inout(sw);
		}
		else {
			ui.battle.SpeedChangeBtn.Instance.inout(sw);
		}

	}

	/**
	 * ウインドウパスを登録する
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void registHeadPath()
	{
		//優先度のためInsert
		if (BattleDirectionMgr.Instance.is2D)
		{
			// The base is not called, so only the story path is inserted at the front.
			BattleDirectionMgr.Instance.direction.headPathList.Insert(
				0,
				"script/battle/2d/story/");
		}
		else {
			BattleDirectionMgr.Instance.direction.headPathList.Insert(
				0,
				"script/battle/3d/story/");
		}
	}

	/**
	 * インフォベルトを開く
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void openInfoBelt(bool sw)
	{
		// In arena battles the belt stays closed and none of the base checks run.
		if (battle.BattleMgr.Instance.is_arena) {
			return;
		}

		base.openInfoBelt(sw);
	}
	/**
	 * インフォベルトを開く
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void openInfoBelt()
	{
		if (battle.BattleMgr.Instance.is_arena) {
			return;
		}

		base.openInfoBelt();
	}

	/**
	 * インフォベルトを閉じる
	 */
	//------------------------------------------------------------------------
	//------------------------------------------------------------------------
	protected override void closeInfoBelt()
	{
		// In arena battles closing is skipped as well; otherwise the base null check applies.
		if (battle.BattleMgr.Instance.is_arena) {
			return;
		}

		base.closeInfoBelt();
	}
}
