/*
 * Shows a preview of the fusion base item under one slot; the item is a card, sphere or buddy.
 * Awake starts three asynchronous loads, one per kind, and parks each result inactive with its
 * colliders off. UpdateBaseCard reads the base type from CardFusionDataPool, shows the matching
 * object, hides the other two and fills it from the CardMgr lookup for the uniqid. If the matching
 * object has not loaded yet, the uniqid is stored in m_base_uniqid. Only the card-load callback
 * replays a stored id, so a stored sphere or buddy id waits for a later UpdateBaseCard call.
 */
using UnityEngine;
using ui.common;
using fusion;
using proto;

public class BaseCardUpdater : INSMonoBehaviour
{
    /// <summary>
    /// Parent transform for all three loaded objects, since every create2DAsync call in Awake
    /// passes this slot.
    /// </summary>
    [SerializeField]
    protected GameObject baseLinkSlot;

    [SerializeField]
    protected GameObject buddyLinkSlot;

    protected GameObject baseCardObject;
    protected GameObject baseSphereObject;
    protected GameObject baseBuddyObject;

    /// <summary>
    /// Destroys each loaded preview that exists and clears its field, then runs the base cleanup
    /// last.
    /// </summary>
    protected override void OnDestroy()
    {
        if (baseCardObject != null)
        {
            Destroy(baseCardObject);
            baseCardObject = null;
        }

        if (baseSphereObject != null)
        {
            Destroy(baseSphereObject);
            baseSphereObject = null;
        }

        if (baseBuddyObject != null)
        {
            Destroy(baseBuddyObject);
            baseBuddyObject = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// The three loads finish in any order, so UpdateBaseCard checks that the object it needs
    /// exists before using it.
    /// </summary>
    protected virtual void Awake()
    {
        // カード生成(ベースカード・強化に使うカード)
        UIMgr.create2DAsync("Card/Card10_00",
        baseLinkSlot.transform,
        (GameObject a) =>
        {
            // A failed load leaves the field null, so UpdateBaseCard keeps storing the id instead
            // of showing this kind.
            if (a == null)
            {
                return;
            }

            baseCardObject = a;
            // Starts hidden until UpdateBaseCard picks the card kind.
            baseCardObject.SetActive(false);

            // Turns off every collider on the preview so it takes no touches.
            Collider[] colliders = baseCardObject.GetComponents<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }

            {
                ui.common.CardImage img = null;
                img = a.GetComponent<ui.common.CardImage>();
                // The renderer is created once here; UpdateCardRenderer only refreshes it
                // afterwards.
                if (img != null)
                    img.CreateRenderer(null);
            }

            // Replays an id stored before this load finished. The field is cleared before the call
            // so that a second deferral stores the id again. For example, a stored 42 becomes 0
            // and then goes to UpdateBaseCard(42).
            if (m_base_uniqid != (long)0)
            {
                long pending_uniqid = m_base_uniqid;
                m_base_uniqid = (long)0;
                UpdateBaseCard(pending_uniqid);
            }

            return;
        }, this);

        UIMgr.create2DAsync("Sphere/Sphere10_00",
            baseLinkSlot.transform,
            (GameObject a) =>
            {
                if (a == null)
                {
                    return;
                }

                baseSphereObject = a;
                baseSphereObject.SetActive(false);

                Collider[] colliders = baseSphereObject.GetComponents<Collider>();
                foreach (Collider collider in colliders)
                {
                    collider.enabled = false;
                }

                return;
            }, this);

        UIMgr.create2DAsync("Buddy/Buddy10_00",
            baseLinkSlot.transform,
            (GameObject a) =>
            {
                if (a == null)
                {
                    return;
                }

                baseBuddyObject = a;
                baseBuddyObject.SetActive(false);

                Collider[] colliders = baseBuddyObject.GetComponents<Collider>();
                foreach (Collider collider in colliders)
                {
                    collider.enabled = false;
                }

                return;
            }, this);
    }

    /// <summary>
    /// Id waiting for its object to finish loading; 0 means nothing is waiting.
    /// </summary>
    protected long m_base_uniqid;

    public virtual void UpdateBaseCard(long base_uniqid)
    {
        // Zero means no base is selected, so every loaded preview is hidden and nothing is stored.
        if (base_uniqid == 0)
        {
            // 強化対象カードが無い場合は、ベースカードを非表示
            if(baseCardObject != null)
                baseCardObject.SetActive (false);
            if (baseSphereObject != null)
                baseSphereObject.SetActive (false);
            if (baseBuddyObject != null)
                baseBuddyObject.SetActive (false);
            return;
        }

        // With no data pool, returns without showing or storing anything.
        CardFusionDataPool pool = TSingleton<CardFusionDataPool>.Instance;
        if ( pool == null )
            return;

        // cannot update image right now and should wait for spawn
        switch (pool.BaseType)
        {
            // Sphere base
            case global::fusion.CardFusionDataPool.BASE_TYPE.SPHERE:
                // The sphere object is not loaded yet, so the id is kept for later.
                if (baseSphereObject == null)
                {
                    m_base_uniqid = base_uniqid;
                    return;
                }
                updateBaseSphrObject (base_uniqid);
                break;
            // Buddy base
            case global::fusion.CardFusionDataPool.BASE_TYPE.BUDDY:
                if (baseBuddyObject == null)
                {
                    m_base_uniqid = base_uniqid;
                    return;
                }
                updateBaseBuddyObject (base_uniqid);
                break;
            // Card base
            default:
                if (baseCardObject == null)
                {
                    m_base_uniqid = base_uniqid;
                    return;
                }
                updateBaseCardObject (base_uniqid);
                break;
        }
    }

    /// <summary>
    /// Shows the card, hides the sphere and buddy, and passes the CardMgr lookup straight to the
    /// icon. Callers must make sure baseCardObject exists first.
    /// </summary>
    private void updateBaseCardObject (long base_uniqid)
    {
        baseCardObject.SetActive(true);
        // Unity's bool test on an object is false for null and for destroyed objects.
        if (baseSphereObject)
            baseSphereObject.SetActive(false);
        if (baseBuddyObject)
            baseBuddyObject.SetActive(false);

        CardInfo card_info = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID(base_uniqid);
        baseCardObject.GetComponent<CardIcon10_00>().setDataFromCardInfo(card_info);

        return;
    }

    /// <summary>
    /// Same pattern as the card path, but for the sphere object and its sphere info.
    /// </summary>
    private void updateBaseSphrObject( long base_uniqid )
    {
        if (baseCardObject)
            baseCardObject.SetActive(false);
        baseSphereObject.SetActive(true);
        if (baseBuddyObject)
            baseBuddyObject.SetActive(false);

        SphrInfo sphr_info = TSingleton<CardMgr>.Instance.GetSphereInfo(base_uniqid);
        baseSphereObject.GetComponent<Sphere10_00>().setDataFromSphrInfo(sphr_info);

        return;
    }

    /// <summary>
    /// Same pattern, for the buddy object and its buddy info.
    /// </summary>
    private void updateBaseBuddyObject(long base_uniqid)
    {
        if (baseCardObject)
            baseCardObject.SetActive(false);
        if (baseSphereObject)
            baseSphereObject.SetActive(false);
        baseBuddyObject.SetActive(true);

        BuddyInfo card_info = TSingleton<CardMgr>.Instance.GetBuddyInfo(base_uniqid);
        baseBuddyObject.GetComponent<BuddyIcon10_00>().setDataFromBuddyInfo(card_info);

        return;
    }

    /// <summary>
    /// Refreshes the card renderer only while the card preview is the one shown.
    /// </summary>
    public void UpdateCardRenderer()
    {
        if (baseCardObject != null && baseCardObject.activeSelf)
        {
            ui.common.CardImage img = null;
            img = baseCardObject.GetComponent<ui.common.CardImage>();
            if (img != null)
                img.UpdateRenderer();
        }
    }
}
