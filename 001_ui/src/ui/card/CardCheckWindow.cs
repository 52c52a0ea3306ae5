/*
 * Confirmation window for selling or moving cards, spheres or buddies. The caller first passes
 * parallel ID arrays through SetCheckCardIDArray and sets the texts. Open(mode, listType) then
 * resets isSuccess, opens the window, shows the total price in Sell mode, and shows one of three
 * lists sized to the array length. List items call GetCardIDPair with their index to learn what to
 * draw. The left button marks success and runs onLeftButtonFunc; the right runs onRightButtonFunc,
 * both only while the window is open.
 */
namespace ui.card
{
    using global::card_inve;
    using System;
    using ui.cmn;
    using ui.common;
    using UnityEngine;

    public class CardCheckWindow : CmnWindowBase
    {
        [SerializeField]
        private UILabel titleText;
        [SerializeField]
        private UILabel sellPriceText;
        [SerializeField]
        private GameObject priceBGObject;
        [SerializeField]
        private UILabel bodyText;
        [SerializeField]
        private UILabel leftButtonText;
        [SerializeField]
        private UILabel rightButtonText;
        [SerializeField]
        private ListGroup cardList;
        [SerializeField]
        private ListGroup sphrList;
        [SerializeField]
        private ListGroup buddyList;
        /// <summary>
        /// Parallel arrays: index i of each describes the same item.
        /// </summary>
        private long[] checkUniqueIDArray;
        private int[] checkCardIDArray;

        public event Action onLeftButtonFunc;

        // 決定（左）ボタンで閉じたか。開くたびに false に戻る
        public bool isSuccess { get; private set; }

        public event Action onRightButtonFunc;

        protected override bool DoInitialize()
        {
            // A screen wall is created before closing and cleared after closing.
            this.preCloseCallback += () => TSingleton<ScreenEffectMgr>.instance.createWall();
            this.postCloseCallback += () => TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
            return true;
        }

        public void Open(OpenMode sellMode, ListType listType)
        {
            this.isSuccess = false;
            // The base window is opened before the price and lists are filled.
            this.Open();
            switch (sellMode)
            {
                case OpenMode.Sell:
                    this.sellPriceText.gameObject.SetActive(true);
                    this.priceBGObject.SetActive(true);
                    this.UpdateSellPriceText();
                    break;

                case OpenMode.Move:
                    this.sellPriceText.gameObject.SetActive(false);
                    this.priceBGObject.SetActive(false);
                    break;
            }
            switch (listType)
            {
                case ListType.Card:
                    this.cardList.gameObject.SetActive(true);
                    this.UpdateCardIcon();
                    // Each list starts at its first item.
                    this.cardList.list.setItemIndex(0, false);
                    this.sphrList.gameObject.SetActive(false);
                    this.buddyList.gameObject.SetActive(false);
                    break;

                case ListType.Sphere:
                    this.sphrList.gameObject.SetActive(true);
                    this.UpdateSphereIcon();
                    this.sphrList.list.setItemIndex(0, false);
                    this.cardList.gameObject.SetActive(false);
                    this.buddyList.gameObject.SetActive(false);
                    break;

                case ListType.Buddy:
                    this.buddyList.gameObject.SetActive(true);
                    this.UpdateBuddyIcon();
                    this.buddyList.list.setItemIndex(0, false);
                    this.cardList.gameObject.SetActive(false);
                    this.sphrList.gameObject.SetActive(false);
                    break;
            }
        }

        public void SetCheckCardIDArray(long[] uniqidArray, int[] cardidArray)
        {
            this.checkUniqueIDArray = uniqidArray;
            this.checkCardIDArray = cardidArray;
        }

        private void UpdateCardIcon()
        {
            // Item counts come from the unique-ID array, so SetCheckCardIDArray must be called
            // before Open.
            this.cardList.list.setItemCount(this.checkUniqueIDArray.Length);
            this.cardList.list.updateItems();
        }

        private void UpdateSphereIcon()
        {
            this.sphrList.list.setItemCount(this.checkUniqueIDArray.Length);
            this.sphrList.list.updateItems();
        }

        private void UpdateBuddyIcon()
        {
            this.buddyList.list.setItemCount(this.checkUniqueIDArray.Length);
            this.buddyList.list.updateItems();
        }

        private void UpdateSellPriceText()
        {
            ListType type;
            // The price type comes from the current inventory view mode, not from the listType
            // given to Open.
            if (CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Sphere))
            {
                type = ListType.Sphere;
            }
            else if (CardInventoryDefs.isInventoryViewMode(global::card_inve.InventoryViewMode.Buddy))
            {
                type = ListType.Buddy;
            }
            else
            {
                type = ListType.Card;
            }
            // The sell total for all checked IDs is written through StrTable.format.
            int localFormatId = CardSellCalculator.CalcSellPrice(this.checkUniqueIDArray, this.checkCardIDArray, (CardSellCalculator.ListType) type);
            this.sellPriceText.text = StrTable.format(0xdd, 20, 1, new object[] { localFormatId });
        }

        public void SetTitleText(string text)
        {
            this.titleText.text = text;
        }

        public void SetBodyText(string text)
        {
            this.bodyText.text = text;
        }

        public void SetLeftButtonText(string text)
        {
            this.leftButtonText.text = text;
        }

        public void SetRightButtonText(string text)
        {
            this.rightButtonText.text = text;
        }

        /// <summary>
        /// isSuccess is set only when the window is open and a handler is attached.
        /// </summary>
        private void OnLeftButton(GameObject obj)
        {
            // Actions are dispatched only while the window is open.
            if (this.isOpened && (this.onLeftButtonFunc != null))
            {
                this.isSuccess = true;
                this.onLeftButtonFunc();
            }
        }

        private void OnRightButton(GameObject obj)
        {
            if (this.isOpened && (this.onRightButtonFunc != null))
            {
                this.onRightButtonFunc();
            }
        }

        /// <summary>
        /// Returns an all-zero pair when either array is missing or the index is past the end of
        /// either one. The list items treat a zero ID as empty.
        /// </summary>
        public CardIDPair GetCardIDPair(int index)
        {
            if ((this.checkUniqueIDArray == null) || (this.checkCardIDArray == null))
            {
                return new CardIDPair();
            }
            if ((index >= this.checkUniqueIDArray.Length) || (index >= this.checkCardIDArray.Length))
            {
                return new CardIDPair();
            }
            return new CardIDPair { uniqid = this.checkUniqueIDArray[index], cardid = this.checkCardIDArray[index] };
        }

        [Serializable]
        private class ListGroup
        {
            public GameObject gameObject;
            public DynamicList list;
        }

        public enum ListType
        {
            Card,
            Sphere,
            Buddy
        }

        public enum OpenMode
        {
            Sell,
            Move
        }
    }
}
