/*
 * Confirmation window for selling cards. DoInitialize points both buttons' UIButtonMessage at
 * OnLeftButton and OnRightButton, sets the body text, and requests one card icon per parent
 * asynchronously. SetSellCardUniqueIDArray stores the ids, refreshes the icons and shows the sale
 * price from CardSellCalculator. The ids and the icons can arrive in either order, so both paths
 * call UpdateCardIcon, which draws only when every icon is loaded and ids exist. Button presses
 * raise onLeftButtonFunc or onRightButtonFunc.
 */
using System;
using System.Linq;
using UnityEngine;
using ui.common;

namespace ui.card
{
    public class CardSellCheckWindow : ui.cmn.CmnWindowBase
    {
        [SerializeField] private UILabel pricelabel;

        [SerializeField] private UILabel bodylabel;

        [SerializeField] private GameObject leftButton;

        [SerializeField] private GameObject rightButton;
        [SerializeField] private Transform[] cardIconParents;

        private long[] sellUniqeIDList;
        private GameObject[] icons;
        public event Action onLeftButtonFunc;

        public event Action onRightButtonFunc;

        protected override bool DoInitialize()
        {
            var leftButtonMsg = leftButton.GetComponent<UIButtonMessage>();
            leftButtonMsg.target = this.gameObject;
            leftButtonMsg.functionName = "OnLeftButton";

            var rightButtonMsg = rightButton.GetComponent<UIButtonMessage>();
            rightButtonMsg.target = this.gameObject;
            rightButtonMsg.functionName = "OnRightButton";

            // One slot per parent; each slot is filled by its own load callback.
            icons = new GameObject[cardIconParents.Length];
            foreach (var iconParent in cardIconParents.Select((value, index) => new { value, index }))
            {
                // The index is copied into a local so each callback writes its own slot and not
                // the loop's final value.
                int index = iconParent.index;
                UIMgr.create2DAsync("Card/Card20_00", cardIconParents[index], (cardIcon) =>
                {
                    if (cardIcon == null)
                    {
                        return;
                    }
                    icons[index] = cardIcon;

                    CardIcon20_00 icon = icons[index].GetComponent<ui.common.CardIcon20_00>();
                    if (icon != null)
                    {
                        icon.viewMode = CardIcon20_00.ViewMode.None;
                    }
                    // Loaded icons stay hidden until UpdateCardIcon assigns them a card.
                    icons[index].SetActive(false);

                    // Every finished load calls UpdateCardIcon. Only the last one to finish passes
                    // the all-loaded check.
                    UpdateCardIcon();
                }, this);
            }

            bodylabel.text = StrTable.getString(221, 20, 2);

            return true;
        }

        protected override void DoDestroy()
        {
            // icons is null if destruction happens before initialization. Otherwise each loaded
            // icon object is destroyed.
            if (icons != null)
            {
                int length = icons.Length;
                for (int i = 0; i < length; i++)
                {
                    if (icons[i] != null)
                    {
                        Destroy(icons[i]);
                        icons[i] = null;
                    }
                }
            }

        }

        public void SetSellCardUniqueIDArray(long[] cardUniqueIDList)
        {
            sellUniqeIDList = cardUniqueIDList;

            UpdateCardIcon();

            // The calculator receives a zero-filled int array of the same length as the id list,
            // or null when the list is null. The result is formatted into string table entry (221,
            // 20, 1).
            pricelabel.text = StrTable.format(221, 20, 1, CardSellCalculator.CalcSellPrice(sellUniqeIDList, sellUniqeIDList != null ? new int[sellUniqeIDList.Length] : null, CardSellCalculator.ListType.Card));
        }

        private void UpdateCardIcon()
        {
            if (icons == null)
            {
                return;
            }
            if (!icons.All((value) => value != null))
            {
                return;
            }
            if(sellUniqeIDList == null)
            {
                return;
            }
            foreach (var iconParent in icons.Select((value, index)=> new { value, index }))
            {
                int index = iconParent.index;
                // Slots beyond the number of ids are hidden. With 5 slots and 3 ids, slots 0 to 2
                // show cards and 3 to 4 are hidden; ids beyond the slot count are not shown.
                if (index >= sellUniqeIDList.Length)
                {
                    // 非表示
                    iconParent.value.SetActive(false);
                    continue;
                }

                // 表示
                iconParent.value.SetActive(true);
                var icon = iconParent.value.GetComponent<ui.common.CardIcon20_00>();
                icon.setDataFromUniqID(sellUniqeIDList[index]);
                icon.setSelectIconVisible(false);
            }
        }

        public void SetLeftButtonText(string text)
        {
            leftButton.GetComponentInChildren<UILabel>().text = text;
        }

        public void SetRightButtonText(string text)
        {
            rightButton.GetComponentInChildren<UILabel>().text = text;
        }

        /// <summary>
        /// Reached by name through UIButtonMessage. The event is raised only when it has
        /// subscribers.
        /// </summary>
        private void OnLeftButton(GameObject go)
        {
            if (onLeftButtonFunc != null)
            {
                onLeftButtonFunc();
            }
        }

        private void OnRightButton(GameObject go)
        {
            if (onRightButtonFunc != null)
            {
                onRightButtonFunc();
            }
        }
    }
}
