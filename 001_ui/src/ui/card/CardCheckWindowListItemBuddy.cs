/*
 * One cell of the buddy list in CardCheckWindow. Start loads the buddy icon asynchronously, turns
 * off every collider in the cell except the item's own box collider, and then fills the icon.
 * updateItem returns false until the icon has loaded or when there is no unique ID for this index.
 */
namespace ui.card
{
    using System;
    using ui.common;
    using UnityEngine;

    public class CardCheckWindowListItemBuddy : DynamicListItem
    {
        [SerializeField]
        private Transform cardIconLink;
        [SerializeField]
        private CardCheckWindow windowInstance;
        private BuddyIcon20_00 buddyIcon;

        protected void Start()
        {
            UIMgr.create2DAsync("Buddy/Buddy20_00", this.cardIconLink, delegate (GameObject go0) {
                if (go0 != null)
                {
                    this.buddyIcon = go0.GetComponentInChildren<BuddyIcon20_00>();
                    foreach (Collider collider in base.gameObject.GetComponentsInChildren<Collider>())
                    {
                        collider.enabled = false;
                    }
                    this.m_boxcolider.enabled = true;
                    // The icon loads after the list may already have called updateItem, so the
                    // cell refreshes itself here.
                    this.updateItem();
                }
            }, this);
        }

        protected override void OnDestroy()
        {
            if (this.buddyIcon != null)
            {
                UnityEngine.Object.Destroy(this.buddyIcon.gameObject);
                this.buddyIcon = null;
            }
            base.OnDestroy();
        }

        protected override bool updateItem()
        {
            if (this.buddyIcon == null)
            {
                return false;
            }
            CardIDPair pair = this.windowInstance.GetCardIDPair(this.itemIndex);
            // Buddies are looked up by unique ID alone; the card ID in the pair is not used.
            if (pair.uniqid == 0L)
            {
                return false;
            }
            this.buddyIcon.setDataFromUniqID(pair.uniqid);
            return true;
        }
    }
}
