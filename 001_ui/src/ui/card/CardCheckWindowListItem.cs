/*
 * One cell of the card list in CardCheckWindow. On Start it loads the card icon asynchronously
 * under cardIconLink, turns off every collider in the cell, turns the item's own box collider back
 * on, and fills the icon. updateItem fetches this index's ID pair from the window and returns
 * false until the icon has loaded, or when the pair is empty.
 */
namespace ui.card
{
    using System;
    using ui.common;
    using UnityEngine;

    public class CardCheckWindowListItem : DynamicListItem
    {
        [SerializeField]
        private Transform cardIconLink;
        [SerializeField]
        private CardCheckWindow windowInstance;
        private CardIcon20_00 cardIcon;

        protected void Start()
        {
            UIMgr.create2DAsync("Card/Card20_00", this.cardIconLink, delegate (GameObject go0) {
                if (go0 != null)
                {
                    this.cardIcon = go0.GetComponentInChildren<CardIcon20_00>();
                    foreach (Collider collider in base.gameObject.GetComponentsInChildren<Collider>())
                    {
                        // Colliders include those of the newly loaded icon, so taps reach only the
                        // cell's own box collider.
                        collider.enabled = false;
                    }
                    if (this.cardIcon != null)
                    {
                        this.cardIcon.viewMode = CardIcon20_00.ViewMode.None;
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
            if (this.cardIcon != null)
            {
                UnityEngine.Object.Destroy(this.cardIcon.gameObject);
                this.cardIcon = null;
            }
            base.OnDestroy();
        }

        protected override bool updateItem()
        {
            if (this.cardIcon == null)
            {
                return false;
            }
            CardIDPair pair = this.windowInstance.GetCardIDPair(this.itemIndex);
            // Only a pair with both IDs zero counts as empty.
            if ((pair.uniqid == 0L) && (pair.cardid == 0))
            {
                return false;
            }
            this.cardIcon.setDataFromID(pair.uniqid, pair.cardid);
            // The icon's selection marker stays hidden in this window.
            this.cardIcon.setSelectIconVisible(false);
            return true;
        }
    }
}
