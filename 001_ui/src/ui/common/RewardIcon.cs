/*
 * Shows one reward as a card, item, sphere, stamp or buddy icon, picking among child prefabs it
 * creates under m_link_icon. RewardIconBase.initialize calls the five Load overrides. Each one
 * creates its prefab asynchronously, keeps the component hidden, then calls a base loader that
 * counts one slot as done, so loading finishes even when a prefab fails. Once every slot is
 * counted, the base replays the stored reward into setIcon, which activates the matching icon,
 * fills it and hides the rest. SetCardInfo and SetPictID are one-shot overrides that the next
 * setIcon uses and then clears.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// 報酬のアイコン
	/// </summary>
	public class RewardIcon : RewardIconBase
	{
		protected CardIcon20_00 m_card_icon = null;
		protected ItemIcon10_00 m_item_icon = null;
		protected Sphere20_00 m_sphr_icon = null;
		protected ChatSelectIcon m_chat_icon = null;
		protected BuddyIcon20_00 m_buddy_icon = null;

		/// <summary>
		/// One-shot override for the card branch: when set, setIcon fills the card icon from it
		/// instead of the reward's id and then clears it.
		/// </summary>
		protected proto.CardInfo m_card_info = null;
		/// <summary>
		/// One-shot picture ID for the item branch; a positive value takes precedence over every
		/// type-specific image and is reset to 0 after use.
		/// </summary>
		protected int m_pict_id = 0;

		protected CardIcon20_00.ViewMode m_cardicon_view_mode = CardIcon20_00.ViewMode.Rarity;

		/// <summary>
		/// Destroys each created icon component and clears its reference before the base teardown
		/// runs.
		/// </summary>
		protected override void OnDestroy()
		{
			if(m_card_icon != null)
			{
				Destroy(m_card_icon);
				m_card_icon = null;
			}
			if(m_item_icon != null)
			{
				Destroy(m_item_icon);
				m_item_icon = null;
			}
			if(m_sphr_icon != null)
			{
				Destroy(m_sphr_icon);
				m_sphr_icon = null;
			}
			if(m_chat_icon != null)
			{
				Destroy(m_chat_icon);
				m_chat_icon = null;
			}
			if(m_buddy_icon != null)
			{
				Destroy(m_buddy_icon);
				m_buddy_icon = null;
			}
			base.OnDestroy();
		}

		public void SetCardInfo(proto.CardInfo card_info, bool enable_num)
		{
			m_card_info = card_info;

			// A fresh reward that carries only the CARD type is enough to send setIcon into the
			// card branch, where m_card_info supplies the real data.
			proto.RewardInfo seal_reward_info = new proto.RewardInfo();

			seal_reward_info.type = (int)REWARD_TYPE.CARD;
			setReward(seal_reward_info, enable_num);
		}
		public void SetCardIconViewMode(CardIcon20_00.ViewMode mode)
		{
			m_cardicon_view_mode = mode;

			// Before loading finishes, the mode is only stored. setIcon applies it to the card
			// icon later; sphere and buddy icons get it only through this method once they are
			// loaded.
			if (!m_initialized)
			{
				// まだ、読み込みが終わっていない場合
				initialize(null);
				return;
			}

			if (m_card_icon != null)
			{
				m_card_icon.viewMode = m_cardicon_view_mode;
			}

			if (m_sphr_icon != null)
			{
				m_sphr_icon.viewMode = m_cardicon_view_mode;
			}

			if (m_buddy_icon != null)
			{
				m_buddy_icon.viewMode = m_cardicon_view_mode;
			}
		}

		public void SetPictID(int pict_id, bool enable_num)
		{
			m_pict_id = pict_id;

			proto.RewardInfo seal_reward_info = new proto.RewardInfo();

			// The ITEM type sends setIcon into the item branch, where the stored picture ID takes
			// precedence.
			seal_reward_info.type = (int)REWARD_TYPE.ITEM;
			setReward(seal_reward_info, enable_num);
		}

		/// <summary>
		/// カードアイコン読み込み
		/// </summary>
		protected override void LoadCardIcon()
		{
			if (m_link_icon != null)
			{
				// The callback runs after creation. A failure is only logged, and the base call
				// still counts this slot as done so that initialization can complete.
				UIMgr.create2DAsync("Card/Card20_00", m_link_icon, delegate(GameObject o)
				{
					if (o != null)
					{
						m_card_icon = o.GetComponent<CardIcon20_00>();
						m_card_icon.gameObject.SetActive(false);
					}
					else
					{
						Dbg.LogWarning("Reward Icon Read Error");
					}
					base.LoadChatIcon();
				},this);
			}
			else
			{
				// Without a link transform nothing is created, but the slot must still be counted
				// or m_load_num would never reach zero.
				base.LoadChatIcon();
			}
		}

		/// <summary>
		/// アイテムアイコン読み込み
		/// </summary>
		protected override void LoadItemIcon()
		{
			if (m_link_icon != null)
			{
				UIMgr.create2DAsync("Item/Item10_00", m_link_icon, delegate(GameObject o)
					{
						if (o != null)
						{
							m_item_icon = o.GetComponent<ItemIcon10_00>();
							m_item_icon.gameObject.SetActive(false);
						}
						base.LoadChatIcon();
					}, this
				);
			}
			else
			{
				base.LoadChatIcon();
			}
		}
		/// <summary>
		/// スフィアアイコン読み込み
		/// </summary>
		protected override void LoadSphereIcon()
		{
			if (m_link_icon != null)
			{
				UIMgr.create2DAsync("Sphere/Sphere20_00", m_link_icon, delegate(GameObject o)
					{
						if (o != null)
						{
							m_sphr_icon = o.GetComponent<Sphere20_00>();
							// Sphere and buddy icons get setEnableBoxCol(false). Every new icon
							// starts hidden until setIcon picks it.
							m_sphr_icon.setEnableBoxCol(false);
							m_sphr_icon.gameObject.SetActive(false);
						}
						base.LoadSphereIcon();
					}, this
				);
			}
			else
			{
				base.LoadSphereIcon();
			}
		}
		/// <summary>
		/// スタンプアイコン読み込み
		/// </summary>
		protected override void LoadChatIcon()
		{
			if (m_link_icon != null)
			{
				UIMgr.create2DAsync("Chat/Chat_00", m_link_icon, delegate(GameObject o)
					{
						if (o != null)
						{
							m_chat_icon = o.GetComponent<ChatSelectIcon>();
							m_chat_icon.gameObject.SetActive(false);
						}
						base.LoadChatIcon();
					}, this
				);
			}
			else
			{
				base.LoadChatIcon();
			}
		}

		/// <summary>
		/// バディアイコン読み込み
		/// </summary>
		protected override void LoadBuddyIcon()
		{
			if (m_link_icon != null)
			{
				UIMgr.create2DAsync("Buddy/Buddy20_00", m_link_icon, delegate(GameObject o)
					{
						if (o != null)
						{
							m_buddy_icon = o.GetComponent<BuddyIcon20_00>();
							m_buddy_icon.setEnableBoxCol(false);
							m_buddy_icon.gameObject.SetActive(false);
						}
						base.LoadSphereIcon();
					}, this
				);
			}
			else
			{
				base.LoadSphereIcon();
			}
		}

		/// <summary>
		/// アイコンを設定
		/// </summary>
		protected override void setIcon()
		{
			// With no reward, every created icon is hidden and the base scale and New handling is
			// skipped.
			if (m_reward_info == null)
			{
				if (m_card_icon != null)
				{
					m_card_icon.gameObject.SetActive(false);
				}
				if (m_item_icon != null)
				{
					m_item_icon.gameObject.SetActive(false);
				}
				if (m_sphr_icon != null)
				{
					m_sphr_icon.gameObject.SetActive(false);
				}
				if (m_chat_icon != null)
				{
					m_chat_icon.gameObject.SetActive(false);
				}
				if (m_buddy_icon != null)
				{
					m_buddy_icon.gameObject.SetActive(false);
				}
				return;
			}

			// These flags record which icon the switch showed, so the checks after it can hide all
			// the others, including an icon of another type that was shown before.
			bool card_active = false;
			bool item_active = false;
			bool sphr_active = false;
			bool chat_active = false;
			bool buddy_active = false;
			switch ((REWARD_TYPE)m_reward_info.type)
			{
				case REWARD_TYPE.CARD:
				case REWARD_TYPE.CARD_STACK:
					if (m_card_icon != null)
					{
						card_active = true;
						m_card_icon.gameObject.SetActive(true);
						if (m_card_info != null)
						{
							m_card_icon.setDataFromCardInfo(m_card_info);
							m_card_info = null;
						}
						else
						{
							m_card_icon.setDataFromID(m_reward_info.reward_typeid);
							m_card_icon.setGetIconVisible(m_is_get);
						}
						// With the count disabled, the card shows 1 whatever m_reward_info.num
						// holds.
						m_card_icon.setCardNum((m_enable_reward_num) ? m_reward_info.num : 1);

						if(m_result_reward_info != null)
						{
							// An auto_fusion_used of at least 1 marks the card as turned into
							// material; only CARD_STACK also shows the number, for example 3 for
							// three uses.
							if (m_result_reward_info.auto_fusion_used >= 1)
							{
								m_card_icon.setChangeToMatIconVisible(true);
								if(m_reward_info.type == (uint)REWARD_TYPE.CARD_STACK)
								{
									m_card_icon.setChangeToMatNumVisible(true);
									m_card_icon.setChangeToMatNum(m_result_reward_info.auto_fusion_used);
								}
								else
								{
									m_card_icon.setChangeToMatNumVisible(false);
								}
							}
							else
							{
								m_card_icon.setChangeToMatIconVisible(false);
							}
						}

						m_card_icon.viewMode = m_cardicon_view_mode;
					}
					break;

				case REWARD_TYPE.GOLD:
				case REWARD_TYPE.ITEM:
				case REWARD_TYPE.FP:
				case REWARD_TYPE.COIN:
				case REWARD_TYPE.NAVI_CHARACTER:
				case REWARD_TYPE.COSTUME:
				case REWARD_TYPE.HONOR:
				{
					if (m_item_icon != null)
					{
						item_active = true;
						m_item_icon.gameObject.SetActive(true);

						// The count shows only when it is enabled and positive, so a num of 0
						// hides the label even with the count turned on.
						bool enable_num = m_enable_reward_num && (0 < m_reward_info.num);

						m_item_icon.setNumVisible(enable_num);
						if (enable_num)
						{
							m_item_icon.setNum(m_reward_info.num);
						}

						// A picture ID from SetPictID overrides the type-based image below, so a
						// GOLD reward with a pending ID shows that picture instead of the gold
						// one.
						if (0 < m_pict_id)
						{
							m_item_icon.setImageFromPictID(m_pict_id);
							m_pict_id = 0;
						}
						else
						{
							switch ((REWARD_TYPE)m_reward_info.type)
							{
								case REWARD_TYPE.GOLD:
									m_item_icon.setImageFromPictID(GOLD_ICON_ID);
									break;

								case REWARD_TYPE.COMPLETE_ITEM:
								case REWARD_TYPE.ITEM:
									m_item_icon.setDataFromID(m_reward_info.reward_typeid);
									// An auto_loveup_used of at least 1 shows the material
									// overlay. ItemIcon10_00 shows the count object only above 1,
									// so a value of 1 shows the icon without a number.
									if(m_result_reward_info != null && m_result_reward_info.auto_loveup_used >= 1)
									{
										m_item_icon.setChangeToMatIconVisible(true);
										m_item_icon.setChangeToMatNumVisible(true);
										m_item_icon.setChangeToMatNum(m_result_reward_info.auto_loveup_used);
									}
									else
									{
										m_item_icon.setChangeToMatIconVisible(false);
									}
									break;

								case REWARD_TYPE.FP:
									m_item_icon.setImageFromPictID(BONDS_POINT_ICON_ID);
									break;

								case REWARD_TYPE.COIN:
									m_item_icon.setImageFromPictID(CRYSTAL_ICON_ID);
									break;

								case REWARD_TYPE.NAVI_CHARACTER:
								{
									// If the container or the row is missing, the item icon keeps
									// whatever image it had, and its count stays as set above.
									if (TSingleton<NaviDataContainer>.ownInstance == null)
									{
										break;
									}
									NaviCsvData navi_csv = TSingleton<NaviDataContainer>.ownInstance.getNaviCsvData(m_reward_info.reward_typeid);
									if (navi_csv == null)
									{
										break;
									}
									// Navi and costume rewards hide the count after picking the
									// row's item picture.
									m_item_icon.setImageFromPictID(navi_csv.item_pict_id);
									m_item_icon.setNumVisible(false);
								}
								break;

								case REWARD_TYPE.COSTUME:
								{
									if (TSingleton<CostumeContainer>.ownInstance == null)
									{
										break;
									}
									CostumeCsvData costume_csv = TSingleton<CostumeContainer>.ownInstance.getData(m_reward_info.reward_typeid);
									if (costume_csv == null)
									{
										break;
									}
									m_item_icon.setImageFromPictID(costume_csv.item_pict_id);
									m_item_icon.setNumVisible(false);
								}
								break;

								case REWARD_TYPE.HONOR:
									m_item_icon.setImageFromPictID(HONOR_ICON_ID);
									break;
							}
						}
					}
				}
				break;

				case REWARD_TYPE.SPHR:
					if (m_sphr_icon != null)
					{
						sphr_active = true;
						m_sphr_icon.gameObject.SetActive(true);
						m_sphr_icon.setDataFromID(m_reward_info.reward_typeid);
						m_sphr_icon.setGetIconVisible(m_is_get);
					}
					break;

				case REWARD_TYPE.STAMP:
					if (m_chat_icon != null)
					{
						chat_active = true;
						m_chat_icon.gameObject.SetActive(true);
						m_chat_icon.setDataFromID(m_reward_info.reward_typeid);
					}
					break;

				case REWARD_TYPE.BUDDY:
					if (m_buddy_icon != null)
					{
						buddy_active = true;
						m_buddy_icon.gameObject.SetActive(true);
						m_buddy_icon.setDataFromID(m_reward_info.reward_typeid);
						m_buddy_icon.setGetIconVisible(m_is_get);
					}
					break;
			}

			if (m_card_icon != null && !card_active)
			{
				m_card_icon.gameObject.SetActive(false);
			}
			if (m_item_icon != null && !item_active)
			{
				m_item_icon.gameObject.SetActive(false);
			}
			if (m_sphr_icon != null && !sphr_active)
			{
				m_sphr_icon.gameObject.SetActive(false);
			}
			if (m_chat_icon != null && !chat_active)
			{
				m_chat_icon.gameObject.SetActive(false);
			}
			if (m_buddy_icon != null && !buddy_active)
			{
				m_buddy_icon.gameObject.SetActive(false);
			}

			// The base applies the per-type scale to m_link_icon and then the New badge through
			// setNewIcon.
			base.setIcon();
		}

		/// <summary>
		/// Newアイコンを設定
		/// </summary>
		protected override void setNewIcon(bool enable)
		{
			// Only card, sphere and buddy icons have a New badge; other types and a missing reward
			// are ignored.
			if (m_reward_info == null)
			{
				return;
			}

			switch ((REWARD_TYPE)m_reward_info.type)
			{
				case REWARD_TYPE.CARD_STACK:
				case REWARD_TYPE.CARD:
					if (m_card_icon != null)
					{
						m_card_icon.setNewIconVisible(enable);
					}
					break;
					
				case REWARD_TYPE.SPHR:
					if (m_sphr_icon != null)
					{
						m_sphr_icon.setNewIconVisible(enable);
					}
					break;

				case REWARD_TYPE.BUDDY:
					if (m_buddy_icon != null)
					{
						m_buddy_icon.setNewIconVisible(enable);
					}
					break;
			}
		}
	}
}
