/*
 * Large reward icon that loads card, item, sphere and buddy child icons asynchronously under
 * m_link_icon and keeps them hidden. setIcon shows only the child that matches m_reward_info.type
 * and fills it from the reward's id or picture id. Each load callback passes on to a base load
 * step even when the asset is null; a failed load leaves its field null, and later methods then
 * skip that type. PlayAnim plays a named clip on the active child and remembers it so EndAnim can
 * move it to its end. OnDestroy destroys the loaded icon components before the base teardown.
 */
using UnityEngine;

// 報酬アイコンL
namespace ui.common
{
	public class RewardIconL : RewardIconBase
	{
		/// <summary>
		/// Each value maps to one clip name in PlayAnim.
		/// </summary>
		public enum ANIM
		{
			IN = 0,	// In
			OUT,	// Out
			MACHINE	// 台座にアイテムをおいたとき
		}

		/// <summary>
		/// カードアイコン
		/// </summary>
		protected CardIcon10_00 m_card_icon;

		/// <summary>
		/// アイテムアイコン
		/// </summary>
		protected ItemIcon10_10 m_item_icon;

		/// <summary>
		/// 宝珠アイコン
		/// </summary>
		protected Sphere10_00 m_sphr_icon;

		/// <summary>
		/// カード召喚獣ボディ
		/// </summary>
		protected BuddyIcon10_00 m_buddy_icon;

		/// <summary>
		/// アニメーション
		/// </summary>
		protected Animation m_play_animation;

		/// <summary>
		/// 再生するアニメーション名
		/// </summary>
		protected string m_play_anim_name = string.Empty;

		/// <summary>
		/// 削除
		/// </summary>
		protected override void OnDestroy()
		{
			// Each field is set to null after its component is destroyed, so the null checks in
			// the other methods skip it.
			if(m_card_icon != null)
			{
				Object.Destroy(m_card_icon);

				m_card_icon = null;
			}

			if(m_item_icon != null)
			{
				Object.Destroy(m_item_icon);

				m_item_icon = null;
			}

			if(m_sphr_icon != null)
			{
				Object.Destroy(m_sphr_icon);

				m_sphr_icon = null;
			}

			if(m_buddy_icon != null)
			{
				Object.Destroy(m_buddy_icon);

				m_buddy_icon = null;
			}

			base.OnDestroy();
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		public bool PlayAnim(ANIM animType)
		{
			// アニメーションが再生されているなら終わる
			if(m_play_animation != null)
			{
				// A clip still tracked from an earlier call is moved to its end before a new child
				// is looked up.
				EndAnim();
			}

			// 名前を初期化
			m_play_anim_name = string.Empty;

			// 名前を取得
			switch(animType)
			{
				case ANIM.IN:
					{
						m_play_anim_name = "Card10_All_In_00";
					}
					break;

				case ANIM.OUT:
					{
						m_play_anim_name = "Card10_All_Out_00";
					}
					break;

				case ANIM.MACHINE:
					{
						m_play_anim_name = "Card10_Machine_Int_00";
					}
					break;
			}

			// アニメーション取得可能なオブジェクトを探す
			if(m_card_icon != null && m_card_icon.gameObject.activeSelf == true)
			{
				m_play_animation = m_card_icon.gameObject.GetComponent<Animation>();
			}
			else if(m_item_icon != null && m_item_icon.gameObject.activeSelf == true)
			{
				m_play_animation = m_item_icon.gameObject.GetComponent<Animation>();
			}
			else if(m_sphr_icon != null && m_sphr_icon.gameObject.activeSelf == true)
			{
				m_play_animation = m_sphr_icon.gameObject.GetComponent<Animation>();
			}
			else if(m_buddy_icon != null && m_buddy_icon.gameObject.activeSelf == true)
			{
				m_play_animation = m_buddy_icon.gameObject.GetComponent<Animation>();
			}
			else
			{
				// With no active child nothing plays, and m_play_animation stays null because
				// EndAnim has already cleared it.
				return false;
			}

			// アニメーション再生
			if(m_play_animation.Play(m_play_anim_name) == false)
			{
				m_play_animation = null;	// 再生に失敗した際は nul にしておく(アニメーション終わったときに値をリセットしたいため)
				m_play_anim_name = string.Empty;

				return false;
			}

			return true;
		}

		/// <summary>
		/// アニメーションを終了
		/// </summary>
		public void EndAnim()
		{
			// 再生アニメーションが設定されていないなら
			if(m_play_animation == null)
			{
				return;
			}

			// m_play_animation is non-null only after Play has succeeded with m_play_anim_name, so
			// the indexer finds that clip's state here.
			m_play_animation[m_play_anim_name].time = m_play_animation[m_play_anim_name].length;

			m_play_animation = null;
			m_play_anim_name = string.Empty;
		}

		/// <summary>
		/// アニメーションを再生中か
		/// </summary>
		public bool IsPlayAnim()
		{
			// Returns false once EndAnim or a failed PlayAnim has dropped the tracked Animation,
			// even if a clip is still running on a child.
			if(m_play_animation == null)
			{
				return false;
			}

			return m_play_animation.isPlaying;
		}

		/// <summary>
		/// カードリソースのロード
		/// </summary>
		protected override void LoadCardIcon()
		{
			// カードリンクアイコンロード
			if(m_link_icon != null)
			{
				UIMgr.create2DAsync(
					"Card/Card10_00",
					m_link_icon,
					delegate (GameObject asset) {
						// カードアイコン取得
						if(asset != null)
						{
							m_card_icon = asset.GetComponent<CardIcon10_00>();

							// コライダー取得
							Collider[] colliders = asset.GetComponents<Collider>();

							// All colliders on the card root are disabled so the card icon takes
							// no input.
							foreach(Collider collider in colliders)
							{
								collider.enabled = false;
							}

							// The new badge is shown while updateWidgetList(true, false) runs and
							// hidden again afterwards, so its widgets are included in that list
							// even though the icon starts with the badge off.
							m_card_icon.setNewIconVisible(true);
							m_card_icon.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true, false);
							m_card_icon.setNewIconVisible(false);

							var cardImage = asset.GetComponent<CardImage>();
							if(cardImage != null)
							{
								cardImage.CreateRenderer(null);
							}

							// Loaded icons stay hidden until setIcon picks one for the current
							// reward.
							m_card_icon.gameObject.SetActive(false);
						}

						// 次のロードへ
						base.LoadChatIcon();
					},
					this
				);
			}
			else
			{
				// 次のロードへ
				base.LoadChatIcon();
			}
		}

		/// <summary>
		/// アイテムリソースのロード
		/// </summary>
		protected override void LoadItemIcon()
		{
			// リンクアイコンロード
			if(m_link_icon != null)
			{
				UIMgr.create2DAsync(
					"Item/Item10_10",
					m_link_icon,
					delegate (GameObject asset) {
						// アイテムアイコン取得
						if(asset != null)
						{
							m_item_icon = asset.GetComponent<ItemIcon10_10>();

							m_item_icon.gameObject.SetActive(false);
						}

						// 次のロードへ
						base.LoadChatIcon();
					},
					this
				);
			}
			else
			{
				// 次のロードへ
				base.LoadChatIcon();
			}
		}

		/// <summary>
		/// 宝珠リソースのロード
		/// </summary>
		protected override void LoadSphereIcon()
		{
			// カードリンクアイコンロード
			if(m_link_icon != null)
			{
				UIMgr.create2DAsync(
					"Sphere/Sphere10_00",
					m_link_icon,
					delegate (GameObject asset) {
						// 宝珠アイコン取得
						if(asset != null)
						{
							m_sphr_icon = asset.GetComponent<Sphere10_00>();

							// ボックスコライダーを有効にしない
							m_sphr_icon.setEnableBoxCol(false);

							// Same badge toggle around updateWidgetList as in the card loader.
							m_sphr_icon.setNewIconVisible(true);
							m_sphr_icon.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true, false);
							m_sphr_icon.setNewIconVisible(false);

							m_sphr_icon.gameObject.SetActive(false);
						}

						// 次のロードへ
						base.LoadSphereIcon();
					},
					this
				);
			}
			else
			{
				// 次のロードへ
				base.LoadSphereIcon();
			}
		}

		/// <summary>
		/// カード召喚獣ボディリソースのロード
		/// </summary>
		protected override void LoadBuddyIcon()
		{
			// カードリンクアイコンロード
			if(m_link_icon != null)
			{
				UIMgr.create2DAsync(
					"Buddy/Buddy10_00",
					m_link_icon,
					delegate (GameObject asset) {
						// カード召喚獣ボディアイコン取得
						if(asset != null)
						{
							m_buddy_icon = asset.GetComponent<BuddyIcon10_00>();

							// ボックスコライダーを有効にしない
							m_buddy_icon.setEnableBoxCol(false);

							m_buddy_icon.setNewIconVisible(true);
							m_buddy_icon.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true, false);
							m_buddy_icon.setNewIconVisible(false);

							m_buddy_icon.gameObject.SetActive(false);
						}

						// 次のロードへ
						base.LoadSphereIcon();
					},
					this
				);
			}
			else
			{
				// 次のロードへ
				base.LoadSphereIcon();
			}
		}

		/// <summary>
		/// 報酬内容の表示
		/// </summary>
		protected override void setIcon()
		{
			// All children are hidden first, so a change of reward type never leaves the previous
			// icon showing.
			if(m_card_icon != null)
			{
				m_card_icon.gameObject.SetActive(false);
			}
			if(m_item_icon != null)
			{
				m_item_icon.gameObject.SetActive(false);
			}
			if(m_sphr_icon != null)
			{
				m_sphr_icon.gameObject.SetActive(false);
			}
			if(m_buddy_icon != null)
			{
				m_buddy_icon.gameObject.SetActive(false);
			}

			// With no reward every child stays hidden and base.setIcon is skipped.
			if(m_reward_info == null)
			{
				// 報酬情報がないなら終わる
				return;
			}

			switch((REWARD_TYPE)m_reward_info.type)
			{
				// カード
				case REWARD_TYPE.CARD:
				case REWARD_TYPE.CARD_STACK:
				{
					// If the matching child never loaded, break goes on to base.setIcon with every
					// child hidden.
					if(m_card_icon == null)
					{
						break;
					}

					// 有効化
					m_card_icon.gameObject.SetActive(true);

					// IDからデータ再設定
					m_card_icon.setDataFromID(m_reward_info.reward_typeid);
				}
				break;

				// 経験値,アイテム,FP,培養符,ナビキャラ,コスチューム
				case REWARD_TYPE.GOLD:
				case REWARD_TYPE.ITEM:
				case REWARD_TYPE.FP:
				case REWARD_TYPE.COIN:
				case REWARD_TYPE.NAVI_CHARACTER:
				case REWARD_TYPE.COSTUME:
				{
					if(m_item_icon == null)
					{
						break;
					}

					// 有効化
					m_item_icon.gameObject.SetActive(true);

					// The count shows only when m_enable_reward_num is set; NAVI_CHARACTER and
					// COSTUME hide it again below, whatever that flag says.
					m_item_icon.setNumVisible(m_enable_reward_num);
					if(m_enable_reward_num == true)
					{
						m_item_icon.setNum(m_reward_info.num);
					}
					m_item_icon.setName(Reward.getName(m_reward_info));

					switch((REWARD_TYPE)m_reward_info.type)
					{
						// 経験値(ゴールド)
						case REWARD_TYPE.GOLD:
						{
							m_item_icon.setImageFromPictID(GOLD_ICON_ID);
						}
						break;

						// アイテム
						case REWARD_TYPE.COMPLETE_ITEM:
						case REWARD_TYPE.ITEM:
						{
							// IDからデータ再設定
							m_item_icon.setDataFromID(m_reward_info.reward_typeid);
						}
						break;

						// FP
						case REWARD_TYPE.FP:
						{
							m_item_icon.setImageFromPictID(BONDS_POINT_ICON_ID);
						}
						break;

						// 培養符
						case REWARD_TYPE.COIN:
						{
							m_item_icon.setImageFromPictID(CRYSTAL_ICON_ID);
						}
						break;

						// ナビキャラ
						case REWARD_TYPE.NAVI_CHARACTER:
						{
							// The record is used without a null check, so reward_typeid must exist
							// in NaviDataContainer; the costume lookup below has the same
							// requirement.
							NaviCsvData data = TSingleton<NaviDataContainer>.Instance.getNaviCsvData(m_reward_info.reward_typeid);
							m_item_icon.setImageFromPictID(data.item_pict_id);
							m_item_icon.setNumVisible(false);
						}
						break;

						// コスチューム
						case REWARD_TYPE.COSTUME:
						{
							m_item_icon.setImageFromPictID(TSingleton<CostumeContainer>.Instance.getData(m_reward_info.reward_typeid).item_pict_id);
							m_item_icon.setNumVisible(false);
						}
						break;
					}
				}
				break;

				// 宝珠
				case REWARD_TYPE.SPHR:
				{
					if(m_sphr_icon == null)
					{
						break;
					}

					// 有効化
					m_sphr_icon.gameObject.SetActive(true);

					m_sphr_icon.setName(Reward.getName(m_reward_info));

					// IDからデータ再設定
					m_sphr_icon.setDataFromID(m_reward_info.reward_typeid);
				}
				break;

				// カード召喚獣ボディ
				case REWARD_TYPE.BUDDY:
				{
					if(m_buddy_icon == null)
					{
						break;
					}

					// 有効化
					m_buddy_icon.gameObject.SetActive(true);

					m_buddy_icon.setName(Reward.getName(m_reward_info));

					// IDからデータ再設定
					m_buddy_icon.setDataFromID(m_reward_info.reward_typeid);
				}
				break;

				// スタンプ
				case REWARD_TYPE.STAMP:
				{
					// スタンプは、報酬画面で何も出さない
				}
				// STAMP returns before base.setIcon, so a stamp reward shows no child and also
				// skips the base display.
				return;
			}

			// Every other path ends here, including a missing child and a type not listed in the
			// switch.
			base.setIcon();
		}

		/// <summary>
		/// 新規アイコンの表示
		/// </summary>
		protected override void setNewIcon(bool visible)
		{
			// Only card, sphere and buddy rewards get a new badge; other types and a null reward
			// leave the badges as they are.
			if(m_reward_info == null)
			{
				return;
			}

			switch((REWARD_TYPE)m_reward_info.type)
			{
				// カード
				case REWARD_TYPE.CARD_STACK:
				case REWARD_TYPE.CARD:
				{
					if(m_card_icon == null)
					{
						break;
					}
					m_card_icon.setNewIconVisible(visible);
				}
				break;

				// 宝珠
				case REWARD_TYPE.SPHR:
				{
					if(m_sphr_icon == null)
					{
						break;
					}
					m_sphr_icon.setNewIconVisible(visible);
				}
				break;

				// 召喚獣ボディ
				case REWARD_TYPE.BUDDY:
				{
					if(m_buddy_icon == null)
					{
						break;
					}
					m_buddy_icon.setNewIconVisible(visible);
				}
				break;
			}
		}
	}
}
