/*
 * Fills the payment strip of the gacha check window by choosing between three groups: a single
 * cost, two costs side by side, or a crystal breakdown. The one-argument initialize handles a
 * single gacha. The two-argument form falls back to it unless both gachas exist with different pay
 * types. setPayData maps the pay type to an icon picture ID and writes the number that
 * GachaCalculator returns for that gacha.
 */
namespace ui.gacha
{
    using UnityEngine;

    /// <summary>
    /// ガチャチェックウインドウ 支払い
    /// </summary>
    public class GachaCheckWindowPayObj : INSMonoBehaviour
    {
        //----- params -----
        [SerializeField]
        private GameObject m_one_group_obj;
        [SerializeField]
        private ui.common.ItemImage m_one_pay_icon_tex;
        [SerializeField]
        private UILabel m_one_pay_num_label;
        [SerializeField]
        private GameObject m_two_group_obj;
        [SerializeField]
        private ui.common.ItemImage m_two_pay_icon_left_tex;
        [SerializeField]
        private ui.common.ItemImage m_two_pay_icon_right_tex;
        [SerializeField]
        private UILabel m_two_pay_num_left_label;
        [SerializeField]
        private UILabel m_two_pay_num_right_label;
        [SerializeField]
        private GameObject m_coin_group_obj;
        [SerializeField]
        private ui.common.ItemImage m_coin_icon_left_tex;
        [SerializeField]
        private ui.common.ItemImage m_coin_icon_right_tex;
        [SerializeField]
        private UILabel m_coin_num_left_label;
        [SerializeField]
        private UILabel m_coin_num_right_label;

        private static readonly int BondsPointIconID = 10020;      //!< きずな石のID
        private static readonly int CrystalIconID    = 10050;      //!< クリスタルのID

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="self">ガチャ情報</param>
        public bool initialize(proto.GachaInfo self)
        {
            // A null gacha hides the single and double groups and returns false; the pair overload
            // also lands here when both sides are null.
            if (self == null) {
                this.m_one_group_obj.gameObject.SetActive(false);
                this.m_two_group_obj.gameObject.SetActive(false);
                return false;
            }

            //----- 支払いの表示は一種類 -----
            if (self.pay_type == PAY_TYPE.SECURE_COIN) {
                this.m_one_group_obj.gameObject.SetActive(false);
                this.m_two_group_obj.gameObject.SetActive(false);
                this.m_coin_group_obj.gameObject.SetActive(true);
                this.m_coin_icon_left_tex.setImageFromPictID(CrystalIconID); // クリスタルのアイコン画像
                this.m_coin_icon_right_tex.setImageFromPictID(CrystalIconID); // クリスタルのアイコン画像
                this.m_coin_num_left_label.text = TSingleton<GameMgr>.Instance.User.coin_free.ToString(); // 支払える分
                this.m_coin_num_right_label.text = TSingleton<GameMgr>.Instance.User.coin.ToString(); // 持ってる全部
            }
            else {
                this.m_one_group_obj.gameObject.SetActive(true);
                this.m_two_group_obj.gameObject.SetActive(false);
                this.m_coin_group_obj.gameObject.SetActive(false);
                this.setPayData( self, this.m_one_pay_icon_tex, this.m_one_pay_num_label );
            }
            
            return true;
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="left">ガチャ情報 左用</param>
        /// <param name="right">ガチャ情報 右用</param>
        public bool initialize( proto.GachaInfo left, proto.GachaInfo right )
        {
            // A missing side, or two sides sharing a pay type, collapses to one display. FP on
            // both sides shows one icon and one count, and a SECURE_COIN pair lands in the coin
            // group.
            if (left == null) {
                return this.initialize( right );
            }
            if (right == null) {
                return this.initialize( left );
            }
            //----- 支払いの表示は一種類 -----
            if (left.pay_type == right.pay_type) {
                return this.initialize( left );
            }

            //----- 支払いの表示は２種類 -----
            this.m_one_group_obj.gameObject.SetActive(false);
            this.m_two_group_obj.gameObject.SetActive(true);
            this.m_coin_group_obj.gameObject.SetActive(false);
            this.setPayData( left, this.m_two_pay_icon_left_tex, this.m_two_pay_num_left_label );
            this.setPayData( right, this.m_two_pay_icon_right_tex, this.m_two_pay_num_right_label );
            return true;
        }

        /// <summary>
        /// 支払いに必要なデータを設定する
        /// </summary>
        private void setPayData( proto.GachaInfo self, ui.common.ItemImage pay_icon, UILabel pay_num )
        {
            // Stays 0 for pay types without a case, and for ITEM when the item record is missing;
            // that 0 is still passed to setImageFromPictID.
            int itemPictID = 0;
            switch (self.pay_type) {
            case PAY_TYPE.FP:         itemPictID = BondsPointIconID; break; // きずな石のアイコン画像
            case PAY_TYPE.COIN:
            case PAY_TYPE.SECURE_COIN:itemPictID = CrystalIconID; break;    //  クリスタルのアイコン画像
            case PAY_TYPE.ITEM:
                // ITEM gachas take the picture of the item whose ID is pay_typeid.
                ItemCsvData icd = TSingleton<ItemDataContainer>.Instance.getItemCsvData( self.pay_typeid );
                if (icd != null) {
                    itemPictID = icd.pict_id; // アイテムのアイコン画像
                }
                break;
            }
            pay_icon.initialize( 1, 0 );
            pay_icon.setImageFromPictID( itemPictID );
            pay_num.text = GachaCalculator.GetPossessionNumFromPayType(self).ToString();
        }
    }
}
