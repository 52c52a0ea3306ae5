/*
 * Shows one row of a deck-use check list as a card, sphere or buddy icon. Awake loads the three
 * icon prefabs asynchronously. Each load callback keeps the first icon it finds, turns off the
 * colliders under the row, re-enables m_boxcolider and retries updateItem. updateItem does nothing
 * until all three icons exist and the static OnGetCardUniqueIDFunc provider returns a nonzero
 * uniqid for the row's index; then it activates the icons that match the entry's kind and fills
 * them.
 */
using System;
using ui;
using ui.common;
using ui.card;
using UnityEngine;

public class DeckCardUseCheckListItem :DynamicListItem
{
    [SerializeField]
    private Transform m_card_icon_link = null;
    [SerializeField]
    private Transform m_buddy_icon_link = null;

    CardIcon20_00 m_card_icon = null;
    Sphere20_00 m_sphere_icon = null;
    BuddyIcon20_00 m_buddy_icon = null;

    /// <summary>
    /// Static, so a single provider serves every row by mapping a list index to the uniqid and kind
    /// to show. The OnDestroy of any row clears it for all rows.
    /// </summary>
    public static event Func<int, DeckCardUseCheckWindow.UniqIDData> OnGetCardUniqueIDFunc = null;

    protected override void Awake()
    {
        base.Awake();

        UIMgr.create2DAsync("Card/Card20_00", m_card_icon_link, (asys_object) =>
        {
            if (asys_object == null)
            {
                return;
            }

            // Passing true also searches inactive children; only the first match is kept.
            CardIcon20_00 [] icon = asys_object.GetComponentsInChildren<CardIcon20_00>(true);
            if (icon != null && icon.Length > 0)
            {
                m_card_icon = icon[0];
            }

            // The lookup covers the whole row, including icons loaded by earlier callbacks, so
            // each callback turns those colliders off again before re-enabling m_boxcolider.
            Collider[] collider_list = this.gameObject.GetComponentsInChildren<Collider>();
            foreach (Collider col in collider_list)
            {
                col.enabled = false;
            }

            if (m_card_icon != null)
            {
                m_card_icon.viewMode = CardIcon20_00.ViewMode.None;
            }

            m_boxcolider.enabled = true;

            updateItem();
        }, this);

        // The sphere icon goes under the same link as the card icon; updateItem decides which of
        // the two is active.
        UIMgr.create2DAsync("Sphere/Sphere20_00", m_card_icon_link, (asys_object) =>
        {
            if (asys_object == null)
            {
                return;
            }

            Sphere20_00[] icon = asys_object.GetComponentsInChildren<Sphere20_00>(true);
            if(icon != null && icon.Length > 0)
            {
                m_sphere_icon = icon[0];
            }

            Collider[] collider_list = this.gameObject.GetComponentsInChildren<Collider>();
            foreach (Collider col in collider_list)
            {
                col.enabled = false;
            }

            if (m_sphere_icon != null)
            {
                m_sphere_icon.viewMode = CardIcon20_00.ViewMode.None;
            }

            m_boxcolider.enabled = true;

            updateItem();
        }, this);

        UIMgr.create2DAsync("Buddy/Buddy20_00", m_buddy_icon_link, (asys_object) =>
        {
            if (asys_object == null)
            {
                return;
            }

            BuddyIcon20_00[] icon = asys_object.GetComponentsInChildren<BuddyIcon20_00>(true);
            if (icon != null && icon.Length > 0)
            {
                m_buddy_icon = icon[0];
            }

            Collider[] collider_list = this.gameObject.GetComponentsInChildren<Collider>();
            foreach (Collider col in collider_list)
            {
                col.enabled = false;
            }

            if (m_buddy_icon != null)
            {
                m_buddy_icon.viewMode = CardIcon20_00.ViewMode.None;
            }

            m_boxcolider.enabled = true;

            updateItem();
        }, this);
    }

    /// <summary>
    /// Destroys whichever icons finished loading and clears the shared provider before the base
    /// cleanup.
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_card_icon != null)
        {
            GameObject.Destroy(m_card_icon.gameObject);
            m_card_icon = null;
        }

        if (m_sphere_icon != null)
        {
            GameObject.Destroy(m_sphere_icon.gameObject);
            m_sphere_icon = null;
        }

        if (m_buddy_icon != null)
        {
            GameObject.Destroy(m_buddy_icon.gameObject);
            m_buddy_icon = null;
        }

        OnGetCardUniqueIDFunc = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Returns false while any of the three icons is still loading, when no provider is set, or
    /// when the provider reports uniqid 0.
    /// </summary>
    protected override bool updateItem()
    {
        if (m_card_icon == null)
        {
            return false;
        }
        if(m_sphere_icon == null)
        {
            return false;
        }
        if (m_buddy_icon == null)
        {
            return false;
        }

        if (OnGetCardUniqueIDFunc == null)
        {
            return false;
        }

        var param = OnGetCardUniqueIDFunc.Invoke(index);
        if (param.uniqid == 0)
        {
            return false;
        }

        if (m_sphere_icon != null)
        {
            m_sphere_icon.gameObject.SetActive(param.is_sphere);
        }

        if (m_card_icon != null)
        {
            // The card icon shows only when the entry is neither a sphere nor a buddy.
            m_card_icon.gameObject.SetActive(!param.is_sphere && !param.is_buddy);
        }

        if (m_buddy_icon != null)
        {
            m_buddy_icon.gameObject.SetActive(param.is_buddy);
        }

        // Each branch loads the icon by uniqid, hides its selection mark, and shows the in-deck
        // mark from CardMgr when that singleton exists.
        if (param.is_sphere)
        {
            m_sphere_icon.setDataFromUniqID(param.uniqid);
            m_sphere_icon.setVisibleSelect(false);
            if (TSingleton<CardMgr>.Instance != null)
            {
                m_sphere_icon.setDeckSelectIconVisible(TSingleton<CardMgr>.Instance.isUseSphereDeck(param.uniqid, 0));
            }
        }
        else if (param.is_buddy)
        {
            m_buddy_icon.setDataFromUniqID(param.uniqid);
            m_buddy_icon.setVisibleSelect(false);
            if (TSingleton<CardMgr>.Instance != null)
            {
                m_buddy_icon.setDeckSelectIconVisible(TSingleton<CardMgr>.Instance.isUseBuddyDeck(param.uniqid, 0));
            }
        }
        else 
        {
            m_card_icon.setDataFromUniqID(param.uniqid);
            m_card_icon.setSelectIconVisible(false);
            if (TSingleton<CardMgr>.Instance != null)
            {
                m_card_icon.setDeckSelectIconVisible(TSingleton<CardMgr>.Instance.isUseCard(param.uniqid, 0));
            }
        }

        return true;
    }


};
