/*
 * Window that lists the skills of one deck's cards. SetDeckCards must run before the window opens,
 * since DoOpen sizes the list from the stored cards. The window feeds the rows by registering
 * GetCardInfo on SkillListItem's static delegate at initialization and removing it on destroy.
 */
using ui.cmn;
using UnityEngine;
using System.Linq;

namespace ui.deck
{
    public class SkillListWindow : CmnWindowBase
    {
        [SerializeField]
        private ui.common.SkillList m_SkilllList;
        [SerializeField]
        private UILabel m_DeckTitle;
        private proto.CardInfo[] m_SkillCardInfoList;

        protected override bool DoInitialize()
        {
            SkillListItem.GetCardInfoDelegate += GetCardInfo;

            return true;
        }
        protected override void DoOpen()
        {
            // スキルリストに反映
            m_SkilllList.setItemCount(m_SkillCardInfoList.Length);
            m_SkilllList.updateItems();
            m_SkilllList.setItemIndex(0);
        }
        protected override void DoNotifyBack()
        {
            OnCloseButton();
        }
        public void SetDeckCards(proto.CardInfo[] deckCards, ARTHUR_TYPE arthurType, int index)
        {         
            // カードが存在するかどうかを判定する
            proto.CardInfo[] cardInfoArray = deckCards.Where(x => x != null).ToArray();

            // カード情報をマネージャーに登録
            m_SkillCardInfoList = cardInfoArray.ToArray();

            // デッキタイトル更新
            m_DeckTitle.text = StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)arthurType - 1, index + 1);
        }
        private proto.CardInfo GetCardInfo(int index)
        {
            if (m_SkillCardInfoList == null)
            {
                return null;
            }
            if (index >= m_SkillCardInfoList.Length)
            {
                return null;
            }
            return m_SkillCardInfoList[index];
        }
        private void OnCloseButton()
        {
            // Cleared on close, so rows that ask for data afterwards get null.
            m_SkillCardInfoList = null;
            this.Close();
        }
        protected override void DoDestroy()
        {
            SkillListItem.GetCardInfoDelegate -= GetCardInfo;
        }
    }
}
