/*
 * Row of a skill list that shows, for one card index, a card icon, the text of the skill that
 * applies, and a sprite marking whether that skill is the bonus one. Card data comes through the
 * static GetCardInfoDelegate, which SkillListWindow subscribes to. updateItem returns false until
 * the icon has loaded, a handler is subscribed and that handler yields a card, so Awake calls
 * updateItem again once the icon exists.
 */
using ui.common;
using UnityEngine;

namespace ui.deck
{
    public class SkillListItem : DynamicListItem
    {
        [SerializeField]
        private Transform m_CardIconParent;
        [SerializeField]
        private UILabel m_Explan;
        [SerializeField]
        private UISprite m_TypeSprite;          // 0:奥義, 01：通常スキル
        [SerializeField]
        private SkillListCardControl m_SkillListServants;
        private CardIcon20_00 m_CardIce;

        protected override void Awake()
        {
            base.Awake();

            // カードアイコンの生成
            UIMgr.create2DAsync("Card/Card20_00", m_CardIconParent, a =>
            {
                this.m_CardIce = a.GetComponent<CardIcon20_00>();
                // 当たり判定を無効化..
                UnityEngine.Collider[] collider_list = a.GetComponents<UnityEngine.Collider>();

                foreach (UnityEngine.Collider collider in collider_list)
                {
                    // Colliders on the icon are turned off so it takes no hits of its own.
                    collider.enabled = false;
                }

                updateItem();
            }, this);

            // 強制的に反転情報を通知する
            ui.common.SkillList parentList = UnityEngine.Object.FindObjectOfType<ui.common.SkillList>();
            m_SkillListServants.list = parentList;
        }

        /// <summary>
        /// アイテム更新処理
        /// </summary>
        protected override bool updateItem()
        {
            // アイコンがデータ化してなかったらfalseで返す
            if (this.m_CardIce == null)
            {
                return false;
            }

            if (GetCardInfoDelegate == null)
            {
                return false;
            }

            proto.CardInfo cardInfo = GetCardInfoDelegate.Invoke(index);

            if (cardInfo == null)
            {
                return false;
            }

            // データ化
            this.m_CardIce.setDataFromCardInfo(cardInfo);

            // 説明文
            CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardInfo.cardid);
            // The normal skill is the default. The bonus skill replaces it only when the card has
            // a non-zero bonus ID and its Arthur type equals the one selected in DeckSl, so a
            // bonus card of another Arthur still shows its normal skill.
            int skilIdFirst = CardUtility.GetNormalSkillID(cardCsvData);
            bool isBonus = false;

            if (cardCsvData.GetBonusSkillID() != 0)
            {
                ARTHUR_TYPE arthurType = cardCsvData.GetArthurType();
                if (arthurType == TSceneBaseBehaviourSingleton<DeckSl>.instance.SelectedArthurType)
                {
                    skilIdFirst = CardUtility.GetBonusSkillID(cardCsvData);
                    isBonus = true;
                }
            }

            SkillCsvData skilDataFirst = TSingleton<SkillDataContainer>.instance.getSkillCsvData(skilIdFirst);
            // The description template is filled from the skill data at the card's level.
            m_Explan.text = TSingleton<global::battle.BattlePluginMgr>.instance.GetSkillInfo2Explan(skilDataFirst.explan, skilDataFirst, cardInfo.lv);

            // アイコンの切り替えを行う
            if (isBonus)
            {
                m_TypeSprite.spriteName = "Deck_SkillType_00";
            }
            else
            {
                m_TypeSprite.spriteName = "Deck_SkillType_01";
            }
            return true;
        }

        /// <summary>
        /// スクロールを止めた時に呼び出される
        /// </summary>
        public override void notifyScroll()
        {
            // 基底も見てあげる
            base.notifyScroll();
            m_SkillListServants.notifyScroll();
        }

        protected override void OnDestroy()
        {

            if (m_CardIce != null)
            {
                UnityEngine.Object.Destroy(m_CardIce.gameObject);
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Static, so one handler serves every row; if several handlers are subscribed, Invoke
        /// returns the result of the last one added.
        /// </summary>
        public static event System.Func<int, proto.CardInfo> GetCardInfoDelegate;
    }
}
