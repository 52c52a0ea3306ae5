/*
 * One row of the friend list picker, filled in updateItem from FriendMgr data at the row's index.
 * The Friend scene's current tab picks the source: Follow reads Follow_Show_data.friends and
 * Follower reads FollowerList. The chosen entry sets level, name, time since last login, comment,
 * leader card, PvP rank, honor label and friend mark. The user id is kept so a click can open that
 * profile. The leader card icon loads asynchronously, and the card id and level are stored so they
 * are applied by whichever of the load and the data arrives second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ui.common;
using static Global;
using proto;
using profile;
using scene;
using UnityEngine.Serialization;

public class FriendListItem : DynamicPickerItem
{
	/// <summary>
	/// FormerlySerializedAs keeps inspector values saved under the old field name.
	/// </summary>
	[FormerlySerializedAs("m_release_btn")][SerializeField] private GameObject m_info_btn = null;
	[SerializeField] private GameObject m_ok_btn = null;
	[SerializeField] private UILabel m_player_lv = null;
	[SerializeField] private UILabel m_player_name = null;
	[SerializeField] private UILabel m_player_time_num = null;
	[SerializeField] private UILabel m_player_comment = null;
	[SerializeField] private GameObject m_player_card_link = null;
	[SerializeField] private HONOR_GROUP m_player_honor_grp;

	private CardIcon20_00 m_player_card_icon = null;
	/// <summary>
	/// Set while the icon load is in flight so updateItem does not start a second load.
	/// </summary>
	private bool m_player_card_loading = false;
	private int m_player_user_id = 0;

	[SerializeField] private UILabel m_rank_label = null;

	[SerializeField] private UISprite m_friend_mark = null;

	/// <summary>
	/// -1 means no card data has arrived yet, so a finished load applies nothing.
	/// </summary>
	private int m_player_card_id = -1;
	private int m_player_card_lv = -1;

	[Serializable]
	struct HONOR_GROUP
	{
		public GameObject obj;
		public UILabel lbl;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	private void OnCreate2DPlayerCard (GameObject a)
	{
		// Cleared even on failure so the next updateItem call can try the load again.
		m_player_card_loading = false;
		if (a == null) {
			return;
		}

		// Turns off the icon's BoxCollider so clicks reach the row.
		a.GetComponent<BoxCollider> ().enabled = false;

		m_player_card_icon = a.GetComponent<CardIcon20_00>();
		m_player_card_icon.viewMode = CardIcon20_00.ViewMode.Level;

		if (m_player_card_id != -1) {
			OnSetPlayerCard ();
		}
	}

	public override void notifyClick (bool select)
	{
		base.notifyClick (select);

		if (select) {
			OpenProfile ();
		}
	}

	protected override bool updateItem ()
	{
		if (m_player_card_icon == null && !m_player_card_loading) {
			// Requested while the icon is still null and no load is already in flight.
			m_player_card_loading = true;
			UIMgr.create2DAsync ("Card/Card20_00", m_player_card_link.transform, OnCreate2DPlayerCard, this);
		}

		FollowoFollowShowReceiveData ffdlg_data = ServiceLocator<FriendMgr>.Instance.Follow_Show_data;
		List<global::proto.FriendUserInfo> friend_user_list = ServiceLocator<FriendMgr>.Instance.FollowerList;
		// Follow data must be present for either tab to go on.
		if (ffdlg_data == null) {
			return false;
		}

		if (TSceneBaseBehaviourSingleton<Friend>.Instance == null) {
			return false;
		}

		global::proto.FriendUserInfo a = null;
		switch (TSceneBaseBehaviourSingleton<Friend>.Instance.tab)
		{
			case Friend.TAB.Follow:

				// The button states are set before the bounds checks, so they change even when the
				// row is left unfilled.
				m_info_btn.gameObject.SetActive (true);
				m_ok_btn.gameObject.SetActive (false);

				if (ffdlg_data.friends == null) {
					return false;
				}

				if (ffdlg_data.friends.Length <= index) {
					return false;
				}

				a = ffdlg_data.friends [index];
				// An entry whose state equals 3 shows the friend mark.
				SetFriend (ffdlg_data.friends [index].state == 3 && true);

				break;
			case Friend.TAB.Follower:

				m_info_btn.gameObject.SetActive (true);
				m_ok_btn.gameObject.SetActive (false);

				if (friend_user_list.Count <= index) {
					return false;
				}

				a = friend_user_list[index];
				SetFriend (friend_user_list[index].state == 3 && true);

				break;
		}

		// Any tab other than Follow or Follower leaves the entry null and the row unfilled.
		if (a == null) {
			return false;
		}

		SetPlayerLv (a.lv);
		SetPlayerName (a.name);
		SetPlayerRequestTime (a.last_login_time);
		SetPlayerComment (a.comment);
		SetPlayerCard (a.leader_cardid, a.leader_card_lv);
		SetPvPPoint (a.pvp_point);
		SetHonor (honor.HonorDefs.getHonorDeckName (a.deck_honorids));
		m_player_user_id = a.userid;
		return true;
	}

	private void SetPlayerLv (int lv)
	{
		m_player_lv.text = lv.ToString ();
	}

	private void SetPlayerName (string name)
	{
		m_player_name.text = name;
	}

	/// <summary>
	/// Converts the Unix login time to local time and subtracts it from server time, then shows the
	/// largest whole unit. For example, 1 day 5 hours gives 1 with string index 2, 3 hours gives 3
	/// with index 1, and 45 minutes gives 45 with index 0.
	/// </summary>
	private void SetPlayerRequestTime (int login_time)
	{
		DateTime login_date = global::Global.UnixTime.FromUnixTime (login_time).ToLocalTime();
		TimeSpan time_diff = TSingleton<SVTime>.Instance.GetNow () - login_date;

		int time_num = 0;
		int time_str_no = 0;
		if (0 < time_diff.Days) {
			time_num = time_diff.Days;
			time_str_no = 2;
		} else if (0 < time_diff.Hours) {
			time_num = time_diff.Hours;
			time_str_no = 1;
		} else {
			time_num = time_diff.Minutes;
			time_str_no = 0;
		}
		string time_str = StrTable.getString (StrTable.MAIN_ID.FRIEND, 1, time_str_no);
		m_player_time_num.text = string.Format (time_str, time_num);
	}

	private void SetPlayerComment (string comment)
	{
		m_player_comment.text = comment;
	}

	private void SetPlayerCard (int card_id, int card_lv)
	{
		m_player_card_id = card_id;
		m_player_card_lv = card_lv;

		if (m_player_card_icon != null) {
			OnSetPlayerCard ();
		}
	}

	private void OnSetPlayerCard ()
	{
		m_player_card_icon.setDataFromID (m_player_card_id);
		m_player_card_icon.setLevel (m_player_card_lv);
	}

	/// <summary>
	/// Without the rank container the label is emptied. With the container but no matching rank
	/// data, the label keeps its previous text.
	/// </summary>
	private void SetPvPPoint (int pvp_point)
	{
		if (TSingleton<PvPRankContainer>.Instance != null)
		{
			PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint (pvp_point);
			if (rank_data != null && m_rank_label != null)
			{
				m_rank_label.text = rank_data.rank.ToString();
			}
		}
		else
		{
			if (m_rank_label != null)
				m_rank_label.text = string.Empty;
		}
	}

	private void SetFriend (bool isFriend)
	{
		m_friend_mark.gameObject.SetActive(isFriend);
	}

	/// <summary>
	/// A null or empty honor name hides the whole honor group.
	/// </summary>
	private void SetHonor (string honor_deck_name)
	{
		if (!string.IsNullOrEmpty (honor_deck_name)) {
			m_player_honor_grp.obj.SetActive (true);
			m_player_honor_grp.lbl.text = honor_deck_name;
		} else {
			m_player_honor_grp.obj.SetActive (false);
		}
	}

	private void OpenProfile()
	{
		if (TSceneBaseBehaviourSingleton<Profile>.Instance != null)
		{
			// The tab decides the profile mode; any other tab keeps Others_SearchFriend.
			Profile.USER user_type = Profile.USER.Others_SearchFriend;
			switch (TSceneBaseBehaviourSingleton<Friend>.Instance.tab) {
				case Friend.TAB.Follow:
					user_type = Profile.USER.Follow;
					break;
				case Friend.TAB.Follower:
					user_type = Profile.USER.Follower;
					break;
			}

			TSceneBaseBehaviourSingleton<Profile>.Instance.Open (user_type, m_player_user_id);
		}
	}

	private void onClickRelease ()
	{
	}

	private void onClickDetail ()
	{
		OpenProfile ();
	}

	private void onClickOK ()
	{
	}
}
