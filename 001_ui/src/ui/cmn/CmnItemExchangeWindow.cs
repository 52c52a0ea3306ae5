/*
 * Window showing an item next to what it exchanges into. DoInitialize loads two item icons, each
 * request bracketed by InitWait and an InitWaitEnd that every callback path calls, including a
 * failed load. SetExchangeItemInfo fills both icons from an ItemInfo. The button handlers raise
 * private delegates exposed through events, and a back notification is handled as a close.
 */
using System;
using UnityEngine;
using proto;
using ui.common;

namespace ui.cmn
{
    public class CmnItemExchangeWindow : CmnWindowBase
    {
        [SerializeField] private UILabel ExchangeWindow_Body;

        [SerializeField] private Transform exchangeItemIconParent;
        [SerializeField] private Transform rewardItemIconParent;

        private ItemIcon10_00 exchangeItemIcon;
        private ItemIcon10_00 rewardItemIcon;

        private Action onExchangeButtonFunc;

        private Action onCloseButtonFunc;

        /// <summary>
        /// The explicit add and remove store subscribers in a private delegate, so OnExchangeButton
        /// can check it and invoke it.
        /// </summary>
        public event Action OnExchangeButtonFunc
        {
            add { onExchangeButtonFunc += value; }
            remove { onExchangeButtonFunc -= value; }
        }

        public event Action OnCloseButtonFunc
        {
            add { onCloseButtonFunc += value; }
            remove { onCloseButtonFunc -= value; }
        }

        protected override bool DoInitialize()
        {
            // Each InitWait is matched by exactly one InitWaitEnd in its callback, whether the
            // load succeeds or fails.
            InitWait();
            UIMgr.create2DAsync("Item/Item10_00", exchangeItemIconParent, (icon) =>
            {
                if (icon == null)
                {
                    InitWaitEnd();
                    return;
                }
                exchangeItemIcon = icon.GetComponent<ItemIcon10_00>();
                InitWaitEnd();
            }, this);
            InitWait();
            UIMgr.create2DAsync("Item/Item10_00", rewardItemIconParent, (icon) =>
            {
                if (icon == null)
                {
                    InitWaitEnd();
                    return;
                }
                rewardItemIcon = icon.GetComponent<ItemIcon10_00>();
                InitWaitEnd();
            }, this);

            return true;
        }

        protected override void DoDestroy()
        {
            if (exchangeItemIcon != null)
            {
                Destroy(exchangeItemIcon.gameObject);
                exchangeItemIcon = null;
            }

            if (rewardItemIcon != null)
            {
                Destroy(rewardItemIcon.gameObject);
                rewardItemIcon = null;
            }
        }

        /// <summary>
        /// Both icons must already be loaded. The exchange icon takes the item's id and count; the
        /// reward icon takes info.exchange.reward's type id and count.
        /// </summary>
        public void SetExchangeItemInfo(ItemInfo info)
        {
            this.exchangeItemIcon.setDataFromID(info.itemid);
            this.exchangeItemIcon.setNum(info.num);

            this.rewardItemIcon.setDataFromID(info.exchange.reward.reward_typeid);
            this.rewardItemIcon.setNum(info.exchange.reward.num);
        }

        public void SetBodyText(string text)
        {
            this.ExchangeWindow_Body.text = text;
        }

        private void OnExchangeButton()
        {
            if (onExchangeButtonFunc != null)
            {
                onExchangeButtonFunc();
            }
        }

        private void OnCloseButton()
        {
            if (onCloseButtonFunc != null)
            {
                onCloseButtonFunc();
            }
        }

        /// <summary>
        /// A back action behaves exactly like the close button.
        /// </summary>
        protected override void DoNotifyBack(){
			OnCloseButton();
		}
    }
}
