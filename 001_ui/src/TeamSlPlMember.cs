/*
 * Manages the member slots of the team selection and the player's own info panel. SetPlayerArthur
 * gives each slot an arthur type, skipping the player's own type, then reloads earlier slot data
 * wherever a type is still present. m_select_idx holds the cursor, and SelectMemeber moves the
 * highlight and tells TeamSlPl which slot is selected. Recommended fills each slot with its best
 * non-warning candidate according to the sort comparers. Update follows a press started by
 * onPressItem and opens a deck view when InputMgr reports a drag while the finger stays near the
 * press point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チームセレクトプレイヤーと選択中の神操機.
/// </summary>
public class TeamSlPlMember : UI_InOutObject
{
	/// <summary>
	/// StrongestPartnerSelection用のソート.
	/// </summary>
	private class SortData
	{
		/// <summary>
		/// isLog and isWarning are 0 or 1 integers so that the comparers can subtract them.
		/// </summary>
		public TeamSlPl.PartnerData data;
		public int idx;
		public int isLog;
		public int isWarning;
	}

	/// <summary>
	/// 選択中の神操機の最大数.
	/// </summary>
	public int member_num
	{
		get { return m_member.Length; }
	}

	/// <summary>
	/// The m_player.
	/// </summary>
	[SerializeField] private TeamSlPlPlayerInfo m_player;

	/// <summary>
	/// The m_member.
	/// </summary>
	[SerializeField] private TeamSlPlInfo[] m_member;

	/// <summary>
	/// 選択者の情報.
	/// </summary>
	private proto.PartnerInfo m_select_user_info;

	/// <summary>
	/// 長押し.
	/// </summary>
	private bool m_is_long_press;

	/// <summary>
	/// 選択判定をする位置.
	/// </summary>
	private Vector3 m_press_pos = Vector3.zero;

	/// <summary>
	/// The m_my_deck_arthur_type.
	/// </summary>
	private ARTHUR_TYPE m_my_deck_arthur_type;

	/// <summary>
	/// The m_my_deck_index.
	/// </summary>
	private int m_my_deck_index;

	/// <summary>
	/// 現在の選択操機.
	/// </summary>
	private int m_select_idx = -1;

	protected void Start()
	{
		// Links each slot back to this window with its array index, which Recommended later uses
		// through info.idx.
		for (var i = 0; i < m_member.Length; i++)
		{
			var teamSlPlInfo = m_member[i];
			teamSlPlInfo.is_interact = false;
			teamSlPlInfo.member_window = this;
			teamSlPlInfo.idx = i;
		}
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public override void Show()
	{
		m_player.Show();
		base.Show();
	}
	/// <summary>
	/// 非表示.
	/// </summary>
	public override void Hide()
	{
		m_player.Hide();
		base.Hide();
	}

	/// <summary>
	/// 開く.
	/// </summary>
	/// <param name="opend_">開いた時に呼び出される.</param>
	public override void Open(System.Action opend_ = null)
	{
		m_player.Open(null);
		// Reset here so that a long press from an earlier opening no longer blocks SelectMemeber.
		m_is_long_press = false;

		base.Open(opend_);
	}
	/// <summary>
	/// 閉じる.
	/// </summary>
	/// <param name="closed_">閉じた時に呼び出される.</param>
	public override void Close(System.Action closed_ = null)
	{
		m_player.Close(null);

		base.Close(closed_);
	}

	/// <summary>
	/// 情報をクリアする.
	/// </summary>
	public void Clear()
	{
		foreach (TeamSlPlInfo info in m_member)
		{
			info.Clear();
		}
	}

	/// <summary>
	/// プレイヤーおよびアーサー（操機）の情報をセットする.
	/// </summary>
	/// <param name="data">更新データ</param>
	public void SetPlayerArthur(TeamSlPl.PartnerData data)
	{
		if (data == null)
		{
			return;
		}
		// Only own-deck data carries the arthur type that must be skipped, so anything else is
		// ignored.
		if (data.deck == null)
		{
			return;
		}

		m_player.SetInfo(data);

		// Takes a snapshot of each slot's type and index before the types are reassigned below.
		ARTHUR_TYPE[] types = new ARTHUR_TYPE[m_member.Length];
		int[] indexes = new int[m_member.Length];
		for (int i = 0; i < m_member.Length; i++)
		{
			types[i] = m_member[i].arthur_type;
			indexes[i] = m_member[i].info_idx;
		}

		// Types are handed out in enum order starting at MERCENARY, skipping the player's own type
		// once. Example: with three slots and an own type of MERCENARY+1, the slots get MERCENARY,
		// MERCENARY+2 and MERCENARY+3.
		ARTHUR_TYPE start = ARTHUR_TYPE.MERCENARY;
		foreach (TeamSlPlInfo info in m_member)
		{
			// 自身の操機は飛ばす
			if (start == (ARTHUR_TYPE)data.deck.arthur_type)
			{
				start = (ARTHUR_TYPE)(start + 1);
			}

			info.SetArthur(start);
			start = (ARTHUR_TYPE)(start + 1);
		}

		// 同じ情報をセットする
		for (int i = 0; i < m_member.Length; i++)
		{
			for (int j = 0; j < types.Length; j++)
			{
				// A slot whose new type was held by some slot before gets that slot's old index
				// again. The data is looked up in my_decks or follow_decks according to the slot's
				// is_my_deck flag.
				if (m_member[i].arthur_type == types[j])
				{
					List<TeamSlPl.PartnerData> datas = null;
					if (m_member[i].is_my_deck)
					{
						datas = TSceneBaseBehaviourSingleton<TeamSlPl>.instance.GetArthurPartnerList(types[j]).my_decks;
					}
					else
					{
						datas = TSceneBaseBehaviourSingleton<TeamSlPl>.instance.GetArthurPartnerList(types[j]).follow_decks;
					}
					TeamSlPl.PartnerData data2 = null;
					// An index outside the list gives null data, but the index is still passed on.
					if (indexes[j] >= 0 && indexes[j] < datas.Count)
					{
						data2 = datas[indexes[j]];
					}
					m_member[i].SetInfo(data2, indexes[j]);
					break;
				}
			}
		}

		// No slot stays selected after a rebuild.
		m_select_idx = -1;
	}

	/// <summary>
	/// カーソルを移動させる.
	/// </summary>
	/// <param name="idx">移動先</param>
	public void MoveCursorMember(int idx = 0, bool sel = true)
	{
		if (idx < 0)
		{
			idx = 0;
		}
		if (m_member.Length <= idx)
		{
			idx = m_member.Length - 1;
		}

		// When a slot is empty and sel is set, this scans forward from idx, wrapping round, and
		// selects the first empty slot. The loop ends because at least one slot is empty. Example:
		// three slots, idx 2, only slot 0 empty, so slot 0 is chosen.
		bool is_all_select = MemberSelectionExitConfirmation();
		if (!is_all_select && sel)
		{
			for (int i = idx;;i = (i + 1) % m_member.Length)
			{
				if (m_member[i].info != null)
				{
					continue;
				}
				SelectMemeber(i, true);
				break;
			}
		}
		else
		{
			// When every slot is filled, or sel is false, idx itself is used, and sel also decides
			// whether TeamSlPl is notified.
			SelectMemeber(idx, sel);
		}
	}

	/// <summary>
	/// デッキの状態を更新する.
	/// </summary>
	/// <param name="idx">指数.</param>
	/// <param name="main">メインデータ.</param>
	/// <param name="select_move">セレクトカーソルも動かすか.</param>
	public void SetMemberInfo(int idx, TeamSlPl.PartnerData main, int index, bool select_move = true)
	{
		// An out-of-range idx is ignored, including -1 when nothing is selected.
		if (idx < 0 || m_member.Length <= idx)
		{
			return;
		}

		m_member[idx].SetInfo(main, index);
		if (select_move)
		{
			// The cursor then moves from the current slot to the next empty one.
			MoveCursorMember(m_select_idx);
		}
	}
	public void SetMemberInfo(ARTHUR_TYPE arthurtype, TeamSlPl.PartnerData main, int index)
	{
		for (int i = 0; i < m_member.Length; i++)
		{
			// Only the first slot with a matching type is updated.
			if (m_member[i].arthur_type != arthurtype)
			{
				continue;
			}

			m_member[i].SetInfo(main, index);
			break;
		}
	}

	/// <summary>
	/// Sets the select member info.
	/// </summary>
	/// <param name="main">Main.</param>
	public void SetSelectMemberInfo(TeamSlPl.PartnerData main_data, int index)
	{
		SetMemberInfo(m_select_idx, main_data, index, true);
	}

	/// <summary>
	/// メンバー選択が完了しているか確認する・.
	/// </summary>
	public bool MemberSelectionExitConfirmation()
	{
		// Any empty slot gives false; an empty array gives true.
		foreach (TeamSlPlInfo member in m_member)
		{
			if (member.info == null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gets the member info.
	/// </summary>
	/// <returns>The member info.</returns>
	/// <param name="idx">Index.</param>
	public TeamSlPlInfo GetMemberInfo(int idx)
	{
		if (0 <= idx && idx < m_member.Length)
		{
			return m_member[idx];
		}
		return null;
	}

	/// <summary>
	/// エーサータイプから枠情報を取得する.
	/// </summary>
	/// <param name="arthurtype">Arthurtype.</param>
	public TeamSlPlInfo GetMemberInfo(ARTHUR_TYPE arthurtype)
	{
		for (int i = 0, max = m_member.Length; i < max; i++)
		{
			if (m_member[i].arthur_type != arthurtype)
			{
				continue;
			}

			return GetMemberInfo(i);
		}

		return null;
	}

	/// <summary>
	/// Gets the select member.
	/// </summary>
	/// <returns>The select member.</returns>
	public TeamSlPlInfo GetSelectMember()
	{
		if (0 <= m_select_idx && m_select_idx < m_member.Length)
		{
			return m_member[m_select_idx];
		}
		return null;
	}

	/// <summary>
	/// Selects the memeber.
	/// </summary>
	/// <param name="idx">Index.</param>
	/// <param name="toSelectCallBaseScene">BaseSceneに選択を通知するかどうか.</param>
	public void SelectMemeber(int idx, bool toSelectCallBaseScene = true)
	{
		// A long press that opened a deck view blocks selection until the next press or Open.
		if (m_is_long_press)
		{
			return;
		}

		// Selecting the current slot again changes nothing and sends no notification.
		if (idx == m_select_idx)
		{
			return;
		}

		TeamSlPlInfo before = (0 <= m_select_idx && m_select_idx < m_member.Length) ? m_member[m_select_idx] : null;
		// Either side may be null: an out-of-range idx such as -1 just removes the highlight.
		TeamSlPlInfo next = (0 <= idx && idx < m_member.Length) ? m_member[idx] : null;
		if (before != null)
		{
			before.SetBG(false);
		}
		if (next != null)
		{
			next.SetBG(true);
		}
		m_select_idx = idx;

		if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null && toSelectCallBaseScene)
		{
			// next is passed even when it is null.
			TSceneBaseBehaviourSingleton<TeamSlPl>.instance.onMemberSelection(next);
		}
	}

	/// <summary>
	/// Recommended.
	/// </summary>
	public void Recommended()
	{
		if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance == null)
		{
			return;
		}

		foreach (TeamSlPlInfo info in m_member)
		{
			// 操機ごと
			TeamSlPl.PartnerDataList dataList = TSceneBaseBehaviourSingleton<TeamSlPl>.instance.GetArthurPartnerList(info.arthur_type);

			// プレイヤーデッキ
			int idx = StrongestPartnerSelection(dataList);
			if (idx >= 0)
			{
				// Passes false so that filling the slots does not move the cursor.
				SetMemberInfo(info.idx, dataList.PartnerList[idx], idx, false);
			}
		}
	}

	private int StrongestPartnerSelection(TeamSlPl.PartnerDataList datalist)
	{
		if (datalist == null || datalist.PartnerList == null || datalist.PartnerList.Count <= 0)
		{
			return -1;
		}

		SortData[] sorts = new SortData[datalist.PartnerList.Count];
		for (int i = 0, max = datalist.PartnerList.Count; i < max; i++)
		{
			sorts[i] = new SortData();
			sorts[i].data = datalist.PartnerList[i];
			sorts[i].idx = i;

			// warning判定
			if (datalist.PartnerList[i].deck != null)
			{
				proto.DeckInfo deckinf = datalist.PartnerList[i].deck;
				if (TSingleton<TeamBtMgr>.instance != null)
				{
					int event_id = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
					// Only own decks are checked for warnings; partner entries keep isWarning at
					// 0.
					sorts[i].isWarning = TSingleton<TeamBtMgr>.instance.isWarningDeckForDeckLimitInfo(event_id, (ARTHUR_TYPE)deckinf.arthur_type, deckinf.idx) ? 1 : 0;
				}
			}

			// プレイログ判定
			if (datalist.PartnerList[i].partner != null)
			{
				sorts[i].isLog = datalist.PartnerList[i].partner.play_log_turn > 0 ? 1 : 0;
			}
		}

		// ソート
		if (TSingleton<GameMgr>.instance.isRookie())
		{
			// Rookies get an order that ranks level above friend points and play log; the normal
			// order puts play log first, then friend points, then level.
			Array.Sort(sorts, RookiePartnerDeckSort);
		}
		else
		{
			Array.Sort(sorts, PartnerDeckSort);
		}

		for (int i = 0; i < sorts.Length; i++)
		{
			// The first entry without a warning in sorted order wins; -1 is returned when every
			// entry has a warning.
			if (sorts[i].isWarning == 0)
			{
				return sorts[i].idx;
			}
		}
		return -1;
	}

	private int PartnerDeckSort(SortData a, SortData b)
	{
		if (a.data.partner != null)
		{
			if (b.data.partner != null)
			{
				// ランク降順
				int result = b.data.partner.deck_rank - a.data.partner.deck_rank;

				// 旅行記投稿済み降順
				if (result == 0)
				{
					result = b.isLog - a.isLog;
				}

				// ＦＰ降順
				if (result == 0)
				{
					result = b.data.partner.get_fp - a.data.partner.get_fp;
				}

				// LV
				if (result == 0)
				{
					result = b.data.partner.lv - a.data.partner.lv;
				}

				// index昇順のまま
				if (result == 0)
				{
					return a.idx - b.idx;
				}

				return result;
			}
			// A partner entry sorts ahead of any entry that is not a partner.
			return -1;
		}
		else if (a.data.deck != null)
		{
			if (b.data.partner != null)
			{
				// Own decks sort after partners.
				return 1;
			}
			else if (b.data.deck != null)
			{
				// ランク降順
				int result = b.data.deck.deck_rank - a.data.deck.deck_rank;

				if (result == 0)
				{
					return a.idx - b.idx;
				}

				return result;
			}
		}

		// Entries with neither a partner nor a deck keep their list order.
		return a.idx - b.idx;
	}

	private int RookiePartnerDeckSort(SortData a, SortData b)
	{
		if (a.data.partner != null)
		{
			if (b.data.partner != null)
			{
				// ランク降順
				int result = b.data.partner.deck_rank - a.data.partner.deck_rank;

				// LV降順
				if (result == 0)
				{
					result = b.data.partner.lv - a.data.partner.lv;
				}

				// FP降順
				if (result == 0)
				{
					result = b.data.partner.get_fp - a.data.partner.get_fp;
				}

				// 日記降順
				if (result == 0)
				{
					result = b.isLog - a.isLog;
				}

				// index昇順のまま
				if (result == 0)
				{
					return a.idx - b.idx;
				}

				return result;
			}
			return -1;
		}
		else if (a.data.deck != null)
		{
			if (b.data.partner != null)
			{
				return 1;
			}
			else if (b.data.deck != null)
			{
				// ランク降順
				int result = b.data.deck.deck_rank - a.data.deck.deck_rank;

				if (result == 0)
				{
					return a.idx - b.idx;
				}

				return result;
			}
		}

		return a.idx - b.idx;
	}

	/// <summary>
	/// On press item.
	/// </summary>
	/// <param name="select">Select.</param>
	public void onPressItem(ARTHUR_TYPE arth_type, int index)
	{
		m_is_long_press = false;
		// Records an own-deck press; a non-NULL type makes Update start tracking the press.
		m_my_deck_arthur_type = arth_type;
		m_my_deck_index = index;
		m_press_pos = TSingleton<InputMgr>.instance.getPressPos(0);
	}
	public void onPressItem(proto.PartnerInfo select)
	{
		m_is_long_press = false;
		// A non-null partner makes Update track this press instead of an own-deck one.
		m_select_user_info = select;
		m_press_pos = TSingleton<InputMgr>.instance.getPressPos(0);
	}

	/// <summary>
	/// On release item.
	/// </summary>
	public void onReleaseItem()
	{
		// Clearing both fields makes Update idle again.
		m_select_user_info = null;
		m_my_deck_arthur_type = ARTHUR_TYPE.NULL;
		m_my_deck_index = 0;
		m_press_pos = Vector3.zero;
	}

	/// <summary>
	/// 指の位置を見て、ドラッグしている判定を行う。
	/// </summary>
	/// <returns><c>true</c> ドラッグしてる, <c>false</c> ドラッグしてない.</returns>
	private bool isDrag()
	{
		// A move of more than 10 units from the press point counts as a drag. Example: 6,8 gives
		// 100, which is not a drag; 6,9 gives 117, which is.
		return ((m_press_pos - TSingleton<InputMgr>.instance.getLastPos(0)).sqrMagnitude > 100);
	}

	protected virtual void Update()
	{
		if (m_select_user_info == null && m_my_deck_arthur_type == ARTHUR_TYPE.NULL)
		{
			return;
		}

		// Lifting the finger or moving it away from the press point cancels the press.
		if (!TSingleton<InputMgr>.instance.isPress() || isDrag())
		{
			onReleaseItem();
			return;
		}

		// チュートリアル判定.
		if (TSceneBaseBehaviourSingleton<DeckSl>.instance.isTutorialPlaying)
		{
			// During the tutorial the press stays tracked but nothing opens.
			return;
		}

		if (TSingleton<InputMgr>.instance.isDrag())
		{
			// ドラッグへ移行.
			if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance != null)
			{
				if (m_select_user_info == null)				{
					// The own-deck view uses the type and index stored by onPressItem.
					TSceneBaseBehaviourSingleton<TeamSlPl>.instance.openMyDeckView(TeamSlPl.MODE.QUEST, m_my_deck_index, (int)m_my_deck_arthur_type);
					m_is_long_press = true;
				}
				else
				{
					TSceneBaseBehaviourSingleton<TeamSlPl>.instance.openDeckView(TeamSlPl.MODE.QUEST, m_select_user_info.userid, m_select_user_info.rental_idx, 0);
					m_is_long_press = true;
				}
			}

			// The press is released right after a view opens, so each press opens at most one
			// view.
			onReleaseItem();
		}
	}
}
