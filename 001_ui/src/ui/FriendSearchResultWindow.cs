/*
 * Shows a single friend-search result: the search id, level, name, PvP rank and leader card.
 * FriendSearchWindow sets itself as owner, then calls SetData before Open. Close hides this window
 * and reopens the owner. Detail hides it, opens the user's profile in the existing Profile scene
 * or pushes the profile scene, then closes the menu if one exists.
 */
using UnityEngine;
using ui.common;
using proto;
using profile;
using menu;
using scene;

namespace ui
{
	namespace friend
	{
		public class FriendSearchResultWindow : ui.cmn.CmnWindowBase
		{

			[SerializeField] private UILabel m_search_id = null;
			[SerializeField] private UILabel m_lv = null;
			[SerializeField] private UILabel m_name = null;
			[SerializeField] private UILabel m_pvp_rank = null;
			[SerializeField] private GameObject m_card_link = null;
			private CardIcon20_00 m_card_icon = null;
			private int m_card_id = -1;
			private int m_card_lv = -1;
			private global::proto.FriendUserInfo m_user_info = null;
			private FriendSearchWindow m_owner = null;

			public FriendSearchWindow owner { set { m_owner = value; } }

			protected override void DoDestroy ()
			{
				if (m_card_icon != null)
				{
					GameObject.Destroy (m_card_icon.gameObject);
					m_card_icon = null;
				}
			}
			
			protected override void DoNotifyBack ()
			{
				onClickClose ();
			}

			public void SetData (global::proto.FriendUserInfo data, string search_id)
			{
				SetID (search_id);
				SetLv (data.lv);
				SetName (data.name);
				SetRank (data.pvp_point);
				SetCard (data.leader_cardid, data.leader_card_lv);
				m_user_info = data;
			}

			/// <summary>
			/// Splits the id into three groups of three characters joined by commas, so "123456789"
			/// becomes "123,456,789". An id shorter than nine characters makes Substring throw.
			/// </summary>
			private void SetID (string searchId)
			{
				string id_str = string.Format ("{0},{1},{2}", 
					searchId.Substring (0, 3),
					searchId.Substring (3, 3),
					searchId.Substring (6, 3));
				m_search_id.text = id_str;
			}

			private void SetLv (int searchLv)
			{
				m_lv.text = searchLv.ToString ();
			}

			private void SetName (string searchName)
			{
				m_name.text = searchName;
			}

			private void SetRank (int pvpPoint)
			{
				PvPRankCsvData rank_data = null;

				if (TSingleton<PvPRankContainer>.Instance != null)
				{
					rank_data = TSingleton<PvPRankContainer>.Instance.getRankDataByTotalPoint (pvpPoint);
				}

				// Shows "0" when the rank container is missing or no rank matches the points.
				m_pvp_rank.text = rank_data != null
					? "" + rank_data.rank
					: "0";
			}

			/// <summary>
			/// Stores the id and level first so OnCreateCard can apply them when the icon finishes
			/// loading.
			/// </summary>
			private void SetCard (int cardId, int cardLv)
			{
				m_card_id = cardId;
				m_card_lv = cardLv;

				if (m_card_icon == null)
				{
					UIMgr.create2DAsync ("Card/Card20_00", m_card_link.transform, OnCreateCard, this);
				}
				else
				{
					OnSetCard ();
				}
			}

			private void OnSetCard ()
			{
				m_card_icon.setDataFromID (m_card_id);
				m_card_icon.setLevel (m_card_lv);
			}

			private void OnCreateCard (GameObject a)
			{
				if (a == null) {
					return;
				}

				a.GetComponent<BoxCollider> ().enabled = false;

				m_card_icon = a.GetComponent<CardIcon20_00>();
				if (m_card_icon == null) {
					return;
				}

				m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;

				// Applies card data only if SetCard has already stored an id.
				if (m_card_id != -1) {
					OnSetCard ();
				}
			}

			/// <summary>
			/// Hides this window and reopens the search window that opened it, if an owner was set.
			/// </summary>
			private void onClickClose ()
			{
				// Close
				Close ();
				
				if (m_owner != null)
				{
					// 検索ウィンドウ表示
					m_owner.Open ();
				}
			}
			
			private void onClickDetail ()
			{
				// Close
				Close ();

				// open user profile
				if (TSceneBaseBehaviourSingleton<Profile>.Instance != null)
				{
					// 検索ウィンドウから開く用のクローズを実行しておく
					TSceneBaseBehaviourSingleton<Profile>.Instance.Close ();

					// Opened from the friend scene gives Others_SearchFriend, and any other scene
					// gives Others_SearchMenu.
					Profile.USER user_type = Profile.USER.Others_SearchFriend;
					if (TSingleton<SimpleSceneMgr>.Instance.nowSceneID == (int)SCENE_ID.SCENE_FRIEND)
					{
						user_type = Profile.USER.Others_SearchFriend;
					}
					else
					{
						user_type = Profile.USER.Others_SearchMenu;
					}

					// Uses the user stored by the last SetData call.
					TSceneBaseBehaviourSingleton<Profile>.Instance.Open (user_type, m_user_info.userid);
				}
				else
				{
					// goto user profile
					TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange (
						(int)SCENE_ID.SCENE_PROFILE_BG,
						m_user_info.userid);
				}

				if (TSceneBaseBehaviourSingleton<Menu>.Instance != null)
				{
					TSceneBaseBehaviourSingleton<Menu>.Instance.CloseMenu ();
				}
			}
		}
	}
}
