using System;
using System.Collections.Generic;
using System.Linq;

namespace battle
{
	/// <summary>
	/// 手札データ.
	/// </summary>
	public class HandsData
	{
		/// <summary>
		/// デッキデータ.
		/// </summary>
		public DeckData deck_data;
		/// <summary>
		/// 陣地データ.
		/// </summary>
		public TerritoryData territory_data;
		/// <summary>
		/// コスト.
		/// </summary>
		public COST cost;
		/// <summary>
		/// 手札スロット.
		/// </summary>
		public HandSlot[] handslots = new HandSlot[Const.BATTLE5_CARD_HAND_MAX+Const.DECK_SPHR_MAX];
		/// <summary>
		/// プレイ状態.
		/// </summary>
		public HAND_PLAY_STATE play_state;
        /// <summary>
        /// 選択.
        /// </summary>
        public bool is_selected;
		/// <summary>
		/// 最後の選択.
		/// </summary>
		public int last_handslot_idx = -1;
		/// <summary>
		/// 最後の選択.
		/// </summary>
		public int last_burstskill_idx = -1;
		/// <summary>
		/// 手札決定状態.
		/// </summary>
		public HandsDecide hands_decide;
		/// <summary>
		/// バディスロット.
		/// </summary>
		public BuddySlot[] buddyslots = new BuddySlot[(int)Const.DECK_BUDDY_MAX];
		/// <summary>
		/// バーストスキル決定状態.
		/// </summary>
		public BurstSkillDecide burstskill_decide;
		/// <summary>
		/// 聖杯陣地利用フラグ.
		/// </summary>
		public bool[] is_use_grailsphr;

		/// <summary>
		/// constructor.
		/// </summary>
		public HandsData()
		{
			// These are created here rather than in initialize, so the clear methods can call them
			// on any constructed instance.
			hands_decide = new HandsDecide();
			burstskill_decide = new BurstSkillDecide();
			// Holds one flag per territory slot, up to BATTLE5_SPHR_MAX. It is reset at turn end,
			// at battle end, and on game over.
			is_use_grailsphr = new bool[(int)Const.BATTLE5_SPHR_MAX];
		}

		/// <summary>
		/// 初期化を行います.
		/// </summary>
		/// <param name="deck_data">デッキデータ.</param>
		/// <param name="territory_data">陣地データ.</param>
		public bool initialize(DeckData deck_data, TerritoryData territory_data)
		{
			int i;

			// This returns before anything is allocated. Until initialization succeeds, handslots
			// and buddyslots hold only nulls, and the clear methods would throw.
			if (deck_data == null || territory_data == null) {
				return false;
			}

			this.deck_data = deck_data;
			this.territory_data = territory_data;

			// cost is a struct field and needs no allocation, so it can be cleared before the
			// slots exist.
			clearCost();

			for (i = 0; i < handslots.Length; ++i) {
				handslots[i] = new HandSlot();
				handslots[i].initialize(i);
			}
			// The slots must exist before clearHand, which calls clear on each slot.
			clearHand();

			clearGrailSphr();

			for (i = 0; i < buddyslots.Length; ++i) {
				buddyslots[i] = new BuddySlot();
				buddyslots[i].initialize(i);
			}
			// clearBuddy calls resetLastSelect again, which is harmless after clearHand has
			// already done so.
			clearBuddy();

			return true;
		}

		/// <summary>
		/// クリアを行います.
		/// </summary>
		public void clear()
		{
			clearCost();
			clearHand();
			clearGrailSphr();
			clearBuddy();
		}

		/// <summary>
		/// 手札の選択と決定をクリアします.
		/// </summary>
		public void clearSelectAll()
		{
			for (int i = 0; i < handslots.Length; ++i) {
				handslots[i].hand.setSelect(false);
			}

			hands_decide.clear();
			is_selected = false;
			// Clearing the selection leaves the play state as SELECT_CANCEL, not NONE. The decided
			// hands and burst choice are emptied as well.
			play_state = HAND_PLAY_STATE.SELECT_CANCEL;

			clearSelectBuddy();
		}

		/// <summary>
		/// バディスキルの選択をクリアします.
		/// </summary>
		public void clearSelectBuddy()
		{
			for (int i = 0; i < buddyslots.Length; ++i) {
				BuddySlot slot = buddyslots[i];
				// Each partner's skills must have been allocated by initialize before this loop
				// runs.
				for (int j = 0; j < slot.buddy.skills.Length; ++j) {
					slot.buddy.skills[j].setSelect(false);
				}
			}

			burstskill_decide.clear();
		}

		/// <summary>
		/// コストクリアを行います.
		/// </summary>
		public void clearCost()
		{
			cost.clear();
		}

		/// <summary>
		/// 手札クリアを行います.
		/// </summary>
		public void clearHand()
		{
			for (int i = 0; i < handslots.Length; ++i) {
				handslots[i].clear();
			}
			// Clearing the hand also drops any play or plan phase and resets the last selection.
			play_state = HAND_PLAY_STATE.NONE;
			is_selected = false;
			resetLastSelect();
			hands_decide.clear();
		}

		/// <summary>
		/// 聖杯陣地利用フラグクリアを行います.
		/// </summary>
		public void clearGrailSphr()
		{
			for (int i = 0; i < is_use_grailsphr.Length; ++i) {
				is_use_grailsphr[i] = false;
			}
		}

		/// <summary>
		/// バディクリアを行います.
		/// </summary>
		public void clearBuddy()
		{
			for (int i = 0; i < buddyslots.Length; ++i) {
				buddyslots[i].clear();
			}
			resetLastSelect();
			burstskill_decide.clear();
		}

		/// <summary>
		/// データのコピーを行います.
		/// </summary>
		/// <returns>コピーデータ.</returns>
		public HandsData clone()
		{
			HandsData inst = new HandsData();
			inst.initialize(deck_data, territory_data);

			// COST is a struct, so this assignment copies its values.
			inst.cost = cost;
			for (int i = 0, num = handslots.Length; i < num; ++i) {
				inst.handslots[i] = handslots[i].clone();
			}

			inst.last_handslot_idx = last_handslot_idx;
			inst.last_burstskill_idx = last_burstskill_idx;
			// burstskill_decide and is_use_grailsphr are not copied. The clone keeps the fresh,
			// empty ones created in its constructor.
			inst.hands_decide = hands_decide.clone();

			inst.play_state = play_state;
			inst.is_selected = is_selected;
			// Each buddy slot is copied, so partner changes made through either one do not
			// affect the other.
			for (int i = 0, num = buddyslots.Length; i < num; ++i) {
				inst.buddyslots[i] = buddyslots[i].clone();
			}

			return inst;
		}

		/// <summary>
		/// コストオーバーか判定します.
		/// </summary>
		/// <returns><c>true</c>, コストオーバー, <c>false</c> セーフ.</returns>
		/// <param name="check_cost">確認するコスト値.</param>
		public bool isCostOver(int check_cost)
		{
			// This returns true when adding check_cost to the cost already committed by decided
			// hands would exceed the available cost. For example, with a limit of 10, a block of
			// 2, and 5 in use, a card costing 4 is over because 4 + 5 = 9 > 8.
			return (check_cost + getUseCost()) > cost.getEnableCost();
		}

		/// <summary>
		/// 前回選択系を取得します.
		/// </summary>
		/// <returns>前回選択系.</returns>
		public SELECT_KIND getLastSelectKind()
		{
			// Hand slots are checked first. Both indexes are reset together on every new
			// selection, so only one of them is normally set.
			if (last_handslot_idx >= 0) {
				return SELECT_KIND.HANDSLOT;
			}
			if (last_burstskill_idx >= 0) {
				return SELECT_KIND.BURST_SKILL;
			}
			return SELECT_KIND.NONE;
		}
		/// <summary>
		/// 前回選択リセットを行います.
		/// </summary>
		public void resetLastSelect()
		{
			last_handslot_idx = -1;
			last_burstskill_idx = -1;
		}

		/// <summary>
		/// 手札スロットを取得します.
		/// </summary>
		/// <returns>手札スロット.</returns>
		/// <param name="index">インデックス.</param>
		public HandSlot getHandSlot(int index)
		{
			if (index < 0 || index >= handslots.Length) {
				return null;
			}

			return handslots[index];
		}
		/// <summary>
		/// 手札スロットを取得します.
		/// </summary>
		/// <returns>手札スロット.</returns>
		/// <param name="hand_slot">手札スロットタイプ.</param>
		public HandSlot getHandSlot(BATTLE5_CARD_HAND_SLOT hand_slot)
		{
			// An unknown card frame maps to -1, which getHandSlot turns into null.
			return getHandSlot(getCardHandSlot2HandSlotNo(hand_slot));
		}
		/// <summary>
		/// 手札スロットを取得します.
		/// </summary>
		/// <returns>手札スロット.</returns>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public HandSlot getHandSlot(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			// The card type takes priority over the territory slot. If both are set, the territory
			// slot is ignored.
			if (card_type != BATTLE5_CARD_TYPE.NONE) {
				return getHandSlot(getCardType2HandSlotNo(card_type));
			}

			if (sphr_slot != BATTLE5_SPHR_SLOT.NONE) {
				return getHandSlot(getSphrSlot2HandSlotNo(sphr_slot));
			}

			return null;
		}
		/// <summary>
		/// 選択手札スロット一覧を取得します.
		/// </summary>
		/// <returns>選択手札スロット一覧.</returns>
		public HandSlot[] getSelectHandSlots()
		{
			List<HandSlot> slots = new List<HandSlot>();
			for (int i = 0; i < handslots.Length; ++i) {
				HandSlot slot = handslots[i];
				if (slot.hand.isSelect()) {
					slots.Add(slot);
				}
			}

			return slots.ToArray();
		}
		/// <summary>
		/// 決定済み手札スロット一覧を取得します.
		/// </summary>
		/// <returns>決定済み手札スロット一覧.</returns>
		public HandSlot[] getDecideHandSlots()
		{
			List<HandSlot> slots = new List<HandSlot>();
			for (int i = 0; i < hands_decide.decide_list.Count; ++i) {
				HandsDecide.Decide decide = hands_decide.decide_list[i];
				// Decisions whose card or territory can no longer be found are skipped, so the
				// count here can be smaller than decide_list.Count.
				HandSlot slot = getHandSlot(decide.card_type, decide.sphr_slot);
				if (slot == null) {
					continue;
				}
				slots.Add(slot);
			}

			return slots.ToArray();
		}
		/// <summary>
		/// 前回選択手札スロットを取得します.
		/// </summary>
		/// <returns>前回選択手札スロット.</returns>
		public HandSlot getLastSelectHandSlot()
		{
			return getHandSlot(last_handslot_idx);
		}

		/// <summary>
		/// バディスロットを取得します.
		/// </summary>
		/// <returns>バディスロット.</returns>
		/// <param name="index">インデックス.</param>
		public BuddySlot getBuddySlot(int index)
		{
			if (index < 0 || index >= buddyslots.Length) {
				return null;
			}

			return buddyslots[index];
		}
		/// <summary>
		/// バディスロットを取得します.
		/// </summary>
		/// <returns>バディスロット.</returns>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public BuddySlot getBuddySlot(BATTLE5_BUDDY_TYPE buddy_type)
		{
			return getBuddySlot(getBuddyType2BuddySlotNo(buddy_type));
		}
		/// <summary>
		/// バーストスキルを取得します.
		/// </summary>
		/// <returns>バーストスキル.</returns>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		public BuddySlot.BUDDY.Skill getBurstSkill(BATTLE5_BUDDY_TYPE buddy_type, BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
		{
			BuddySlot slot = getBuddySlot(buddy_type);
			if (slot != null) {
				return slot.buddy.getSkill(burst_skill_slot);
			}
			return null;
		}
		/// <summary>
		/// 前回選択バーストスキルを取得します.
		/// </summary>
		/// <returns>前回選択バーストスキル.</returns>
		public BuddySlot.BUDDY.Skill getLastSelectBurstSkill()
		{
			// This always looks up BUDDY1, so last_burstskill_idx is treated as an index into the
			// first partner's skills.
			BuddySlot slot = getBuddySlot(BATTLE5_BUDDY_TYPE.BUDDY1);
			if (slot == null) {
				return null;
			}

			if (last_burstskill_idx < 0 || last_burstskill_idx >= slot.buddy.skills.Length) {
				return null;
			}
			return slot.buddy.skills[last_burstskill_idx];
		}

		/// <summary>
		/// 残り選択可能な手札数を取得します.
		/// </summary>
		/// <returns>残り選択可能な手札数.</returns>
		public int getCountRestCanSelectHand()
		{
			// rest_cost can be negative when the block cost is larger than the limit. In that case
			// only hands with a cost at or below that negative value are counted.
			int rest_cost = cost.getEnableCost() - getUseCost();
			int count = 0;

			for (int i = 0; i < handslots.Length; ++i) {
				HandSlot slot = handslots[i];
				// Territory slots have no card frame and are skipped, so this counts card hands
				// only.
				if (slot.card_hand_slot == BATTLE5_CARD_HAND_SLOT.NONE) {
					continue;
				}
				// An emptied slot (cost 0 after clear) holds no card and is not counted.
				if (!slot.hand.isEmpty() && !slot.hand.isDecide() && slot.hand.cost <= rest_cost) {
					++count;
				}
			}

			return count;
		}
		/// <summary>
		/// カード枠とスロット番号を変換します.
		/// </summary>
		/// <returns>スロット番号.</returns>
		/// <param name="hand_slot">カード枠(1～).</param>
		public int getCardHandSlot2HandSlotNo(BATTLE5_CARD_HAND_SLOT hand_slot)
		{
			if (hand_slot != BATTLE5_CARD_HAND_SLOT.NONE) {
				for (int i = 0; i < handslots.Length; ++i) {
					HandSlot slot = handslots[i];
					if (!slot.isCard()) {
						continue;
					}
					if (slot.card_hand_slot == hand_slot) {
						return i;
					}
				}
			}

			return -1;
		}
		/// <summary>
		/// カードタイプとスロット番号を変換します.
		/// </summary>
		/// <returns>スロット番号.</returns>
		/// <param name="card_type">カードタイプ.</param>
		public int getCardType2HandSlotNo(BATTLE5_CARD_TYPE card_type)
		{
			if (card_type != BATTLE5_CARD_TYPE.NONE) {
				for (int i = 0; i < handslots.Length; ++i) {
					HandSlot slot = handslots[i];
					if (!slot.isCard()) {
						continue;
					}
					if (slot.hand.card_type == card_type) {
						return i;
					}
				}
			}

			return -1;
		}
		/// <summary>
		/// 陣地スロットとスロット番号を変換します.
		/// </summary>
		/// <returns>スロット番号.</returns>
		/// <param name="sphr_slot">陣地スロット.</param>
		public int getSphrSlot2HandSlotNo(BATTLE5_SPHR_SLOT sphr_slot)
		{
			if (sphr_slot != BATTLE5_SPHR_SLOT.NONE) {
				for (int i = 0; i < handslots.Length; ++i) {
					HandSlot slot = handslots[i];
					if (!slot.isSphr()) {
						continue;
					}
					if (slot.hand.sphr_slot == sphr_slot) {
						return i;
					}
				}
			}

			return -1;
		}
		/// <summary>
		/// バディスキルタイプとスロット番号を変換します.
		/// </summary>
		/// <returns>スロット番号.</returns>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public int getBuddyType2BuddySlotNo(BATTLE5_BUDDY_TYPE buddy_type)
		{
			if (buddy_type != BATTLE5_BUDDY_TYPE.NONE) {
				for (int i = 0; i < buddyslots.Length; ++i) {
					BuddySlot slot = buddyslots[i];
					if (slot.buddy.buddy_type == buddy_type) {
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// 手札使用コストを取得します.
		/// </summary>
		/// <returns>手札使用コスト値.</returns>
		public int getUseCost()
		{
			int use_cost = 0;

			// The used cost is the sum of the costs of decided hands only. Selected but
			// unconfirmed hands do not count.
			HandSlot[] use_slots = getDecideHandSlots();
			foreach (HandSlot slot in use_slots) {
				use_cost += slot.hand.cost;
			}

			return use_cost;
		}

		/// <summary>
		/// 手札対象・陣地対象タイプと決定ターゲットを取得します.
		/// </summary>
		/// <param name="card_types">カードタイプ(手札対象).</param>
		/// <param name="to_targets">決定ターゲット(手札対象).</param>
		/// <param name="sphr_slot">陣地スロット(陣地対象).</param>
		/// <param name="to_target">決定ターゲット(陣地対象).</param>
		public void getCardPlay(
			out BATTLE5_CARD_TYPE[] card_types, out BATTLE5_MEMBER_TYPE[] to_targets,
			out BATTLE5_SPHR_SLOT sphr_slot, out BATTLE5_MEMBER_TYPE to_target)
		{
			hands_decide.getCardPlay(out card_types, out to_targets, out sphr_slot, out to_target);
		}
		/// <summary>
		/// 手札対象・陣地対象タイプと決定ターゲットを取得します(プラン).
		/// </summary>
		/// <param name="card_types">カードタイプ(手札対象).</param>
		/// <param name="to_targets">決定ターゲット(手札対象).</param>
		/// <param name="sphr_slot">陣地スロット(陣地対象).</param>
		/// <param name="to_target">決定ターゲット(陣地対象).</param>
		public void getCardPlayPlan(
			out BATTLE5_CARD_TYPE[] card_types, out BATTLE5_MEMBER_TYPE[] to_targets,
			out BATTLE5_SPHR_SLOT sphr_slot, out BATTLE5_MEMBER_TYPE to_target)
		{
			hands_decide.getCardPlay(out card_types, out to_targets, out sphr_slot, out to_target);
		}
		/// <summary>
		/// バーストスキル対象選択を取得します.
		/// </summary>
		/// <param name="exec_target">対象タイプ.</param>
		/// <param name="input_card">対象カード(手札対象時).</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		public void getBurstSkillExec(out BATTLE5_MEMBER_TYPE exec_target, out InputCardData input_card, out BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
		{
			burstskill_decide.getBurstSkillExec(out exec_target, out input_card, out burst_skill_slot);
		}

		/// <summary>
		/// 手札枠の状態を設定します.
		/// </summary>
		/// <param name="state">状態.</param>
		/// <param name="card_hand_slot">手札枠.</param>
		public void setHandSlotState(int state, BATTLE5_CARD_HAND_SLOT card_hand_slot)
		{
			HandSlot slot = getHandSlot(card_hand_slot);
			if (slot != null) {
				// This overwrites the slot-level flags, not the hand's own state flags.
				slot.state.flags = state;
			}
		}

		/// <summary>
		/// 手札を設定します.
		/// </summary>
		/// <returns>true:OK false:NG</returns>
		/// <param name="hand_slot_no">スロットNo.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public bool setHand(int hand_slot_no, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(hand_slot_no);
			if (slot== null)
			{
				return false;
			}

			slot.hand.card_type = card_type;
			slot.hand.sphr_slot = sphr_slot;
			slot.hand.setSelect(false);
			// is_draw_turn is true only if this call actually placed a card or a territory.
			// notifyInputStart clears it again.
			slot.hand.is_draw_turn = (!slot.hand.isEmpty() && true);

			return (true);
		}

		/// <summary>
		/// 手札を選択状態にします.
		/// </summary>
		/// <param name="_is_select">セレクトしたならtrue.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandSelect(bool _is_select, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			// The last selection is reset even when the slot is not found or the hand is being
			// deselected.
			resetLastSelect();
			if (slot != null) {
				slot.hand.setSelect(_is_select);
				if (slot.hand.isSelect()) {
					if (slot.isCard()) {
						// The index is looked up again by the hand's own type rather than taken
						// from the slot, so it is -1 if the lookup fails.
						last_handslot_idx = getCardType2HandSlotNo(slot.hand.card_type);
					}
					if (slot.isSphr()) {
						last_handslot_idx = getSphrSlot2HandSlotNo(slot.hand.sphr_slot);
					}
				}
				else {
					// Deselecting a hand also withdraws its confirmed target.
					hands_decide.remove(slot);
				}
			}
		}

		/// <summary>
		/// 手札のターゲット設定状態にします.
		/// </summary>
		/// <param name="to_target">ターゲット.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandTarget(BATTLE5_MEMBER_TYPE to_target, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			resetLastSelect();
			if (slot != null) {
				// setDecide fails unless the hand is selected, but the decision entry is added
				// either way. hands_decide and the hand's own state can therefore disagree.
				slot.hand.setDecide(true);
				hands_decide.add(to_target, slot);
			}
		}

		/// <summary>
		/// 手札更新を行います.
		/// </summary>
		/// <param name="card_values">カード値.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandUpdate(long[] card_values, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			if (card_values == null) {
				return;
			}

			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				// Index 2 holds the arousal flag, indices 3 up to 3 plus BATTLE5_USER_MAX minus 1
				// hold the per-user chain flags, and index 8 holds boost. Fields whose index falls
				// beyond a short array keep their old values.
				if (card_values.Length > 2) {
					slot.hand.is_arousal = (card_values[2] != 0 && true);
				}
				for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
					if (card_values.Length > 3+i) {
						slot.hand.chains[i] = (card_values[3+i] != 0 && true);
					}
				}
				if (card_values.Length > 8) {
					slot.hand.is_boost = (card_values[8] != 0 && true);
				}
			}
		}
		/// <summary>
		/// 手札更新を行います(聖杯陣地用).
		/// </summary>
		/// <param name="card_values">カード値.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandUpdate2(long[] card_values, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			if (card_values == null) {
				return;
			}

			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				// In this territory variant, the boost flag is read from index 3.
				if (card_values.Length > 3) {
					slot.hand.is_boost = (card_values[3] != 0 && true);
				}
			}
		}

		/// <summary>
		/// 手札数アップ.
		/// </summary>
		/// <param name="count">追加件数.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandCount(int count, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				slot.hand.count = count;
			}
		}

		/// <summary>
		/// 手札プレイ条件設定を行います.
		/// </summary>
		/// <param name="play_condition">プレイ条件.</param>
		/// <param name="is_use">使用状態.</param>
		/// <param name="param">値.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandPlayCondition(SPHR_PLAY_CONDITION play_condition, bool is_use, int param, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				slot.hand.play_cond.is_valid = true;
				slot.hand.play_cond.cond = play_condition;
				slot.hand.play_cond.is_use = is_use;
				slot.hand.play_cond.param = param;
			}
		}

		/// <summary>
		/// 手札コスト設定を行います.
		/// </summary>
		/// <param name="cost">コスト.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandCost(int cost, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int cost_down)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				slot.hand.cost = cost;
				slot.hand.cost_down = cost_down;
			}
		}

		/// <summary>
		/// 手札パワー設定を行います.
		/// </summary>
		/// <param name="power">パワー.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandPower(int power, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				slot.hand.power = power;
			}
		}

		/// <summary>
		/// 手札状態ターン数の設定を行います.
		/// </summary>
		/// <param name="flags">状態フラグ.</param>
		/// <param name="turn">ターン数.</param>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public void setHandState(int flags, int turn, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				slot.hand.state.flags = flags;
				for (int i = 0; i < slot.hand.state.turns.Length; ++i) {
					// Bit i of flags selects turns[i]. Only the states that are set receive the
					// new turn count, and the others keep their old value.
					if ((flags & (1 << i)) != 0) {
						slot.hand.state.turns[i] = turn;
					}
				}
			}
		}

		/// <summary>
		/// 手札を追加します.
		/// </summary>
		/// <returns>The hand.</returns>
		/// <param name="card_type">カードタイプ.</param>
		/// <param name="sphr_slot">陣地スロット.</param>
		public bool addHand(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			for (int i = 0; i < handslots.Length; ++i) {
				HandSlot slot = handslots[i];
				if (card_type != BATTLE5_CARD_TYPE.NONE) {
					if (!slot.isCard()) {
						continue;
					}
					// A card type that is already in the hand is rejected even if an empty slot
					// comes before it, because slots are scanned in order.
					if (slot.hand.card_type == card_type) {
						return false;
					}
					if (slot.hand.isEmpty()) {
						setHand(i, card_type, sphr_slot);
						return true;
					}
				}
				else if (sphr_slot != BATTLE5_SPHR_SLOT.NONE) {
					if (!slot.isSphr()) {
						continue;
					}
					if (slot.hand.sphr_slot == sphr_slot) {
						return false;
					}
					if (slot.hand.isEmpty()) {
						setHand(i, card_type, sphr_slot);
						return true;
					}
				}
			}
			// This returns false when there is no free slot of the right kind, or when both the
			// card type and the territory slot are NONE.
			return false;
		}

		/// <summary>
		/// 手札を削除します.
		/// </summary>
		/// <returns>The hand.</returns>
		/// <param name="card_type">カードタイプ.</param>
		public bool removeHand(BATTLE5_CARD_TYPE card_type)
		{
			for (int i = 0; i < handslots.Length; ++i) {
				HandSlot slot = handslots[i];
				if (card_type != BATTLE5_CARD_TYPE.NONE) {
					if (!slot.isCard()) {
						continue;
					}
					if (slot.hand.card_type == card_type) {
						slot.hand.clear();
					}
				}
			}
			// removeHand always returns false, even after it has cleared a matching hand.
			return false;
		}

		/// <summary>
		/// バディ情報を設定します.
		/// </summary>
		/// <param name="buddy_slot_no">バディスロットインデックス.</param>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public bool setBuddy(int buddy_slot_no, BATTLE5_BUDDY_TYPE buddy_type)
		{
			BuddySlot slot = getBuddySlot(buddy_slot_no);
			if (slot == null) {
				return false;
			}

			slot.buddy.buddy_type = buddy_type;

			return true;
		}

		/// <summary>
		/// バーストスキル解放を設定します.
		/// </summary>
		/// <param name="is_release">スキルを解放状態にするか.</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public void setBurstSkill(bool is_release, BATTLE5_BURST_SKILL_SLOT burst_skill_slot, BATTLE5_BUDDY_TYPE buddy_type)
		{
			BuddySlot slot = getBuddySlot(buddy_type);
			if (slot != null) {
				BuddySlot.BUDDY.Skill skill = slot.buddy.getSkill(burst_skill_slot);
				if (skill != null) {
					skill.is_release = is_release;
				}
			}
		}
		/// <summary>
		/// バーストスキルの選択と決定をします.
		/// </summary>
		/// <param name="_is_select">セレクトしたならtrue.</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public void setBurstSkillSelect(bool _is_select, BATTLE5_BURST_SKILL_SLOT burst_skill_slot, BATTLE5_BUDDY_TYPE buddy_type)
		{
			BuddySlot slot = getBuddySlot(buddy_type);
			resetLastSelect();
			if (slot != null) {
				BuddySlot.BUDDY.Skill skill = slot.buddy.getSkill(burst_skill_slot);
				if (skill != null) {
					skill.setSelect(_is_select);
					if (skill.isSelect()) {
						// The stored index is a slot index and is read back only against BUDDY1's
						// skills.
						last_burstskill_idx = BattleDefs.getBurstSkillSlotIndex(burst_skill_slot);
					}
				}
			}
		}
		/// <summary>
		/// 対象を追加します.
		/// </summary>
		/// <param name="target_value">0, 対象なし, 対象カードタイプ, BATTLE5_MEMBER_TYPE.BUDDY, BATTLE5_MEMBER_TYPE.VISIONスロットNo.</param>
		public void setBurstSkillTarget(int target_value)
		{
			burstskill_decide.addTarget(target_value);
		}
		/// <summary>
		/// ゲージ使用量を設定します.
		/// </summary>
		/// <param name="gauge_cost">使用量.</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public void setBurstSkillGaugeCost(int gauge_cost, BATTLE5_BURST_SKILL_SLOT burst_skill_slot, BATTLE5_BUDDY_TYPE buddy_type)
		{
			BuddySlot slot = getBuddySlot(buddy_type);
			if (slot != null) {
				BuddySlot.BUDDY.Skill skill = slot.buddy.getSkill(burst_skill_slot);
				if (skill != null) {
					skill.gauge_cost = gauge_cost;
				}
			}
		}
		/// <summary>
		/// ターン設定を行います.
		/// </summary>
		/// <param name="turn">ターン.</param>
		/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public void setBurstSkillTurn(int turn, BATTLE5_BURST_SKILL_SLOT burst_skill_slot, BATTLE5_BUDDY_TYPE buddy_type)
		{
			BuddySlot slot = getBuddySlot(buddy_type);
			if (slot != null) {
				BuddySlot.BUDDY.Skill skill = slot.buddy.getSkill(burst_skill_slot);
				if (skill != null) {
					skill.turn = turn;
				}
			}
		}

		/// <summary>
		/// アクティブタイプを追加します.
		/// </summary>
		/// <returns>The active.</returns>
		/// <param name="buddy_type">バディスキルタイプ.</param>
		public bool addBuddy(BATTLE5_BUDDY_TYPE buddy_type)
		{
			for (int i = 0; i < buddyslots.Length; ++i) {
				BuddySlot slot = buddyslots[i];
				if (buddy_type != BATTLE5_BUDDY_TYPE.NONE) {
					// A duplicate partner type returns false only if it is found before the first
					// empty slot.
					if (slot.buddy.buddy_type == buddy_type) {
						return false;
					}
					if (slot.buddy.isEmpty()) {
						setBuddy(i, buddy_type);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// バトル終了処理をします.
		/// </summary>
		public void battleEnd()
		{
			for (int i = 0; i < handslots.Length; ++i) {
				handslots[i].reset();
			}
			play_state = HAND_PLAY_STATE.NONE;
			is_selected = false;
			resetLastSelect();

			// The decided slots are read after the reset, which works because hands_decide is
			// cleared only afterwards. Moving the clear earlier would skip use().
			HandSlot[] decides = getDecideHandSlots();
			for (int i = 0; i < decides.Length; ++i) {
				decides[i].hand.use();
			}
			hands_decide.clear();
			burstskill_decide.clear();

			clearGrailSphr();
		}

		/// <summary>
		/// ユーザーフェーズが行われました.
		/// </summary>
		public void notifyUserPhase()
		{
			// Every decided hand loses one use. The decision lists are then emptied so that no
			// hand is consumed twice.
			HandSlot[] decides = getDecideHandSlots();
			for (int i = 0; i < decides.Length; ++i) {
				decides[i].hand.use();
			}
			hands_decide.clear();
			burstskill_decide.clear();
		}

		/// <summary>
		/// インプット開始が行われました.
		/// </summary>
		public void notifyInputStart()
		{
			for (int i = 0; i < handslots.Length; ++i) {
                // The draw marker lasts only until the next input phase begins.
                handslots[i].hand.is_draw_turn = false;
			}
		}

		/// <summary>
		/// カードプレイプランが行われました.
		/// </summary>
		public void notifyCardPlayPlan()
		{
			// A play already in progress or being shown is left untouched. Any other state returns
			// to NONE.
			if (play_state == HAND_PLAY_STATE.PLAY) { 
				return;
			}
			if (play_state == HAND_PLAY_STATE.PLAY_SHOW) {
				return;
			}
			play_state = HAND_PLAY_STATE.NONE;
		}

		/// <summary>
		/// ターン終了が行われました.
		/// </summary>
		public void notifyTurnEnd()
		{
			// Resetting the slots clears selection and the per-turn flags, but leaves hands_decide
			// intact. The decided slots below are therefore still found by card type and territory
			// slot.
			for (int i = 0; i < handslots.Length; ++i) {
				handslots[i].reset();
			}
			play_state = HAND_PLAY_STATE.NONE;
			resetLastSelect();

			HandSlot[] decides = getDecideHandSlots();
			for (int i = 0; i < decides.Length; ++i) {
				HandSlot slot = decides[i];
				// Decided cards that the territory still holds are not consumed at the end of the
				// turn. All others lose one use.
				if (!territory_data.isExistHold(slot.hand.card_type, slot.hand.sphr_slot, 0)) {
					slot.hand.use();
				}
			}

			clearGrailSphr();
		}

		/// <summary>
		/// ゲームオーバーが起こりました.
		/// </summary>
		public void notifyGameOver()
		{
			clearHand();
			clearGrailSphr();
		}

		/// <summary>
		/// カードプレイを実行します.
		/// </summary>
		public void execCardPlay()
		{
			// This guard makes a repeated call a no-op. It only blocks entry from PLAY or
			// PLAY_SHOW, so it can switch straight from PLAN.
			if (play_state == HAND_PLAY_STATE.PLAY) {
				return;
			}
			if (play_state == HAND_PLAY_STATE.PLAY_SHOW) {
				return;
			}
			play_state = HAND_PLAY_STATE.PLAY;
			resetLastSelect();
			hands_decide.clear();
		}

		/// <summary>
		/// カードプレイプランを実行します.
		/// </summary>
		public void execCardPlayPlan()
		{
			// This mirrors execCardPlay for the plan states. It also discards pending decisions
			// when entering PLAN.
			if (play_state == HAND_PLAY_STATE.PLAN) {
				return;
			}
			if (play_state == HAND_PLAY_STATE.PLAN_SHOW) {
				return;
			}
			play_state = HAND_PLAY_STATE.PLAN;
			resetLastSelect();
			hands_decide.clear();
		}

		/// <summary>
		/// 特殊処理をします.
		/// </summary>
		/// <param name="card_type">使用するカードタイプ.</param>
		/// <param name="sphr_slot">使用する陣地スロット.</param>
		public void execSkill(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
		{
			HandSlot slot = getHandSlot(card_type, sphr_slot);
			if (slot != null) {
				// The card is consumed at once and its decision is removed, so it no longer adds
				// to getUseCost.
				hands_decide.remove(slot);
				slot.hand.use();
			}
		}

		/// <summary>
		/// 手札コスト.
		/// </summary>
		public struct COST
		{
			/// <summary>
			/// 手札上限コスト.
			/// </summary>
			public int cost;
			/// <summary>
			/// ブロック中コスト.
			/// </summary>
			public int block_cost;

			/// <summary>
			/// クリアを行います.
			/// </summary>
			public void clear()
			{
				cost = 0;
				block_cost = 0;
			}

			/// <summary>
			/// 有効コストを取得します.
			/// </summary>
			/// <returns>有効コスト.</returns>
			public int getEnableCost()
			{
				return cost - block_cost;
			}
		}

		/// <summary>
		/// 手札スロット.
		/// </summary>
		public class HandSlot
		{
			/// <summary>
			/// カード枠.
			/// </summary>
			public BATTLE5_CARD_HAND_SLOT card_hand_slot;
			/// <summary>
			/// 陣地カード枠.
			/// </summary>
			public BATTLE5_SPHR_SLOT sphr_hand_slot;
			/// <summary>
			/// 手札.
			/// </summary>
			public HAND hand;
			/// <summary>
			/// 内部状態.
			/// </summary>
			public STATE state;

			/// <summary>
			/// constructor.
			/// </summary>
			public HandSlot()
			{
			}

			/// <summary>
			/// Slot numbers below BATTLE5_CARD_HAND_MAX become card frames, the rest become
			/// territory frames; both enums are 1-based because NONE is their zero. For example,
			/// with a card maximum of 5, slot 0 maps to card frame 1, slot 4 to card frame 5, and
			/// slot 5 to territory slot 1.
			/// </summary>
			public void initialize(int slot_no)
			{
				card_hand_slot = BATTLE5_CARD_HAND_SLOT.NONE;
				sphr_hand_slot = BATTLE5_SPHR_SLOT.NONE;
				if (slot_no < Const.BATTLE5_CARD_HAND_MAX) {
					card_hand_slot = (BATTLE5_CARD_HAND_SLOT)(1+slot_no);
				}
				else {
					sphr_hand_slot = (BATTLE5_SPHR_SLOT)(1+(slot_no-Const.BATTLE5_CARD_HAND_MAX));
				}

				// HAND is a struct held in a field, so it is initialized in place here. This step
				// allocates the chains array, which clear() and the later chain loops index into.
				hand.initialize();
				clear();
			}

			/// <summary>
			/// データクリアを行います.
			/// </summary>
			public void clear()
			{
				hand.clear();
				state.flags = 0;
			}

			/// <summary>
			/// データのコピーを行います.
			/// </summary>
			/// <returns>コピーデータ.</returns>
			public HandSlot clone()
			{
				HandSlot inst = new HandSlot();
				inst.card_hand_slot = card_hand_slot;
				inst.sphr_hand_slot = sphr_hand_slot;
				hand.clone(ref inst.hand);
				inst.state.flags = state.flags;
				return inst;
			}
			/// <summary>
			/// リセットを行います.
			/// </summary>
			public void reset()
			{
				hand.reset();
			}

			/// <summary>
			/// カード枠か判定します.
			/// </summary>
			/// <returns><c>true</c>, カード枠, <c>false</c> 陣地枠.</returns>
			public bool isCard()
			{
				return (card_hand_slot != BATTLE5_CARD_HAND_SLOT.NONE && true);
			}

			/// <summary>
			/// 陣地枠か判定します.
			/// </summary>
			/// <returns><c>true</c>, 陣地枠, <c>false</c> カード枠.</returns>
			public bool isSphr()
			{
				return (sphr_hand_slot != BATTLE5_SPHR_SLOT.NONE && true);
			}

			/// <summary>
			/// 状態を判定します.
			/// </summary>
			/// <returns><c>true</c>, 状態, <c>false</c> 状態でない.</returns>
			/// <param name="hand_state">状態.</param>
			public bool isState(BATTLE_CARD_HAND_SLOT_STATE hand_state)
			{
				// The enum value is a bit position in state.flags. For example, a state value of 2
				// tests mask 4.
				return ((1 << (int)hand_state) & state.flags) != 0 && true;
			}

			/// <summary>
			/// 手札.
			/// </summary>
			public struct HAND
			{
				/// <summary>
				/// カードタイプ.
				/// </summary>
				public BATTLE5_CARD_TYPE card_type;
				/// <summary>
				/// 陣地スロット.
				/// </summary>
				public BATTLE5_SPHR_SLOT sphr_slot;
				/// <summary>
				/// ターンドロー状態.
				/// </summary>
				public bool is_draw_turn;
				/// <summary>
				/// 枚数.
				/// </summary>
				public int count;
				/// <summary>
				/// プレイ条件.
				/// </summary>
				public PLAY_CONDITION play_cond;
				/// <summary>
				/// コスト.
				/// </summary>
				public int cost;
				/// <summary>
				/// コスト低下.
				/// </summary>
				public int cost_down;
				/// <summary>
				/// パワー.
				/// </summary>
				public int power;
				/// <summary>
				/// 状態.
				/// </summary>
				public STATE state;
				/// <summary>
				/// 狂乱状態.
				/// </summary>
				public bool is_arousal;
				/// <summary>
				/// ユーザー用チェイン状態.
				/// </summary>
				public bool[] chains;
				/// <summary>
				/// 選択状態.
				/// </summary>
				SELECT_STATE select_state;
				/// <summary>
				/// ブースト状態.
				/// </summary>
				public bool is_boost;

				/// <summary>
				/// 再生系フラグです.
				/// </summary>
				public bool is_playlog;

				/// <summary>
				/// 初期化を行います.
				/// </summary>
				public void initialize()
				{
					chains = new bool[(int)Const.BATTLE5_USER_MAX];

					clear();
				}

				/// <summary>
				/// 空手札か判定します.
				/// </summary>
				/// <returns><c>true</c>, 空手札, <c>false</c> 空手札ではない.</returns>
				public bool isEmpty()
				{
					return (!(isCard() || isSphr()));
				}

				/// <summary>
				/// クリアを行います.
				/// </summary>
				public void clear()
				{
					card_type = BATTLE5_CARD_TYPE.NONE;
					sphr_slot = BATTLE5_SPHR_SLOT.NONE;
					is_draw_turn = false;
					// An emptied hand is reset to a count of 1, not 0, so a card placed later into
					// this slot starts with one use.
					count = 1;
					play_cond.is_valid = false;
					play_cond.cond = SPHR_PLAY_CONDITION.NONE;
					play_cond.is_use = true;
					play_cond.param = 0;
					cost = 0;
					cost_down = 0;
					power = 0;
					state.flags = 0;
					// A new turns array is allocated on every clear rather than reused. Its length
					// of 3 bounds the flag bits that setHandState copies turns for.
					state.turns = new int[3];
					for (int i = 0; i < state.turns.Length; ++i) {
						state.turns[i] = 0;
					}
					clearArousal();
					clearChain();
					clearBoost();
					select_state = SELECT_STATE.NONE;
					is_playlog = false;
				}

				/// <summary>
				/// 狂乱クリアを行います.
				/// </summary>
				public void clearArousal()
				{
					is_arousal = false;
				}

				/// <summary>
				/// チェインクリアを行います.
				/// </summary>
				public void clearChain()
				{
					for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
						chains[i] = false;
					}
				}

				/// <summary>
				/// ブーストクリアを行います.
				/// </summary>
				public void clearBoost()
				{
					is_boost = false;
				}

				/// <summary>
				/// データのコピーを行います.
				/// </summary>
				/// <returns>コピーデータ.</returns>
				/// <param name="hand">コピー先.</param>
				public HAND clone(ref HAND hand)
				{
					// This initializes the destination first so that it gets its own chains array.
					// The copy loop below relies on that array being present.
					hand.initialize();

					hand.card_type = card_type;
					hand.sphr_slot = sphr_slot;
					hand.is_draw_turn = is_draw_turn;
					hand.count = count;
					hand.play_cond.is_valid = play_cond.is_valid;
					hand.play_cond.cond = play_cond.cond;
					hand.play_cond.is_use = play_cond.is_use;
					hand.play_cond.param = play_cond.param;
					hand.cost = cost;
					hand.cost_down = cost_down;
					hand.power = power;
					hand.state.flags = state.flags;
					// The turns array is copied element by element into a new array, so the clone
					// never shares turns with its source.
					hand.state.turns = new int[3];
					for (int i = 0; i < state.turns.Length; ++i) {
						hand.state.turns[i] = state.turns[i];
					}
					hand.is_arousal = is_arousal;
					for (int i = 0; i < chains.Length; ++i) {
						hand.chains[i] = chains[i];
					}
					hand.is_boost = is_boost;
					hand.select_state = select_state;
					hand.is_playlog = is_playlog;

					return hand;
				}

				/// <summary>
				/// リセットを行います.
				/// </summary>
				public void reset()
				{
					setSelect(false);
					clearArousal();
					clearChain();
					clearBoost();
					is_playlog = false;
				}

				/// <summary>
				/// 使用を実行します.
				/// </summary>
				public void use()
				{
					// Only card hands are cleared when their count runs out. A territory hand
					// keeps its sphr_slot, stays non-empty, and then reports isUsed() as true.
					--count;
					if (count <= 0) {
						if (isCard()) {
							clear();
						}
					}
				}

				/// <summary>
				/// 選択状態に設定します.
				/// </summary>
				/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
				/// <param name="select">選択状態.</param>
				public bool setSelect(bool select)
				{
					if (select && isEmpty()) {
						return false;
					}

					// Setting the selection, even to false, overwrites a DECIDE state. A decided
					// hand therefore falls back to NONE or SELECT.
					select_state = (select ? SELECT_STATE.SELECT : SELECT_STATE.NONE);
					return true;
				}

				/// <summary>
				/// 決定状態に設定します.
				/// </summary>
				/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
				/// <param name="decide">決定.</param>
				public bool setDecide(bool decide)
				{
					// A hand can only become decided after it has been selected. Passing false
					// clears the state to NONE whatever it was before.
					if (decide && !isSelect()) {
						return false;
					}

					select_state = (decide ? SELECT_STATE.DECIDE : SELECT_STATE.NONE);
					return true;
				}

				/// <summary>
				/// ターン状態数を取得します.
				/// </summary>
				/// <returns>ターン状態数.</returns>
				/// <param name="state">状態.</param>
				public int getStateTurn(BATTLE_CARD_STATE state)
				{
					// The cast state value is used directly as an index into turns, which has a
					// length of 3, so it must be 0 to 2.
					return (this.state.turns[(int)state]);
				}

				/// <summary>
				/// チェインユーザー数を取得します.
				/// </summary>
				/// <returns>チェインユーザー数.</returns>
				public int getChainNum()
				{
					int chain_num = 0;
					for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
						if (chains[i]) {
							++chain_num;
						}
					}
					return chain_num;
				}

				/// <summary>
				/// カードか判定します.
				/// </summary>
				/// <returns><c>true</c>, カード, <c>false</c> カードではない.</returns>
				public bool isCard()
				{
					return (card_type != BATTLE5_CARD_TYPE.NONE && true);
				}

				/// <summary>
				/// 陣地か判定します.
				/// </summary>
				/// <returns><c>true</c>, 陣地, <c>false</c> 陣地ではない.</returns>
				public bool isSphr()
				{
					return (sphr_slot != BATTLE5_SPHR_SLOT.NONE && true);
				}

				/// <summary>
				/// 使用可能か判定します.
				/// </summary>
				/// <returns><c>true</c>, 使用可能, <c>false</c> 使用可能ではない.</returns>
				public bool isUse()
				{
					// A hand is usable only when it is non-empty, has at least one use left, and
					// its play condition allows use. play_cond.is_use is true by default after
					// clear().
					return (!isEmpty() && count >= 1 && play_cond.is_use && true);
				}

				/// <summary>
				/// 使用済みか判定します.
				/// </summary>
				/// <returns><c>true</c>, 使用済み, <c>false</c> 使用済みではない.</returns>
				public bool isUsed()
				{
					return (!isEmpty() && count <= 0 && true);
				}

				/// <summary>
				/// 選択状態か判定します.
				/// </summary>
				/// <returns><c>true</c>, 選択状態, <c>false</c> 選択状態ではない.</returns>
				public bool isSelect()
				{
					// Both SELECT and DECIDE count as selected here, so decided hands also show up
					// in getSelectHandSlots.
					return (!isEmpty() && select_state != SELECT_STATE.NONE && true);
				}

				/// <summary>
				/// 決定済みか判定します.
				/// </summary>
				/// <returns><c>true</c>, 決定済み, <c>false</c> 決定済みではない.</returns>
				public bool isDecide()
				{
					return (!isEmpty() && select_state == SELECT_STATE.DECIDE && true);
				}

				/// <summary>
				/// 狂乱か判定します.
				/// </summary>
				/// <returns><c>true</c>, 狂乱, <c>false</c> 狂乱ではない.</returns>
				public bool isArousal()
				{
					return (is_arousal && true);
				}

				/// <summary>
				/// チェインか判定します.
				/// </summary>
				/// <returns><c>true</c>, チェイン, <c>false</c> チェインではない.</returns>
				/// <param name="member">メンバータイプ.</param>
				public bool isChain(BATTLE5_MEMBER_TYPE member)
				{
					int index = BattleDefs.getUserMemberTypeIndex(member);
					if (index < 0 || index >= Const.BATTLE5_USER_MAX) {
						return false;
					}

					return chains[index];
				}

				/// <summary>
				/// チェインか判定します.
				/// </summary>
				/// <returns><c>true</c>, チェイン, <c>false</c> チェインではない.</returns>
				public bool isChain()
				{
					for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
						if (chains[i]) {
							return true;
						}
					}
					return false;
				}

				/// <summary>
				/// ブーストか判定します.
				/// </summary>
				/// <returns><c>true</c>, ブースト, <c>false</c> ブーストではない.</returns>
				public bool isBoost()
				{
					return (is_boost && true);
				}

				/// <summary>
				/// 状態を判定します.
				/// </summary>
				/// <returns><c>true</c>, 状態, <c>false</c> 状態でない.</returns>
				/// <param name="hand_state">状態.</param>
				public bool isState(BATTLE_CARD_STATE hand_state)
				{
					return ((1 << (int)hand_state) & state.flags) != 0 && true;
				}

				/// <summary>
				/// プレイ条件.
				/// </summary>
				public struct PLAY_CONDITION
				{
					/// <summary>
					/// プレイ条件有効状態.
					/// </summary>
					public bool is_valid;
					/// <summary>
					/// プレイ条件.
					/// </summary>
					public SPHR_PLAY_CONDITION cond;
					/// <summary>
					/// 使用状態フラグ.
					/// </summary>
					public bool is_use;
					/// <summary>
					/// 値.
					/// </summary>
					public int param;
				}

				/// <summary>
				/// 選択状態.
				/// </summary>
				 enum SELECT_STATE
				{
					/// <summary>
					/// 未選択.
					/// </summary>
					NONE = 0,
					/// <summary>
					/// 選択.
					/// </summary>
					SELECT = 1,
					/// <summary>
					/// 決定.
					/// </summary>
					DECIDE = 2
				}

				/// <summary>
				/// 状態.
				/// </summary>
				public struct STATE
				{
					/// <summary>
					/// 状態フラグ.
					/// </summary>
					public int flags;
					/// <summary>
					/// アニメーションターン数.
					/// </summary>
					public int[] turns;
				}
			}

			/// <summary>
			/// 状態.
			/// </summary>
			public struct STATE
			{
				/// <summary>
				/// フラグ.
				/// </summary>
				public int flags;
			}
		}
		/// <summary>
		/// スロット情報.
		/// </summary>
		public class BuddySlot
		{
			/// <summary>
			/// バディ.
			/// </summary>
			public BUDDY buddy;

			/// <summary>
			/// constructor.
			/// </summary>
			public BuddySlot()
			{
			}

			/// <summary>
			/// 初期化を行います.
			/// </summary>
			/// <param name="slot_no">スロット番号.</param>
			public void initialize(int slot_no)
			{
				buddy.initialize();
				clear();
			}

			/// <summary>
			/// クリアを行います.
			/// </summary>
			public void clear()
			{
				buddy.clear();
			}
			/// <summary>
			/// データのコピーを行います.
			/// </summary>
			/// <returns>コピーデータ.</returns>
			public BuddySlot clone()
			{
				BuddySlot inst = new BuddySlot();
				buddy.clone(ref inst.buddy);
				return inst;
			}
			/// <summary>
			/// バディ.
			/// </summary>
			public struct BUDDY
			{
				/// <summary>
				/// バディスキルタイプ.
				/// </summary>
				public BATTLE5_BUDDY_TYPE buddy_type;
				/// <summary>
				/// バーストスキル.
				/// </summary>
				public Skill[] skills;

				/// <summary>
				/// 初期化を行います.
				/// </summary>
				public void initialize()
				{
					skills = new Skill[(int)Const.BURST_SKILL_MAX];
					for (int i = 0; i < skills.Length; ++i) {
						skills[i] = new Skill();
					}

					clear();
				}

				/// <summary>
				/// 空スロットか判定します.
				/// </summary>
				/// <returns><c>true</c>, 空スロット, <c>false</c> 空スロットではない.</returns>
				public bool isEmpty()
				{
					return (buddy_type == BATTLE5_BUDDY_TYPE.NONE && true);
				}

				/// <summary>
				/// クリアを行います.
				/// </summary>
				public void clear()
				{
					buddy_type = BATTLE5_BUDDY_TYPE.NONE;
					for (int i = 0; i < skills.Length; ++i) {
						skills[i].clear();
					}
				}

				/// <summary>
				/// データのコピーを行います.
				/// </summary>
				/// <returns>コピーデータ.</returns>
				/// <param name="buddy">コピー先.</param>
				public BUDDY clone(ref BUDDY buddy)
				{
					buddy.initialize();
					buddy.buddy_type = buddy_type;
					// This replaces the skills array that initialize() just created, so each
					// copied Skill is a separate instance.
					buddy.skills = new Skill[(int)Const.BURST_SKILL_MAX];
					for (int i = 0; i < skills.Length; ++i) {
						buddy.skills[i] = skills[i].clone();
					}

					return buddy;
				}

				/// <summary>
				/// スキルを取得します.
				/// </summary>
				/// <returns>バディスキル.</returns>
				/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
				public Skill getSkill(BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
				{
					int index = BattleDefs.getBurstSkillSlotIndex(burst_skill_slot);
					// Only the upper bound is checked here. A negative index from
					// getBurstSkillSlotIndex would throw an exception rather than return null.
					if (index >= skills.Length) {
						return null;
					}
					return skills[index];
				}

				/// <summary>
				/// バーストスキル.
				/// </summary>
				public class Skill
				{
					/// <summary>
					/// 解放フラグ.
					/// </summary>
					public bool is_release;
					/// <summary>
					/// ゲージ使用量.
					/// </summary>
					public int gauge_cost;
					/// <summary>
					/// ターン数.
					/// </summary>
					public int turn;

					/// <summary>
					/// 選択状態.
					/// </summary>
					bool is_select;

					/// <summary>
					/// constructor.
					/// </summary>
					public Skill()
					{
					}

					/// <summary>
					/// 空スキルか判定します.
					/// </summary>
					/// <returns><c>true</c>, 空スキル, <c>false</c> 空スキルではない.</returns>
					public bool isEmpty()
					{
						return (!is_release && true);
					}

					/// <summary>
					/// クリアを行います.
					/// </summary>
					public void clear()
					{
						is_release = false;
						gauge_cost = 0;
						turn = 0;
						is_select = false;
					}

					/// <summary>
					/// 選択状態に設定を行います.
					/// </summary>
					/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
					/// <param name="_is_select">選択状態.</param>
					public bool setSelect(bool _is_select)
					{
						if (_is_select && isEmpty()) {
							return false;
						}

						is_select = _is_select;
						return true;
					}

					/// <summary>
					/// データのコピーを行います.
					/// </summary>
					/// <returns>コピーデータ.</returns>
					public Skill clone()
					{
						// The object initializer can set is_select, a private field, because the
						// code runs inside Skill itself.
						return (new Skill{ is_release = is_release, gauge_cost = gauge_cost, turn = turn, is_select = is_select});
					}

					/// <summary>
					/// 使用可能か判定します.
					/// </summary>
					/// <returns><c>true</c>, 使用可能, <c>false</c> 使用可能ではない.</returns>
					/// <param name="hold_count">拠点数.</param>
					public bool isUse(int hold_count)
					{
						return !isUsed() && isEnoughGauge(hold_count);
					}

					/// <summary>
					/// 使用済みか判定します.
					/// </summary>
					/// <returns><c>true</c>, 使用済み, <c>false</c> 使用済みではない.</returns>
					public bool isUsed()
					{
						// A skill is used only while it is released and its turn counter is
						// nonzero. Unreleased skills never report as used.
						return (!isEmpty() && isReCharge() && true);
					}

					/// <summary>
					/// リチャージ中か判定します.
					/// </summary>
					/// <returns><c>true</c>, リチャージ中, <c>false</c> リチャージ中ではない.</returns>
					public bool isReCharge()
					{
						// Any nonzero turn value, including a negative one, counts as recharging.
						return (turn != 0 && true);
					}

					/// <summary>
					/// 必要値が確保されているか判定します.
					/// </summary>
					/// <returns><c>true</c>, 必要値が確保されている, <c>false</c> 必要値が確保されていない.</returns>
					/// <param name="hold_count">拠点数.</param>
					public bool isEnoughGauge(int hold_count)
					{
						// The gauge check compares gauge_cost against the hold count passed in by
						// the caller. A gauge_cost of 0 is always enough.
						return hold_count >= gauge_cost;
					}

					/// <summary>
					/// 選択状態か判定します.
					/// </summary>
					/// <returns><c>true</c>, 選択状態, <c>false</c> 選択状態ではない.</returns>
					public bool isSelect()
					{
						return !isEmpty() && is_select;
					}
				}
			}
		}
		/// <summary>
		/// 手札決定状態.
		/// </summary>
		public class HandsDecide
		{
			/// <summary>
			/// 決定リスト.
			/// </summary>
			public List<Decide> decide_list = new List<Decide>();
			
			/// <summary>
			/// constructor.
			/// </summary>
			public HandsDecide()
			{
			}

			/// <summary>
			/// Clear this instance.
			/// </summary>
			public void clear()
			{
				decide_list.Clear();
			}

			/// <summary>
			/// Add the specified target, card_type and sphr_slot.
			/// </summary>
			/// <param name="target">ターゲット.</param>
			/// <param name="card_type">カードタイプ.</param>
			/// <param name="sphr_slot">陣地スロット.</param>
			public void add(BATTLE5_MEMBER_TYPE target, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
			{
				// Entries are keyed by the pair of card_type and sphr_slot. Adding the same pair
				// again only replaces its target, so the list never holds duplicates.
				Decide decide = decide_list.Find(delegate(Decide pxec) {return pxec.card_type == card_type && pxec.sphr_slot == sphr_slot && true;});
				if (decide == null) {
					decide = new Decide();
					decide.card_type = card_type;
					decide.sphr_slot = sphr_slot;
					decide.target = target;
					decide_list.Add(decide);
				}
				else {
                    decide.target = target;
				}
			}

			/// <summary>
			/// Add the specified target and slot.
			/// </summary>
			/// <param name="target">Target.</param>
			/// <param name="slot">Slot.</param>
			public void add(BATTLE5_MEMBER_TYPE target, HandSlot slot)
			{
				add(target, slot.hand.card_type, slot.hand.sphr_slot);
			}

			/// <summary>
			/// Remove the specified card_type and sphr_slot.
			/// </summary>
			/// <param name="card_type">カードタイプ.</param>
			/// <param name="sphr_slot">陣地スロット.</param>
			public void remove(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
			{
				Decide decide = decide_list.Find(delegate(Decide pxec) {return pxec.card_type == card_type && pxec.sphr_slot == sphr_slot && true;});
				if (decide == null) {
					return;
				}
				decide_list.Remove(decide);
			}

			/// <summary>
			/// Remove the specified slot.
			/// </summary>
			/// <param name="slot">手札スロット.</param>
			public void remove(HandSlot slot)
			{
				remove(slot.hand.card_type, slot.hand.sphr_slot);
			}

			/// <summary>
			/// ターゲットを取得します.
			/// </summary>
			/// <returns>ターゲット.</returns>
			/// <param name="card_type">カードタイプ.</param>
			/// <param name="sphr_slot">陣地スロット.</param>
			public BATTLE5_MEMBER_TYPE getTarget(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
			{
				Decide decide = decide_list.Find(delegate(Decide pxec) {return pxec.card_type == card_type && pxec.sphr_slot == sphr_slot && true;});
				if (decide != null) {
					return (decide.target);
				}

				return (BATTLE5_MEMBER_TYPE.NONE);
			}

			/// <summary>
			/// ターゲットを取得します.
			/// </summary>
			/// <returns>ターゲット.</returns>
			/// <param name="slot">手札スロット.</param>
			public BATTLE5_MEMBER_TYPE getTarget(HandSlot slot)
			{
				return getTarget(slot.hand.card_type, slot.hand.sphr_slot);
			}

			/// <summary>
			/// 手札対象・陣地対象タイプと決定ターゲットを取得します.
			/// </summary>
			/// <param name="card_types">カードタイプ(手札対象).</param>
			/// <param name="to_targets">決定ターゲット(手札対象).</param>
			/// <param name="sphr_slot">陣地スロット(陣地対象).</param>
			/// <param name="to_target">決定ターゲット(陣地対象).</param>
			public void getCardPlay(
				out BATTLE5_CARD_TYPE[] card_types, out BATTLE5_MEMBER_TYPE[] to_targets,
				out BATTLE5_SPHR_SLOT sphr_slot, out BATTLE5_MEMBER_TYPE to_target)
			{
				int j;

				card_types = new BATTLE5_CARD_TYPE[(int)Const.BATTLE5_CARD_HAND_MAX];
				to_targets = new BATTLE5_MEMBER_TYPE[(int)Const.BATTLE5_CARD_HAND_MAX];

				sphr_slot = BATTLE5_SPHR_SLOT.NONE;
				to_target = BATTLE5_MEMBER_TYPE.NONE;

				for (j = 0; j < Const.BATTLE5_CARD_HAND_MAX; ++j) {
					card_types[j] = BATTLE5_CARD_TYPE.NONE;
					to_targets[j] = BATTLE5_MEMBER_TYPE.NONE;
				}

				// j counts card entries only. If there are more card entries than
				// BATTLE5_CARD_HAND_MAX, writing the next one goes out of bounds.
				int i = 0;
				j = 0;
				for (; i < decide_list.Count; ++i) {
					Decide pxec = decide_list[i];
					if (pxec.isCard()) {
						card_types[j] = pxec.card_type;
						to_targets[j] = pxec.target;
						++j;
					}
					else if (pxec.isSphr()) {
						// Only one territory entry is reported. When several exist, the last one
						// in list order wins.
						sphr_slot = pxec.sphr_slot;
						to_target = pxec.target;
					}
				}
			}

			/// <summary>
			/// 決定状態か判定します.
			/// </summary>
			/// <returns><c>true</c>, 決定状態, <c>false</c> 決定状態ではない.</returns>
			/// <param name="card_type">カードタイプ.</param>
			/// <param name="sphr_slot">陣地スロット.</param>
			public bool isDecide(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
			{
				return decide_list.Find(delegate(Decide pxec) {return (pxec.card_type == card_type && pxec.sphr_slot == sphr_slot && true);}) != null && true;
			}

			/// <summary>
			/// 決定状態か判定します.
			/// </summary>
			/// <returns><c>true</c>, 決定状態, <c>false</c> 決定状態ではない.</returns>
			/// <param name="slot">手札スロット.</param>
			public bool isDecide(HandSlot slot)
			{
				return isDecide(slot.hand.card_type, slot.hand.sphr_slot);
			}

			/// <summary>
			/// データのコピーを行います.
			/// </summary>
			/// <returns>コピーデータ.</returns>
			public HandsDecide clone()
			{
				HandsDecide inst = new HandsDecide();
				for (int i = 0; i < decide_list.Count; ++i) {
					Decide orin = decide_list[i];
					Decide clon = new Decide();
					clon.card_type = orin.card_type;
					clon.sphr_slot = orin.sphr_slot;
					clon.target = orin.target;
					inst.decide_list.Add(clon);
				}
				return inst;
			}

			/// <summary>
			/// 決定.
			/// </summary>
			public class Decide
			{
				/// <summary>
				/// カードタイプ.
				/// </summary>
				public BATTLE5_CARD_TYPE card_type;
				/// <summary>
				/// 陣地スロット.
				/// </summary>
				public BATTLE5_SPHR_SLOT sphr_slot;
				/// <summary>
				/// ターゲット.
				/// </summary>
				public BATTLE5_MEMBER_TYPE target;

				/// <summary>
				/// constructor.
				/// </summary>
				public Decide()
				{
				}

				/// <summary>
				/// カード対象か判定します.
				/// </summary>
				/// <returns><c>true</c>, カード対象, <c>false</c> カード対象ではない.</returns>
				public bool isCard()
				{
					return (card_type != BATTLE5_CARD_TYPE.NONE && true);
				}

				/// <summary>
				/// 陣地対象か判定します.
				/// </summary>
				/// <returns><c>true</c>, 陣地対象, <c>false</c> 陣地対象ではない.</returns>
				public bool isSphr()
				{
					return (sphr_slot != BATTLE5_SPHR_SLOT.NONE && true);
				}
			}
		}
		/// <summary>
		/// バーストスキル決定状態.
		/// </summary>
		public class BurstSkillDecide
		{
			/// <summary>
			/// バーストスキルスロットタイプ.
			/// </summary>
			public BATTLE5_BURST_SKILL_SLOT skill_slot;
			/// <summary>
			/// スキルCSVデータ.
			/// </summary>
			public SkillCsvData skill_csvdata;
			/// <summary>
			/// 対象数.
			/// </summary>
			public int target_num;
			/// <summary>
			/// 対象値リスト.
			/// </summary>
			public List<int> target_value_list = new List<int>();

			/// <summary>
			/// constructor.
			/// </summary>
			public BurstSkillDecide()
			{
			}

			/// <summary>
			/// 初期化を行います.
			/// </summary>
			/// <returns><c>true</c>, 初期化に成功, <c>false</c> 初期化に失敗.</returns>
			/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
			/// <param name="csvdata">スキルCSVデータ.</param>
			public bool initialize(BATTLE5_BURST_SKILL_SLOT burst_skill_slot, SkillCsvData csvdata)
			{
				// The clear runs before the null check, so a failed initialize still leaves the
				// previous skill deselected.
				clear();

				if (csvdata == null) {
					return false;
				}

				skill_slot = burst_skill_slot;
				skill_csvdata = csvdata;

				// A HAND_SELECT skill takes as many targets as its CSV hand order specifies. Every
				// other target kind takes exactly one target.
				switch (csvdata.target) {
				case SKILL_TARGET.HAND_SELECT:
					target_num = csvdata.target_hand_order.num;
					break;
				default:
					target_num = 1;
					break;
				}

				return true;
			}
			
			/// <summary>
			/// Clear this instance.
			/// </summary>
			public void clear()
			{
				skill_slot = BATTLE5_BURST_SKILL_SLOT.NONE;
				skill_csvdata = null;
				target_value_list.Clear();
				target_num = 0;
			}

			/// <summary>
			/// Add the specified target_value.
			/// </summary>
			/// <param name="target_value">Target value.</param>
			public void addTarget(int target_value)
			{
				// Duplicate target values are ignored, so isTargetMax counts distinct targets
				// only.
				if (target_value_list.Contains(target_value)) {
					return;
				}
				target_value_list.Add(target_value);
			}

			/// <summary>
			/// Remove the specified target_value.
			/// </summary>
			/// <param name="target_value">Target value.</param>
			public void removeTarget(int target_value)
			{
				target_value_list.Remove(target_value);
			}
			
			/// <summary>
			/// バーストスキル対象選択を取得します.
			/// </summary>
			/// <param name="exec_target">対象タイプ.</param>
			/// <param name="input_card">対象カード(手札対象時).</param>
			/// <param name="burst_skill_slot">バーストスキルスロットタイプ.</param>
			public void getBurstSkillExec(out BATTLE5_MEMBER_TYPE exec_target, out InputCardData input_card, out BATTLE5_BURST_SKILL_SLOT burst_skill_slot)
			{
				exec_target = BATTLE5_MEMBER_TYPE.NONE;
				input_card = new InputCardData();
				input_card.card0 = BATTLE5_CARD_TYPE.NONE;
				input_card.card1 = BATTLE5_CARD_TYPE.NONE;
				input_card.card2 = BATTLE5_CARD_TYPE.NONE;
				input_card.card3 = BATTLE5_CARD_TYPE.NONE;
				input_card.card4 = BATTLE5_CARD_TYPE.NONE;
				burst_skill_slot = BATTLE5_BURST_SKILL_SLOT.NONE;

				// 対象選択時
				if (target_value_list.Count > 0) {
					// 対象タイプによっての設定処理
					switch (skill_csvdata.target) {
					case SKILL_TARGET.HAND_SELECT:
					case SKILL_TARGET.HAND_ALL:// HAND_SELECTはHAND_ALLと合わせて処理
						// At most five hand targets are carried, in the order they were added.
						// Unused card positions are set to 0, which is cast to the card type.
						input_card.card0 = (BATTLE5_CARD_TYPE)((target_value_list.Count > 0) ? target_value_list[0] : 0);
						input_card.card1 = (BATTLE5_CARD_TYPE)((target_value_list.Count > 1) ? target_value_list[1] : 0);
						input_card.card2 = (BATTLE5_CARD_TYPE)((target_value_list.Count > 2) ? target_value_list[2] : 0);
						input_card.card3 = (BATTLE5_CARD_TYPE)((target_value_list.Count > 3) ? target_value_list[3] : 0);
						input_card.card4 = (BATTLE5_CARD_TYPE)((target_value_list.Count > 4) ? target_value_list[4] : 0);
						break;
					default:
						// For targets that are not hand targets, only the first value is used,
						// cast directly to a member type.
						exec_target = (BATTLE5_MEMBER_TYPE)target_value_list[0];
						break;
					}
				}

				burst_skill_slot = skill_slot;
			}
			
			/// <summary>
			/// 選択状態か判定します.
			/// </summary>
			/// <returns><c>true</c>, 選択状態, <c>false</c> 選択状態ではない.</returns>
			public bool isSelect()
			{
				return (skill_slot != BATTLE5_BURST_SKILL_SLOT.NONE && true);
			}

			/// <summary>
			/// 対象設定数が最大か判定します.
			/// </summary>
			/// <returns><c>true</c>, 対象設定数が最大, <c>false</c> 対象設定数が最大ではない.</returns>
			public bool isTargetMax()
			{
				// While target_num is 0, which is the state after clear(), this always returns
				// true.
				return (target_value_list.Count >= target_num);
			}
		}
	}
}
