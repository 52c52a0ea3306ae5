/*
 * Shows one row of evolution-fusion material slots, where each slot can hold either a sphere icon
 * or a card icon, both loaded from prefabs under the same link slot. Awake starts one asynchronous
 * load of each icon kind per slot, and every completed load calls UpdateMaterialDisp, which
 * returns early until all icons of both kinds exist. The display then reads the shared
 * CardFusionDataPool singleton. With no evolution base, every slot shows placeholder text. For a
 * sphere base, SphereEvoDisp decides per slot between an owned sphere, a required sphere, a
 * required card and an empty slot.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 進化フュージョンのスフィアマテリアルエリアのアイテム
/// </summary>
public class EvoMaterialSphereUpdaterListItem : ui.common.DynamicPickerItem
{
    /// <summary>
    /// Parent transforms for the icons; their count sets the size of both icon arrays, and the
    /// label and back-object arrays are read with the same slot index, so they need at least as
    /// many entries.
    /// </summary>
    [SerializeField] private Transform[] materialSphereLinkSlots;
    [SerializeField] private UILabel[] materialSphereHaveLabels;
    [SerializeField] private GameObject[] materialSphereBackObject;
    // カードが入った場合のスロット
    private GameObject[] materialCardIconList;
    // スフィアが入った場合のスロット
    private GameObject[] materialSphereIconList;

    /// <summary>
    /// Destroys every icon object this item created and clears each reference before the base class
    /// tears down.
    /// </summary>
    protected override void OnDestroy()
    {
        // カード
        if (materialCardIconList != null)
        {
            for (int i = 0, c = materialCardIconList.Length; i < c; ++i)
            {
                if (materialCardIconList[i] != null)
                {
                    UnityEngine.Object.Destroy(materialCardIconList[i]);
                    materialCardIconList[i] = null;
                }
            }
        }

        // スフィア
        if (materialSphereIconList != null)
        {
            for (int i = 0, c = materialSphereIconList.Length; i < c; ++i)
            {
                if (materialSphereIconList[i] != null)
                {
                    UnityEngine.Object.Destroy(materialSphereIconList[i]);
                    materialSphereIconList[i] = null;
                }
            }
        }

        base.OnDestroy();
    }

    /// <summary>
    /// base.Awake runs first, and the arrays are sized before any load starts so the callbacks have
    /// a place to store their result.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 配列作成
        materialCardIconList = new GameObject[materialSphereLinkSlots.Length];
        materialSphereIconList = new GameObject[materialSphereLinkSlots.Length];

        // アイコン作成
        foreach (var d in materialCardIconList.Select((icon, i) => new { icon, index = i }))
        {
            // Copies the index into a local per iteration so each pair of callbacks writes into
            // its own slot.
            var index = d.index;
            UIMgr.create2DAsync("Card/Card20_00", materialSphereLinkSlots[index].transform, (obj) =>
            {
                // The result is stored even when it is null; UpdateMaterialDisp then keeps
                // returning early because that entry stays null.
                materialCardIconList[index] = obj;

                if (obj == null)
                {
                    return;
                }

                var cardIcon = obj.GetComponent<ui.common.CardIcon20_00>();

                if (cardIcon != null)
                {
                    cardIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                }

                // Colliders on the icon are turned off so the icon itself does not react to input.
                foreach (var collider in obj.GetComponents<Collider>())
                {
                    collider.enabled = false;
                }

                // Only the callback that completes last gets past the null checks in
                // UpdateMaterialDisp and actually draws the slots.
                UpdateMaterialDisp();
            }, this);

            // The sphere icon is created under the same slot transform as the card icon;
            // SphereEvoDisp later shows at most one of the two.
            UIMgr.create2DAsync("Sphere/Sphere20_00", materialSphereLinkSlots[index].transform, (obj) =>
            {
                materialSphereIconList[index] = obj;

                if (obj == null)
                {
                    return;
                }

                var sphereIcon = obj.GetComponent<ui.common.Sphere20_00>();

                if (sphereIcon != null)
                {
                    sphereIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                }

                foreach (var collider in obj.GetComponents<Collider>())
                {
                    collider.enabled = false;
                }

                UpdateMaterialDisp();
            }, this);
        }
    }

    /// <summary>
    /// Refreshes the slots from the data pool on each item update and always reports success.
    /// </summary>
    protected override bool updateItem()
    {
        UpdateMaterialDisp();
        return true;
    }

    /// <summary>
    /// Returns early until both icon arrays are fully loaded, so it can be called safely from every
    /// load callback.
    /// </summary>
    private void UpdateMaterialDisp()
    {
        if (materialSphereIconList == null ||
            materialSphereIconList.Any(obj => obj == null))
        {
            return;
        }

        if (materialCardIconList == null ||
            materialCardIconList.Any(obj => obj == null))
        {
            return;
        }

        var dataPool = TSingleton<fusion.CardFusionDataPool>.Instance;
        if (dataPool == null)
        {
            return;
        }

        // A base unique ID of zero means no evolution base is selected: each sphere icon is hidden
        // and its label and background show the common placeholder string.
        if (dataPool.EvoBaseUniqueID == 0)
        {
            foreach (var d in materialSphereIconList.Select((icon, index) => new { icon, index }))
            {
                if (d.icon == null)
                {
                    break;
                }

                d.icon.SetActive(false);
                materialSphereHaveLabels[d.index].gameObject.SetActive(true);
                materialSphereHaveLabels[d.index].text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                materialSphereBackObject[d.index].SetActive(true);
            }

            return;
        }

        // Any base that is not a sphere leaves the slots as they are.
        if (dataPool.IsSphere == true)
        {
            SphereEvoDisp();
        }
    }

    /// <summary>
    /// Reads all the material arrays from the data pool, then resolves each slot in order of
    /// precedence: an owned sphere's unique ID, then a required master ID, and otherwise the slot
    /// is hidden.
    /// </summary>
    private void SphereEvoDisp()
    {
        var dataPool = TSingleton<fusion.CardFusionDataPool>.Instance;
        var sphereUniqIDArray = dataPool.EvoMaterialUniqueIDArray;
        var sphereIDArray = dataPool.EvoMaterialSelectCardIDArray;
        var cardMgr = TSingleton<CardMgr>.Instance;
        var baseSphere = cardMgr.GetSphereInfo(dataPool.EvoBaseUniqueID);
        var baseSphereData = TSingleton<SphrContainer>.Instance.getData(baseSphere.sphrid);
        // Threshold for the label choice: a count of 1 or more uses format entry 1, and a lower
        // count uses entry 2.
        var limitCountLimit = 1;

        for (var i = 0; i < materialSphereIconList.Length; ++i)
        {
            // An owned sphere has been placed in this slot. It is shown by its unique ID, with its
            // lock state and deck-use mark.
            if (i < sphereUniqIDArray.Length && sphereUniqIDArray[i] != 0)
            {
                materialSphereIconList[i].SetActive(true);
                materialCardIconList[i].SetActive(false);

                var material = cardMgr.GetSphereInfo(sphereUniqIDArray[i]);
                var sphereIcon = materialSphereIconList[i].GetComponent<ui.common.Sphere20_00>();

                sphereIcon.setDataFromUniqID(sphereUniqIDArray[i]);

                var sameSphr = cardMgr.GetSphrInfoArrayFromSameSphrID(baseSphere.sphrid);
                var selectable = Mathf.Min(sameSphr?.Length ?? 0, CardUtility.MAX_STACK_CARD_NUM);
                // The count of spheres sharing the base's ID is capped at MAX_STACK_CARD_NUM and
                // then reduced by one, e.g. 3 matching spheres under the cap give 2, and none give
                // -1.
                selectable--;

                materialSphereHaveLabels[i].gameObject.SetActive(true);

                if (material.is_lock != 0)
                {
                    sphereIcon.setVisibleLockIcon(true);
                }
                else
                {
                    sphereIcon.setVisibleLockIcon(false);
                }

                sphereIcon.setFilterColor(false);
                // This branch always uses format entry 1, whatever the count.
                materialSphereHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 1, selectable);
                sphereIcon.setDeckSelectIconVisible(TSingleton<CardMgr>.Instance.isUseSphereDeck(material.uniqid, material.sphrid));
            }
            else if (i < sphereIDArray.Length && sphereIDArray[i] != 0)
            {
                var materialSphereData = TSingleton<SphrContainer>.Instance.getData(sphereIDArray[i]);
                var materialSphereID = dataPool.EvoMaterialSelectCardIDArray[i];

                // The required sphere belongs to the same family as the base (equal same_sphrid),
                // so it is drawn as a filtered sphere icon with no lock or deck mark.
                if (materialSphereData != null && baseSphereData.same_sphrid == materialSphereData.same_sphrid)
                {
                    var sphereIcon = materialSphereIconList[i].GetComponent<ui.common.Sphere20_00>();

                    var sameSphr = cardMgr.GetSphrInfoArrayFromSameSphrID(sphereIDArray[i]);
                    var selectable = Mathf.Min(sameSphr?.Length ?? 0, CardUtility.MAX_STACK_CARD_NUM);
                    selectable--;

                    materialSphereIconList[i].SetActive(true);
                    materialCardIconList[i].SetActive(false);
                    sphereIcon.setDataFromID(materialSphereID);
                    sphereIcon.setFilterColor(true);
                    sphereIcon.setVisibleLockIcon(false);
                    sphereIcon.setDeckSelectIconVisible(false);
                    materialSphereHaveLabels[i].gameObject.SetActive(true);
                    // Example: if exactly one sphere shares the required ID, selectable becomes 0,
                    // which is below limitCountLimit, so format entry 2 is used.
                    materialSphereHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, selectable >= limitCountLimit ? 1 : 2, selectable);
                }
                else
                {
                    // Otherwise the requirement is shown as a card icon built from the same master
                    // ID.
                    var cardIcon = materialCardIconList[i].GetComponent<ui.common.CardIcon20_00>();
                    // Starts from the number of cards the player holds with the required ID.
                    var Selectable = cardMgr.GetCardNum(dataPool.EvoMaterialSelectCardIDArray[i]);
                    var allNowNum = i < dataPool.EvoMaterialCardIDArray.Length ? dataPool.EvoMaterialCardIDArray[i] : 0;
                    materialSphereIconList[i].SetActive(false);
                    materialCardIconList[i].SetActive(true);
                    cardIcon.setDataFromID(materialSphereID);
                    // Compares the required master ID with the card ID placed in the slot, so the icon
                    // looks selectable only when they match.
                    cardIcon.setSelectable(materialSphereID == allNowNum);
                    cardIcon.setSelectIconVisible(false);
                    cardIcon.setDeckSelectIconVisible(false);

                    // When the required ID equals the base sphere's own ID, one is subtracted from
                    // the count, e.g. 2 held becomes 1.
                    if (cardMgr.GetSphereInfo(dataPool.EvoBaseUniqueID).sphrid == materialSphereID)
                    {
                        Selectable--;
                    }

                    materialSphereHaveLabels[i].gameObject.SetActive(true);
                    materialSphereHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, Selectable >= limitCountLimit ? 1 : 2, Selectable);
                }
            }
            else
            {
                // No owned sphere and no requirement for this slot, so both icons and the label
                // are hidden.
                materialSphereIconList[i].SetActive(false);
                materialCardIconList[i].SetActive(false);
                materialSphereHaveLabels[i].gameObject.SetActive(false);
            }

            // Every slot that SphereEvoDisp handles hides its background object, whichever branch
            // ran.
            materialSphereBackObject[i].SetActive(false);
        }
    }
}
