/*
 * Shows how many bronze, silver and gold cards the player has gained in battle, with one label per
 * rarity. initialize sets up the stored counts and fills the labels at once. update reads the
 * current reward list and passes each rarity's total to setGetCardNum. That method either writes
 * the label directly or hands the label and value to a scripted direction. The object also plays
 * in and out animations and switches between normal and buddy UI groups.
 */
using UnityEngine;

namespace ui.battle {
    public class GetItemSet : TMonoBehaviourSingleton<GetItemSet> {

        //------------------------------------------------
        // メンバ変数
        //------------------------------------------------
        [SerializeField]
        protected UILabel[] m_cardnum_lbls;
        protected bool m_is_initialized;
        /// <summary>
        /// Last value shown per label, indexed by rarity minus one; -1 means nothing has been shown
        /// yet.
        /// </summary>
        protected int[] m_cardnums;                                        // 獲得数にセットしたカード数.

        //------------------------------------------------
        // 定数
        //------------------------------------------------
        protected static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
        protected static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";
        protected static readonly string DIRECT_PLAYER_GETCARD_FILE_PATH = "player_getcard";
        protected static readonly string DIRECT_NUM_LBL_VALUE_NAME = "num_lbl";
        protected static readonly string DIRECT_NUM_VALUE_NAME = "num";
        protected static readonly string DIRECT_RARITYRANK_VALUE_NAME = "rarityrank";

        //------------------------------------------------
        // public method
        //------------------------------------------------
        public bool initialize() {

            // カード数配列を作る.
            m_cardnums = new int[m_cardnum_lbls.Length];
            // Starting at -1 rather than 0 makes the first update write every label, including a
            // count of zero.
            for (int i = 0; i < m_cardnums.Length; i++) {
                m_cardnums[i] = -1;
            }

            // Set before the first update, because update and setGetCardNum return at once while
            // this flag is false.
            m_is_initialized = true;

            // 即時更新.
            update(false);

            return true;
        }

        /// <summary>
        /// RewardInfoListに合わせて獲得数表示を更新すする
        /// </summary>
        public void update(bool is_rewrite) {
            if (!m_is_initialized) {
                return;
            }
            // A rarity without reward info is shown as 0; is_rewrite is passed on as the direction
            // flag.
            System.Collections.Generic.List<proto.RewardInfo> reward_info_list = RewardMgr.instance.getRewardInfoList();

            foreach (CARD_RARITYRANK i in new CARD_RARITYRANK[]{
                CARD_RARITYRANK.BRONZE,
                CARD_RARITYRANK.SILVER,
                CARD_RARITYRANK.GOLD,
            }) {
                // データの取得.
                proto.RewardInfo reward_info = RewardMgr.instance.createRewardInfo(ref reward_info_list, i);
                if (reward_info != null) {
                    setGetCardNum(i, reward_info.num, is_rewrite);
                } else {
                    setGetCardNum(i, 0, is_rewrite);
                }
            }
        }


        //------------------------------------------------
        // other method
        //------------------------------------------------
        /// <summary>
        /// UIのオン・オフ.
        /// </summary> 
        /// <param name="is_in">If set to <c>true</c> is in.</param>
        public void uiInOut(bool is_in) {
            if (!m_is_initialized) {
                return;
            }
            // Stops any running clip first so that an in or out request interrupts the other
            // instead of queuing behind it.
            GetComponent<Animation>().Stop();
            if (is_in) {
                GetComponent<Animation>().Play(IN_ANIM_NAME);
            } else {
                GetComponent<Animation>().Play(OUT_ANIM_NAME);
            }
        }

        /// <summary>
        /// 表示数をセットする　
        /// </summary>
        /// <param name="rarityrank">カードのレアリティ</param>
        /// <param name="value">セットする値.</param>
        /// <param name="is_direct">演出フラグ</param>
        public Scriptor setGetCardNum(CARD_RARITYRANK rarityrank, int value, bool is_direct) {
            // Returns the started Scriptor only when a direction ran; it returns null when not
            // initialized, the rarity is out of range, the value is unchanged, or the label was
            // updated directly.
            if (!m_is_initialized) {
                return null;
            }

            // BRONZE, SILVER and GOLD map to indexes 0 to 2 by subtracting one, so a rarity value
            // of 1 uses the first label; other values are rejected.
            int index = (int)rarityrank - 1;
            if (index < 0) {
                return null;
            }
            if (index >= 3) {
                return null;
            }
            // An unchanged value returns early, so no direction replays and no label is rewritten
            // for the same count.
            if (value == m_cardnums[index]) {
                return null;
            }

            // 対象のラベル.
            UILabel label = m_cardnum_lbls[index];

            // 値.
            m_cardnums[index] = value;
            // The stored count changes before the direction starts, so a repeated call with the
            // same value during playback does nothing. In direct mode the label text is left to
            // the script.
            if (is_direct) {
                // 演出.
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_GETCARD_FILE_PATH)) {
                    // 状態値の受け渡し.
                    scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(label.gameObject));
                    scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(value));
                    scriptor.setValue(DIRECT_RARITYRANK_VALUE_NAME, new ScriptorVariableInt((int)rarityrank));

                    // 開始.
                    scriptor.start();
                }
                // Null is returned here when the script failed to load; the label is then not
                // updated.
                return scriptor;

            } else {
                // 即時更新.
                label.text = value.ToString();
            }

            return null;
        }

        /// <summary>
        /// 棋譜相手がバディー持ちであるかどうかを設定
        /// </summary>
        /// <param name="is_buddy"></param>
        [SerializeField]
        GameObject[] normalUIObj;
        [SerializeField]
        GameObject[] buddyUIObj;

        /// <summary>
        /// Turns the normal and buddy groups on and off opposite to each other, skipping null
        /// arrays and null entries.
        /// </summary>
        public void SetBuddy(bool is_buddy) {
            if (normalUIObj != null) {
                for (int i = 0; i < normalUIObj.Length; i++) {
                    if (normalUIObj[i] != null) {
                        normalUIObj[i].SetActive(!is_buddy);
                    }
                }
            }
            if (buddyUIObj != null) {
                for (int i = 0; i < buddyUIObj.Length; i++) {
                    if (buddyUIObj[i] != null) {
                        buddyUIObj[i].SetActive(is_buddy);
                    }
                }
            }
        }
        // protected & private method
        //------------------------------------------------
        protected bool _loadScriptor(out Scriptor scriptor, string file_name) {
            ScriptorMgr smgr = ScriptorMgr.instance;
            scriptor = smgr.createScriptor(file_name);
            // Loads from "script/" plus the name, for example "script/player_getcard". On failure
            // the Scriptor is removed from the manager and the out value is set to null.
            if (scriptor.loadCSV("script/" + file_name)) {
                return true;
            }
            
            // ロード失敗で削除.
            smgr.removeScriptor(scriptor);
            scriptor = null;
            
            return false;
        }
    }
}
