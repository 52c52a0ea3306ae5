/*
 * One list cell in the card inventory, showing a card icon whose badges and clickability depend on
 * the inventory mode held in the shared CardInventorySettings. Awake requests the icon prefab
 * asynchronously and, once it arrives, calls updateItem. updateItem maps this cell's m_index
 * through SelectedCardIndices into UserCardData to get a unique card id, then branches on
 * CurrentInventoryMode through SetCardIcon and IsSelectable. notifyClick repeats the selectability
 * check before handing the id to settings.CardSelectProcess and the row to m_Root. The pointer
 * notifications arm a long-press check that Update turns into m_Parent.OpenCardInfo.
 */
using UnityEngine;
using ui.common;
using fusion;
using System.Linq;

//=========================================================================================
/// <summary>
/// カードインベントリリストアイテム
/// </summary>
public class CardInventoryItem : DynamicListItem
{
    #region シリアライズ対象

    /// <summary>
    /// Parent transform under which both the card icon prefab and the evolution-mark effect are
    /// created.
    /// </summary>
    [SerializeField] private Transform m_CardIconDisp;
    /// <summary>
    /// Gates long-press tracking through IsCardInfoOpening and receives OpenCardInfo with this row
    /// when a long press fires.
    /// </summary>
    [SerializeField] private CardInventory m_Parent;
    /// <summary>
    /// Notified with this row through OnClickItem, only after a click passed the selectability
    /// check and settings were updated.
    /// </summary>
    [SerializeField] private CardInventoryUpdater m_Root;

    #endregion

    #region private変数

    /// <summary>
    /// Icon component found in the loaded prefab; it stays null until the asynchronous load
    /// succeeds, and updateItem does nothing while it is null.
    /// </summary>
    private ui.common.CardIcon20_00 m_CardIcon;
    private CardMgr m_cardMgr;

    /// <summary>
    /// Evolution-mark effect instance. It exists only in EvoBaseSelect mode for cards FusionChecker
    /// reports as evolvable, and is destroyed otherwise or when the cell is drawn in
    /// EvoMaterialSelect mode.
    /// </summary>
    private GameObject m_evolutionSparkle;

    /// <summary>
    /// Set on mouse-over while card info is opening; cleared by mouse-out, release, a fired long
    /// press, or a scroll that moves the pointer 10 units or more.
    /// </summary>
    private bool m_checkLongTap = false;
    /// <summary>
    /// Pointer position captured at mouse-over; notifyScroll compares it with the latest position
    /// to tell a drag from a hold.
    /// </summary>
    private Vector3 m_clickPos;
    /// <summary>
    /// Result of the latest selectability check, refreshed in both notifyClick and updateItem.
    /// </summary>
    private bool m_Seleted = true;

    #endregion

    /// <summary>
    /// The icon is created at runtime by the asynchronous load, so its GameObject is destroyed here
    /// before the base cleanup runs.
    /// </summary>
    protected override void OnDestroy()
    {
        if (m_CardIcon != null)
        {
            Destroy(m_CardIcon.gameObject);
            m_CardIcon = null;
        }

        base.OnDestroy();
    }

    protected override void Awake()
    {
        base.Awake();

        // When the prefab arrives, the callback disables every collider under this item, including
        // the icon's, then re-enables only m_boxcolider so input reaches the item itself. It then
        // calls updateItem, because earlier calls returned false while m_CardIcon was null.
        UIMgr.create2DAsync("Card/Card20_00", m_CardIconDisp, (go) =>
        {
            if (go == null)
            {
                return;
            }

            m_CardIcon = go.GetComponentInChildren<ui.common.CardIcon20_00>();

            //コライダー制御
            foreach (Collider col in this.gameObject.GetComponentsInChildren<Collider>())
            {
                col.enabled = false;
            }
            m_boxcolider.enabled = true;

            updateItem();

        }, this);

        // m_cardMgr is assigned only after the load is requested; updateItem returns false until
        // both it and m_CardIcon are set.
        m_cardMgr = ServiceLocator<CardMgr>.Instance;
    }

    private void Update()
    {
        if (!m_checkLongTap)
        {
            return;
        }
        // Fires after the press has lasted at least 0.3 seconds. Tracking is cleared in the same
        // step, so card info opens once per press and not on every frame.
        if (InputMgr.Instance.getPressTime() >= 0.3f)
        {
            m_Parent.OpenCardInfo(m_index);
            m_checkLongTap = false;
        }
    }
    //-------------------------------------------------------------------------------------

    #region 生成

    //-------------------------------------------------------------------------------------

    #region リスト

    /// <summary>
    /// 通知.クリック.
    /// </summary>
    public override void notifyClick(bool value)
    {
        if (value)
        {
            var settings = ServiceLocator<CardInventorySettings>.Instance;
            var selectedCardIndices = settings.SelectedCardIndices; // 選択されているカードのインデックスリスト
            var cardDatas = m_cardMgr.UserCardData; // カード情報
            // The row is translated twice. For example, with SelectedCardIndices [7, 3, 9], row 2
            // reads UserCardData[9] and takes its uniqid.
            long cardID = cardDatas[selectedCardIndices[(int)m_index]].uniqid; // 選択されたカードのユニークID
            // Selectability is recomputed from the current settings at click time. An unselectable
            // card ignores the click, so neither settings nor m_Root hears of it.
            m_Seleted = IsSelectable(settings.CurrentInventoryMode, cardID);
            if (!m_Seleted)
            {
                return;
            }
            // Settings are updated before m_Root is told about the row.
            settings.CardSelectProcess(cardID);
            m_Root.OnClickItem((int)m_index);
        }
    }

    /// <summary>
    /// 通知.マウスオーバー.
    /// </summary>
    public override void notifyMouseOver()
    {
        if (!m_Parent.IsCardInfoOpening)
        {
            return;
        }

        m_checkLongTap = true;

        m_clickPos = InputMgr.Instance.getLastPos(0);
    }

    /// <summary>
    /// 通知.マウスアウト
    /// </summary>
    public override void notifyMouseOut()
    {
        m_checkLongTap = false;
    }

    /// <summary>
    /// 通知.リリース.
    /// </summary>
    public override void notifyRelease(bool cancel)
    {
        m_checkLongTap = false;
    }

    /// <summary>
    /// 通知.スクロールが始まった.
    /// </summary>
    public override void notifyScroll()
    {
        base.notifyScroll();

        // Only a scroll while tracking and not pushing can cancel. A squared distance of 100 means
        // 10 units; a move of (6, 8) gives 36 + 64 = 100 and cancels.
        if (m_checkLongTap && !InputMgr.Instance.isPush())
        {
            if ((InputMgr.Instance.getLastPos(0) - m_clickPos).sqrMagnitude >= 100.0f)
            {
                m_checkLongTap = false;
            }
        }
    }

    #endregion

    #region プロテクト関数

    /// <summary>
    /// アイテムを作成.
    /// </summary>
    protected override bool updateItem()
    {
        // updateItem returns false without touching the icon until both the card manager and the
        // icon exist.
        if (m_cardMgr == null)
        {
            return false;
        }
        if (m_CardIcon == null)
        {
            return false;
        }

        var settings = ServiceLocator<CardInventorySettings>.Instance;
        var selectedCardIndices = settings.SelectedCardIndices; // 選択されているカードのインデックスリスト

        // Rows past the end of the selection list return false and leave the icon showing whatever
        // it held before.
        if(m_index >= selectedCardIndices.Count)
        {
            return false;
        }

        var cardDatas = m_cardMgr.UserCardData; // カード情報
        long cardID = cardDatas[selectedCardIndices[(int)m_index]].uniqid; // 選択されたカードのユニークID

        // Icon data must be set first, because SetExpMaterialSelectIconDisplay reads
        // m_CardIcon.CardInfoData and CardCsvData.
        m_CardIcon.setDataFromUniqID(cardID);

        SetCardIcon(cardID);

        m_Seleted = IsSelectable(settings.CurrentInventoryMode, cardID);

        m_CardIcon.setSelectable(m_Seleted);

        // The color filter is applied only to selectable cards when an exclusion list exists. It
        // is keyed by the card's position in UserCardData, not by this row.
        if (m_Seleted && settings.ExclusionIndexList != null)
        {
            m_CardIcon.setColorFilter(settings.ExclusionIndexList.Contains(selectedCardIndices[(int)m_index]));
        }

        return true;
    }

    /// <summary>
    /// カードインベントリモードに応じてカードアイコン表示を変更
    /// </summary>
    private void SetCardIcon(long cardID)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;

        // Modes without a case leave every badge as it was.
        switch (settings.CurrentInventoryMode)
        {
            case CardInventorySettings.InventoryMode.ExpBaseSelect:
                {
                    SetExpBaseSelectIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.SellSelect:
                {
                    SetSellSelectIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.Inventory:
                {
                    SetInventoryIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.MaterialSelect:
                {
                    SetExpMaterialSelectIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.EvoBaseSelect:
                {
                    SetEvoBaseSelectIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.EvoMaterialSelect:
                {
                    SetEvoMaterialSelectIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.DeckEdit:
                {
                    SetDeckAllEditIconDisplay(cardID);
                    break;
                }
            case CardInventorySettings.InventoryMode.DeckOneEdit:
                {
                    SetDeckOneEditIconDisplay(cardID);
                    break;
                }
        }
    }

    /// <summary>
    /// 強化カード選択時のアイコン表示
    /// </summary>
    private void SetExpBaseSelectIconDisplay(long cardID)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        m_CardIcon.setSameCardIconVisible(false);
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardID));

        // A selected card shows the select icon. Any other card hides it and gets its position
        // from settings.FindIndex.
        if (IsNowSelected(cardID))
        {
            m_CardIcon.setSelectIconVisible(true);
        }
        else
        {
            m_CardIcon.setSelectIconVisible(false);
            m_CardIcon.setSelectIndex(settings.FindIndex(cardID));
        }
    }

    /// <summary>
    /// 強化素材選択時のアイコン表示
    /// </summary>
    private void SetExpMaterialSelectIconDisplay(long cardID)
    {
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardID));

        var settings = ServiceLocator<CardInventorySettings>.Instance;
        // In this mode the select icon marks the base card itself, not the cards chosen as
        // material.
        m_CardIcon.setSelectIconVisible(IsBaseSelect(cardID));
        m_CardIcon.setSelectIndex(settings.FindIndex(cardID));

        var fusionDataPool = ServiceLocator<CardFusionDataPool>.Instance;
        // A BaseCardUniqId of 0 means no base is chosen, so the same-card badge is left unchanged.
        if (fusionDataPool.BaseCardUniqId == 0)
        {
            return;
        }
        var baseCard = m_cardMgr.GetCardInfoFromUniqID(fusionDataPool.BaseCardUniqId);
        CardCsvData baseCardCsvInfo = TSingleton<CardDataContainer>.Instance.getCardCsvData(baseCard.cardid);

        bool sameCardIconVisible = false;

        // The base card never gets the same-card badge. Other cards get it when their same_cardid
        // matches the base's, unless the base's fame has already reached fame_max.
        if (m_CardIcon.CardInfoData.uniqid != baseCard.uniqid)
        {
            sameCardIconVisible = m_CardIcon.CardCsvData.same_cardid == baseCardCsvInfo.same_cardid;
            if (baseCard.fame >= baseCardCsvInfo.fame_max)
            {
                sameCardIconVisible = false;
            }
        }

        m_CardIcon.setSameCardIconVisible(sameCardIconVisible);
    }

    /// <summary>
    /// 進化基礎カード選択時のアイコン表示
    /// </summary>
    private void SetEvoBaseSelectIconDisplay(long cardId)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        m_CardIcon.setSameCardIconVisible(false);
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardId));

        if (IsNowSelected(cardId))
        {
            m_CardIcon.setSelectIconVisible(true);
        }
        else
        {
            m_CardIcon.setSelectIconVisible(false);
            m_CardIcon.setSelectIndex(settings.FindIndex(cardId));
        }

        //進化可能なカードかエフェクト表示
        if (!FusionChecker.IsEvolutionPossible(cardId))
        {
            Destroy(m_evolutionSparkle);
            m_evolutionSparkle = null;
            return;
        }

        // An existing effect is kept, so redrawing does not stack a second one.
        if (m_evolutionSparkle != null)
        {
            return;
        }

        // Several requests can be pending while m_evolutionSparkle is still null. The callback
        // keeps the first object to arrive and destroys any later one.
        TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_EvolutionMark00", m_CardIconDisp, 0.0f, (go) =>
        {
            if (m_evolutionSparkle == null)
            {
                m_evolutionSparkle = go;
            }
            else
            {
                Destroy(go);
            }
        });
    }

    /// <summary>
    /// 進化素材選択時のアイコン表示
    /// </summary>
    private void SetEvoMaterialSelectIconDisplay(long cardId)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        m_CardIcon.setSameCardIconVisible(false);
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardId));

        if (IsNowSelected(cardId))
        {
            m_CardIcon.setSelectIconVisible(true);
        }
        else
        {
            m_CardIcon.setSelectIconVisible(false);
            m_CardIcon.setSelectIndex(settings.FindIndex(cardId));
        }

        // Clears any effect left over from drawing this cell in EvoBaseSelect mode.
        if(m_evolutionSparkle != null)
        {
            Destroy(m_evolutionSparkle);
            m_evolutionSparkle = null;
        }
    }
    /// <summary>
    /// デッキ全編集時のアイコン表示
    /// </summary>
    private void SetDeckAllEditIconDisplay(long cardId)
    {
        var currentDeck = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
        var settings = ServiceLocator<CardInventorySettings>.Instance;

        // The select icon first reflects whether the card is in the deck being edited, identified
        // by targetDeckNo and PartyEditIndex. The branches below may then override it.
        var editingDeck = currentDeck.GetDeckInfoProxy(currentDeck.targetDeckNo, currentDeck.PartyEditIndex);
        m_CardIcon.setSelectIconVisible(DeckUtility.IsUseCardFromDeck(cardId, editingDeck));
        m_CardIcon.setDeckSelectIconVisible(false);

        if (IsNowSelected(cardId))
        {
            // The entry at leader_card_idx is the leader. It gets the leader badge instead of the
            // select icon.
            if (cardId == settings.SelectedDeckCardList[(int)settings.DeckCardType.leader_card_idx])
            {
                m_CardIcon.setLeaderIconVisible(true);
            }
            else
            {
                m_CardIcon.setSelectIconVisible(true);
            }
        }
        else
        {
            // The count check protects the leader lookup when nothing is selected. In the branch
            // above, Contains succeeded, so the list is not empty there.
            if (settings.SelectedDeckCardList.Count != 0 &&
                cardId == settings.SelectedDeckCardList[(int)settings.DeckCardType.leader_card_idx])
            {
                m_CardIcon.setLeaderIconVisible(true);
            }
            else
            {
                m_CardIcon.setSelectIconVisible(false);
                m_CardIcon.setSelectIndex(settings.FindIndex(cardId));
            }
        }
    }

    /// <summary>
    /// デッキ1枠編集時のアイコン表示
    /// </summary>
    private void SetDeckOneEditIconDisplay(long cardID)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        bool isUsedInDeck = settings.SelectedDeckCardList.Contains(cardID);            // 編集枠外で使用中のデッキカードかどうか

        // Three cases. The card in the slot being edited (SelectedUniqId) gets the leader or
        // select badge. Other deck cards get the deck badge, except the leader, which keeps its
        // leader badge. Cards outside the deck have both badges hidden.
        if (isUsedInDeck)
        {
            if (cardID == settings.SelectedUniqId)
            {
                if (cardID == settings.SelectedDeckCardList[(int)settings.DeckCardType.leader_card_idx])
                {
                    m_CardIcon.setLeaderIconVisible(true);
                }
                else
                {
                    m_CardIcon.setSelectIconVisible(true);
                }
                m_CardIcon.setDeckSelectIconVisible(false);
            }
            else
            {
                if (cardID == settings.SelectedDeckCardList[(int)settings.DeckCardType.leader_card_idx])
                {
                    // リーダーは編集枠外に行けないのでこの処理
                    m_CardIcon.setLeaderIconVisible(true);
                    m_CardIcon.setDeckSelectIconVisible(false);
                }
                else
                {
                    m_CardIcon.setSelectIconVisible(false);
                    m_CardIcon.setDeckSelectIconVisible(true);
                }
            }
        }
        else
        {
            m_CardIcon.setSelectIconVisible(false);
            m_CardIcon.setDeckSelectIconVisible(false);
        }
    }

    /// <summary>
    /// 売却選択時のアイコン表示
    /// </summary>
    private void SetSellSelectIconDisplay(long cardId)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        m_CardIcon.setSameCardIconVisible(false);
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardId));
        // Sell mode only refreshes the same-card badge, the deck badge and the selection position.
        m_CardIcon.setSelectIndex(settings.FindIndex(cardId));
    }

    /// <summary>
    /// 一覧表示時
    /// </summary>
    private void SetInventoryIconDisplay(long cardId)
    {
        m_CardIcon.setSameCardIconVisible(false);
        m_CardIcon.setDeckSelectIconVisible(m_cardMgr.isUseCard(cardId));
        m_CardIcon.setSelectIconVisible(false);
        // Plain inventory clears every selection marker; -1 is passed as the "no position" index.
        m_CardIcon.setSelectIndex(-1);
    }

    /// <summary>
    /// カードインベントリモードに応じてカードの選択可能状態を返す
    /// </summary>
    private bool IsSelectable(CardInventorySettings.InventoryMode inventoryType, long cardID)
    {
        // Inventory mode and any mode not listed are always selectable.
        switch (inventoryType)
        {
            case CardInventorySettings.InventoryMode.ExpBaseSelect:
                return IsSelectableForBaseSelect(cardID);

            case CardInventorySettings.InventoryMode.EvoBaseSelect:
                return IsSelectableForEvoBaseSelect(cardID);

            case CardInventorySettings.InventoryMode.MaterialSelect:
                return IsSelectableForMaterialSelect(cardID);

            case CardInventorySettings.InventoryMode.EvoMaterialSelect:
                return IsSelectableForEvoMaterialSelect(cardID);

            case CardInventorySettings.InventoryMode.DeckEdit:
                return IsSelectableForDeckEdit(cardID);

            case CardInventorySettings.InventoryMode.DeckOneEdit:
                return IsSelectableForDeckOneEdit(cardID);

            case CardInventorySettings.InventoryMode.SellSelect:
                return IsSelectableForSellSelect(cardID);

            case CardInventorySettings.InventoryMode.Inventory:
            default:
                return true;
        }
    }

    /// <summary>
    /// 強化基礎選択時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForBaseSelect(long cardId)
    {
        return FusionChecker.IsPowerupPossible(cardId);
    }

    /// <summary>
    /// 進化基礎選択時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForEvoBaseSelect(long cardId)
    {
        return FusionChecker.IsExistFutureEvolutionCard(cardId);
    }

    /// <summary>
    /// 強化素材選択時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForMaterialSelect(long cardID)
    {
        // A card that is already selected stays clickable whatever the checks below say, so it
        // still reaches CardSelectProcess. The other checks run in order: base card, lock, maximum
        // reached.
        if (IsNowSelected(cardID))
        {
            return true;
        }

        // すでに基礎カードとして選択されている場合は選択不可能にする
        if (IsBaseSelect(cardID))
        {
            return false;
        }

        // ユニークIDからカード情報を取得
        proto.CardInfo card = m_cardMgr.GetCardInfoFromUniqID(cardID);

        // ロック状態のカードは選択できない
        if (card.is_lock != 0)
        {
            return false;
        }

        var settings = ServiceLocator<CardInventorySettings>.Instance;
        // Runs last. Once the maximum is reached, only cards that are already selected remain
        // clickable.
        if (settings.IsSelectedMaximum())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 進化素材選択時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForEvoMaterialSelect(long cardId)
    {
        CardFusionDataPool fusionData = ServiceLocator<CardFusionDataPool>.Instance;
        // With no material list, or with PreparingMaterialIndex at or past its end, every card is
        // selectable. For example, length 3 with index 3 returns true.
        if (fusionData.EvoMaterialCardList == null)
        {
            return true;
        }
        if (fusionData.EvoMaterialCardList.Length <= fusionData.PreparingMaterialIndex)
        {
            return true;
        }
        // The card already placed in the slot being prepared stays selectable, while other
        // selected cards do not.
        long nearCard = fusionData.EvoMaterialCardList[fusionData.PreparingMaterialIndex];
        if (nearCard == cardId)
        {
            return true;
        }

        // すでに選択されている場合は選択不可能にする
        if (IsNowSelected(cardId))
        {
            return false;
        }

        // すでに基礎カードとして選択されている場合は選択不可能にする
        if (IsBaseSelect(cardId))
        {
            return false;
        }

        // ユニークIDからカード情報を取得
        proto.CardInfo card = m_cardMgr.GetCardInfoFromUniqID(cardId);

        // ロック状態のカードは選択できない
        if (card.is_lock != 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// デッキ全編集時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForDeckEdit(long cardId)
    {
        // Already-selected cards stay clickable. Otherwise a second card with the same card id is
        // refused, and so is any card once the deck maximum is reached.
        if (IsNowSelected(cardId))
        {
            return true;
        }

        var settings = ServiceLocator<CardInventorySettings>.Instance;
        // すでに同じカードIDのカードが選択されている場合は選択不可能にする
        if (settings.IsSameCardIDInSelectedCards(cardId))
        {
            return false;
        }
        if (settings.IsSelectedDeckCardMaximum())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// デッキ1枠編集時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForDeckOneEdit(long cardId)
    {
        var settings = ServiceLocator<CardInventorySettings>.Instance;
        var cardMgr = ServiceLocator<CardMgr>.Instance;
        // The code treats a ReturnCardId of 0 as "no returned card" and skips the same_cardid
        // comparison in that case.
        long oldSelectedCardId = settings.ReturnCardId;

        // リターンカードIDと同じカードは選択可能にする
        if(oldSelectedCardId == cardId)
        {
            return true;
        }

        // 交換時に同じカードを選択することは可能なのでここでは行わない
        if (oldSelectedCardId != 0)
        {
            var oldInfo = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardMgr.GetCardInfoFromUniqID(oldSelectedCardId).cardid);
            var info = TSingleton<CardDataContainer>.Instance.getCardCsvData(cardMgr.GetCardInfoFromUniqID(cardId).cardid);

            // A card sharing same_cardid with the returned card is allowed because it replaces
            // that card. The duplicate check below would refuse it.
            if (info.same_cardid == oldInfo.same_cardid)
            {
                return true;
            }
        }

        if (settings.IsSameCardIDInSelectedCards(cardId))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 売却選択時に選択可能かどうか
    /// </summary>
    private bool IsSelectableForSellSelect(long cardId)
    {
        // Already-selected cards stay clickable. Otherwise locked cards are refused, and so is any
        // card once the maximum is reached.
        if (IsNowSelected(cardId))
        {
            return true;
        }

        var cardMgr = ServiceLocator<CardMgr>.Instance;
        var cardInfo = cardMgr.GetCardInfoFromUniqID(cardId);
        if (cardInfo.is_lock != 0)
        {
            return false;
        }

        var settings = ServiceLocator<CardInventorySettings>.Instance;
        if (settings.IsSelectedMaximum())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 引数のカードが基礎カードだったら true を返す
    /// </summary>
    private bool IsBaseSelect(long cardId)
    {
        // True only for the card recorded as the fusion base card.
        return ServiceLocator<CardFusionDataPool>.Instance.BaseCardUniqId == cardId;
    }

    /// <summary>
    /// 引数のカードが選択されていたら true を返す
    /// </summary>
    private bool IsNowSelected(long cardId)
    {
        // Every mode reads selection from SelectedDeckCardList, including the material and sell
        // modes.
        return ServiceLocator<CardInventorySettings>.Instance.SelectedDeckCardList.Contains(cardId);
    }
    #endregion

    #endregion
}
