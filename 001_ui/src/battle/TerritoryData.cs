/*
 * Tracks reserved skill activations (holds) during a battle, each keyed by card type, sphere slot
 * and append card index. holds lists the current reservations and remaind_holds lists those among
 * them marked to carry over. initialize must supply deck and hand data so addHoldSet can copy
 * cost, power, awakening, chain and boost details from the hand slot or skill CSV. At each user
 * phase start, holds is replaced by the carried-over entries, and turn end empties the carry-over
 * list. Using a skill or removing a hold drops it from both lists, and battle end or game over
 * clears everything.
 */
using System.Collections.Generic;

namespace battle
{
	// ---------------------------------------------------------------
	// 予約データ.

	public class TerritoryData
	{
		public DeckData deck_data;
		public HandsData hands_data;

		public int hold_max = 0;
		/// <summary>
		/// Each key triple appears at most once here, because addHoldSet refuses a duplicate key.
		/// </summary>
		public List<Hold> holds = new List<Hold>();
		/// <summary>
		/// Holds the same object references as holds, so changes made through setHoldTurn or
		/// setHoldPower are visible in both lists.
		/// </summary>
		public List<Hold> remaind_holds = new List<Hold>();

		public TerritoryData() { }

		public bool initialize(DeckData _deck_data, HandsData _hands_data)
		{
			// If either argument is null, the earlier references and holds stay untouched and
			// false is returned.
			if ( _deck_data == null || _hands_data == null ) return false;
			deck_data = _deck_data;
			hands_data = _hands_data;
			clearHold();
			return true;
		}

		public void clear()
		{
			clearHold();
		}

		public void clearHold()
		{
			holds.Clear();
			hold_max = 0;
			remaind_holds.Clear();
		}
		
		public Hold getHold( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			for ( int i=0; i<holds.Count; i++ ) {
				Hold hold = holds[i];
				if ( hold.card_type == card_type && hold.sphr_slot == sphr_slot && hold.append_card_index == append_card_index ) return hold;
			}
			return null;
		}

		public Hold getHoldRemaind( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			for ( int i=0; i<remaind_holds.Count; i++ ) {
				Hold hold = remaind_holds[i];
				if ( hold.card_type == card_type && hold.sphr_slot == sphr_slot && hold.append_card_index == append_card_index ) return hold;
			}
			return null;
		}

		// 予約をセットする.
		public bool addHoldSet( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index, ARTHUR_TYPE arthur_type, int skill_id, int skill_lv, int power, int turn )
		{
			// A duplicate key returns false and leaves the existing hold unchanged.
			if ( isExistHold( card_type, sphr_slot, append_card_index ) ) return false;

			switch ( card_type ) {
			// 呪い＆祝福系.
			case BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
			case BATTLE5_CARD_TYPE.APPEND_CARD_BLESS: {
					// Curse and bless holds take power from the caller and never consult deck or
					// hand data; skill_id becomes 0 when the CSV row is missing.
					SkillCsvData skill_data = SkillDataContainer.getInstance().getSkillCsvData( skill_id );
					Hold hold = new Hold();
					hold.initialize();
					hold.card_type = card_type;
					hold.sphr_slot = sphr_slot;
					hold.append_card_index = append_card_index;
					hold.skill_id = (skill_data != null) ? skill_data.id : 0;
					hold.skill_lv = skill_lv;
					hold.power = power;
					hold.turn = turn;
					holds.Add( hold );
				}
				break;
			default: {
					Hold hold = new Hold();
					SkillCsvData skill_data = (deck_data != null) ? deck_data.getSkillCsvData( card_type, sphr_slot, arthur_type ) : null;
					// The hand slot lookup uses only card type and sphere slot, ignoring
					// arthur_type and append_card_index.
					HandsData.HandSlot hand_slot = (hands_data != null) ? hands_data.getHandSlot( card_type, sphr_slot ) : null;
					hold.initialize();
					hold.card_type = card_type;
					hold.sphr_slot = sphr_slot;
					hold.append_card_index = append_card_index;
					hold.skill_id = (skill_data != null) ? skill_data.id : 0;
					hold.skill_lv = skill_lv;
					hold.turn = turn;
					// Values are taken from the hand slot first, then cost from the skill CSV,
					// then zeros. The power argument is unused in this branch, so without a hand
					// slot power stays 0 from initialize.
					if ( hand_slot != null ) {
						hold.cost = hand_slot.hand.cost;
						hold.power = hand_slot.hand.power;
						hold.is_arousal = hand_slot.hand.is_arousal;
						// The source chains array must not be longer than Const.BATTLE5_USER_MAX,
						// the length set by initialize.
						for ( int i=0; i<hand_slot.hand.chains.Length; i++ ) hold.chains[i] = hand_slot.hand.chains[i];
						hold.is_boost = hand_slot.hand.is_boost;
					}
					else if ( skill_data != null ) {
						hold.cost = skill_data.cost;
						// Marked awakened only when the requested arthur type equals the skill's.
						hold.is_arousal = (card_type != BATTLE5_CARD_TYPE.NONE) ? (arthur_type == skill_data.GetArthurType()) : false;
					}
					else {
						hold.cost = 0;
						hold.is_arousal = false;
					}
					holds.Add( hold );
				}
				break;
			}

			return true;
		}

		// 予約(残留)をセットする.
		public bool addHoldRemaind( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			if ( isExistHoldRemaind( card_type, sphr_slot, append_card_index ) ) return false;

			// Only an existing hold can be carried over, and the same instance ends up in both
			// lists.
			Hold hold = getHold( card_type, sphr_slot, append_card_index );
			if ( hold == null ) return false;
			remaind_holds.Add( hold );

			return true;
		}

		// 予約を削除する.
		public void removeHold( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			// Removes at most one match from each list.
			for ( int i=0; i<holds.Count; i++ ) {
				Hold hold = holds[i];
				if ( hold.card_type == card_type && hold.sphr_slot == sphr_slot && hold.append_card_index == append_card_index ) {
					// 削除する.
					holds.RemoveAt( i );
					break;
				}
			}
			for ( int i=0; i<remaind_holds.Count; i++ ) {
				Hold hold = remaind_holds[i];
				if ( hold.card_type == card_type && hold.sphr_slot == sphr_slot && hold.append_card_index == append_card_index ) {
					// 削除する.
					remaind_holds.RemoveAt( i );
					break;
				}
			}
		}

		// 遅延手札の遅延ターンを設定する.
		public void setHoldTurn( int turn, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			// Does nothing when no hold matches the key.
			Hold hold = getHold( card_type, sphr_slot, append_card_index );
			if (hold == null ) return;
			hold.turn = turn;
		}

		// ホールドの基礎攻撃力を設定する.
		public void setHoldPower( int power, BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			Hold hold = getHold( card_type, sphr_slot, append_card_index );
			if (hold == null ) return;
			hold.power = power;
		}

		// 予約が存在するかを返す.
		public bool isExistHold( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			return getHold( card_type, sphr_slot, append_card_index ) != null;
		}

		// 予約(残留)が存在するかを返す.
		public bool isExistHoldRemaind( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			return getHoldRemaind( card_type, sphr_slot, append_card_index ) != null;
		}

		// 通知：バトル終了.
		public void battleEnd()
		{
			clearHold();
		}

		// 通知：ユーザーフェイズ開始.
		public void notifyUserPhase()
		{
			// Holds not marked to remain are dropped. Because notifyTurnEnd clears the marks, a
			// hold survives only into the next user phase unless it is marked again.
			holds.Clear();
			holds.AddRange( remaind_holds );
		}

		// 通知：ターン終了.
		public void notifyTurnEnd()
		{
			// holds keeps its entries until the next user phase replaces them.
			remaind_holds.Clear();
		}

		// 通知：ゲームオーバー.
		public void notifyGameOver()
		{
			clearHold();
		}

		// 通知：スキルを使用した.
		public void execSkill( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
		{
			// Both lookups run before either removal, and each list drops its match by reference.
			Hold remaind_hold = getHoldRemaind( card_type, sphr_slot, append_card_index );
			Hold hold = getHold( card_type, sphr_slot, append_card_index );
			if ( remaind_hold != null ) remaind_holds.Remove( remaind_hold );
			if ( hold != null ) holds.Remove( hold );
		}


		// ---------------------------------------------------------------
		// 予約.
		public class Hold
		{
			public BATTLE5_CARD_TYPE card_type;			// カードの種類.
			public BATTLE5_SPHR_SLOT sphr_slot;			// スフィアスロット[0 〜 6]
			public int append_card_index;				// 追加カードのインデックス.

			public int skill_id;						// スキルID.
			public int skill_lv;						// スキルレベル.

			public int turn;							// 遅延の残りターン数.

			public int cost;							// スキルコスト.
			public int power;							// 基礎攻撃力.

			public bool is_arousal;						// 覚醒か？.
			/// <summary>
			/// Stays null until initialize runs, and clear, clearChain, getChainNum and both
			/// isChain overloads index it, so initialize must be called first.
			/// </summary>
			public bool[] chains = null;				// チェイン.
			public bool is_boost;						// 後衛ブースト(術式)か？.

			public Hold() { }

			// セットアップ.
			public void initialize()
			{
				// Sized to one flag per user member, then every field is reset.
				chains = new bool[Const.BATTLE5_USER_MAX];
				clear();
			}

			// 内容は空か？.
			public bool isEmpty()
			{
				// Empty means no card, no sphere slot, and neither curse nor bless.
				if ( isDelay() ) return false;
				if ( isCurse() ) return false;
				if ( isBless() ) return false;
				return true;
			}

			// クリア.
			public void clear()
			{
				card_type = BATTLE5_CARD_TYPE.NONE;
				sphr_slot = BATTLE5_SPHR_SLOT.NONE;
				append_card_index = 0;
				skill_id = 0;
				skill_lv = 0;
				turn = 0;

				cost = 0;
				power = 0;

				clearArousal();
				clearChain();
				clearBoost();
			}

			// 覚醒をクリアする.
			public void clearArousal() { is_arousal = false; }

			// チェインをクリアする.
			public void clearChain()
			{
				for ( int i=0; i<Const.BATTLE5_USER_MAX; i++ ) chains[i] = false;
			}

			// 後衛ブーストをクリアする.
			public void clearBoost() { is_boost = false; }

			// チェイン数を取得する.
			public int getChainNum()
			{
				int result = 0;
				for ( int i=0; i<Const.BATTLE5_USER_MAX; i++ ) {
					if ( chains[i] ) result ++;
				}
				return result;
			}

			// カードか？.
			public bool isCard()
			{
				// Curse and bless holds do not count as cards even though their type is not NONE.
				if ( isCurse() ) return false;
				if ( isBless() ) return false;
				return card_type != BATTLE5_CARD_TYPE.NONE;
			}

			// スフィアパネルか？.
			public bool isSphr() { return sphr_slot != BATTLE5_SPHR_SLOT.NONE; }

			// 覚醒か？.
			public bool isArousal() { return is_arousal; }

			// チェインか？.(特定のメンバーのみ).
			public bool isChain( BATTLE5_MEMBER_TYPE member_type )
			{
				// An index outside the chains range gives false instead of throwing.
				int index = BattleDefs.getUserMemberTypeIndex( member_type );
				if ( index < 0 || index >= Const.BATTLE5_USER_MAX ) return false;
				return chains[index];
			}

			// チェインか？.(誰か一人でも).
			public bool isChain()
			{
				for ( int i=0; i<Const.BATTLE5_USER_MAX; i++ ) {
					if ( chains[i] ) return true;
				}
				return false;
			}

			// 後衛ブーストか？.
			public bool isBoost() { return is_boost; }

			// ディレイか？.
			public bool isDelay() { return isCard() || isSphr(); }

			// 呪いか？.
			public bool isCurse() { return card_type == BATTLE5_CARD_TYPE.APPEND_CARD_CURSE; }

			// 祝福か？.
			public bool isBless() { return card_type == BATTLE5_CARD_TYPE.APPEND_CARD_BLESS; }
		}
	}
}
