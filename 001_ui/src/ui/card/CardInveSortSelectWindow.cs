/*
 * Lets the player pick a card sort key and a direction with two toggle groups, then turns the pair
 * back into one card_filtersort.SORT value when the window closes. Open splits the incoming SORT
 * into a key toggle and a direction toggle with ConvertToSortType and ConvertToOrder, and selects
 * both before showing the window. DoClose reads the key toggle back, and ConvertToSort adds the
 * direction toggle's index to that key's base value. The result goes to the me_close_callback
 * listeners. Toggle positions in each group must follow the declaration order of the private
 * SortType and OrderType enums, because indexes are cast straight to and from them.
 */
namespace ui.card
{
    using System;
    using ui.cmn;
    using ui.common;
    using UnityEngine;

    public class CardInveSortSelectWindow : CmnWindowBase
    {
        /// <summary>
        /// Key toggles. Each toggle's position is read as a SortType value, so the group must list
        /// them in SortType order, with Lv at position 0.
        /// </summary>
        [SerializeField]
        private ToggleGroup m_sort_toggle;
        /// <summary>
        /// Direction toggles. Position 0 is read as Greater and position 1 as Less, and
        /// ConvertToSort adds this position to the key's base value.
        /// </summary>
        [SerializeField]
        private ToggleGroup m_order_toggle;

        public CardInveSortSelectWindow()
        {
        }

        /// <summary>
        /// Drops the direction from a SORT and keeps only its key, so the UP and DOWN members of a
        /// pair select the same key toggle. Any SORT not listed here falls back to the Lv toggle.
        /// </summary>
        private CardInveSortSelectWindow.SortType ConvertToSortType(card_filtersort.SORT sort)
        {
            switch (sort)
            {
                case card_filtersort.SORT.RARITY_UP:
                case card_filtersort.SORT.RARITY_DOWN:
                    return CardInveSortSelectWindow.SortType.Rarity;

                case card_filtersort.SORT.LV_UP:
                case card_filtersort.SORT.LV_DOWN:
                    return CardInveSortSelectWindow.SortType.Lv;

                case card_filtersort.SORT.FAME_UP:
                case card_filtersort.SORT.FAME_DOWN:
                    return CardInveSortSelectWindow.SortType.Fame;

                case card_filtersort.SORT.CREATETIME_UP:
                case card_filtersort.SORT.CREATETIME_DOWN:
                    return CardInveSortSelectWindow.SortType.CreateTime;

                case card_filtersort.SORT.COST_UP:
                case card_filtersort.SORT.COST_DOWN:
                    return CardInveSortSelectWindow.SortType.Cost;

                case card_filtersort.SORT.ATTR_UP:
                case card_filtersort.SORT.ATTR_DOWN:
                    return CardInveSortSelectWindow.SortType.Attr;

                case card_filtersort.SORT.HP_UP:
                case card_filtersort.SORT.HP_DOWN:
                    return CardInveSortSelectWindow.SortType.Hp;

                case card_filtersort.SORT.ATK_UP:
                case card_filtersort.SORT.ATK_DOWN:
                    return CardInveSortSelectWindow.SortType.Atk;

                case card_filtersort.SORT.INT_UP:
                case card_filtersort.SORT.INT_DOWN:
                    return CardInveSortSelectWindow.SortType.Int;

                case card_filtersort.SORT.MND_UP:
                case card_filtersort.SORT.MND_DOWN:
                    return CardInveSortSelectWindow.SortType.Mnd;

                case card_filtersort.SORT.LOVE_UP:
                case card_filtersort.SORT.LOVE_DOWN:
                    return CardInveSortSelectWindow.SortType.Love;

                case card_filtersort.SORT.SKILL_KIND_UP:
                case card_filtersort.SORT.SKILL_KIND_DOWN:
                    return CardInveSortSelectWindow.SortType.Skill;
            }
            return CardInveSortSelectWindow.SortType.Lv;
        }

        /// <summary>
        /// Selects the toggles that match the current sort before opening, so the window starts on
        /// the caller's present choice. For example, COST_DOWN selects the Cost key and the Greater
        /// direction.
        /// </summary>
        public void Open(card_filtersort.SORT sort)
        {
            CardInveSortSelectWindow.SortType toggleIndex = this.ConvertToSortType(sort);
            CardInveSortSelectWindow.OrderType orderIndex = this.ConvertToOrder(sort);
            this.m_sort_toggle.SetToggleState((int) toggleIndex, ToggleState.Selected, false);
            this.m_order_toggle.SetToggleState((int) orderIndex, ToggleState.Selected, false);
            base.Open();
        }

        /// <summary>
        /// Rebuilds a SORT by adding the selected direction's toggle index to a fixed base value
        /// per key. The bases step by two, so each key's two members are expected at consecutive
        /// SORT values. Example: key Hp with the direction toggle at index 1 gives 12 + 1 = 13. A
        /// key outside the twelve SortType values returns LV_DOWN.
        /// </summary>
        private card_filtersort.SORT ConvertToSort(CardInveSortSelectWindow.SortType sortType)
        {
            int selectedToggleIndex = this.m_order_toggle.GetSelectedToggleIndex();
            switch (sortType)
            {
                case CardInveSortSelectWindow.SortType.Lv:
                    return (card_filtersort.SORT) (2 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Rarity:
                    return (card_filtersort.SORT) (0 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Skill:
                    return (card_filtersort.SORT) (0x16 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Cost:
                    return (card_filtersort.SORT) (6 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Hp:
                    return (card_filtersort.SORT) (12 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Atk:
                    return (card_filtersort.SORT) (14 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Int:
                    return (card_filtersort.SORT) (0x10 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Mnd:
                    return (card_filtersort.SORT) (0x12 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Fame:
                    return (card_filtersort.SORT) (4 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Love:
                    return (card_filtersort.SORT) (20 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.Attr:
                    return (card_filtersort.SORT) (10 + selectedToggleIndex);

                case CardInveSortSelectWindow.SortType.CreateTime:
                    return (card_filtersort.SORT) (8 + selectedToggleIndex);
            }
            return card_filtersort.SORT.LV_DOWN;
        }

        /// <summary>
        /// Every *_DOWN member maps to Greater. All other SORT values, including any not listed,
        /// map to Less.
        /// </summary>
        private CardInveSortSelectWindow.OrderType ConvertToOrder(card_filtersort.SORT sort)
        {
            switch (sort)
            {
                case card_filtersort.SORT.FAME_DOWN:
                case card_filtersort.SORT.COST_DOWN:
                case card_filtersort.SORT.CREATETIME_DOWN:
                case card_filtersort.SORT.ATTR_DOWN:
                case card_filtersort.SORT.HP_DOWN:
                case card_filtersort.SORT.ATK_DOWN:
                case card_filtersort.SORT.INT_DOWN:
                case card_filtersort.SORT.MND_DOWN:
                case card_filtersort.SORT.LOVE_DOWN:
                case card_filtersort.SORT.SKILL_KIND_DOWN:
                case card_filtersort.SORT.LV_DOWN:
                case card_filtersort.SORT.RARITY_DOWN:
                    return CardInveSortSelectWindow.OrderType.Greater;
            }
            return CardInveSortSelectWindow.OrderType.Less;
        }

        /// <summary>
        /// Whenever this runs with a listener attached, it reports the selection before the base
        /// class finishes closing. A key toggle position beyond SortType's range ends in
        /// ConvertToSort's LV_DOWN fallback.
        /// </summary>
        protected override void DoClose()
        {
            if (this.me_close_callback != null)
            {
                int selectedToggleIndex = this.m_sort_toggle.GetSelectedToggleIndex();
                card_filtersort.SORT obj2 = this.ConvertToSort((CardInveSortSelectWindow.SortType) selectedToggleIndex);
                this.me_close_callback(obj2);
            }
            base.DoClose();
        }

        private void OnCloseButton()
        {
            base.Close();
        }

        /// <summary>
        /// Receives the SORT composed from both toggle groups when the window closes.
        /// </summary>
        public event Action<card_filtersort.SORT> me_close_callback;

        /// <summary>
        /// Declaration order matches the direction toggle positions: Greater is 0, Less is 1.
        /// </summary>
        private enum OrderType
        {
            Greater,
            Less
        }

        private enum SortType
        {
            Lv,
            Rarity,
            Skill,
            Cost,
            Hp,
            Atk,
            Int,
            Mnd,
            Fame,
            Love,
            Attr,
            CreateTime
        }
    }
}
