/*
 * Tracks a player's card hand in the battle UI: a fixed array of Hand slots, the card selected
 * last, the available cost, and the list of cards whose target has been decided. Callers look
 * cards up by slot or by card type, select them, set their targets, and feed in chain, cost, power
 * and state values. The decided list drives getUseCost, and so how many cards can still be
 * afforded. initialize must run first, because it creates the Hand objects that every other method
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace battle
{
    public class UserHandData
    {
        /// <summary>Hand[] カードの内容</summary>
        public Hand[] hands = new Hand[Const.BATTLE5_CARD_HAND_MAX];
        /// <summary>最後に選んだカード</summary>
        public BATTLE5_CARD_TYPE last_hand;
        /// <summary>現在のコスト</summary>
        public int cost;
        /// <summary>
        /// Holds cards in the order their targets were set. getUseCost sums their costs, and
        /// notifyUserAttackEnd clears them from the hand.
        /// </summary>
        public List<Hand> decide_hands = new List<Hand>();
        /// <summary>
        /// パラメータ初期化
        /// </summary>
        public bool initialize()
        {
            // The array slots are null until this loop runs, so calling clear or any getter before
            // initialize throws NullReferenceException.
            for (int hand_no = 0; hand_no < Const.BATTLE5_CARD_HAND_MAX; hand_no++)
            {
                hands[hand_no] = new Hand();
            }

            clear();

            return true;
        }
        /// <summary>
        /// パラメータクリア
        /// </summary>
        public void clear()
        {
            // カード状態クリア
            for (int hand_no = 0; hand_no < Const.BATTLE5_CARD_HAND_MAX; hand_no++)
            {
                // Unlike reset, clear also wipes card types, card costs and the cost budget,
                // leaving every slot empty.
                hands[hand_no].clear();
            }

            last_hand = BATTLE5_CARD_TYPE.NONE;
            cost = 0;
            decide_hands.Clear();
        }
        /// <summary>
        /// 状態リセット
        /// </summary>
        public void reset()
        {
            // カード状態リセット
            for (int hand_no = 0; hand_no < hands.Length; hand_no++)
            {
                // reset keeps card types, card costs and the cost budget. It drops selection,
                // targets, arousal and chain flags, and empties the decided list.
                hands[hand_no].reset();
            }

            last_hand  = BATTLE5_CARD_TYPE.NONE;
            decide_hands.Clear();
        }
        /// <summary>
        /// 指定したインデックスのカードを返す
        /// </summary>
        public Hand getHand(int hand_no)
        {
            // An out-of-range index, including the -1 from getCardType2CardNo, gives null instead
            // of throwing.
            if (hand_no < 0 || hand_no >= hands.Length)
            {
                return null;
            }

            return hands[hand_no];
        }
        /// <summary>
        /// 指定スキルカードタイプを返す
        /// </summary>
        public Hand getHand(BATTLE5_CARD_TYPE type)
        {
            // A type that is not in the hand, or NONE, maps to -1 and so to null.
            return getHand( getCardType2CardNo(type) );
        }
        /// <summary>
        /// 選択したカードのリストを返す
        /// </summary>
        public Hand[] getSelectHands()
        {
            List<Hand> select_list = new List<Hand>();

            for (int hand_no = 0; hand_no < Const.BATTLE5_CARD_HAND_MAX; hand_no++)
            {
                Hand hand = hands[hand_no];
                // isSelect is false for empty slots, so only real selected cards are returned, in
                // slot order.
                if(hand.isSelect())
                {
                    select_list.Add(hand);
                }
            }

            return select_list.ToArray();
        }
        /// <summary>
        /// 最後に選択したカードを返す
        /// </summary>
        public Hand getLastSelectHand()
        {
            // Returns null when no card was selected last, because last_hand is NONE then.
            return getHand(last_hand);
        }
        /// <summary>
        /// 残りコストで選択できるカードを残りを返す
        /// </summary>
        public int getCountRestCanSelectHand()
        {
            // For example, a cost of 5 with one decided card costing 2 leaves 3, so every
            // undecided card costing 3 or less is counted.
            int cost_count = cost - getUseCost();

            int count = 0;
            for (int hand_no = 0; hand_no < Const.BATTLE5_CARD_HAND_MAX; hand_no++)
            {
                Hand hand = hands[hand_no];
                // Decided cards are already paid for, and empty slots hold no card, so neither is counted.
                if (hand.isEmpty() || hand.isDecide()) { continue; }

                // Only cards within the remaining budget are counted.
                if (hand.cost <= cost_count) { count++; }
            }

            return count;
        }

        /// <summary>
        /// 指定したタイプのカードのインデックスを返す
        /// </summary>
        public int getCardType2CardNo(BATTLE5_CARD_TYPE type)
        {
            // Returns the first slot that holds the type, or -1 for NONE or for a type not in the
            // hand.
            if (type == BATTLE5_CARD_TYPE.NONE) { return -1; }

            for (int hand_no = 0; hand_no < Const.BATTLE5_CARD_HAND_MAX; hand_no++)
            {
                Hand hand = hands[hand_no];
                // カード別に処理を行う
                if (hand.card_type == type){ return hand_no; }
            }

            return -1;
        }
        /// <summary>
        /// 使用コスト取得
        /// </summary>
        public int getUseCost()
        {
            // Sums only decided cards, so a selected card without a target costs nothing yet.
            int total_cost = 0;
            for (int list_no = 0; list_no < decide_hands.Count; list_no++)
            {
                Hand hand = decide_hands[list_no];

                total_cost += hand.cost;
            }

            return total_cost;
        }
        /// <summary>
        /// 指定したインデックスのカードにタイプを設定
        /// </summary>
        public bool setHand(int hand_no, BATTLE5_CARD_TYPE type)
        {
            // Assigning a type also deselects the slot, and setSelect then clears its target and
            // decided flag.
            Hand hand = getHand(hand_no);
            if(hand == null){ return false; }

            hand.card_type = type;
            hand.setSelect(false); // 選択解除
            return true;
        }
        /// <summary>
        /// 指定スキルカードのキャラ選択状態を設定
        /// </summary>
        public void setHandSelect(BATTLE5_CARD_TYPE type, bool flag)
        {
            Hand hand = getHand(type);

            // last_hand is cleared first and set again only if the card ends up selected, so a
            // failed or cancelled selection leaves it NONE.
            last_hand = BATTLE5_CARD_TYPE.NONE;
            if (hand != null)
            {
                hand.setSelect(flag);

                if (hand.isSelect())
                {
                    last_hand = hand.card_type;
                }
                else
                {
                    // Deselecting a card also takes it out of the decided list, which returns its
                    // cost to the budget.
                    decide_hands.Remove(hand);
                }
            }
        }
        /// <summary>
        /// 指定スキルカードの対象キャラ決定状態を設定
        /// </summary>
        public void setHandTarget(BATTLE5_CARD_TYPE type, BATTLE5_MEMBER_TYPE target)
        {
            Hand hand = getHand(type);

            last_hand = BATTLE5_CARD_TYPE.NONE;
            if (hand != null)
            {
                // setTarget marks the card decided only if it is selected, but the card is added
                // to decide_hands either way. The Contains check keeps it from being added twice.
                hand.setTarget(target);
                // 決定済みのカードリストに追加
                if (!decide_hands.Contains(hand))
                {
                    decide_hands.Add(hand);
                }
            }
        }
        /// <summary>
        /// 指定スキルカードの連携パラメータを設定
        /// </summary>
        public void setHandChain(BATTLE5_CARD_TYPE type, int[] param)
        {
            if (param == null) { return; }

            Hand hand = getHand(type);
            if (hand != null)
            {
                // Elements 0 and 1 are not read. Element 2 sets arousal and element 3 + i sets
                // chains[i]; any flag past the end of the array keeps its previous value.
                if(param.Length > 2)
                {
                    hand.is_arousal = (param[2] != 0);
                }

                for(int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                {
                    if (param.Length > 3 + i)
                    {
                        hand.chains[i] = (param[3 + i] != 0);
                    }
                }
            }
        }
        /// <summary>
        /// 指定スキルカードのコスト設定
        /// </summary>
        public void setHandCost(BATTLE5_CARD_TYPE type, int cost)
        {
            // A type that is not in the hand is ignored, as it is in setHandPower and
            // setHandState.
            Hand hand = getHand(type);
            if (hand != null)
            {
                hand.cost = cost;
            }
        }
        /// <summary>
        /// 指定スキルカードの表示パワー設定
        /// </summary>
        public void setHandPower(BATTLE5_CARD_TYPE type, int power)
        {
            Hand hand = getHand(type);
            if (hand != null)
            {
                hand.power = power;
            }
        }
        /// <summary>
        /// 指定スキルカードのステートフラグと継続ターン設定
        /// </summary>
        public void setHandState(BATTLE5_CARD_TYPE type, int flags, int turn)
        {
            Hand hand = getHand(type);
            if (hand != null)
            {
                hand.state.flags = flags;
                hand.state.turn  = turn;
            }
        }
        /// <summary>
        /// 空いている位置にカードを追加
        /// </summary>
        public bool addHand(BATTLE5_CARD_TYPE type)
        {
            // Slots are scanned in order and the first empty one takes the card, so the duplicate
            // check only covers the slots before it. Adding NONE always fails, because an empty
            // slot already matches it.
            for (int no = 0; no < Const.BATTLE5_CARD_HAND_MAX; no++)
            {
                Hand hand = hands[no];
                // 既にカードが存在するなら
                if (hand.card_type == type)
                { 
                    return false; 
                }
                // 空なら
                if (hand.isEmpty())
                {
                    setHand(no, type);
                    return true;
                }
            }

            // A full hand with no matching card also returns false.
            return false;
        }
        /// <summary>
        /// ターンフェイズ移行通知
        /// </summary>
        public void notifyTurnPhase()
        {
            // Unlike reset, this leaves decide_hands as it is, even though each card's selection
            // and decided flag are cleared.
            for (int hand_no = 0; hand_no < hands.Length; hand_no++)
            {
                hands[hand_no].reset();
            }

            last_hand = BATTLE5_CARD_TYPE.NONE;
        }
        /// <summary>
        /// 行動終了通知
        /// </summary>
        public void notifyUserAttackEnd()
        {
            // Every decided card is fully cleared, so its slot becomes empty and can take a newly
            // added card.
            for (int list_no = 0; list_no < decide_hands.Count; list_no++)
            {
                decide_hands[list_no].clear();
            }

            decide_hands.Clear();

            last_hand = BATTLE5_CARD_TYPE.NONE;
        }

        #region 内部クラス
        /// <summary>
        /// カードのデータ
        /// </summary>
        public class Hand
        {
            /// <summary>BATTLE5_CARD_TYPE カードタイプ</summary>
            public BATTLE5_CARD_TYPE card_type;
            /// <summary>int コスト(表示値)</summary>
            public int cost;
            /// <summary>int パワー(表示値)</summary>
            public int power;
            /// <summary>STATE ステート(表示値)</summary>
            public STATE state;
            /// <summary>is_select 選択状態</summary>
            private bool is_select;
            /// <summary>is_arousal 覚醒状態</summary>
            public bool is_arousal;
            /// <summary>is_decide 対象決定済み</summary>
            private bool is_decide;
            /// <summary>BATTLE5_MEMBER_TYPE 対象キャラID</summary>
            private BATTLE5_MEMBER_TYPE target;
            /// <summary>chains 連携中キャラパラメータ</summary>
            public bool[] chains = new bool[Const.BATTLE5_USER_MAX];

            /// <summary>
            /// Returns the slot to empty: no card, zero cost, power and state, no flags and no
            /// target.
            /// </summary>
            public void clear()
            {
                card_type = BATTLE5_CARD_TYPE.NONE;
                cost = 0;
                power = 0;
                state.flags = 0;
                state.turn = 0;
                clearArousal();
                clearChain();
                is_select = false;
                is_decide = false;
                target = BATTLE5_MEMBER_TYPE.NONE;
            }
            public void clearArousal()
            {
                is_arousal = false;
            }
            public void clearChain()
            {
                for (int no = 0; no < Const.BATTLE5_USER_MAX; no++)
                {
                    chains[no] = false;
                }
            }

            public void reset()
            {
                setSelect(false);

                clearArousal();
                clearChain();
            }
            public bool isEmpty()
            {
                return (card_type == BATTLE5_CARD_TYPE.NONE);
            }
            /// <summary>
            /// Selecting an empty slot is refused with false. Any deselection also clears the
            /// target and the decided flag.
            /// </summary>
            public bool setSelect(bool flag)
            {
                if (flag && isEmpty()) { return false; }

                is_select = flag;

                if (!isSelect())
                {
                    setTarget(BATTLE5_MEMBER_TYPE.NONE);
                }

                return true;
            }
            public void setTarget(BATTLE5_MEMBER_TYPE type)
            {
                target = type;

                // is_decide follows the current selection, so setting a target on an unselected
                // card leaves it undecided.
                is_decide = isSelect();
            }
            public BATTLE5_MEMBER_TYPE getTarget()
            {
                // An unselected card reports NONE even if a target is stored.
                if (!isSelect()) { return BATTLE5_MEMBER_TYPE.NONE; }

                return target;
            }
            /// <summary>
            /// The argument is not used; the single stored turn count is returned for any state.
            /// </summary>
            public int getStateTurn(BATTLE_CARD_STATE state)
            {
                return this.state.turn;
            }
            public int getChainNum()
            {
                int chain_num = 0;
                for (int cha_no = 0; cha_no < Const.BATTLE5_USER_MAX; cha_no++ )
                {
                    if (chains[cha_no]) { chain_num++; }
                }
                return chain_num;
            }

            public bool isSelect()
            {
                // Selection only counts for a non-empty slot, so setting card_type to NONE
                // directly also makes isSelect false.
                return ( !isEmpty() && is_select);
            }
            public bool isDecide() 
            {
                return( isSelect() && is_decide);
            }
            public bool isArousal() 
            {
                return ( is_arousal);
            }
            public bool isChain(BATTLE5_MEMBER_TYPE type)
            {
                // Member types are one-based here, so a type with value 1 reads chains[0]. Values
                // outside 1 to BATTLE5_USER_MAX give false.
                int cha_no = (int)type - 1;
                if (cha_no < 0 || cha_no >= Const.BATTLE5_USER_MAX){ return false; }

                return chains[cha_no];
            }
            public bool isChain()
            {
                for (int cha_no = 0; cha_no < Const.BATTLE5_USER_MAX; cha_no++)
                {
                    if(chains[cha_no])
                    {
                        return true;
                    }
                }

                return false;
            }
            public bool isState(BATTLE_CARD_STATE state_type)
            {
                // Each state is one bit of flags; for example, a state value of 3 tests mask 8.
                return( ((1 << (int)state_type) & state.flags) != 0);
            }

            #region 内部構造体
            /// <summary>
            /// 状態
            /// </summary>
            public struct STATE
            {
                /// <summary>
                /// flags holds one bit per BATTLE_CARD_STATE, as isState reads it, while turn is a
                /// single count shared by all states.
                /// </summary>
                public int flags;
                public int turn;
            }
            #endregion
        }
        #endregion
    }

}
