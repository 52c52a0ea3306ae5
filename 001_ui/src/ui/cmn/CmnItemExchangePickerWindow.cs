/*
 * Lets the player pick how many times to trade a held item for its exchange reward, then confirms
 * before reporting that count. SetExchangeItemInfo must run first. It stores the item and fills
 * the labels. For a reward of type 8, it also loads the reward item's holding cap and current
 * count, which GetMaxNum uses to limit the count. Typed input is committed in Update when the
 * field loses focus. Both that path and the max button clamp the count through GetMaxNum and then
 * refresh the total cost through UpdatePriceDisp. The exchange button opens a second confirmation
 * window whose left button raises OnExchangeButtonFunc with the entered count.
 */
using System;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnItemExchangePickerWindow : CmnWindowBase
    {
        [SerializeField]
        private UILabel bodyLabel;
        [SerializeField]
        private RewardIcon exchangeIcon;
        [SerializeField]
        private UILabel itemNameLabel;
        [SerializeField]
        private UILabel itemTextLabel;
        [SerializeField]
        private UILabel haveItemNameLabel;
        [SerializeField]
        private UILabel haveItemNumLabel;
        [SerializeField]
        private UILabel needItemNumLabel;
        [SerializeField]
        private UILabel exchangeButtonLabel;
        [SerializeField]
        private UILabel itemErrorLabel;
        [SerializeField]
        private UILabel defaultMsg;
        [SerializeField]
        private UIInput inputText;
        [SerializeField]
        private GameObject maxBtn;
        private proto.ItemInfo currentItem;
        /// <summary>
        /// Raised from the confirmation window's left button with the count parsed from the input
        /// field at that moment.
        /// </summary>
        public event Action<int> OnExchangeButtonFunc;
        public event Action OnCloseButtonFunc;
        /// <summary>
        /// True when SetExchangeItemInfo was called with isExEnable false. Only then are the input
        /// field and max button shown and the exchange button leads to confirmation; otherwise the
        /// button just closes the window.
        /// </summary>
        private bool isExchange;
        private bool isInputEdit;
        /// <summary>
        /// Holding cap, currently held count and count per exchange of the reward item. All three
        /// stay 0 unless the reward is type 8, and a zero cap turns off the cap check in GetMaxNum.
        /// </summary>
        private int maxHaveNum;
        private int nowHaveNum;
        private int exchangeNum;
        protected override bool DoInitialize()
        {
            // The window waits until the reward icon reports its own initialization through the
            // callback that calls InitWaitEnd.
            this.InitWait();
            this.exchangeIcon.initialize(delegate {
                this.InitWaitEnd();
            });
            this.bodyLabel.text = StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY, 0, 10);
            return true;
        }

        protected override void DoOpen()
        {
            base.DoOpen();
            // Clearing the value, label and placeholder lets Update show defaultMsg in place of an
            // empty field each time the window opens.
            this.inputText.value = string.Empty;
            this.inputText.label.text = string.Empty;
            this.inputText.defaultText = string.Empty;
        }

        private void Update()
        {
            var isInput = 0 < this.inputText.value.Length;
            if (this.inputText.isSelected)
            {
                // The value is committed when the field loses focus, not on each keystroke.
                // isInputEdit records that the field was selected, so the value is clamped once,
                // on the frame focus is lost.
                if (!this.isInputEdit)
                {
                    this.isInputEdit = true;
                }
            }
            else
            {
                if (this.isInputEdit)
                {
                    this.onSubmitNumInput(this.inputText.value);
                    this.isInputEdit = false;
                }
            }

            // defaultMsg and the input label are never visible together: which one shows depends
            // on whether any text has been typed.
            this.defaultMsg.gameObject.SetActive(!isInput);
            this.inputText.label.gameObject.SetActive(isInput);
        }

        protected override void DoDestroy()
        {
        }

        public void SetExchangeItemInfo(proto.ItemInfo itemInfo, bool isExEnable)
        {
            this.currentItem = itemInfo;
            this.exchangeIcon.setReward(this.currentItem.exchange.reward, true, false);
            this.itemNameLabel.text = Reward.getName(this.currentItem.exchange.reward);
            var mgr = TSingleton<ItemDataContainer>.instance;
            var haveItemData = mgr.getItemCsvData(this.currentItem.itemid);
            // Only type 8 rewards are looked up as items to read num_max and the held count.
            // Missing csv or cache data falls back to 0, which leaves the count uncapped by
            // holdings.
            if (this.currentItem.exchange.reward.type == 8)
            {
                var exchangeItemData = mgr.getItemCsvData(this.currentItem.exchange.reward.reward_typeid);
                var exchangeItem = TSingleton<ItemCache>.instance.GetItemInfo(this.currentItem.exchange.reward.reward_typeid);
                this.maxHaveNum = ((exchangeItemData != null) ? exchangeItemData.num_max : 0);
                this.nowHaveNum = ((exchangeItem != null) ? exchangeItem.num : 0);
                this.exchangeNum = this.currentItem.exchange.reward.num;
            }
            else
            {
                this.maxHaveNum = 0;
                this.nowHaveNum = 0;
                this.exchangeNum = 0;
            }

            var haveItemNum = this.currentItem.num;
            var needItemNum = this.currentItem.exchange.need_num;
            this.isExchange = !isExEnable;
            this.haveItemNameLabel.text = ((haveItemData != null) ? haveItemData.name : string.Empty);
            this.haveItemNumLabel.text = haveItemNum.ToString();
            this.needItemNumLabel.text = needItemNum.ToString();
            this.itemTextLabel.text = Reward.getDescription(this.currentItem.exchange.reward);
            // Exchange mode labels the button with ITEM_INVENTORY string 11. Otherwise it gets
            // COMMON string 12 and OnExchangeButton closes the window.
            this.exchangeButtonLabel.text = ((!this.isExchange) ? StrTable.getString(StrTable.MAIN_ID.COMMON,
                0, 12) : StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY,
                0, 11));
            this.inputText.gameObject.SetActive(this.isExchange);
            this.maxBtn.SetActive(this.isExchange);
            this.itemErrorLabel.gameObject.SetActive(!this.isExchange);
        }

        public void SetErrorMessage(string message)
        {
            this.itemErrorLabel.text = message;
        }

        private void InputNumCheck(int exchangeNum)
        {
            // Only an upper bound is applied here; a zero or negative number passes through and is
            // rejected later by OnExchangeButton.
            var cappedNum = Math.Min(this.GetMaxNum(), exchangeNum);
            this.inputText.value = cappedNum.ToString();
            this.UpdatePriceDisp();
        }

        private int GetMaxNum()
        {
            // Without a cap, the limit is how many whole exchanges the held items pay for: 23 held
            // at 5 needed per exchange gives 4.
            var currentHaveNum = this.currentItem.num;
            var needNum = this.currentItem.exchange.need_num;
            var result = (currentHaveNum / needNum);
            if (this.maxHaveNum != 0)
            {
                // The capped formula is only used when the full count would push the reward item
                // above its cap.
                var totalHaveNum = (result * this.exchangeNum) + this.nowHaveNum;
                if (this.maxHaveNum < totalHaveNum)
                {
                    // Example: cap 99, holding 90, 5 per exchange gives (99-90)/5 = 1.
                    // The bound is the cap room counted in whole exchanges.
                    return (this.maxHaveNum - this.nowHaveNum) / this.exchangeNum;
                }
            }

            return result;
        }

        private void OnExchangeButton()
        {
            if (!this.isExchange)
            {
                this.OnCloseButton();
                return;
            }

            // An empty field, or a value that parses to 0 or less, opens an error dialog and stops
            // before any confirmation.
            if (this.inputText.value.Length == 0 || Global.parseInt(this.inputText.value, 0) <= 0)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.ITEM_INVENTORY,
                    0, 13), DialogMgr.ERROR_DIALOG_CB.CLOSE);
                return;
            }

            UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N_TOP, delegate(GameObject o)
            {
                if (o == null)
                {
                    return;
                }

                var sw = o.GetComponent<CmnWindow02>();
                if (sw == null)
                {
                    return;
                }

                sw.SetTitleText(StrTable.format(StrTable.MAIN_ID.COMMON,
                    0, 13));
                // The body text arguments are the held item's name, the total cost last written by
                // UpdatePriceDisp, the reward name and the entered count.
                sw.SetBodyText(StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY,
                    0, 14,
                    new object[]
                    {haveItemNameLabel.text, needItemNumLabel.text, itemNameLabel.text, inputText.value}));
                sw.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,
                    0, 0));
                sw.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON,
                    0, 10));
                sw.SetAutoClose(true);
                sw.notifyBackFlg = true;
                // The count is read again when the left button is pressed, not captured when the
                // dialog is built.
                sw.onLeftButtonFunc += delegate
                                       {
                                           if (this.OnExchangeButtonFunc != null)
                                           {
                                               this.OnExchangeButtonFunc(Global.parseInt(this.inputText.value, 0));
                                           }
                                       };
                sw.Initialize();
                sw.Open();
            }, this);
        }

        private void OnCloseButton()
        {
            if (this.OnCloseButtonFunc != null)
            {
                this.OnCloseButtonFunc();
            }
        }

        private void OnMaxButton()
        {
            var maxNum = this.GetMaxNum();
            this.inputText.value = maxNum.ToString();
            this.UpdatePriceDisp();
        }

        private void UpdatePriceDisp()
        {
            // Shows the total cost of the entered count: need_num 3 with input "4" gives 12. An
            // empty field, no item, or a result below 1 shows 1.
            int result;
            if (this.currentItem != null && this.inputText.value.Length != 0)
            {
                result = this.currentItem.exchange.need_num*Global.parseInt(this.inputText.value, 0);
            }
            else
            {
                result = 1;
            }

            result = Math.Max(result, 1);
            this.needItemNumLabel.text = result.ToString();
        }

        /// <summary>
        /// The back action takes the same path as the close button, so OnCloseButtonFunc alone
        /// decides what closing does.
        /// </summary>
        protected override void DoNotifyBack()
        {
            this.OnCloseButton();
        }

        private void onSubmitNumInput(string text)
        {
            // An empty entry only refreshes the cost display; anything else is parsed with 0 as
            // the fallback and then clamped.
            if (text.Length != 0)
            {
                int inputNum;
                inputNum = Global.parseInt(text, 0);
                InputNumCheck(inputNum);
            }
            else
            {
                UpdatePriceDisp();
            }
        }
    }
}
