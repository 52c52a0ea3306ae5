/*
 * Drives the experience-fusion screen for a base card, sphere or buddy, reading the current
 * selection from the shared CardFusionDataPool singleton. Initialize loads a hidden error window.
 * Open plays the in-animations and, once they finish, marks the screen open and calls UpdateUI,
 * which fills the base, material, experience, fame and money displays from the pool. IsFusionable
 * validates the pool and opens the error window on failure, and SendFusionInfo then picks a
 * request by the base's kind and subscribes one reply handler. On success each handler syncs gold
 * and stock with the reply, trims and clears the pool, and moves to the fusion result scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using card;
using proto;
using fusion;
using global::ui.common;


/// <summary>経験値合成UI</summary>
[System.Serializable]
class ExpFusionUI : FusionBaseUI
{
    /// <summary>
    /// Shared side, money and back-button animations plus the fusion-menu switch, opened and closed
    /// together with this screen.
    /// </summary>
    [SerializeField] FusionCommonUI commonUI;
    /// <summary>
    /// Its playback decides when the screen counts as open, because WaitInAnimation waits for it to
    /// stop.
    /// </summary>
    [SerializeField] Animation baseSelectAnimation;
    [SerializeField] Animation fameDispAnimation;
    [SerializeField] BaseCardUpdater baseCardUpdater;
    [SerializeField] MaterialCardUpdater materialUpdater;
    [SerializeField] ExpDisplayUpdater expUpdater;
    [SerializeField] MoneyDisplayUpdater moneyUpdater;
    [SerializeField] FameDisplayUpdater fameUpdater;
    [SerializeField] public ExpFusionBaseSlot baseSlot;

    /// <summary>エラー時のダイアログ</summary>
    ui.cmn.CmnWindow06 errorWindow;



    #region 初期化
    /// <summary>初期化</summary>
    public override bool Initialize()
    {
        // The window loads asynchronously, so Initialize returns true before errorWindow is
        // assigned. If the callback receives a null object it returns early, errorWindow stays
        // null, and IsFusionable later depends on it.
        UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
            if(obj == null) {
                return;
            }
            errorWindow = obj.GetComponent<ui.cmn.CmnWindow06>();
            errorWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
            errorWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
            // The single center button only closes the window, so a failed check informs the user
            // and leaves the selection as it was.
            errorWindow.onCenterButtonFunc += () => {
                errorWindow.Close();
            };
            // Created hidden; IsFusionable shows it when a check fails.
            obj.SetActive(false);
        }, this);

        return true;
    }

    public override void Release()
    {
        if(errorWindow != null) {
            // Destroys the loaded window and clears the reference, so a second Release does
            // nothing.
            GameObject.Destroy(errorWindow.gameObject);
            errorWindow = null;
        }
    }

    public override void Open()
    {
        // Unlike the base Open, this does not set IsOpen; WaitInAnimation sets it only after the
        // base-select animation ends.
        PlayInAnimation();
    }

    public override void Close(bool immediate = false)
    {
        // IsOpen drops at once, before the out-animation plays.
        IsOpen = false;
        PlayOutAnimation(immediate);
    }

    /// <summary>
    /// Passes through to the base card display; does nothing if no updater is assigned.
    /// </summary>
    public void UpdateCardRenderer()
    {
        if(baseCardUpdater != null) {
            baseCardUpdater.UpdateCardRenderer();
        }
    }
    #endregion

    #region Animation
    protected override void PlayInAnimation()
    {
        commonUI.Open();
        commonUI.OpenFusionMenu();

        fameDispAnimation.Play("Cmn_Std_In02_00");
        baseSelectAnimation.Play("Cmn_Std_In01_00");
        // FusionBaseUI is not a MonoBehaviour, so the coroutine is started on baseCardUpdater and
        // stops if that object is deactivated or destroyed.
        baseCardUpdater.StartCoroutine(WaitInAnimation());
    }

    /// <summary>
    /// Polls once per frame until the animation stops, then marks the screen open and refreshes it,
    /// so on this path UpdateUI runs only after the in-animation ends.
    /// </summary>
    IEnumerator WaitInAnimation()
    {
        while(baseSelectAnimation.isPlaying) yield return null;
        IsOpen = true;
        UpdateUI();
    }

    protected override void PlayOutAnimation(bool immediate)
    {
        commonUI.Close();
        commonUI.CloseFusionMenu();

        fameDispAnimation.Play("Cmn_Std_Out02_00");
        baseSelectAnimation.Play("Cmn_Std_Out01_00");
        baseCardUpdater.StartCoroutine(WaitOutAnimation());
    }

    IEnumerator WaitOutAnimation()
    {
        while(baseSelectAnimation.isPlaying) yield return null;
    }
    #endregion


    #region 表示の更新系
    /// <summary>
    /// Rebuilds every display from the pool on each call: icons first, then the predicted
    /// experience (and fame for card bases), then the price, and finally the material icons are
    /// forced into level view.
    /// </summary>
    public override void UpdateUI()
    {
        CardFusionDataPool pool = CardFusionDataPool.ins;
        long               baseCardUniqID = pool.ExpBaseUniqueID;
        // The four arrays are parallel: index i in each refers to the same entry of
        // ExpMaterialList.
        long[]             materialUniqIDs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data) => { return data.uniqid; }));
        int[]              materialCardIDs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data) => { return data.cardId; }));
        // Holds 1 for each sphere material and 0 for anything else; the next array marks buddies
        // the same way.
        int[]              materialCardRankings = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data) => { return data.isSphere ? 1 : 0; }));
        int[]              materialCardInputTypes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data) => { return data.isBuddy ? 1 : 0; }));

        baseCardUpdater.UpdateBaseCard(baseCardUniqID);
        materialUpdater.UpdateMaterial(
            baseCardUniqID,
            materialUniqIDs,
            materialCardIDs,
            materialCardRankings,
            materialCardInputTypes);

        // 今後の予測レベル, 経験値表示
        var cardMgr = CardMgr.inst;
        var materialCardInfos = new List<CardInfo>();
        var materialSphereInfos = new List<SphrInfo>();
        var materialEunitInfos = new List<BuddyInfo>();
        // Sorts the materials into three lists by kind. isCard is tested first, so an entry is
        // added to at most one list, and an entry with no flag set is left out of the prediction.
        for(int i = 0, max = pool.ExpMaterialList.Count; i < max; ++i) {
            var data = pool.ExpMaterialList[i];
            if(data.isCard) {
                CardInfo materialCardInfo = CardUtility.GetCardInfoFromID(data.uniqid, data.cardId);
                materialCardInfos.Add(materialCardInfo);
            } else if(data.isSphere) {
                SphrInfo materialSphereInfo = CardMgr.inst.GetSphereInfo(data.uniqid);
                materialSphereInfos.Add(materialSphereInfo);
            } else if(data.isBuddy) {
                BuddyInfo materialEunitInfo = CardMgr.inst.GetBuddyInfo(data.uniqid);
                materialEunitInfos.Add(materialEunitInfo);
            }
        }

        // The fame display is active only when pool.IsCard is set, and only the default branch
        // below refreshes it.
        fameUpdater.gameObject.SetActive(pool.IsCard);

        // Sphere bases are shown against card and sphere materials, and buddy bases against card
        // and buddy materials. Any other base type is treated as a card and sees card materials
        // only.
        switch (pool.BaseType) {
        case CardFusionDataPool.BASE_TYPE.SPHERE: {
            SphrInfo baseCardInfo = cardMgr.GetSphereInfo(baseCardUniqID);
            expUpdater.UpdateDisp(baseCardInfo, materialCardInfos.ToArray(), materialSphereInfos.ToArray());
        } break;
        case CardFusionDataPool.BASE_TYPE.BUDDY: {
            BuddyInfo baseCardInfo = cardMgr.GetBuddyInfo(baseCardUniqID);
            expUpdater.UpdateDisp(baseCardInfo, materialCardInfos.ToArray(), materialEunitInfos.ToArray());
        } break;
        default: {
            CardInfo baseCardInfo = cardMgr.GetCardInfoFromUniqID(baseCardUniqID);
            expUpdater.UpdateDisp(baseCardInfo, materialCardInfos.ToArray());
            // The fame gain is computed from the card materials alone and passed, together with
            // the base card info, to the fame display.
            fameUpdater.UpdateFameDisplay(baseCardInfo, FusionCalculator.CalcAddFame(baseCardInfo, materialCardInfos.ToArray()));
        } break;
        }

        // Buddy pricing has its own formula, while the card and sphere price also takes whether
        // the base is a sphere.
        if(pool.IsBuddy) {
            // The price depends only on the base and the number of materials. For example, three
            // selected materials pass 3, whatever their kinds.
            moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcBuddyExpPrice(baseCardUniqID, materialUniqIDs.Length));
        }
        else {
            moneyUpdater.UpdateMoneyDisp(FusionCalculator.CalcExpPrice(baseCardUniqID, materialUniqIDs.Length, pool.IsSphere));
        }
        // Any view mode chosen through ChangeViewMode is reset to Level on every refresh.
        materialUpdater.ChangeViewMode(CardIcon20_00.ViewMode.Level);
    }

    public override void ChangeViewMode(CardIcon20_00.ViewMode viewMode)
    {
        materialUpdater.ChangeViewMode(viewMode);
    }
    #endregion

    /// <summary>
    /// Appends one message for each warning kind present, in this fixed order whatever the list's
    /// order, and a duplicate in the list adds nothing extra. An empty list yields an empty string,
    /// which DecorateWarningText returns unchanged.
    /// </summary>
    public override string CreateWarningText(List<WarningType> warnings)
    {
        string text = string.Empty;
        if(warnings.Contains(WarningType.ExistSR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 1));
        }
        if(warnings.Contains(WarningType.ExistUR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 2));
        }
        if(warnings.Contains(WarningType.ExistMR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 3));
        }
        if(warnings.Contains(WarningType.ExistMMR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 4));
        }
        if(warnings.Contains(WarningType.ExistSphereR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 0));
        }
        if(warnings.Contains(WarningType.ExistSphereMR)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 1, 1));
        }
        if(warnings.Contains(WarningType.Level)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 0, 0));
        }
        if(warnings.Contains(WarningType.LimitCount)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 2, 0));
        }
        if(warnings.Contains(WarningType.OverExp)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 200));
        }
        if(warnings.Contains(WarningType.ExpOverFame)) {
            text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 201));
        }
        return DecorateWarningText(text);
    }


    #region 合成送信
    /// <summary>合成送信: the base's kind picks the request; each reply handler is subscribed for this one send.</summary>
    public override void SendFusionInfo()
    {
        var pool = CardFusionDataPool.ins;
        var list = pool.ExpMaterialList;
        // Called before subscribing, so the handler added below is not affected by it.
        CardFusionSender.ClearEvent();
        switch (pool.BaseType) {
        case CardFusionDataPool.BASE_TYPE.SPHERE:
            CardFusionSender.sphereExpFusionReceiveFunc += OnSphereExpFusionReceive;
            // Each material becomes one input with num 1. A sphere is sent as SPHR with its unique
            // ID; anything else is sent as CARD_STACK with its card ID.
            CardFusionSender.SphereExpFusionSend(pool.ExpBaseUniqueID, list.Select(d => new SphrFusionInput { input_type = (int)(d.isSphere ? SPHR_FUSION_INPUT_TYPE.SPHR : SPHR_FUSION_INPUT_TYPE.CARD_STACK), id = d.isSphere ? d.uniqid : d.cardId, num = 1 }).ToArray());
            break;
        case CardFusionDataPool.BASE_TYPE.BUDDY:
            CardFusionSender.buddyExpFusionReceiveFunc += OnBuddyExpFusionReceive;
            // Buddy materials go as BUDDY. Other entries go as CARD when their unique ID is
            // nonzero and as CARD_STACK when it is 0. The id sent is the unique ID when nonzero,
            // otherwise the card ID; for example, uniqid 0 with cardId 300 sends CARD_STACK 300.
            CardFusionSender.BuddyExpFusionSend(pool.ExpBaseUniqueID, list.Select(d => new BuddyFusionInput { input_type = (int)(d.isBuddy ? BUDDY_FUSION_INPUT_TYPE.BUDDY : d.uniqid != 0 ? BUDDY_FUSION_INPUT_TYPE.CARD : BUDDY_FUSION_INPUT_TYPE.CARD_STACK), id = d.uniqid != 0 ? d.uniqid : d.cardId, num = 1 }).ToArray());
            break;
        default:
            CardFusionSender.expFusionReceiveFunc += OnExpFusionReceive;
            var warehouse = CardWarehouseMgr.inst;
            // Splits the materials into three arrays: unique IDs not found in the warehouse,
            // unique IDs found there, and card IDs of entries whose unique ID is 0. For example,
            // uniqid 5 (not in the warehouse), uniqid 7 (in the warehouse) and an entry with
            // uniqid 0 and cardId 300 send [5], [7] and [300].
            CardFusionSender.ExpFusionSend(pool.ExpBaseUniqueID, list.Where(d => d.uniqid != 0 && warehouse.GetCardInfoFromUniqID(d.uniqid) == null).Select(d => d.uniqid).ToArray(),
                list.Where(d => d.uniqid != 0 && warehouse.GetCardInfoFromUniqID(d.uniqid) != null).Select(d => d.uniqid).ToArray(), list.Where(d => d.uniqid == 0).Select(d => d.cardId).ToArray());
            break;
        }
    }

    void OnSphereExpFusionReceive(SphrFusion2ReceiveData receiveData, proto.CommonReceiveData commonData)
    {
        var receive_data = receiveData;
        // Unsubscribed before the result check, so an error reply also detaches the handler.
        CardFusionSender.sphereExpFusionReceiveFunc -= OnSphereExpFusionReceive;
        if(commonData.res_code != 0) {
            // On a nonzero result code the error dialog sends the user to the title, and the pool
            // is left as it was.
            DialogMgr.ins.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        var cardMgr = CardMgr.inst;
        var pool = CardFusionDataPool.ins;
        pool.ResultFusionResultType = FusionResultType.SphereExp;
        // 素材を削除&所持カード数減らす
        if(receive_data.back_uniqids != null) {
            // Each sphere ID the server returned removes its first matching material, so returned
            // materials are neither counted nor deleted from the warehouse below. IDs not in the
            // list are skipped.
            for(int i = 0; i < receive_data.back_uniqids.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isSphere && s.uniqid == receive_data.back_uniqids[i] && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        if(receive_data.back_stack_cards != null) {
            // Stack cards are matched by card ID, and each returned element removes one entry.
            for(int i = 0; i < receive_data.back_stack_cards.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isCard && s.cardId == receive_data.back_stack_cards[i].cardid && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        GameMgr.inst.user_info.gold = receive_data.gold;
        {
            var warehouseMgr = CardWarehouseMgr.inst;
            int removeNum = 0;
            pool.SphereFusionReceiveData = receive_data;
            // The pre-fusion sphere is cloned before updateSphrInfo overwrites it with the reply;
            // swapping these two lines would store the new state as the result snapshot.
            pool.ResultSphereInfo = CardUtility.CloneSphrInfo(cardMgr.GetSphereInfo(pool.ExpBaseUniqueID));
            CardMgr.inst.updateSphrInfo(pool.SphereFusionReceiveData.base_sphr);
            // Counts only the consumed materials, because returned ones were removed above.
            pool.ResultMaterialCount = pool.ExpMaterialList.Count;
            // Consumed materials found in the warehouse are deleted there, and the container count
            // drops by that number. For example, two warehouse materials out of four lower
            // card_container_num by 2.
            foreach(var fusionData in pool.ExpMaterialList) {
                long uniqID = fusionData.uniqid;
                if(warehouseMgr.GetCardInfoFromUniqID(uniqID) != null) {
                    warehouseMgr.RemoveCardInfo(uniqID);
                    ++removeNum;
                }
            }
            GameMgr.inst.user_info.card_container_num -= removeNum;
        }
        // The base stays selected only while it can still level, so a sphere at max_level is
        // cleared. On success the materials are cleared either way.
        if(!IsRemainingBaseSphere(receive_data.base_sphr)) {
            pool.ClearExpBaseArray();
        }
        pool.ClearExpMaterialArray();

        scene.SimpleSceneMgr.inst.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDFUSIONRESULT, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
    }


    void OnExpFusionReceive(CardFusion2ReceiveData receiveData, proto.CommonReceiveData commonData)
    {
        var receive_data = receiveData;

        // Delegate
        CardFusionSender.expFusionReceiveFunc -= OnExpFusionReceive;
        // On error the handler is already detached, and the dialog sends the user to the title.
        if(commonData.res_code != 0) {
            DialogMgr.ins.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        var pool = CardFusionDataPool.ins;
        pool.ResultFusionResultType = FusionResultType.Exp;

        // 素材を削除&所持カード数減らす
        if(receive_data.back_uniqids != null) {
            // Removes returned cards, matched by unique ID, before consumption is counted.
            for(int i = 0; i < receive_data.back_uniqids.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isCard && s.uniqid == receive_data.back_uniqids[i] && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        if(receive_data.back_container_uniqids != null) {
            // Container cards the server returned are dropped the same way, so they are not
            // deleted from the warehouse below.
            for(int i = 0; i < receive_data.back_container_uniqids.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isCard && s.uniqid == receive_data.back_container_uniqids[i] && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        if(receive_data.back_stack_cards != null) {
            // Stack cards are matched by card ID, one entry per returned element.
            for(int i = 0; i < receive_data.back_stack_cards.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isCard && s.cardId == receive_data.back_stack_cards[i].cardid && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        // Card count and gold are overwritten with the reply's values rather than adjusted.
        GameMgr.inst.user_info.card_num = receive_data.card_num;
        GameMgr.inst.user_info.gold = receive_data.gold;
        {
            var warehouseMgr = CardWarehouseMgr.inst;
            int removeNum = 0;
            pool.CardFusionReceiveData = receive_data;
            // Unlike the sphere and buddy paths, no pre-fusion copy is kept; the base card is
            // updated in place from result_card.
            CardMgr.inst.updateCardInfo(pool.CardFusionReceiveData.result_card.card);
            pool.ResultMaterialCount = pool.ExpMaterialList.Count;
            foreach(var fusionData in pool.ExpMaterialList) {
                long uniqID = fusionData.uniqid;
                if(warehouseMgr.GetCardInfoFromUniqID(uniqID) != null) {
                    warehouseMgr.RemoveCardInfo(uniqID);
                    ++removeNum;
                }
            }
            GameMgr.inst.user_info.card_container_num -= removeNum;
        }
        // A card at max level and max fame is cleared from the base selection; otherwise it stays
        // selected for another fusion.
        if(!IsRemainingBaseCard(receive_data.result_card.card)) {
            pool.ClearExpBaseArray();
        }
        pool.ClearExpMaterialArray();

        scene.SimpleSceneMgr.inst.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDFUSIONRESULT, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
    }

    void OnBuddyExpFusionReceive(BuddyFusionReceiveData receiveData, CommonReceiveData commonData)
    {
        var receive_data = receiveData;
        // Detached before the result check, like the other handlers.
        CardFusionSender.buddyExpFusionReceiveFunc -= OnBuddyExpFusionReceive;
        if(commonData.res_code != 0) {
            DialogMgr.ins.openErrorDialogDefault(ref commonData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }
        var cardMgr = CardMgr.inst;
        var pool = CardFusionDataPool.ins;
        pool.ResultFusionResultType = FusionResultType.BuddyExp;
        // 素材を削除&所持カード数減らす
        if(receive_data.back_buddy_uniqids != null) {
            // Returned buddies are matched by unique ID; returned stack cards below are matched by
            // card ID.
            for(int i = 0; i < receive_data.back_buddy_uniqids.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isBuddy && s.uniqid == receive_data.back_buddy_uniqids[i] && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        if(receive_data.back_stack_cards != null) {
            for(int i = 0; i < receive_data.back_stack_cards.Length; ++i) {
                int fusionIndex = pool.ExpMaterialList.FindIndex(s => s.isCard && s.cardId == receive_data.back_stack_cards[i].cardid && true);
                if(fusionIndex < 0) {
                    continue;
                }
                pool.ExpMaterialList.RemoveAt(fusionIndex);
            }
        }
        GameMgr.inst.user_info.gold = receive_data.gold;
        pool.BuddyFusionReceiveData = receive_data;
        // The buddy is cloned before updateBuddyInfo applies base_buddy, so the result scene keeps
        // the pre-fusion state.
        pool.ResultBuddyInfo = CardUtility.CloneBuddyInfo(cardMgr.GetBuddyInfo(pool.ExpBaseUniqueID));
        CardMgr.inst.updateBuddyInfo(pool.BuddyFusionReceiveData.base_buddy);
        // This path does no warehouse cleanup and no container count change; it only records how
        // many materials were consumed.
        pool.ResultMaterialCount = pool.ExpMaterialList.Count;
        if(!IsRemainingBaseBuddy(receive_data.base_buddy)) {
            pool.ClearExpBaseArray();
        }
        pool.ClearExpMaterialArray();

        scene.SimpleSceneMgr.inst.pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDFUSIONRESULT, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
    }
    #endregion


    /// <summary>合成可能かチェック</summary>
    public override bool IsFusionable()
    {
        // Buddy bases use their own check. Other bases pass IsSphere, so a single check covers
        // both cards and spheres, and both checks receive only the materials' unique IDs.
        CardFusionDataPool pool = CardFusionDataPool.ins;
        long baseCardUniqID = pool.ExpBaseUniqueID;
        ErrorType error = ErrorType.None;
        if(pool.IsBuddy) {
            error = FusionChecker.IsBuddyExpFusionable(baseCardUniqID,System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data => data.uniqid))));
        }
        else{
			error = FusionChecker.IsExpFusionable(baseCardUniqID, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(pool.ExpMaterialList, (data => data.uniqid))), pool.IsSphere);
        }
        if(error != ErrorType.None) {
            // Relies on errorWindow having been loaded by Initialize; the returned bool tells the
            // caller whether to send.
            errorWindow.SetBodyText(GetErrorText(error));
            errorWindow.Open();
        }
        return error == ErrorType.None;
    }

    string GetErrorText(ErrorType error)
    {
        // LessUnlockNum inserts the required unlock count into its message. An error kind without
        // a case returns null.
        switch(error) {
        case ErrorType.LessTenType:
            return StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 50, 1));
        case ErrorType.LessUnlockNum:
            return StrTable.convTag(StrTable.format(StrTable.MAIN_ID.CARD_COMMON, 51, 1, GameMgr.inst.GetUnlockBurstArthurNum()));
        case ErrorType.NoMoney:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 0);
        case ErrorType.NoBase:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 1);
        case ErrorType.NoMaterial:
            return StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 100, 2);
        }
        return null;
    }

    public override void OpenFusionMenu()
    {
        commonUI.OpenFusionMenu();
    }

    public override void CloseFusionMenu()
    {
        commonUI.CloseFusionMenu();
    }

    public void SetVisibleFusionSelectButton(bool visible)
    {
    }

    bool IsRemainingBaseCard(CardInfo info)
    {
        // The base stays while it is below max level or, when its CSV row exists, below fame_max.
        // For example, level 80 of 80 with fame 3 of 5 keeps it, while a missing row at max level
        // clears it.
        CardCsvData baseCardData = TSingleton<CardDataContainer>.Instance.getCardCsvData(info.cardid);
        if(info.lv < info.lv_max) {
            return true;
        }
        if(baseCardData != null) {
            if(info.fame < baseCardData.fame_max) {
                return true;
            }
        }
        return false;
    }

    bool IsRemainingBaseSphere(SphrInfo info)
    {
        // Kept only while lv is below the sphere's max_level; for example, level 10 of 10 clears
        // it.
        SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(info.sphrid);
        if(info.lv < data.max_level) {
            return true;
        }
        return false;
    }

    bool IsRemainingBaseBuddy(BuddyInfo info)
    {
        // Only the level is compared; buddies have no fame condition.
        BuddyCsvData baseCardData = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(info.buddyid);
        if(info.lv < baseCardData.lv_max) {
            return true;
        }
        return false;
    }
}
