/*
 * A warning popup whose background grows to fit multi-line conditions text, with two buttons that
 * lead to deck editing or avatar customisation. Awake records the default background height, the
 * label height for m_minLine lines, and the buttons' default x positions. setWarningText and
 * setBtnActive then lay out relative to those defaults.
 */
using UnityEngine;
using scene;

namespace ui.decksl
{
	public class DeckLimitWarningWindow : ui.cmn.CmnWindowBase
	{
		[SerializeField] GameObject m_windowBase = null;
		[SerializeField] UILabel m_conditions_title = null;
		[SerializeField] UILabel m_conditions_lbl = null;
		[SerializeField] GameObject m_deckEditBtn = null;
		[SerializeField] GameObject m_avatarCustomBtn = null;
		[SerializeField] float m_lineHeight = 0f;
		[SerializeField] int m_minLine;

		private float defBaseHeight;
		private float defLabelHeight;
		private float defDeckEditBtnPosX;
		private float defAvatarCustomPosX;

		protected override void Awake()
		{
			base.Awake();

			defBaseHeight = m_windowBase.transform.localScale.y;
			// This is the label height the unstretched background already covers, so text of up to
			// m_minLine lines adds nothing.
			defLabelHeight = m_lineHeight * m_minLine;
			defDeckEditBtnPosX = m_deckEditBtn.transform.localPosition.x;
			defAvatarCustomPosX = m_avatarCustomBtn.transform.localPosition.x;

			m_conditions_title.text = StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 111);
		}

		public void setWarningText(string a)
		{
			m_conditions_lbl.text = a;

			// Lines are counted by newline characters only. Example: with m_lineHeight 30 and
			// m_minLine 3, five lines give 150 − 90, so the background grows by 60.
			string[] splits = m_conditions_lbl.text.Split('\n');
			int lineCount = splits.Length;
			float totalLabelHeight = lineCount * m_lineHeight;

			Vector3 baseScale = m_windowBase.transform.localScale;
			// Clamped at zero so short text never shrinks the background below its default height.
			float addHeight = Mathf.Max(0.0f, totalLabelHeight - defLabelHeight);
			baseScale.y = defBaseHeight + addHeight;
			m_windowBase.transform.localScale = baseScale;
		}

		public void setBtnActive(bool isDeckEditBtnActive, bool isAvatarCustomBtnActive)
		{
			m_deckEditBtn.SetActive(isDeckEditBtnActive);
			m_avatarCustomBtn.SetActive(isAvatarCustomBtnActive);

			{
				Vector3 deckEditBtnPos = m_deckEditBtn.transform.localPosition;
				Vector3 avatarCustomBtnPos = m_avatarCustomBtn.transform.localPosition;
				// When both buttons are shown, or both hidden, they keep their default positions.
				// When only one is shown, both move to x 0 so the visible one is centred.
				if (isDeckEditBtnActive == isAvatarCustomBtnActive)
				{
					deckEditBtnPos.x = defDeckEditBtnPosX;
					avatarCustomBtnPos.x = defAvatarCustomPosX;
				}
				else
				{
					deckEditBtnPos.x = 0f;
					avatarCustomBtnPos.x = 0f;
				}
				m_deckEditBtn.transform.localPosition = deckEditBtnPos;
				m_avatarCustomBtn.transform.localPosition = avatarCustomBtnPos;
			}
		}

		// android戻るボタンからのリクエスト.
		protected override void DoNotifyBack()
		{
			onCloseBtn();
		}

		private void onClickDeckEdit()
		{
			// Acts only when a DeckSl scene instance exists.
			if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
			{
				TSceneBaseBehaviourSingleton<DeckSl>.instance.onMoveDeckEdit();
			}
		}

		private void onClickAvatarCustom()
		{
			if (TSingleton<TeamBtMgr>.instance != null)
			{
				// Records team battle transition info before pushing the avatar scene, but only
				// when a TeamBtMgr is present.
				TSingleton<TeamBtMgr>.instance.SetNowTeamBattleSceneTransitionInfo();
			}
			TSingleton<SimpleSceneMgr>.instance.pushNowAndChange((int)SCENE_ID.SCENE_AVATAR, 0, 0L, 0L, SimpleSceneMgr.RENDITION.DEFAULT, null);
		}

		private void onCloseBtn()
		{
			Close();
		}
	}
}
