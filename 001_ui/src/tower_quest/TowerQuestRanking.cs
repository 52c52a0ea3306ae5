/*
 * Shows the tower quest ranking. Open only sends a ranking request. onOpen, given whether loading
 * succeeded, slides in either the ranker list, sized to m_rankData.ranking, or an error label,
 * along with the back button. Close slides out whichever panel onOpen chose.
 */
using UnityEngine;
using proto;

namespace tower_quest
{
public class TowerQuestRanking : TSceneBaseBehaviourSingleton<TowerQuestRanking> {

	/// ランキングと再挑戦のボタン　Open Close アニメーション
	//ランキングリスト
	[SerializeField] private UI_InOut rankerList;
	//戻るボタン
	[SerializeField] private UI_InOut backButton;
	// エラー表示
	[SerializeField] private UI_InOut errorLabel;


	[SerializeField] private ui.common.DynamicPicker rankerListPicker = null;
	[SerializeField] private UILabel errorLabelText = null;

	/// 　<!--ローディングの確認-->
	/// @see TowerQuestMgr.TowerRankingShowrecv
	private bool loadCheck;

	bool open = false;

	public bool IsOpen {
		get { return open; }
	}

	protected override void Awake() {
		if (errorLabelText != null) {
			errorLabelText.text = StrTable.getString(StrTable.MAIN_ID.TOWER_QUEST, 0, 14);
		}

		base.Awake();
	}

	//ランキングを開きます
	public void Open() {
		TowerQuestMgr.Inst.TowerRankingShowSend(GameMgr.Inst.TowerId);
	}

	public void onOpen(bool _b)
	{
		// Close reads loadCheck to decide which panel to hide, so it matches only after onOpen has
		// run.
		loadCheck = _b;

		TSceneBaseBehaviourSingleton<menu.Menu>.Inst.headerInfo.SetTitle(menu.Title.TowerQuestRanking, true);

		if (loadCheck) {
			rankerListPicker.setItemCount(TowerQuestMgr.Inst.m_rankData.ranking.Length);
			rankerListPicker.updateItems();
			rankerList.ChangeInOut (UI_InOut.ANIMATION.In, null);
		} else {
			errorLabel.ChangeInOut (UI_InOut.ANIMATION.In, null);
		}

		backButton.ChangeInOut (UI_InOut.ANIMATION.In, null);

		open = true;
	}

#region UI_VIEW_CHANGE

	//ランキングを閉じます
	public void Close() {
		open = false;

		if (loadCheck) {
			rankerList.ChangeInOut(UI_InOut.ANIMATION.Out, null);
		} else {
			errorLabel.ChangeInOut(UI_InOut.ANIMATION.Out, null);
		}

		backButton.ChangeInOut (UI_InOut.ANIMATION.Out, null);
	}

	private void ReturnTower() {
		Close();
	}

	//TOWERを開ける
	public void onClickBackButton() {
		ReturnTower();
		// From ShowRanking, notifyBack opens SelectQuest, and OpenPage calls Close on this page a
		// second time.
		TowerQuestEntry.Inst.notifyBack();
	}
#endregion
}
}
