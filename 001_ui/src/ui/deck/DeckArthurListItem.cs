/*
 * Fills one row of the Arthur list from the static isOpenArthurs table. For a created Arthur, the
 * row shows fame, stat totals and rank taken from that Arthur's selected deck. For an Arthur not
 * yet created, it shows the new marker and hides the stats. In both cases the face texture is
 * requested asynchronously and a colour sprite name is built from the Arthur type. The static
 * table must be set before rows update, because updateItem returns false while it is null.
 */
using System;
using System.Linq;
using UnityEngine;
using proto;
using m_deck_sl = TSceneBaseBehaviourSingleton<DeckSl>;

namespace ui.deck
{
	/// <summary>
	/// デッキ編成: アーサー一覧 UI Item
	/// </summary>
	public class DeckArthurListItem : ui.common.DynamicListItem {
//		===============================================================
#region メンバ

		/// <summary>
		/// Arthur
		/// </summary>
		[SerializeField]
		private UITexture m_texture;	// Arthurテクスチャ
		[SerializeField]
		private UISprite m_sprite_arthur_color;

		/// <summary>
		/// This is active only on rows whose Arthur has not been created yet.
		/// </summary>
		[SerializeField]
		private GameObject m_obj_not_created;
		[SerializeField]
		private UILabel m_label_new;

		/// <summary>
		/// Rank
		/// </summary>
		[SerializeField]
		private UISprite m_sprite_rank;	// Rank

		/// <summary>
		/// Status
		/// </summary>
		[SerializeField]
		private UILabel m_label_fame;	// 名声
		[SerializeField]
		private UILabel m_label_sum_hp;	// 合計HP
		[SerializeField]
		private UILabel m_label_sum_atk;	// 合計ATK
		[SerializeField]
		private UILabel m_label_sum_int;	// 合計Int
		[SerializeField]
		private UILabel m_label_sum_mnd;	// 合計Mnd

		/// <summary> アーサー情報(アーサータイプ, フラグ). アーサー有りならフラグ=True. </summary>
		public static CSharpExtension.Tuple<ARTHUR_TYPE, bool>[] isOpenArthurs;
		/// <summary>アーサー情報(アーサータイプ). </summary>
		public static ARTHUR_TYPE[] openArthurTypes;
		/// <summary>JOBタイプ情報(JOBタイプ). </summary>
		public static JOB_TYPE[] selectJobTypes;

#endregion
//		===============================================================
#region DynamicListItem

		/// <summary>
		/// 項目の更新
		/// </summary>
		protected override bool updateItem()
		{
			if (isOpenArthurs == null) {
				return false;
			}

			DeckSl deckSl = m_deck_sl.Instance;
			// m_index must be below isOpenArthurs.Length, because it is used without a range
			// check.
			if (isOpenArthurs[m_index].Item2) {
				// 既にアーサー作成されている

				// NEW表示無効
				m_obj_not_created.SetActive(false);

				// デッキ情報取得
				DeckInfo deck_info = deckSl.GetDeckInfoProxy(isOpenArthurs[m_index].Item1, deckSl.GetArthurSelectedDeckIndex(isOpenArthurs[m_index].Item1));

				// A missing deck, or one whose uniqids are all zero, shows the placeholder string
				// in every field and hides the rank.
				if (deck_info == null || deck_info.card_uniqid.All(a => a == 0)) {
					// 未作成
					// 名声
					m_label_fame.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

					// 総HP
					m_label_sum_hp.gameObject.SetActive(true);
					m_label_sum_hp.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

					// 総ATK
					m_label_sum_atk.gameObject.SetActive(true);
					m_label_sum_atk.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

					// 総INT
					m_label_sum_int.gameObject.SetActive(true);
					m_label_sum_int.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
				
					// 総MND
					m_label_sum_mnd.gameObject.SetActive(true);
					m_label_sum_mnd.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

					// ランク無効
					m_sprite_rank.gameObject.SetActive(false);
				} else {
					// 作成済み

					// 名声
					CardInfo leader_card = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(deck_info.card_uniqid[deck_info.leader_card_idx]);
					// An unresolvable leader uniqid affects only the fame label, and the totals
					// below are still computed.
					if (leader_card != null) {
						m_label_fame.text = leader_card.fame.ToString();
					}
					else {
						m_label_fame.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
					}

					// JOB情報
					UserInfo user_info = TSingleton<GameMgr>.Instance.User;
					// jobs is indexed by the job type's integer value, so the user's job array
					// must cover the deck's job type.
					JobInfo job_info = user_info.jobs[(int)deck_info.job_type];


					// 総HP
					m_label_sum_hp.gameObject.SetActive(true);
					// Each total is the deck's card sum plus the job's matching bonus. For
					// example, cards summing to 1200 HP with a job hp of 300 show 1500.
					m_label_sum_hp.text = (DeckUtility.GetSumHp(deck_info) + job_info.hp).ToString();

					// 総ATK
					m_label_sum_atk.gameObject.SetActive(true);
					m_label_sum_atk.text = (DeckUtility.GetSumAtk(deck_info) + job_info.atkp).ToString();

					// 総INT
					m_label_sum_int.gameObject.SetActive(true);
					m_label_sum_int.text = (DeckUtility.GetSumInt(deck_info) + job_info.intp).ToString();

					// 総MND
					m_label_sum_mnd.gameObject.SetActive(true);
					m_label_sum_mnd.text = (DeckUtility.GetSumMnd(deck_info) + job_info.mndp).ToString();


					// ランク
					SetDeckRankSprite(deck_info);
				}
			} else {
				// 未作成
				// NEW表示有効
				m_obj_not_created.SetActive(true);
				m_label_new.text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);

				// 名声
				m_label_fame.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

				// 総HP
				m_label_sum_hp.gameObject.SetActive(false);

				// 総ATK
				m_label_sum_atk.gameObject.SetActive(false);

				// 総INT
				m_label_sum_int.gameObject.SetActive(false);

				// 総MND
				m_label_sum_mnd.gameObject.SetActive(false);

				// ランク無効
				m_sprite_rank.gameObject.SetActive(false);

			}

			// Arhtur画像読込
			TextureMgr.loadCharIconAsync(
				80, 30,
				(int)isOpenArthurs[m_index].Item1,
				0,
				-1,
				(tex) => m_texture.mainTexture = tex, this);


			// The face texture arrives later through its callback. The sprite name pads the type
			// to two digits, so for example type 3 gives Deck_ArthurFace03_00.
			m_sprite_arthur_color.spriteName = String.Format("Deck_ArthurFace{0:d2}_00", (int)isOpenArthurs[m_index].Item1);

			// Once isOpenArthurs is set, both layouts return true.
			return true;
		}

		/// <summary>
		/// デッキランクのSprite設定
		/// </summary>
		/// <param name="a_deck_info">デッキ情報</param>
		private void SetDeckRankSprite(DeckInfo a_deck_info)
		{
			// The rank comes from the deck and the user's entry for its job type, checked against
			// the card, skill, status-rank and skill-rank containers.
			DECK_RANK rank = DeckUtility.CalcDeckRank(a_deck_info, TSingleton<GameMgr>.Instance.User.jobs[(int)a_deck_info.job_type],
				TSingleton<CardDataContainer>.Instance,
				TSingleton<SkillDataContainer>.Instance,
				TSingleton<ArthurStatusRankContainer>.Instance,
				TSingleton<SkillRankContainer>.Instance);

			m_sprite_rank.gameObject.SetActive(true);
			// The sprite is re-enabled because the other layouts hide it. For example, a rank with
			// value 2 selects Deck_Rank_02.
			m_sprite_rank.spriteName = String.Format("Deck_Rank_{0:d2}", (int)rank);
		}

#endregion
	}
}
