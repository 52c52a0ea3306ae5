/*
 * Plays back the results of an auto fusion run and then of an auto love-up run as one chain of
 * popups and effects, then invokes the caller's end callback once both phases have finished or
 * been skipped. Only the first element of each result array is kept. Control moves through
 * callbacks: closing the fusion list window starts a per-card effect loop, and the end of that
 * loop opens the love-up list window and its own per-card loop. Both phases share
 * m_current_result_idx and the m_result_window instance, so they run strictly one after the other.
 */
using System;
using UnityEngine;
using fusion;
using proto;
using ui;
using ui.card_inve;
using ui.cmn;

public class AutoFusionResultExecutor
{
	/// <summary>
	/// First fusion result being played; null means the fusion phase is skipped.
	/// </summary>
	private AutoFusionResultInfo m_fusion_result_info;

	private AutoLoveupResultInfo m_loveup_result_info;

	/// <summary>
	/// Index into the card array of whichever phase is running; reset to 0 when each phase's list
	/// window opens, and advanced once per card as its effect ends.
	/// </summary>
	private int m_current_result_idx;

	/// <summary>
	/// Effect window for cards that reached a max, loaded on first need and reused for later cards
	/// and later runs.
	/// </summary>
	private CardFusionResult m_fusion_result_window;

	/// <summary>
	/// Love-max effect director, loaded on first need and reused afterwards.
	/// </summary>
	private CmnLoveMax m_lovemax_director;

	/// <summary>
	/// End callback from execAutoFusionResult; the love-up phase invokes it at each of its exits.
	/// </summary>
	private Action m_on_end_exec_result_callback;

	/// <summary>
	/// List popup shared by both phases; its close event drives the per-card loops.
	/// </summary>
	private AutoFusionResultWindow m_result_window;

	/// <summary>
	/// With is_show_dialog false, the not-enough-gold error dialog is not opened. Array elements
	/// after index 0 are ignored.
	/// </summary>
	public void execAutoFusionResult(AutoFusionResultInfo[] fusion_result_info, AutoLoveupResultInfo[] loveup_result_info, bool is_show_dialog = true, Action on_end_callback = null)
	{
		m_on_end_exec_result_callback = on_end_callback;
		if (!Utility.ArrayUtility.isNullOrEmpty(fusion_result_info))
		{
			m_fusion_result_info = fusion_result_info[0];
		}
		else
		{
			m_fusion_result_info = null;
		}
		if (!Utility.ArrayUtility.isNullOrEmpty(loveup_result_info))
		{
			m_loveup_result_info = loveup_result_info[0];
		}
		else
		{
			m_loveup_result_info = null;
		}
		showFusionResultWindow(is_show_dialog);
	}

	private void showFusionResultWindow(bool is_show_dialog)
	{
		// Set for notify_type 2, so the list window shows only cards that reached a max.
		bool is_max_only = false;
		if (m_fusion_result_info == null)
		{
			showLoveupResultWindow();
			return;
		}
		if (is_show_dialog)
		{
			// The error dialog opens, but processing still goes on to show the results.
			if (m_fusion_result_info.is_gold_not_enough != 0)
			{
				TSingleton<DialogMgr>.Instance.openErrorDialog(StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 100), TSingleton<DialogMgr>.Instance.onErrorDialogClose);
			}
		}
		if (Utility.ArrayUtility.isNullOrEmpty(m_fusion_result_info.card))
		{
			showLoveupResultWindow();
			return;
		}
		// notify_type 0 skips the fusion list entirely, and type 2 needs at least one max card;
		// any other value shows all cards.
		if (m_fusion_result_info.notify_type == 0)
		{
			showLoveupResultWindow();
			return;
		}
		if (m_fusion_result_info.notify_type == 2)
		{
			if (!m_fusion_result_info.hasLvMaxCard() && !m_fusion_result_info.hasFameMaxCard())
			{
				showLoveupResultWindow();
				return;
			}
			is_max_only = true;
		}
		m_current_result_idx = 0;
		if (m_result_window == null)
		{
			// A wall is raised while the prefab loads and is cleared in the load callback. If the
			// load returns null, the chain stops here and the end callback is not invoked.
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			UIMgr.create2DAsync("CardInve_AutoFusionResult", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject prefab)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				if (!(prefab == null))
				{
					m_result_window = prefab.GetComponent<AutoFusionResultWindow>();
					m_result_window.setFusionResultInfo(m_fusion_result_info.GetFusionResultCardInfo(is_max_only));
					m_result_window.m_on_close_func += onCloseFusionReusltWindow;
					// The new window is added inactive and without auto-delete, so the love-up
					// phase and later runs can reuse it.
					prefab.SetActive(value: false);
					TSingleton<PopupUIMgr>.Instance.add(m_result_window.gameObject, PopupUIMgr.KIND.NORMAL, is_autodelete: false);
				}
			}, this);
		}
		else
		{
			// For a reused window, only the data and the close handler are set again.
			m_result_window.setFusionResultInfo(m_fusion_result_info.GetFusionResultCardInfo(is_max_only));
			m_result_window.m_on_close_func += onCloseFusionReusltWindow;
			TSingleton<PopupUIMgr>.Instance.add(m_result_window.gameObject, PopupUIMgr.KIND.NORMAL, is_autodelete: false);
		}
	}

	private void onCloseFusionReusltWindow()
	{
		if (m_result_window != null)
		{
			// Unsubscribed first, so the shared window's next close reaches only the handler that
			// the next phase adds. Later cards re-enter here with the handler already removed, and
			// the removal then does nothing.
			m_result_window.m_on_close_func -= onCloseFusionReusltWindow;
		}
		// Walks the full card array, not the filtered list shown in the window; cards without a
		// max simply advance through onFusionEffectEnd.
		FusionResultCardInfo fusionResultCardInfo = m_fusion_result_info.card[m_current_result_idx];
		if (Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.fame_up) && Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.exp_up))
		{
			onFusionEffectEnd();
			return;
		}
		CardFusionResult.PlayType play_type = CardFusionResult.PlayType.NONE;
		// Fame max comes from the first fame_up entry reaching Const.CARD_FAME_MAX, and level max
		// from the first exp_up entry's flag. Both together give ALL, fame alone gives FAME, and
		// level alone gives FUSION.
		bool is_fame_max = !Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.fame_up) && fusionResultCardInfo.fame_up[0].new_fame >= Const.CARD_FAME_MAX;
		bool is_lv_max = !Utility.ArrayUtility.isNullOrEmpty(fusionResultCardInfo.exp_up) && fusionResultCardInfo.exp_up[0].is_lv_max != 0;
		if (is_fame_max && is_lv_max)
		{
			play_type = CardFusionResult.PlayType.ALL;
		}
		else if (is_fame_max)
		{
			play_type = CardFusionResult.PlayType.FAME;
		}
		else if (is_lv_max)
		{
			play_type = CardFusionResult.PlayType.FUSION;
		}
		if (play_type != CardFusionResult.PlayType.NONE)
		{
			if (m_fusion_result_window == null)
			{
				TSingleton<ScreenEffectMgr>.Instance.createWall();
				// The effect starts only after initialize completes; play_type and the card are
				// captured for that deferred start.
				UIMgr.create2DAsync("FusionRe_Window", Global.ANCHOR.C, Global.LAYER.FX2_TOP, delegate(GameObject prefab)
				{
					TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
					if (!(prefab == null))
					{
						m_fusion_result_window = prefab.GetComponent<CardFusionResult>();
						m_fusion_result_window.initialize(delegate
						{
							m_fusion_result_window.startEffect(play_type, fusionResultCardInfo, is_return: false, null, onFusionEffectEnd);
						});
					}
				}, this);
			}
			else
			{
				m_fusion_result_window.startEffect(play_type, fusionResultCardInfo, is_return: false, null, onFusionEffectEnd);
			}
		}
		else
		{
			onFusionEffectEnd();
		}
	}

	private void onFusionEffectEnd()
	{
		// Loops by callback: with 3 cards, indexes 0, 1 and 2 each play or skip an effect, and
		// reaching 3 hands over to the love-up phase.
		m_current_result_idx++;
		if (m_current_result_idx < m_fusion_result_info.card.Length)
		{
			onCloseFusionReusltWindow();
		}
		else
		{
			showLoveupResultWindow();
		}
	}

	private void showLoveupResultWindow()
	{
		// Same rules as the fusion phase: null, no cards or notify_type 0 end the run. Type 2 with
		// no love-max card also ends it; otherwise type 2 shows only the max cards.
		bool is_max_only = false;
		if (m_loveup_result_info == null)
		{
			m_on_end_exec_result_callback?.Invoke();
			return;
		}
		if (Utility.ArrayUtility.isNullOrEmpty(m_loveup_result_info.card))
		{
			m_on_end_exec_result_callback?.Invoke();
			return;
		}
		if (m_loveup_result_info.notify_type == 0)
		{
			m_on_end_exec_result_callback?.Invoke();
			return;
		}
		if (m_loveup_result_info.notify_type == 2)
		{
			if (!m_loveup_result_info.hasLoveMaxCard())
			{
				m_on_end_exec_result_callback?.Invoke();
				return;
			}
			is_max_only = true;
		}
		// Reset because the fusion phase leaves the index at its card count.
		m_current_result_idx = 0;
		if (m_result_window == null)
		{
			TSingleton<ScreenEffectMgr>.Instance.createWall();
			// Reached only when the fusion phase did not create the window; it follows the same
			// load and keep rules as there.
			UIMgr.create2DAsync("CardInve_AutoFusionResult", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject prefab)
			{
				TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
				if (!(prefab == null))
				{
					m_result_window = prefab.GetComponent<AutoFusionResultWindow>();
					m_result_window.setLoveupResultInfo(m_loveup_result_info.GetCardLoveupResultInfo(is_max_only));
					m_result_window.m_on_close_func += onCloseLoveupResultWindow;
					prefab.SetActive(value: false);
					TSingleton<PopupUIMgr>.Instance.add(m_result_window.gameObject, PopupUIMgr.KIND.NORMAL, is_autodelete: false);
				}
			}, this);
		}
		else
		{
			m_result_window.setLoveupResultInfo(m_loveup_result_info.GetCardLoveupResultInfo(is_max_only));
			m_result_window.m_on_close_func += onCloseLoveupResultWindow;
			TSingleton<PopupUIMgr>.Instance.add(m_result_window.gameObject, PopupUIMgr.KIND.NORMAL, is_autodelete: false);
		}
	}

	private void onCloseLoveupResultWindow()
	{
		if (m_result_window != null)
		{
			m_result_window.m_on_close_func -= onCloseLoveupResultWindow;
		}
		// Cards with no love_up entry, or whose first entry lacks the max flag, advance with no
		// effect.
		CardLoveupResultInfo cardLoveupResultInfo = m_loveup_result_info.card[m_current_result_idx];
		if (Utility.ArrayUtility.isNullOrEmpty(cardLoveupResultInfo.love_up))
		{
			onLoveupEffectEnd();
			return;
		}
		if (cardLoveupResultInfo.love_up[0].is_max == 0)
		{
			onLoveupEffectEnd();
			return;
		}
		if (m_lovemax_director == null)
		{
			// No wall is raised here. isMovePhot is set only when the director is first created; a
			// reused director is switched active again before initialize and play.
			UIMgr.create2DAsync("Cmn_LoyaltyMax", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject prefab)
			{
				if (!(prefab == null))
				{
					m_lovemax_director = prefab.GetComponent<CmnLoveMax>();
					m_lovemax_director.isMovePhot = true;
					m_lovemax_director.initialize(cardLoveupResultInfo.card);
					m_lovemax_director.play(onLoveupEffectEnd);
				}
			}, this);
		}
		else
		{
			m_lovemax_director.gameObject.SetActive(value: true);
			m_lovemax_director.initialize(cardLoveupResultInfo.card);
			m_lovemax_director.play(onLoveupEffectEnd);
		}
	}

	private void onLoveupEffectEnd()
	{
		// After the last card, the whole run ends with the end callback.
		m_current_result_idx++;
		if (m_current_result_idx < m_loveup_result_info.card.Length)
		{
			onCloseLoveupResultWindow();
		}
		else
		{
			m_on_end_exec_result_callback?.Invoke();
		}
	}
}
