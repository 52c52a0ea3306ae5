/*
 * Shows the evolution material slots for one picker row, where each slot holds a card icon and a
 * buddy icon that Awake loads asynchronously into the serialized link slots. Each load callback,
 * and every updateItem call from the picker, runs UpdateMaterialDisp, which does nothing until
 * every icon exists. It then reads the shared CardFusionDataPool singleton and either shows
 * placeholder labels when no base is chosen, or fills each slot for buddy evolution. OnDestroy
 * destroys the loaded icons.
 */
using UnityEngine;
using System;
using System.Linq;
using ui.common;

using CardPool = TSingleton<CardMgr>;
using CardFusionDataPool = fusion.CardFusionDataPool;

public class EvoMaterialBuddyUpdaterListItem : DynamicPickerItem
{
    /// <summary>
    /// The four serialized arrays are indexed by the same slot index, so the label and back-object
    /// arrays need at least as many entries as there are slots.
    /// </summary>
    [SerializeField] Transform[] materialCardLinkSlots;
    [SerializeField] Transform[] materialBuddyLinkSlots;
    [SerializeField] UILabel[] materialBuddyHaveLabels;
    [SerializeField] GameObject[] materialBuddyBackObject;

    /// <summary>
    /// These entries stay null until the matching async load callback stores its result, and
    /// UpdateMaterialDisp treats any null entry as "not ready yet".
    /// </summary>
    GameObject[] materialCardIconList;
    GameObject[] materialBuddyIconList;

    /// <summary>
    /// Destroys only the icons this item loaded, and clears each entry so that a later null check
    /// treats the icon as gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (materialCardIconList != null)
        {
            for (int i = 0, length = materialCardIconList.Length; i < length; i++)
            {
                if (materialCardIconList[i] != null)
                {
                    Destroy(materialCardIconList[i]);
                    materialCardIconList[i] = null;
                }
            }
        }
        if (materialBuddyIconList != null)
        {
            for (int i = 0, length = materialBuddyIconList.Length; i < length; i++)
            {
                if (materialBuddyIconList[i] != null)
                {
                    Destroy(materialBuddyIconList[i]);
                    materialBuddyIconList[i] = null;
                }

            }
        }
        base.OnDestroy();
    }

    protected override void Awake()
    {
        base.Awake();

        // Both icon arrays are sized here before any load starts, because the callbacks write into
        // them by index.
        materialCardIconList = new GameObject[this.materialCardLinkSlots.Length];
        materialBuddyIconList = new GameObject[this.materialBuddyLinkSlots.Length];

        // カードリストの生成.
        foreach (var cardItem in materialCardIconList.Select((a, i) => new { Index = i, Obj = a }))
        {
            // The loop runs over card slot indices and reuses the same index for the buddy slot,
            // so each callback writes into its own entry.
            int idx = cardItem.Index;
            UIMgr.create2DAsync("Card/Card20_00", this.materialCardLinkSlots[idx].transform, delegate (GameObject go)
            {
                // The result is stored even when it is null, and such a slot then stays empty and
                // keeps the display from being drawn.
                materialCardIconList[idx] = go;
                if (go == null)
                {
                    return;
                }

                CardIcon20_00 icon = go.GetComponent<CardIcon20_00>();
                if (icon != null)
                {
                    icon.viewMode = CardIcon20_00.ViewMode.None;
                }
                // pickerで使われる際のPickerControllerが代わりに、ジェスチャー周りを処理するのでcolliderはfalseに
                // そうしないと、ドラッグ座標が違う可能性が出るため
                var boxColliders = go.GetComponents<Collider>();
                foreach (var boxCollider in boxColliders)
                {
                    boxCollider.enabled = false;
                }
                // Loads finish in any order, so each callback tries to redraw, but the guards let
                // the draw go ahead only after both lists are completely filled.
                UpdateMaterialDisp();
            }, this);

            // バディリストの生成.
            UIMgr.create2DAsync("Buddy/Buddy20_00", this.materialBuddyLinkSlots[idx].transform, delegate (GameObject go)
            {
                materialBuddyIconList[idx] = go;
                if (go == null)
                {
                    return;
                }

                BuddyIcon20_00 buddyIcon = go.GetComponent<BuddyIcon20_00>();
                if (buddyIcon != null)
                {
                    buddyIcon.viewMode = CardIcon20_00.ViewMode.None;
                }
                // pickerで使われる際のPickerControllerが代わりに、ジェスチャー周りを処理するのでcolliderはfalseに
                // そうしないと、ドラッグ座標が違う可能性が出るため
                var boxColliders = go.GetComponents<Collider>();
                foreach (var boxCollider in boxColliders)
                {
                    boxCollider.enabled = false;
                }
                UpdateMaterialDisp();
            }, this);
        }
    }

    /// <summary>
    /// Redraws from the current pool state and always reports success to the picker.
    /// </summary>
    protected override bool updateItem()
    {
        // 表示更新.
        UpdateMaterialDisp();
        return true;
    }

    /// <summary>
    /// 素材の表示を更新.
    /// </summary>
    private void UpdateMaterialDisp()
    {
        if (materialBuddyIconList == null)
        {
            return;
        }
        // These null checks together mean the display is never drawn with icons still loading.
        if (materialBuddyIconList.Any(a => (a == null)))
        {
            return;
        }
        if (materialCardIconList == null)
        {
            return;
        }
        if (materialCardIconList.Any(a => (a == null)))
        {
            return;
        }

        CardFusionDataPool dataPool = TSingleton<CardFusionDataPool>.Instance;
        if (dataPool == null)
        {
            return;
        }

        // A base unique ID of 0 means no base is selected, so every buddy icon is hidden and its
        // label and back object show a common placeholder string; card icons are left as they are.
        if (dataPool.EvoBaseUniqueID == 0)
        {
            // ポインター空の場合.
            foreach (var item in materialBuddyIconList.Select((a, i) => new { Index = i, Obj = a }))
            {
                if (item.Obj == null) { break; }
                item.Obj.SetActive(false);
                materialBuddyHaveLabels[item.Index].gameObject.SetActive(true);
                materialBuddyHaveLabels[item.Index].text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                materialBuddyBackObject[item.Index].SetActive(true);
            }
        }
        else
        {
            // For a non-buddy evolution this item changes nothing, so the icons keep their earlier
            // state.
            if (dataPool.IsBuddy)
            {
                BuddyEvoDisp();
            }
        }
    }

    // バディ進化の場合.
    private void BuddyEvoDisp()
    {
        CardFusionDataPool dataPool = TSingleton<CardFusionDataPool>.Instance;
        // These arrays are read by slot index: a non-zero real unique ID takes precedence, and the
        // selected-ID array is checked only when the real entry is missing or 0.
        var materialArray = dataPool.EvoMaterialUniqueIDArray;
        var materialVirtualArray = dataPool.EvoMaterialSelectCardIDArray;
        CardMgr cardMgr = CardPool.Instance;
        proto.BuddyInfo baseBuddyInfo = cardMgr.GetBuddyInfo(dataPool.EvoBaseUniqueID);
        BuddyCsvData baseBuddyCSV = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(baseBuddyInfo.buddyid);
        for (int i = 0; i < materialBuddyIconList.Length; i++)
        {
            // This is the threshold that chooses between the two label string variants in the
            // branches below.
            int maxFusion = 1;


            if (i < materialArray.Length && materialArray[i] != 0)
            {
                materialBuddyIconList[i].SetActive(true);
                materialCardIconList[i].SetActive(false);
                // 素材にバディがいる場合.
                proto.BuddyInfo targetBuddyInfo = cardMgr.GetBuddyInfo(materialArray[i]);
                BuddyIcon20_00 materialBuddyIcon = materialBuddyIconList[i].GetComponent<BuddyIcon20_00>();
                materialBuddyIcon.setDataFromUniqID(materialArray[i]);
                // The count comes from owned buddies that share the base buddy's buddyid, not the
                // material's.
                proto.BuddyInfo[] sameCardID = cardMgr.GetBuddyInfoArrayFromSameBuddyID(baseBuddyInfo.buddyid);

                // 同じカードの数を調べる.
                int buddyHadNumAll = sameCardID != null ? sameCardID.Length : 0;
                // The owned count is capped at the stack limit and then reduced by one. For
                // example, owning 3 with a higher cap gives remain 2, and owning none gives -1.
                int remain = Mathf.Min(buddyHadNumAll, CardUtility.MAX_STACK_CARD_NUM);
                remain--;
                materialBuddyHaveLabels[i].gameObject.SetActive(true);

                materialBuddyIcon.setFilterColor(false);
                // A real material always uses string variant 1, whatever the value of remain.
                materialBuddyHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 1, remain);

                // 設定されている場合デッキに設定されていることを示す.
                materialBuddyIcon.setDeckSelectIconVisible(CardPool.Instance.isUseBuddyDeck(targetBuddyInfo.uniqid, targetBuddyInfo.buddyid) == true);
            }
            else if (i < materialVirtualArray.Length && materialVirtualArray[i] != 0)
            {
                BuddyCsvData virtualBuddy = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(materialVirtualArray[i]);

                // A selected ID is shown as a greyed buddy icon only when its same_cardid matches
                // the base buddy's. Any other selected ID, including one with no buddy CSV entry,
                // falls through to the card display.
                if (virtualBuddy != null && baseBuddyCSV.same_cardid == virtualBuddy.same_cardid)
                {
                    BuddyIcon20_00 materialBuddyIcon = materialBuddyIconList[i].GetComponent<BuddyIcon20_00>();
                    proto.BuddyInfo[] sameCardID = cardMgr.GetBuddyInfoArrayFromSameBuddyID(materialVirtualArray[i]);

                    // 同じカードの数を調べる.
                    int buddyHadNumAll = sameCardID != null ? sameCardID.Length : 0;
                    int remain = Mathf.Min(buddyHadNumAll, CardUtility.MAX_STACK_CARD_NUM);
                    remain--;
                    materialBuddyIconList[i].SetActive(true);
                    materialCardIconList[i].SetActive(false);
                    materialBuddyIcon.setDataFromID(materialVirtualArray[i]);
                    // 所持していないで、フィルターをかける.
                    materialBuddyIcon.setFilterColor(true);
                    materialBuddyIcon.setDeckSelectIconVisible(false);
                    materialBuddyHaveLabels[i].gameObject.SetActive(true);
                    // Variant 1 is used when remain is at least 1, otherwise variant 2. For
                    // example, owning one matching buddy gives 1 - 1 = 0, which shows variant 2.
                    materialBuddyHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, remain >= maxFusion ? 1 : 2, remain);
                }
                else
                {
                    CardIcon20_00 materialCardIcon = materialCardIconList[i].GetComponent<CardIcon20_00>();
                    int hadCardNum = cardMgr.GetCardNum(dataPool.EvoMaterialSelectCardIDArray[i]);
                    // A slot past the end of EvoMaterialCardIDArray gets 0. Materials reaching this branch are
                    // non-zero, so such a slot is never selectable.
                    int pointCardUID = i < dataPool.EvoMaterialCardIDArray.Length ? dataPool.EvoMaterialCardIDArray[i] : 0;

                    materialBuddyIconList[i].SetActive(false);
                    materialCardIconList[i].SetActive(true);
                    materialCardIcon.setDataFromID(materialVirtualArray[i]);
                    // The card can be selected only when the selected ID equals the card ID stored
                    // for the same slot.
                    materialCardIcon.setSelectable((materialVirtualArray[i] == pointCardUID));
                    materialCardIcon.setSelectIconVisible(false);
                    materialCardIcon.setDeckSelectIconVisible(false);
                    // When the base buddy's buddyid equals this slot's selected ID, the count
                    // drops by one before the variant is chosen. For example, a count of 1 becomes
                    // 0, which shows variant 2.
                    if (cardMgr.GetBuddyInfo(dataPool.EvoBaseUniqueID).buddyid == materialVirtualArray[i])
                    {
                        hadCardNum--;
                    }
                    materialBuddyHaveLabels[i].gameObject.SetActive(true);
                    materialBuddyHaveLabels[i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, hadCardNum >= maxFusion ? 1 : 2, hadCardNum);
                }
            }
            else
            {
                // A slot with no material and no selection hides both icons and its label.
                materialBuddyIconList[i].SetActive(false);
                materialCardIconList[i].SetActive(false);
                materialBuddyHaveLabels[i].gameObject.SetActive(false);
            }

            // In this mode every slot's back object is hidden, while the empty-base state shows
            // it.
            materialBuddyBackObject[i].SetActive(false);
        }
    }
}
