/*
 * Shows one row of the partner and own-deck picker and passes the row's touches on to the scene's
 * list. updateItem reads the entry at m_index from the TeamSlPl scene singleton's get_partners
 * list and fills the name, friend marks, leader card, rank, play log and sub-panels. It then asks
 * TeamBtMgr whether the deck breaks the deck limit, and DisplaySwitch leaves only the sub-panel
 * for the list's current display mode visible. Press, release and click go to getTeamSlPlList, and
 * clicks are dropped while the row is inactive or shows the warning plate. Each frame, Update
 * highlights the row when the member slot selected in TeamSlPlMember points at this index. The
 * leader card icon is loaded asynchronously once and then reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CSharpExtension;
using honor;

using SEID = Sound.SE_ID;

/// <summary>
/// プレイヤー一覧の項目.
/// </summary>
public class TeamSlPlListItem : ui.common.DynamicPickerItem
{
	private const string FRIEND_ICON_SPRITE_NAME = "FriendMark";
	private const string FOLLOW_ICON_SPRITE_NAME = "FollowMark";

	[SerializeField] private UISprite m_bg;
	/// <summary>
	/// Tint given to m_warningFilterColorTarget when the deck is flagged as a warning; white is
	/// used otherwise.
	/// </summary>
	[SerializeField] private Color m_warningFilterColor = Color.gray;

	/// <summary>
	/// Set true only after updateItem finds a non-null entry at m_index; notifyClick ignores clicks
	/// while it is false.
	/// </summary>
	private bool m_active;
	/// <summary>
	/// Current highlight state, which lets the one-argument SetBG skip renaming the sprite when
	/// nothing changed.
	/// </summary>
	private bool m_select;
	/// <summary>
	/// True when the row shows one of the player's own decks. Update compares it with the selected
	/// slot's is_my_deck, so only a row of the same kind as that slot is highlighted.
	/// </summary>
	private bool m_is_mydeck;

	[SerializeField] private UISprite m_friend_point;
	[SerializeField] private UISprite m_friend_mark;
	[SerializeField] private TeamSlPlListItemDeckRank m_deckRank;
	[SerializeField] private TeamSlPlListItemPlayLog m_playlog;
	[SerializeField] private UILabel m_name;
	[SerializeField] private TeamSlPlListItemDeck m_deck;
	[SerializeField] private TeamSlPlListItemStatus m_status;
	[SerializeField] private TeamSlPlListItemComment m_comment;
	[SerializeField] private TeamSlPlListItemAttr m_attr;
	[SerializeField] private TeamSlPlListItemSkillKind m_skill_kind;
	[SerializeField] private GameObject m_card_link;
	/// <summary>
	/// Stays null until the asynchronous load started by SetCard finishes; OnDestroy destroys it.
	/// </summary>
	private ui.common.CardIcon20_00 m_card_icon;

	[SerializeField] private GameObject m_warningPlate;
	[SerializeField] private WidgetChildColorChange m_warningFilterColorTarget;
	[SerializeField] private GameObject buddyMark;

	protected override void OnDestroy()
	{
		if (m_card_icon != null)
		{
			// The icon is created under m_card_link by SetCard, so it is destroyed here explicitly
			// together with this item.
			GameObject.Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}

		base.OnDestroy();
	}

	private void Update()
	{
		TeamSlPl ts = TSceneBaseBehaviourSingleton<TeamSlPl>.instance;
		if (ts != null)
		{
			TeamSlPlInfo info = ts.getTeamSlPlMember.GetSelectMember();
			// The row is highlighted only when the selected slot holds data of the same kind.
			// Example: the selected slot has info_idx 3 and is_my_deck true, so only the own-deck
			// row with m_index 3 lights up.
			if (info != null && info.info != null && info.is_my_deck == m_is_mydeck)
			{
				SetBG(info.info_idx == m_index);
			}
			else
			{
				SetBG(false);
			}
		}
	}

	public override void notifyPress(bool pressed_)
	{
		if (pressed_)
		{
			TeamSlPl ts = TSceneBaseBehaviourSingleton<TeamSlPl>.instance;
			if (ts == null || ts.getTeamSlPlList == null)
			{
				return;
			}

			ts.getTeamSlPlList.onPressItem(m_index);
		}
	}
	public override void notifyRelease(bool pressed_)
	{
		if (pressed_)
		{
			TeamSlPl ts = TSceneBaseBehaviourSingleton<TeamSlPl>.instance;
			if (ts == null || ts.getTeamSlPlList == null)
			{
				return;
			}

			ts.getTeamSlPlList.onReleaseItem();
		}
	}

	/// <summary>
	/// notifyClick.
	/// </summary>
	/// <param name="clicked">If set to <c>true</c> clicked.</param>
	public override void notifyClick(bool clicked)
	{
		base.notifyClick(clicked);

		// Rows that are inactive or show the warning plate reject the click before the decide
		// sound plays.
		if (clicked && m_active)
		{
			if (isWarningDeck())
			{
				return;
			}

			Dbg.Log("SelectPlayer:notifyClick");

			Sound.onShotSE(SEID.BUTTON_DECIDE00, 1.0f);
			TeamSlPl ts = TSceneBaseBehaviourSingleton<TeamSlPl>.instance;
			if (ts != null)
			{
				ts.getTeamSlPlList.onSelectItem(this);
			}
		}
	}

	/// <summary>
	/// リスト項目の更新.
	/// </summary>
	/// <returns>すべてスキップした場合は偽</returns>
	protected override bool updateItem()
	{
		// Cleared first so that every early return below leaves the row unclickable.
		m_active = false;

		// 無効な場所にいる.
		if (TSceneBaseBehaviourSingleton<TeamSlPl>.instance == null)
		{
			return false;
		}

		TeamSlPl.PartnerDataList data = TSceneBaseBehaviourSingleton<TeamSlPl>.instance.get_partners;
		if (data == null)
		{
			return false;
		}
		if (data.PartnerList == null)
		{
			return false;
		}
		// An index past the end of the list leaves the row inactive and returns false.
		if (data.PartnerList.Count <= m_index)
		{
			return false;
		}
		if (data.PartnerList[m_index] == null)
		{
			return false;
		}

		m_active = true;

		m_is_mydeck = false;
		// Partner rows keep NULL and -1 here; only own decks pass a real type and index to the
		// warning check below.
		ARTHUR_TYPE arthurtype = ARTHUR_TYPE.NULL;
		int idx = -1;
		TeamSlPl.PartnerData pdata = data.PartnerList[m_index];
		if (pdata.partner != null)
		{
			proto.PartnerInfo pinfo = pdata.partner;
			SetFriendPoint(pinfo.get_fp);
			SetFriendState((FRIEND_STATE)pinfo.friend_state);
			SetName(pinfo.name);
			SetCard(pinfo.leader_card);
			m_deckRank.SetInfo(pdata);
			m_playlog.SetTurn(pinfo.play_log_turn);
			// The background base is chosen by play log: a turn count above 0 gives ListBase06,
			// otherwise ListBase07.
			SetBG(m_select, (int)pinfo.play_log_turn);
			buddyMark.SetActive(pinfo.is_burst > 0);
		}
		else if (pdata.deck != null)
		{
			arthurtype = (ARTHUR_TYPE)pdata.deck.arthur_type;
			idx = pdata.deck.idx;
			SetFriendPoint(0);
			SetFriendState(FRIEND_STATE.MYSELF);
			SetName(pdata.name);
			SetCard(pdata.leader_card);
			m_deckRank.SetInfo(pdata);
			m_playlog.SetTurn(0);
			SetBG(m_select, 0);
			m_is_mydeck = true;
			List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> buddyUsePossible = TSingleton<GameMgr>.instance.IsBurstArthurChecks();
			// The burst check list is indexed by arthur_type - 1, so arthur type 1 reads element
			// 0.
			buddyMark.SetActive(buddyUsePossible[pdata.deck.arthur_type - 1].item2);
		}

		// Each sub-panel is activated before SetInfo, and DisplaySwitch at the end hides every
		// panel but one.
		m_deck.gameObject.SetActive(true);
		m_deck.SetInfo(pdata);
		m_status.gameObject.SetActive(true);
		m_status.SetInfo(pdata);
		m_comment.gameObject.SetActive(true);
		m_comment.SetInfo(pdata);
		m_attr.gameObject.SetActive(true);
		m_attr.SetInfo(pdata);
		m_skill_kind.gameObject.SetActive(true);
		m_skill_kind.SetInfo(pdata);

		bool isWarning = false;
		if (TSingleton<TeamBtMgr>.instance != null)
		{
			int event_id = TSingleton<TeamBtMgr>.instance.mbossIdSelect;
			isWarning = TSingleton<TeamBtMgr>.instance.isWarningDeckForDeckLimitInfo(event_id, arthurtype, idx);
		}

		m_warningFilterColorTarget.color = isWarning ? m_warningFilterColor : Color.white;
		// The plate's active flag is the state that isWarningDeck reads later, for clicks and for
		// the delayed card load.
		m_warningPlate.SetActive(isWarning);
		// m_card_icon exists only after the async load in SetCard has finished; the load's callback
		// applies the filter itself when it finishes later.
		if (m_card_icon != null)
		{
			m_card_icon.setColorFilter(!isWarning);
		}

		DisplaySwitch(TSceneBaseBehaviourSingleton<TeamSlPl>.instance.getTeamSlPlList.display);
		return true;
	}

	public void DisplaySwitch(TeamSlPlList.Display dispatch)
	{
		m_deck.gameObject.SetActive(dispatch == TeamSlPlList.Display.Deck);
		m_status.gameObject.SetActive(dispatch == TeamSlPlList.Display.Status);
		m_comment.gameObject.SetActive(dispatch == TeamSlPlList.Display.Comment);
		m_attr.gameObject.SetActive(dispatch == TeamSlPlList.Display.Attr);
		m_skill_kind.gameObject.SetActive(dispatch == TeamSlPlList.Display.SkillKind);

		m_warningFilterColorTarget.updateWidgetList(true, false);
	}

	public void SetBG(bool isSelect)
	{
		if (m_select == isSelect)
		{
			return;
		}
		m_select = isSelect;
		string tmp = m_bg.spriteName;
		// Swaps the last two characters of the current sprite name, e.g. ListBase06_00 becomes
		// ListBase06_01 when selected. The name must already end in two digits.
		m_bg.spriteName = string.Format("{0}{1:D2}", tmp.Substring(0, tmp.Length - 2), isSelect ? 1 : 0);
	}

	public void SetBG(bool isSelect, int log_turn)
	{
		// Unlike the one-argument overload, this always rewrites the sprite, because the base name
		// may change with log_turn.
		m_select = isSelect;
		string tmp = log_turn <= 0 ? "ListBase07_00" : "ListBase06_00";
		m_bg.spriteName = string.Format("{0}{1:D2}", tmp.Substring(0, tmp.Length - 2), isSelect ? 1 : 0);
	}

	private void SetFriendPoint(int point)
	{
		int id;
		// Only 20 and 10 points show an icon: 20 gives FriendPoint01_00 and 10 gives
		// FriendPoint02_00. Any other value hides it.
		switch (point)
		{
		case 20:
			id = 1;
			break;
		case 10:
			id = 2;
			break;
		default:
			id = 0;
			break;
		}
		m_friend_point.enabled = (id != 0);
		if (m_friend_point.enabled)
		{
			m_friend_point.spriteName = string.Format("FriendPoint{0:D2}_00", id);
		}
	}

	private void SetFriendState(FRIEND_STATE state)
	{
		bool setEnable = false;
		// Only FRIEND and FOLLOW show a mark; MYSELF and every other state hide it.
		switch (state)
		{
		case FRIEND_STATE.FRIEND:
			setEnable = true;
			m_friend_mark.spriteName = FRIEND_ICON_SPRITE_NAME;
			m_friend_mark.MakePixelPerfect();
			break;
		case FRIEND_STATE.FOLLOW:
			setEnable = true;
			m_friend_mark.spriteName = FOLLOW_ICON_SPRITE_NAME;
			m_friend_mark.MakePixelPerfect();
			break;
		default:
			break;
		}
		m_friend_mark.gameObject.SetActive(setEnable);
	}

	private void SetName(string name)
	{
		m_name.text = name;
	}

	private void SetCard(int cardid)
	{
		// The first call starts the asynchronous load; later calls reuse the loaded icon.
		if (m_card_icon == null)
		{
			UIMgr.create2DAsync("Card/Card20_00", m_card_link.transform, (asset) =>
			{
				if (asset == null)
				{
					return;
				}

				// The icon's collider is disabled so that the icon takes no touch input itself.
				asset.GetComponent<BoxCollider>().enabled = false;
				m_card_icon = asset.GetComponent<ui.common.CardIcon20_00>();

				if (m_card_icon == null)
				{
					GameObject.Destroy(asset);
					return;
				}

				m_card_icon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
				// The filter is taken from the plate when the load finishes, because updateItem
				// may already have set the warning state before the icon existed.
				m_card_icon.setColorFilter(!isWarningDeck());
				// A card id of -1 leaves the freshly loaded icon without card data.
				if (cardid != -1)
				{
					OnSetCard(cardid);
				}
				return;
			}, this);
		}
		else
		{
			OnSetCard(cardid);
		}
	}

	/// <summary>
	/// OnSetCard.
	/// </summary>
	/// <param name="cardid">Cardid.</param>
	private void OnSetCard(int cardid)
	{
		SetCardHide(false);
		m_card_icon.setDataFromID(cardid);
	}

	private void SetCard(proto.PartnerCardInfo cardinfo)
	{
		if (cardinfo != null)
		{
			SetCard(cardinfo.cardid);
		}
		else
		{
			// Has no effect while the icon is still loading.
			SetCardHide(true);
		}
	}
	private void SetCard(proto.CardInfo cardinfo)
	{
		if (cardinfo != null)
		{
			SetCard(cardinfo.cardid);
		}
		else
		{
			SetCardHide(true);
		}
	}

	/// <summary>
	/// カードアイコンを隠す.
	/// </summary>
	/// <param name="isHide">隠すか</param>
	private void SetCardHide(bool isHide)
	{
		if (m_card_icon != null)
		{
			m_card_icon.gameObject.SetActive(!isHide);
		}
	}

	private bool isWarningDeck()
	{
		return m_warningPlate.activeSelf;
	}
}
