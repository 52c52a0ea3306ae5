/*
 * Keeps the player's card-related data on the client and exchanges it with the server through
 * request/reply pairs. The cached data covers owned cards, stacked material cards with their
 * counts, decks, avatars, spheres, buddies and support slots. Send methods build a request,
 * usually set is_busy and sometimes register a one-shot callback. The matching on* handler clears
 * is_busy, opens an error dialog when res_code is negative, and otherwise writes the reply into
 * the shared CardShowData before firing callbacks. A card show is a chain: CardShowSend requests
 * cards, and the card reply can request spheres, whose reply can request buddies; only the last
 * step notifies listeners. Stacked cards are split between stack_card_list, which holds one
 * CardInfo per cardid, and m_stack_cards_num, which holds the counts. isStackCard reads that
 * dictionary, so card, deck and count queries only classify stack cards correctly after a show
 * reply has rebuilt it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using proto;
using proto_cl;
using ui;
using ui.cardinfo;

/// <summary>
/// カードマネージャ
/// </summary>
public class CardMgr : TSingleton<CardMgr>
{
    // デッキの有効フラグ (DeckInfo.is_active)
    public enum eIsActive : sbyte
    {
        /// <summary>
        /// OFF is stored as 0 in DeckInfo.is_active; GetActiveDeckInfo treats any value other than
        /// OFF as active, so it does not require exactly ON.
        /// </summary>
        OFF = 0,
        ON = 1,
    }

    /// <summary>
    /// Created once and never replaced; the reply handlers overwrite its fields instead, so
    /// cardshow_data and OwnData always hand out this same instance.
    /// </summary>
    private CardShowData m_cardshow_data = new CardShowData();
    public CardShowData cardshow_data { get { return m_cardshow_data; } }
    public CardShowData OwnData { get { return m_cardshow_data; } }
    /// <summary>
    /// Backing value for the selected arthur type; it starts at 0 and is filled lazily by the
    /// getter below.
    /// </summary>
    private sbyte m_select_deck_arthur_type = 0;
    public sbyte select_deck_arthur_type {
        get
        {
            // While the stored value equals ARTHUR_TYPE.NONE, every read tries to adopt the user's
            // active_arthur_type, once GameMgr and its user_info exist; after a value other than
            // NONE is stored, it is kept until something assigns a new one.
            if (m_select_deck_arthur_type == (int)ARTHUR_TYPE.NONE && TSingleton<GameMgr>.instance != null && TSingleton<GameMgr>.instance.user_info != null)
            {
                m_select_deck_arthur_type = TSingleton<GameMgr>.instance.user_info.active_arthur_type;
            }
            return m_select_deck_arthur_type;
        }
        set { m_select_deck_arthur_type = value; }
    }
    /// <summary>
    /// Deck index within the selected arthur type; unlike the type, it has no lazy default and
    /// stays 0 until assigned.
    /// </summary>
    private sbyte m_select_deck_arthur_type_idx = 0;
    /// <summary>
    /// Alias that goes through select_deck_arthur_type, so reading it can also trigger the lazy
    /// fill from user_info.
    /// </summary>
    public sbyte activeArthurType { get { return select_deck_arthur_type; } set { select_deck_arthur_type = value; } }
    public sbyte select_deck_arthur_type_idx { get { return m_select_deck_arthur_type_idx; } set { m_select_deck_arthur_type_idx = value; } }
    public DeckInfo select_deck_info
    {
        get
        {
            // The selected deck is returned only if all its main slots hold cards; otherwise the
            // first valid deck of the same type is used (see GetValidDeckInfo for what comes back
            // when none is valid).
            if (isValidDeckInfo(select_deck_arthur_type, select_deck_arthur_type_idx))
            {
                return GetDeckInfo(select_deck_arthur_type, select_deck_arthur_type_idx);
            }
            // アクティブカウント2の場合、idの大きいデッキが存在している事はありえないので一つ目のデッキで
            return GetValidDeckInfo(select_deck_arthur_type);
        }
    }
    public CardInfo select_leader_card_info
    {
        // Resolves the leader through the deck's leader_card_idx slot and then card_list by
        // uniqid; it is null when the deck is missing or that slot's uniqid is 0 or unknown.
        get { return GetLeaderCardInfo(select_deck_arthur_type, select_deck_arthur_type_idx); }
    }
    public CardInfo[] select_deck_card_info
    {
        get
        {
            // Unlike select_deck_info there is no fallback here: a missing selected deck gives
            // null, and an incomplete one is still converted.
            DeckInfo di = GetDeckInfo(select_deck_arthur_type, select_deck_arthur_type_idx);
            if (di == null)
            {
                return null;
            }
            return DeckUtility.GetDeckCardInfoArray(di);
        }
    }
    public CardInfo[] select_deck_support_card_info
    {
        get
        {
            DeckInfo di = GetDeckInfo(select_deck_arthur_type, select_deck_arthur_type_idx);
            if (di == null)
            {
                return null;
            }
            return DeckUtility.GetDeckSupportCardInfoArray(di);
        }
    }
    public int deck_num
    {
        // Counts decks of every arthur type together, and gives 0 before the first show reply has
        // filled decks.
        get { return cardshow_data.decks != null ? cardshow_data.decks.Length : 0;  }
    }

    /// <summary>
    /// サポートカードスロット情報を返す
    /// </summary>
    public SupportCardSlotInfo support_slot
    {
        get
        {
            // Looks up the slot for the currently selected arthur type, so changing the selection
            // changes the result; null when slots are not loaded or none match.
            return cardshow_data.getSupportCardSlotInfo((ARTHUR_TYPE)select_deck_arthur_type);
        }
    }

    /// <summary>
    /// Set to true by most send methods and back to false by their reply handlers or by the
    /// temporary HTTP error callbacks; nothing in this class checks it before sending.
    /// </summary>
    private bool m_is_busy = false;
    public bool is_busy { get { return m_is_busy; } }

    /// <summary>
    /// Callbacks for replies. OnCardDeckSetFunc, OnCardDeckNameSetFunc, OnCardShowReceiveFunc,
    /// OnHowToGetCardReceiveFunc and OnDeckLimitCardFilterFunc are set to null after they fire, so
    /// subscribers must register again for each request. The two auto-setting events are never
    /// cleared.
    /// </summary>
    public event Action<CardDeckSetReceiveData, CommonReceiveData> OnCardDeckSetFunc = null;
    public event Action OnAutoFusionSetReceiveFunc = null;
    public event Action OnAutoLoveupSetReceiveFunc = null;
    public event Action<CardDeckNameSetReceiveData, CommonReceiveData> OnCardDeckNameSetFunc = null;
    public event Action OnCardShowReceiveFunc = null;
    public event Action OnHowToGetCardReceiveFunc = null;
    public event Action OnDeckLimitCardFilterFunc = null;

    /// <summary>
    /// Record which follow-up requests the show chain still has to make; each flag is cleared when
    /// its request is sent, and CardShowSend's error callback clears both.
    /// </summary>
    private bool m_is_send_sphr_get_send = false;
    private bool m_is_send_buddy_get_send = false;
    /// <summary>
    /// Listeners receive true only when the final res_code is exactly 0; on the error paths it is
    /// negative, so they receive false.
    /// </summary>
    public event Action<bool> notify_show_recv = null;

    /// <summary>
    /// Filled by onAutoFusionShow; onAutoFusionSet then writes into this object field by field, so
    /// a successful show reply must arrive before any set reply.
    /// </summary>
    private AutoFusionShowReceiveData m_auto_fusion_settings = null;
    public AutoFusionShowReceiveData auto_fusion_settings { get { return m_auto_fusion_settings; } }

    /// <summary>
    /// Keeps the last set request so that onAutoFusionSet can copy what was sent into
    /// auto_fusion_settings; the reply body itself is not read.
    /// </summary>
    private AutoFusionSetSendData m_auto_fusion_send_data = null;

    /// <summary>
    /// Same pattern as the fusion settings: filled by onAutoLoveupShow and updated in place by
    /// onAutoLoveupSet.
    /// </summary>
    private AutoLoveupShowReceiveData m_auto_loveup_settings = null;
    public AutoLoveupShowReceiveData auto_loveup_settings { get { return m_auto_loveup_settings; } }

    /// <summary>
    /// Last love-up set request, kept so the reply handler can copy its values into the settings.
    /// </summary>
    private AutoLoveupSetSendData m_auto_loveup_send_data = null;

    /// <summary>
    /// Caches a single how-to-get entry; SendHowToGetCard compares its cardid to decide whether a
    /// new request is needed, and initialize resets it.
    /// </summary>
    public HowToGetCardList m_how_to_get_card_list_data = null;

    /// <summary>
    /// Plain holder for the last show replies plus local edits; each list stays null until its
    /// reply arrives, and the helpers treat null as not loaded yet, not as empty.
    /// </summary>
    public class CardShowData
    {
        /// <summary>
        /// One entry per owned copy, identified by uniqid; stacked cards are kept apart in
        /// stack_card_list with one entry per cardid, while their counts live in
        /// CardMgr.m_stack_cards_num.
        /// </summary>
        public List<CardInfo> card_list = null;
        public List<CardInfo> stack_card_list = null;
        public DeckInfo[] decks = null;
        public AvatarInfo[] avatars = null; // 新・アヴァター連携
        public List<SphrInfo> sphr_list = null;
        public SupportCardSlotInfo[] support_slots = null;
        // buddy
        public List<BuddyInfo> buddy_list = null;

        // list ---
        public CardInfo[] card_array {
            // Each read builds a new array from the list, so changing the array does not change
            // the list, though both refer to the same CardInfo objects.
            get 
            {
                if (card_list == null) {
                    return null;
                }
                return card_list.ToArray();
            }
        }
        public CardInfo[] stack_card_array {
            get
            {
                if (stack_card_list == null)
                {
                    return null;
                }
                return stack_card_list.ToArray();
            }
        }
        public SphrInfo[] sphr_array {
            get {
                if (sphr_list == null) {
                    return null;
                }
                return sphr_list.ToArray();
            }
        }
        public BuddyInfo[] buddy_array {
            get {
                if (buddy_list == null) {
                    return null;
                }
                return buddy_list.ToArray();
            }
        }
        /// <summary>
        /// PascalCase aliases of the array properties above, each read still building a new array.
        /// </summary>
        public SphrInfo[] SphrInfoAry { get { return sphr_array; } }
        public BuddyInfo[] BuddyInfoAry { get { return buddy_array; } }
        // list --

        public void set( CardShowReceiveData info )
        {
            // A reply without cards becomes an empty list, so later lookups treat the data as
            // loaded. This overload leaves avatars from an earlier reply in place.
            card_list = info.cards != null ? info.cards.ToList() : new List<CardInfo>();
            decks = info.decks;
            support_slots = info.support_slots;

            CardClMgr ccm = TSingleton<CardClMgr>.instance;
            // Forwards the reply's card_collection_num to CardClMgr as its restoration_num.
            ccm.restoration_num = info.card_collection_num;

            // The stacked list is only emptied here, not refilled; the reply handler clears
            // m_stack_cards_num and calls addCardStackInfo afterwards so that the list and the
            // counts are rebuilt together.
            if (stack_card_list != null) {
                stack_card_list.Clear ();
            } else {
                stack_card_list = new List<CardInfo> ();
            }
        }

        public void set(CardShow2ReceiveData info)
        {
            // Same as the other overload, but also replaces avatars from this reply.
            card_list = info.cards != null ? info.cards.ToList() : new List<CardInfo>();
            decks = info.decks;
            avatars = info.avatars;
            support_slots = info.support_slots;

            CardClMgr ccm = TSingleton<CardClMgr>.instance;
            ccm.restoration_num = info.card_collection_num;

            if (stack_card_list != null)
            {
                stack_card_list.Clear();
            } else
            {
                stack_card_list = new List<CardInfo>();
            }
        }

        public void set( SphrShowReceiveData info )
        {
            // Replaces the whole sphere list, which drops any spheres added locally since the last
            // reply.
            sphr_list = info.sphrs != null ? info.sphrs.ToList() : new List<SphrInfo>() ;
        }

        //--------------------------
        // バディ関連
        //--------------------------
        public void setBuddy( BuddyShowReceiveData info )
        {
            // Replaces the whole buddy list; an absent array becomes an empty list.
            buddy_list = info.buddys != null ? info.buddys.ToList() : new List<BuddyInfo>();
        }


        public SupportCardSlotInfo getSupportCardSlotInfo( ARTHUR_TYPE type )
        {
            // Linear scan where the first non-null slot with a matching arthur_type wins; null
            // when slots are not loaded or none match.
            if (support_slots == null) {
                return null;
            }
            for (int i = 0; i < support_slots.Length; ++i) {
                SupportCardSlotInfo support_slot = support_slots[i];
                if (support_slot == null) {
                    continue;
                }
                if (support_slot.arthur_type == (sbyte)type) {
                    return support_slot;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Boss-id keyed cache of deck limit filters, filled by onDeckLimitCardFilter and emptied by
    /// release.
    /// </summary>
    private DeckLimitCardFilterData m_deck_limit_filter_data = new DeckLimitCardFilterData();

    /// <summary>
    /// Holds two separate caches, one used while a CardCl scene instance exists and one otherwise.
    /// </summary>
    public class DeckLimitCardFilterData
    {
        private SortedList<int, DeckLimitCardFilterInfo> card_inve = new SortedList<int, DeckLimitCardFilterInfo>();
        private SortedList<int, DeckLimitCardFilterInfo> card_cl = new SortedList<int, DeckLimitCardFilterInfo>();

        public void clear() {
            card_inve.Clear();
            card_cl.Clear();
        }

        public SortedList<int, DeckLimitCardFilterInfo> table {
            get {
                // The choice is made on every access, so the same bossId can give different
                // entries, or none, depending on which scene is active when the call happens.
                if (TSceneBaseBehaviourSingleton<CardCl>.instance != null) {
                    return card_cl;
                }
                return card_inve;
            }
        }
    }

    /// <summary>
    /// Resets only the busy flag and the how-to-get cache; card data, decks and the selection
    /// survive.
    /// </summary>
    public bool initialize()
    {
        m_is_busy = false;
        m_how_to_get_card_list_data = null;
        return true;
    }

    public void release()
    {
        // Only the deck limit filter caches are emptied; other cached data stays.
        m_deck_limit_filter_data.clear();
    }

    /// <summary>
    /// デッキ情報取得
    /// </summary>
    /// <returns>デッキ情報</returns>
    public DeckInfo GetDeckInfo( sbyte arthur_type, sbyte deck_idx )
    {
        // Returns the first deck matching both arthur_type and idx; null when decks are not loaded
        // or nothing matches.
        if (m_cardshow_data.decks != null)
        {
            for (int i = 0; i < m_cardshow_data.decks.Length; i++)
            {
                if (m_cardshow_data.decks[i].arthur_type == arthur_type &&
                    m_cardshow_data.decks[i].idx == deck_idx)
                {
                    return m_cardshow_data.decks[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// デッキ情報作成(UserInfoにも反映)
    /// </summary>
    /// <param name="arthur_type">アルテファクト</param>
    /// <param name="decks_num">作成デッキ番号</param>
    /// <param name="deck_name">デッキ名</param>
    public void CreateDeckInfo( ARTHUR_TYPE arthur_type, int decks_num, string deck_name)
    {
        // Works only once decks are loaded; before that the call does nothing. No request goes to
        // the server here: the new deck is added to the local cache only.
        if (m_cardshow_data.decks != null)
        {
            List<DeckInfo> Listinfo = m_cardshow_data.decks.ToList();
            // The deck that GetActiveDeckInfo finds is switched OFF before the new deck is added
            // as ON, so that deck is no longer reported as active for this type.
            DeckInfo active_deck_info = GetActiveDeckInfo((sbyte)arthur_type);
            DeckInfo deck_info = new DeckInfo();
            if (active_deck_info != null) {
                active_deck_info.is_active = ( sbyte )eIsActive.OFF;
            }

            deck_info = DeckUtility.CreateNewDeckInfo( arthur_type, decks_num );
            deck_info.name = deck_name;
            deck_info.is_active = ( sbyte )eIsActive.ON;
            Listinfo.Add( deck_info );
            // The decks array is rebuilt, so code still holding the old array does not see the new
            // deck.
            m_cardshow_data.decks = Listinfo.ToArray();
            DeckSl deckSl = TSceneBaseBehaviourSingleton<DeckSl>.instance;

            // The DeckSl scene is told about the new active deck only when it exists.
            if ( deckSl == null )
                return;

            deckSl.SetActiveDeck( deck_info );
        }
    }

    /// <summary>
    /// 有効なデッキ情報の取得
    /// </summary>
    /// <returns>有効なデッキ情報</returns>
    public DeckInfo GetValidDeckInfo(sbyte arthur_type)
    {
        // Scans indexes from 0 up to deck_max_per_arthur and stops at the first deck whose main
        // slots are all filled. Example with a limit of 3: idx 0 has an empty slot and idx 1 is
        // full, so idx 1 is returned. If no index passes, di still holds the last lookup, which
        // can be null or an incomplete deck.
        DeckInfo di = null;
        int deck_max_per_arthur = TSingleton<GameMgr>.instance.user_info.deck_max_per_arthur;
        for (sbyte i = 0; i < deck_max_per_arthur; ++i) {
            di = GetDeckInfo( arthur_type, i );
            if ( isValidDeckInfo( di ) )
            {
                break;
            }
        }

        return di;
    }

    public AvatarInfo GetAvatarDataInfo(sbyte arthur_type)
    {
        // Avatars are indexed by arthur_type - 1, so type 3 reads avatars[2]. The method returns
        // null when avatars are not loaded, when the type is NONE, or when the index is past the
        // end.
        if (cardshow_data.avatars == null)
        {
            return null;
        }
        if (arthur_type == (sbyte)ARTHUR_TYPE.NONE)
        {
            return null;
        }
        int idx = arthur_type - 1;
        if (cardshow_data.avatars.Length <= idx)
        {
            return null;
        }
        return cardshow_data.avatars[idx];
    }

    /// <summary>
    /// デッキ情報更新
    /// </summary>
    /// <param name="deck_info"></param>
    public void SetDeckInfo(DeckInfo deck_info)
    {
        // Replaces the array slot of every deck matching type and idx; when nothing matches,
        // nothing is added, so new decks need CreateDeckInfo instead.
        if (m_cardshow_data.decks != null)
        {
            for (int i = 0; i < m_cardshow_data.decks.Length; i++)
            {
                if (m_cardshow_data.decks[i].arthur_type == deck_info.arthur_type &&
                    m_cardshow_data.decks[i].idx == deck_info.idx)
                {
                    m_cardshow_data.decks[i] = deck_info;
                }
            }
        }
    }

    /// <summary>
    /// 空白デッキ枚数を返す
    /// </summary>
    public int GetDeckEmptyCount(sbyte arthur_type, sbyte deck_idx)
    {
        // Counts main slots holding exactly 0 among the first DECK_CARD_MAX; a deck with three
        // zero slots gives 3, and a missing deck gives 0. Negative ids are not counted as empty
        // here, although isValidDeckInfo rejects them.
        int count = 0;
        if (m_cardshow_data.decks != null)
        {
            for (int i = 0; i < m_cardshow_data.decks.Length; i++)
            {
                if (m_cardshow_data.decks[i].arthur_type == arthur_type &&
                    m_cardshow_data.decks[i].idx == deck_idx)
                {
                    for (int j = 0; j < Const.DECK_CARD_MAX; j++)
                    {
                        if (m_cardshow_data.decks[i].card_uniqid[j] == 0)
                        {
                            ++count;
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// デッキ情報が正しいかチェックする
    /// </summary>
    /// <param name="deck_info">デッキ情報</param>
    /// <returns></returns>
    public bool isValidDeckInfo(DeckInfo deck_info)
    {
        // A deck is valid only when each of the first DECK_CARD_MAX main slots holds an id above
        // 0; support, sphere and buddy slots and the leader index are not checked.
        if (deck_info == null)
        {
            return false;
        }
        for (int i = 0; i < Const.DECK_CARD_MAX; i++ )
        {
            if (deck_info.card_uniqid[i] <= 0)
            {
                return false;
            }
        }

        return true;
    }
    public bool isValidDeckInfo(sbyte arthur_type, sbyte deck_idx)
    {
        return isValidDeckInfo(GetDeckInfo(arthur_type, deck_idx));
    }
    /// <summary>
    /// Compares slot by slot over the cached deck's own card_uniqid length, so the deck must exist
    /// and uniqids must be at least that long; extra entries in uniqids are ignored.
    /// </summary>
    public bool isEqualDeckInfo(sbyte arthur_type, sbyte deck_idx, long[] uniqids )
    {
        DeckInfo di = GetDeckInfo( arthur_type, deck_idx );
        for ( int i = 0; i < di.card_uniqid.Length; ++i )
        {
            if ( di.card_uniqid[i] != uniqids[i] )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// カード情報取得
    /// </summary>
    public CardInfo GetCardInfo(int cardid)
    {
        // The list searched depends on the stack classification. For a normal card with several
        // copies, the first copy in card_list is returned. A stacked cardid whose count has been
        // removed is no longer classified as stacked and is looked up in card_list.
        if ( isStackCard( cardid ) )
        {
            if (cardshow_data.stack_card_list != null) {
                return cardshow_data.stack_card_list.Find((CardInfo info) => {
                    return info.cardid == cardid;
                });
            }
        }
        else
        {
            if (cardshow_data.card_list != null) {
                return cardshow_data.card_list.Find((CardInfo info) => {
                    return info.cardid == cardid;
                });
            }
        }
        return null;
    }
    /// <summary>
    /// Gathers every owned copy with this cardid; GetCardNum calls it only after checking that
    /// card_list is loaded.
    /// </summary>
    public CardInfo[] GetCardInfoArray(int cardid)
    {
        return cardshow_data.card_list.Where( info => info.cardid == cardid ).ToArray();
    }
    public CardInfo GetCardInfoFromUniqID(long uniqid)
    {
        // A uniqid of 0 marks an empty slot, so it returns null without searching.
        if (cardshow_data.card_list == null || uniqid == 0) {
            return null;
        }
        return cardshow_data.card_list.Find((CardInfo info) => {
            return info.uniqid == uniqid;
        });
    }
    /// <summary>
    /// Empty slots and unknown ids are skipped, so the result can be shorter than the input and its
    /// positions no longer line up with deck slots; the order of the found cards is kept.
    /// </summary>
    public CardInfo[] GetCardInfoArrayFromUniqIDArray(long[] uniqids)
    {
        if (cardshow_data.card_list == null) {
            return null;
        }
        var ary = new List<CardInfo>();
        for(int i = 0; i < uniqids.Length; i++) {
            if (uniqids[i] == 0) {
                continue;
            }
            CardInfo ci = GetCardInfoFromUniqID(uniqids[i]);
            if (ci == null) {
                continue;
            }
            ary.Add(ci);
        }
        return ary.ToArray();
    }
    public CardInfo GetLeaderCardInfo( sbyte arthur_type, sbyte deck_idx )
    {
        DeckInfo di = GetDeckInfo(arthur_type, deck_idx);
        if (di == null)
        {
            return null;
        }
        return GetCardInfoFromUniqID( di.card_uniqid[ di.leader_card_idx ] );
    }

    /// <summary>
    /// スフィア取得
    /// </summary>
    public SphrInfo[] GetSphrInfoArray(int sphrid)
    {
        // Returns every owned sphere instance with this sphrid; null when spheres are not loaded.
        if ( cardshow_data.sphr_array == null )
        {
            return null;
        }
        return cardshow_data.sphr_array.Where( info => info.sphrid == sphrid ).ToArray();
    }
    public SphrInfo[] GetSphrInfoArrayFromSameSphrID(int sphrid)
    {
        if ( cardshow_data.sphr_array == null )
        {
            return null;
        }
        // Groups by the master data's same_sphrid, so the result covers every sphere sharing that
        // group, including the queried sphrid itself; each owned sphere's master data is fetched
        // per element.
        SphrCsvData base_sphr_csv_data = TSingleton<SphrContainer>.instance.getData( sphrid );
        return cardshow_data.sphr_array.Where( info => TSingleton<SphrContainer>.instance.getData( info.sphrid ).same_sphrid == base_sphr_csv_data.same_sphrid ).ToArray();
    }
    public BuddyInfo[] GetBuddyInfoArrayFromSameBuddyID(int buddyid)
    {
        if (cardshow_data.buddy_array == null)
        {
            return null;
        }
        // Same grouping idea for buddies, matched through the master data's same_cardid value.
        var base_buddy_csv_data = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(buddyid);
        return cardshow_data.buddy_array.Where(info => TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(info.buddyid).same_cardid == base_buddy_csv_data.same_cardid).ToArray();
    }

    public BuddyInfo GetBuddyInfo(int buddyid)
    {
        if (cardshow_data.buddy_list != null)
        {
            // This overload matches the master buddyid; the long overload below matches uniqid, so
            // the argument's type decides which field is compared.
            return cardshow_data.buddy_list.Find((BuddyInfo info) =>
            {
                return info.buddyid == buddyid;
            });
        }
        return null;
    }
    
    public BuddyInfo GetBuddyInfoFromUniqID(long uniqid)
    {
        if (cardshow_data.buddy_list == null || uniqid == 0)
        {
            return null;
        }
        return cardshow_data.buddy_list.Find((BuddyInfo info) =>
        {
            return info.uniqid == uniqid;
        });
    }

    public CardInfo[] GetStackCardInfoArray(CARD_MATERIAL_TYPE material_type)
    {
        if (cardshow_data.stack_card_list != null)
        {
            // Filters stacked cards by the material type in their card master data; null when the
            // stacked list is not loaded.
            return cardshow_data.stack_card_list.Where(info => TSingleton<CardDataContainer>.instance.getCardCsvData(info.cardid).mat_type == material_type).ToArray();
        }
        return null;
    }

    /// <summary>
    /// 所持してる全カード数を返す
    /// </summary>
    public int GetAllCardNum()
    {
        int num = 0;

        if (cardshow_data.card_list == null)
        {
            return num;
        }

        // Counts card_list entries whose cardid is not currently classified as stacked; stacked
        // cards kept in stack_card_list are never part of this count.
        for ( int i = 0, iMax = cardshow_data.card_list.Count; i < iMax; ++i )
        {
            if (isStackCard(cardshow_data.card_list[i].cardid))
            {
                continue;
            }

            ++num;
        }
        return num;
    }

    /// <summary>
    /// カード数を返す
    /// </summary>
    /// <param name="cardid">カードID</param>
    public int GetCardNum(int cardid)
    {
        int num = 0;

        // For stacked cards the count comes from the dictionary; the indexer cannot miss here,
        // because isStackCard is only true when the key exists. For other cards it is the number
        // of owned copies, for example 2 for two entries with the same cardid.
        if ( isStackCard( cardid ) )
        {
            if (cardshow_data.stack_card_list != null) {
                num = m_stack_cards_num[ cardid ];
            }
        }
        else
        {
            if (cardshow_data.card_list != null) {
                num = GetCardInfoArray( cardid ).Length;
            }
        }
        return num;
    }

    /// <summary>
    /// スフィア情報取得
    /// </summary>
    public SphrInfo GetSphereInfo(long sphr_uniqid)
    {
        if (cardshow_data.sphr_list == null) {
            return null;
        }
        // Looks up a sphere by instance uniqid, not by master sphrid; null when spheres are not
        // loaded or the id is unknown.
        return cardshow_data.sphr_list.Find((SphrInfo info) =>
        {
            return info.uniqid == sphr_uniqid;
        });
    }

    public SphrInfo[] GetSphrInfoArrayFromUniqIDArray( long[] uniqids )
    {
        if ( cardshow_data.sphr_list == null )
        {
            return null;
        }
        var ary = new List<SphrInfo>();
        // Same skipping rules as the card version: zero and unknown ids are dropped, so the result
        // is not aligned with the input slots.
        for ( int i = 0; i < uniqids.Length; i++ )
        {
            if ( uniqids[ i ] == 0 )
            {
                continue;
            }
            SphrInfo si = GetSphereInfo( uniqids[ i ] );
            if ( si == null )
            {
                continue;
            }
            ary.Add( si );
        }
        return ary.ToArray();
    }

    /// <summary>
    /// バディ情報取得
    /// </summary>
    public BuddyInfo[] GetBuddyInfoArrayFromUniqIDArray(long[] uniqids)
    {
        if (cardshow_data.buddy_list == null)
        {
            return null;
        }
        var ary = new List<BuddyInfo>();
        for (int i = 0; i < uniqids.Length; i++)
        {
            if (uniqids[i] == 0)
            {
                continue;
            }
            // uniqids[i] is a long, so this resolves to GetBuddyInfo(long) and matches by uniqid,
            // not by buddyid.
            BuddyInfo bi = GetBuddyInfo(uniqids[i]);
            if (bi == null)
            {
                continue;
            }
            ary.Add(bi);
        }
        return ary.ToArray();
    }
    public BuddyInfo GetBuddyInfo(long buddy_uniqid)
    {
        if (cardshow_data.buddy_list == null)
        {
            return null;
        }
        return cardshow_data.buddy_list.Find((BuddyInfo info) =>
        {
            return info.uniqid == buddy_uniqid;
        });
    }
    // buddy ---

    /// <summary>
    /// カード情報更新
    /// </summary>
    /// <param name="card_info"></param>
    public bool updateCardInfo(CardInfo card_info)
    {
        // Returns false, changing nothing, when the input is null, cards are not loaded, or the
        // uniqid is not cached; it never adds a card.
        if (card_info == null)
        {
            return false;
        }
        if (cardshow_data.card_list == null)
        {
            return false;
        }
        var tmp = GetCardInfoFromUniqID(card_info.uniqid);
        if (tmp == null)
        {
            return false;
        }
        // The cached entry is passed to CopyCardInfo together with the new data; the list element
        // is not replaced, so the entry keeps its position.
        CardUtility.CopyCardInfo(card_info, tmp);
        return true;
    }
    /// <summary>
    /// スフィア情報更新
    /// </summary>
    /// <param name="sphr_info"></param>
    public bool updateSphrInfo(SphrInfo sphr_info)
    {
        // Same rules as updateCardInfo, applied to spheres by uniqid.
        if (sphr_info == null)
        {
            return false;
        }
        if (cardshow_data.sphr_list == null)
        {
            return false;
        }
        var tmp = GetSphereInfo(sphr_info.uniqid);
        if (tmp == null)
        {
            return false;
        }
        CardUtility.CopySphrInfo(sphr_info, tmp);
        return true;
    }
    public bool updateBuddyInfo(BuddyInfo buddy_info)
    {
        // Same rules again for buddies; the lookup uses the long overload, so it matches by
        // uniqid.
        if (buddy_info == null)
        {
            return false;
        }
        if (cardshow_data.buddy_list == null)
        {
            return false;
        }
        var tmp = GetBuddyInfo(buddy_info.uniqid);
        if (tmp == null)
        {
            return false;
        }
        CardUtility.CopyBuddyInfo(buddy_info, tmp);
        return true;
    }

    /// <summary>
    /// カード情報追加
    /// </summary>
    /// <param name="card_info"></param>
    public void addCardInfo(CardInfo info)
    {
        // Appends without checking for an existing uniqid, so adding the same card twice leaves
        // two entries; the list is created if it was not loaded.
        if (info == null)
        {
            return;
        }
        if (cardshow_data.card_list == null) {
            cardshow_data.card_list = new List<CardInfo>();
        }
        cardshow_data.card_list.Add(info);
    }

    /// <summary>
    /// カード情報追加
    /// </summary>
    /// <param name="card_info"></param>
    public void addCardInfo( CardInfo[] cis )
    {
        if ( cis == null )
        {
            return;
        }
        if ( cardshow_data.card_list == null ) {
            cardshow_data.card_list = new List<CardInfo>();
        }
        // Inserting at Count appends the whole array in its order.
        cardshow_data.card_list.InsertRange( cardshow_data.card_list.Count, cis.ToList() );
    }

    /// <summary>
    /// 重ねられたカード情報追加
    /// </summary>
    /// <param name="cis"></param>
    public void addCardStackInfo(CardStackInfo info)
    {
        // The first occurrence of a cardid is converted to one CardInfo and its num becomes the
        // count; later ones only add to that count. Example: two infos for the same cardid with
        // num 3 and 2 give one stacked entry with count 5. When the conversion gives null, neither
        // list nor count is touched.
        if (info == null)
        {
            return;
        }
        if ( cardshow_data.stack_card_list == null )
        {
            cardshow_data.stack_card_list = new List<CardInfo>();
        }

        int cardid = info.cardid;
        if (m_stack_cards_num.ContainsKey(cardid))
        {
            m_stack_cards_num[cardid] += info.num;
        }
        else
        {
            CardInfo cardInfo = CardUtility.ConvCardStackInfoToCardInfo(info);
            if (cardInfo == null)
            {
                return;
            }
            cardshow_data.stack_card_list.Add(cardInfo);
            m_stack_cards_num.Add(cardInfo.cardid, info.num);
        }
    }
    
    /// <summary>
    /// 重ねられたカード情報追加
    /// </summary>
    /// <param name="cis"></param>
    public void addCardStackInfo(CardStackInfo[] cis)
    {
        // Each element goes through the single-item overload, so duplicate cardids within the
        // array are merged into one count.
        if (cis == null)
        {
            return;
        }
        if ( cardshow_data.stack_card_list == null )
        {
            cardshow_data.stack_card_list = new List<CardInfo>();
        }

        for (int i = 0, iMax = cis.Length; i < iMax; ++i)
        {
            addCardStackInfo(cis[i]);
        }
    }

    /// <summary>
    /// スフィア情報追加
    /// </summary>
    /// <param name="info"></param>
    public void addSphrInfo( SphrInfo info )
    {
        // Appends one sphere, creating the list if it was not loaded; duplicates are not checked.
        if ( info == null )
        {
            return;
        }
        if ( cardshow_data.sphr_list == null )
        {
            cardshow_data.sphr_list = new List<SphrInfo>();
        }
        cardshow_data.sphr_list.Add( info );
    }
    /// <summary>
    /// スフィア情報追加
    /// </summary>
    /// <param name="info"></param>
    public void addSphrInfo( SphrInfo[] sis )
    {
        // Appends the whole array at the end of the sphere list.
        if ( sis == null )
        {
            return;
        }
        if ( cardshow_data.sphr_list == null )
        {
            cardshow_data.sphr_list = new List<SphrInfo>();
        }
        cardshow_data.sphr_list.InsertRange( cardshow_data.sphr_list.Count, sis.ToList() );
    }

    // buddy
    /// <summary>
    /// バディ情報追加
    /// </summary>
    /// <param name="info"></param>
    public void addBuddyInfo(BuddyInfo info)
    {
        // Appends one buddy, creating the list if needed; duplicates are not checked.
        if (info == null)
        {
            return;
        }
        if (cardshow_data.buddy_list == null)
        {
            cardshow_data.buddy_list = new List<BuddyInfo>();
        }
        cardshow_data.buddy_list.Add(info);
    }
    /// <summary>
    /// バディ情報追加
    /// </summary>
    /// <param name="info"></param>
    public void addBuddyInfo(BuddyInfo[] info)
    {
        // Appends the whole buddy array at the end of the list.
        if (info == null)
        {
            return;
        }
        if (cardshow_data.buddy_list == null)
        {
            cardshow_data.buddy_list = new List<BuddyInfo>();
        }
        cardshow_data.buddy_list.InsertRange(cardshow_data.buddy_list.Count, info.ToList());
    }
    // buddy ---

    /// <summary>
    /// カード情報削除
    /// </summary>
    /// <param name="uniqid">カードのユニークID</param>
    public bool removeCardData( long uniqid )
    {
        // Zero means no card, so false is returned. Otherwise the cached entry with this uniqid is
        // removed; when none exists, the lookup gives null and Remove reports false.
        if ( uniqid == 0 )
        {
            return false;
        }
        return cardshow_data.card_list.Remove( GetCardInfoFromUniqID(uniqid) );
    }
    /// <summary>
    /// カード情報削除
    /// </summary>
    /// <param name="card_info">カード情報</param>
    public bool removeCardData( CardInfo card_info )
    {
        // Removes the cached entry that has the same uniqid, not the passed object itself, so a
        // copy of a CardInfo also works.
        if ( card_info == null )
        {
            return false;
        }
        return cardshow_data.card_list.Remove( GetCardInfoFromUniqID( card_info.uniqid) );
    }
    /// <summary>
    /// カード情報削除
    /// </summary>
    public bool removeCardData( int cardid, int num )
    {
        // Applies only to cardids currently classified as stacked. Example: count 5 and num 2
        // leave 3 and return true. With num 5 the count reaches 0, so the stacked CardInfo and its
        // key are both removed, after which isStackCard reports false for that cardid.
        if ( !isStackCard( cardid ) )
        {
            return false;
        }
        m_stack_cards_num[ cardid ] -= num;
        if ( m_stack_cards_num[ cardid ] <= 0 )
        {
            var card_info = cardshow_data.stack_card_list.Find( ( CardInfo info ) => { return info.cardid == cardid; } );
            if ( card_info != null )
            {
                cardshow_data.stack_card_list.Remove( card_info );
            }
            return m_stack_cards_num.Remove( cardid );
        }
        return true;
    }


    /// <summary>
    /// スフィア情報削除
    /// </summary>
    /// <param name="uniqid">カードのユニークID</param>
    public bool removeSphrData(long uniqid)
    {
        if ( uniqid == 0 )
        {
            return false;
        }
        // Rebuilds the sphere list without that uniqid, replacing the list object, and returns
        // true whether or not anything matched.
        cardshow_data.sphr_list = cardshow_data.sphr_array.Where( info => info.uniqid != uniqid ).ToList();
        return true;
    }

    /// <summary>
    /// バディ情報削除
    /// </summary>
    /// <param name="uniqid">バディのユニークID</param>
    public bool removeBuddyData(long uniqid)
    {
        if (uniqid == 0)
        {
            return false;
        }
        // Rebuilds the buddy list without that uniqid and returns true even when nothing matched.
        cardshow_data.buddy_list = cardshow_data.buddy_array.Where(info => info.uniqid != uniqid).ToList();
        return true;
    }

    /// <summary>
    /// デッキカード情報リストア
    /// </summary>
    /// <param name="card_info"></param>
    /// <param name="deck_info"></param>
    public void restoration( ref CardInfo[] card_info, ref DeckInfo[] deck_info, sbyte aty, sbyte adi )
    {
        // Refills card_list in place with the given cards and replaces decks with the given array;
        // stacked cards and their counts are left untouched.
        if (cardshow_data.card_list == null) {
            cardshow_data.card_list = new List<CardInfo>();
        }
        cardshow_data.card_list.Clear();
        cardshow_data.card_list.AddRange( card_info );
        cardshow_data.decks = deck_info;
        // The selection is restored together with the data, so the select_* properties read the
        // restored decks.
        select_deck_arthur_type = aty;
        select_deck_arthur_type_idx = adi;
    }
    /// <summary>
    /// CardEvoで退避していたデッキ情報を上書きする
    /// </summary>
    /// <param name="card_evo_backup_deck_info"></param>
    public void replaceDeckInfos(DeckInfo[] card_evo_backup_deck_info)
    {
        // Replaces the decks array wholesale; callers must pass a complete set, because decks
        // missing from the array disappear from the cache.
        cardshow_data.decks = card_evo_backup_deck_info;
    }

    /// <summary>
    /// 指定したユニークIDのカードが使用されていた場合はtrueを返す
    /// </summary>
    /// <param name="uniqid">ユニークID</param>
    /// <param name="cardid">カードID</param>
    /// <returns></returns>
    public bool isUseCard( long uniqid, int cardid )
    {
        // カード一覧の取得をしていない
        if ( m_cardshow_data.decks == null )
        {
            return false;
        }
        // 重ねられたカードは
        if ( isStackCard( cardid ) )
        {
            return false;
        }
        // 指定ユニークIDがない場合
        if ( uniqid == 0 )
        {
            return false;
        }

        // Checks the main and support slots of every deck of every arthur type; stacked cards and
        // uniqid 0 were already answered with false before the scan.
        foreach ( DeckInfo deck_info in m_cardshow_data.decks )
        {
            if ( deck_info.card_uniqid != null && deck_info.card_uniqid.Length > 0 && deck_info.card_uniqid.Contains( uniqid ) )
            {
                return true;
            }
            if ( deck_info.support_card_uniqid != null && deck_info.support_card_uniqid.Length > 0 && deck_info.support_card_uniqid.Contains( uniqid ) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したユニークIDのカードがメインデッキ内で使用されていた場合はtrueを返す
    /// </summary>
    /// <param name="uniqid">ユニークID</param>
    /// <param name="cardid">カードID</param>
    /// <returns></returns>
    public bool isUseCardMainDeck(long uniqid, int cardid)
    {
        // カード一覧の取得をしていない
        if (m_cardshow_data.decks == null)
        {
            return false;
        }
        // 重ねられたカードは
        if (isStackCard(cardid))
        {
            return false;
        }
        // 指定ユニークIDがない場合
        if (uniqid == 0)
        {
            return false;
        }

        // Only main slots are checked here, across all decks.
        foreach (DeckInfo deck_info in m_cardshow_data.decks)
        {
            if (deck_info.card_uniqid.Contains(uniqid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したユニークIDのカードがサポートデッキ内で使用されていた場合はtrueを返す
    /// </summary>
    /// <param name="uniqid">ユニークID</param>
    /// <param name="cardid">カードID</param>
    /// <returns></returns>
    public bool isUseCardSupportDeck(long uniqid, int cardid)
    {
        // カード一覧の取得をしていない
        if (m_cardshow_data.decks == null)
        {
            return false;
        }
        // 重ねられたカードは
        if (isStackCard(cardid))
        {
            return false;
        }
        // 指定ユニークIDがない場合
        if (uniqid == 0)
        {
            return false;
        }

        // Only support slots are checked here, across all decks.
        foreach (DeckInfo deck_info in m_cardshow_data.decks)
        {
            if (deck_info.support_card_uniqid.Contains(uniqid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したスフィアが使用されていた場合はtrueを返す
    /// </summary>
    /// <param name="uniqid"></param>
    /// <param name="sphrid"></param>
    /// <returns></returns>
    public bool isUseSphereDeck( long uniqid, int sphrid )
    {
        // カード一覧の取得をしていない
        if (m_cardshow_data.decks == null)
        {
            return false;
        }
        // 指定ユニークIDがない場合
        if ( uniqid == 0 )
        {
            return false;
        }

        // Scans the sphere slots of every deck for this instance uniqid.
        foreach ( DeckInfo deck_info in m_cardshow_data.decks )
        {
            if ( deck_info.sphr_uniqid.Contains( uniqid ) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したバディが使用されていた場合はtrueを返す
    /// </summary>
    /// <param name="uniqid"></param>
    /// <param name="sphrid"></param>
    /// <returns></returns>
    public bool isUseBuddyDeck(long uniqid, int buddyid)
    {
        // カード一覧の取得をしていない
        if (m_cardshow_data.decks == null)
        {
            return false;
        }
        // 指定ユニークIDがない場合
        if (uniqid == 0)
        {
            return false;
        }

        // Scans the buddy slots of every deck for this instance uniqid.
        foreach (DeckInfo deck_info in m_cardshow_data.decks)
        {
            if (deck_info.buddy_uniqid.Contains(uniqid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したカードが重ねられたカードかどうかを返す。
    /// </summary>
    /// <returns><c>true</c>, if stack card was ised, <c>false</c> otherwise.</returns>
    /// <param name="cardid">Cardid.</param>
    public bool isStackCard(CardCsvData cardCsvData)
    {
        // A card counts as stacked only when its cardid currently has an entry in
        // m_stack_cards_num and its master data has is_stack equal to 1; a stacked cardid whose
        // count was removed therefore reads as not stacked.
        if (cardCsvData == null)
        {
            return false;
        }
        // GetCardCsvDataしないと、DataProc内のisEquivalentDeckInfo/isValidDeckInfoを拾われて無限ループになるぽ。。。
        if (!m_stack_cards_num.ContainsKey(cardCsvData.id))
        {
            return false;
        }
        return cardCsvData.is_stack == 1;
    }
    public bool isStackCard(int cardid)
    {
        // Zero marks an empty slot, so it gives false without a master data lookup.
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData);
    }
    public bool isSphereMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        // The material checks below share one pattern: the card must be stacked, and its master
        // mat_type decides the kind. Sphere material accepts both SPHR_FUSION and SPHR_EVOLUTION,
        // while the Exp and Evo variants accept only one of them.
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData) && (cardCsvData.mat_type == CARD_MATERIAL_TYPE.SPHR_FUSION || cardCsvData.mat_type == CARD_MATERIAL_TYPE.SPHR_EVOLUTION);
    }
    public bool isSphereExpMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData) && cardCsvData.mat_type == CARD_MATERIAL_TYPE.SPHR_FUSION;
    }
    public bool isSphereEvoMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData) && cardCsvData.mat_type == CARD_MATERIAL_TYPE.SPHR_EVOLUTION;
    }
    public bool isBuddyMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        // Buddy material follows the same pattern with BUDDY_FUSION and BUDDY_EVOLUTION.
        return isStackCard(cardCsvData) && (cardCsvData.mat_type == CARD_MATERIAL_TYPE.BUDDY_FUSION || cardCsvData.mat_type == CARD_MATERIAL_TYPE.BUDDY_EVOLUTION);
    }
    public bool isBuddyExpMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData) && cardCsvData.mat_type == CARD_MATERIAL_TYPE.BUDDY_FUSION;
    }
    public bool isBuddyEvoMaterialCard(int cardid)
    {
        if (cardid == 0)
        {
            return false;
        }
        CardCsvData cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(cardid);
        return isStackCard(cardCsvData) && cardCsvData.mat_type == CARD_MATERIAL_TYPE.BUDDY_EVOLUTION;
    }

    /// <summary>
    /// カードレベルが上限か
    /// </summary>
    /// <param name="cardInfo"></param>
    /// <returns></returns>
    public static bool isLvMax(CardInfo cardInfo)
    {
        // A level at or above lv_max counts as maxed.
        return cardInfo.lv >= cardInfo.lv_max && true;
    }

    /// <summary>
    /// 愛が上限か
    /// </summary>
    /// <param name="cardInfo"></param>
    /// <returns></returns>
    public static bool isLoveMax(CardInfo cardInfo, CardCsvData cardCsvData)
    {
        // The love cap comes from the card's master data, not from the CardInfo.
        return cardInfo.love >= cardCsvData.love_max && true;
    }

    /// <summary>
    /// レアリティからランクへ変換
    /// </summary>
    /// <param name="rarity"></param>
    /// <returns></returns>
    public static CARD_RARITYRANK convRarity2RarityRank(RARITY rarity)
    {
        // SUPERRARE and above map to GOLD, exactly RARE maps to SILVER, other values from NORMAL
        // upward map to BRONZE, and anything lower maps to NONE. This relies on the order of the
        // enum values.
        if (rarity >= RARITY.SUPERRARE)
        {
            return CARD_RARITYRANK.GOLD;
        }
        if (rarity == RARITY.RARE)
        {
            return CARD_RARITYRANK.SILVER;
        }
        if (rarity >= RARITY.NORMAL)
        {
            return CARD_RARITYRANK.BRONZE;
        }
        return CARD_RARITYRANK.NONE;
    }

    /// <summary>
    /// カードショーを送信
    /// </summary>
    public void CardShowSend( Action callback = null, bool is_get_sphr = true, bool is_get_buddy = true )
    {
        // Assignment replaces any pending callback, so a second call before the reply drops the
        // first caller's callback.
        OnCardShowReceiveFunc = callback;

        HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
        ProtoMgr prot_mgr = ProtoMgr.instance;

        //テキストのカードを使用する場合はctrが必要なので。。。
        CardShow2SendData send_data = new CardShow2SendData();
        m_is_busy = true;
        // The error callback is registered just for the CardShow2Send call and removed right after
        // it; it resets busy and both follow-up flags.
        http_mgr.setTempErrorCallback(() => {
            m_is_busy = false;
            m_is_send_sphr_get_send = false;
            m_is_send_buddy_get_send = false;
        });
        // The flags are set before the request goes out so that the reply handler can see which
        // follow-up requests to make.
        m_is_send_sphr_get_send = is_get_sphr;
        m_is_send_buddy_get_send = is_get_buddy;
        prot_mgr.CardShow2Send( send_data );
        http_mgr.setTempErrorCallback( null );
    }

    /// <summary>
    /// カードショー受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardShow( ref CardShowReceiveData data, CommonReceiveData cmd_data )
    {
        // On error, listeners get false, the follow-up flags are cleared so no chained request is
        // made, and the error dialog leads back to the title.
        m_is_busy = false;
        if ( cmd_data.res_code < 0 )
        {
            if ( notify_show_recv != null )
            {
                notify_show_recv( cmd_data.res_code == 0 );
            }
            m_is_send_sphr_get_send = false;
            m_is_send_buddy_get_send = false;
            TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
            return;
        }

        m_cardshow_data.set( data );

        // Counts are cleared before the stacked cards are added again; otherwise they would be
        // added on top of the old counts.
        m_stack_cards_num.Clear();
        addCardStackInfo(data.stack_cards);

        // When no arthur type is selected yet, the first deck in the reply whose is_rental is
        // non-zero becomes the selection; this needs at least one such deck in the reply.
        if (select_deck_arthur_type == (int)ARTHUR_TYPE.NONE)
        {
            var tmp = data.decks.Where(r => 0 != r.is_rental).ToArray();
            DeckInfo deck = tmp[0];
            select_deck_arthur_type = deck.arthur_type;
            select_deck_arthur_type_idx = deck.idx;
        }

        // The chain goes to spheres first, then buddies, and only the last step notifies
        // listeners. This overload does not call OnCardShowReceiveFunc.
        if ( m_is_send_sphr_get_send )
        {
            m_is_busy = true;
            m_is_send_sphr_get_send = false;

            HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
            http_mgr.setTempErrorCallback(() => {
                m_is_busy = false;
            });
            ProtoMgr prot_mgr = ProtoMgr.instance;
            SphrShowSendData send_data = new SphrShowSendData();
            prot_mgr.SphrShowSend(send_data);
            http_mgr.setTempErrorCallback(null);
        } else
        if ( m_is_send_buddy_get_send )
        {
            m_is_busy = true;
            m_is_send_buddy_get_send = false;

            HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
            http_mgr.setTempErrorCallback(() => {
                m_is_busy = false;
            });
            ProtoMgr prot_mgr = ProtoMgr.instance;
            BuddyShowSendData send_data = new BuddyShowSendData();
            prot_mgr.BuddyShowSend(send_data);
            http_mgr.setTempErrorCallback(null);
        }
        else
        {
            if (notify_show_recv != null)
            {
                notify_show_recv(cmd_data.res_code == 0);
            }
        }
    }

    /// <summary>
    /// カードショー受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardShow2(ref CardShow2ReceiveData data, CommonReceiveData cmd_data)
    {
        // Same flow as onCardShow for the CardShow2 reply, which also brings avatars; on this
        // error path the follow-up flags are left as they were.
        m_is_busy = false;
        if (cmd_data.res_code < 0)
        {
            if (notify_show_recv != null)
            {
                notify_show_recv(cmd_data.res_code == 0);
            }
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        m_cardshow_data.set(data);

        m_stack_cards_num.Clear();
        addCardStackInfo(data.stack_cards);

        if (select_deck_arthur_type == (int)ARTHUR_TYPE.NONE)
        {
            var tmp = data.decks.Where(r => 0 != r.is_rental).ToArray();
            DeckInfo deck = tmp[0];
            select_deck_arthur_type = deck.arthur_type;
            select_deck_arthur_type_idx = deck.idx;
        }

        // Chained requests work as in onCardShow; while one is pending, is_busy stays true, and
        // the callbacks fire from the later reply handler.
        if (m_is_send_sphr_get_send)
        {
            m_is_busy = true;
            m_is_send_sphr_get_send = false;

            HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
            http_mgr.setTempErrorCallback(() => {
                m_is_busy = false;
            });
            ProtoMgr prot_mgr = ProtoMgr.instance;
            SphrShowSendData send_data = new SphrShowSendData();
            prot_mgr.SphrShowSend(send_data);
            http_mgr.setTempErrorCallback(null);
        }
        else
        if (m_is_send_buddy_get_send)
        {
            m_is_busy = true;
            m_is_send_buddy_get_send = false;

            HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
            http_mgr.setTempErrorCallback(() => {
                m_is_busy = false;
            });
            ProtoMgr prot_mgr = ProtoMgr.instance;
            BuddyShowSendData send_data = new BuddyShowSendData();
            prot_mgr.BuddyShowSend(send_data);
            http_mgr.setTempErrorCallback(null);
        }
        else
        {
            if (notify_show_recv != null)
            {
                notify_show_recv(cmd_data.res_code == 0);
            }
            // At the end of the chain the one-shot completion callback fires and is then cleared.
            if (OnCardShowReceiveFunc != null)
            {
                OnCardShowReceiveFunc();
            }
            OnCardShowReceiveFunc = null;
        }
    }


    public void onSphrShow( ref SphrShowReceiveData data, CommonReceiveData cmd_data )
    {
        // On error, listeners get false and the dialog leads to the title; a pending buddy request
        // is then not made.
        m_is_busy = false;
        if ( cmd_data.res_code < 0 )
        {
            if ( notify_show_recv != null )
            {
                notify_show_recv( cmd_data.res_code == 0 );
            }
            TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
            return;
        }

        m_cardshow_data.set( data );

        // A pending buddy request goes out next; otherwise this reply ends the chain and fires the
        // notifications.
        if ( m_is_send_buddy_get_send )
        {
            m_is_busy = true;
            m_is_send_buddy_get_send = false;

            HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
            http_mgr.setTempErrorCallback(() => {
                m_is_busy = false;
            });
            ProtoMgr prot_mgr = ProtoMgr.instance;
            BuddyShowSendData send_data = new BuddyShowSendData();
            prot_mgr.BuddyShowSend(send_data);
            http_mgr.setTempErrorCallback(null);
        }
        else
        {
            if (notify_show_recv != null)
            {
                notify_show_recv(cmd_data.res_code == 0);
            }
            if (OnCardShowReceiveFunc != null)
            {
                OnCardShowReceiveFunc();
            }
            OnCardShowReceiveFunc = null;
        }
    }

    public void onBuddyShow(ref BuddyShowReceiveData data, CommonReceiveData cmd_data)
    {
        // Always the last step of the show chain when it runs, so it always fires the
        // notifications on success.
        m_is_busy = false;
        if (cmd_data.res_code < 0)
        {
            if (notify_show_recv != null)
            {
                notify_show_recv(cmd_data.res_code == 0);
            }
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        m_cardshow_data.setBuddy(data);

        if (notify_show_recv != null)
        {
            notify_show_recv(cmd_data.res_code == 0);
        }
        if (OnCardShowReceiveFunc != null)
        {
            OnCardShowReceiveFunc();
        }
        OnCardShowReceiveFunc = null;
    }

    public List<DeckInfo> GetChangeDeckList(DeckInfo[] deck_infos)
    {
        // Collects decks that are not cached yet or differ from the cached copy; decks equal to
        // the cached copy are left out.
        List<DeckInfo> deck_infos_list = new List<DeckInfo>();

        foreach (DeckInfo deck_info in deck_infos)
        {
            DeckInfo tmp_deck_info = GetDeckInfo(deck_info.arthur_type, deck_info.idx);
            if (tmp_deck_info == null)
            {
                deck_infos_list.Add(deck_info);
            }
            else if (!DeckChecker.IsEqualDeckInfo(tmp_deck_info, deck_info))
            {
                // A changed deck marked active but missing a main card is set to inactive; this
                // changes the caller's DeckInfo object itself. Decks not yet cached are passed on
                // without this check.
                if (deck_info.is_active != 0 && !isValidDeckInfo(deck_info))
                {
                    deck_info.is_active = 0;
                }
                deck_infos_list.Add(deck_info);
            }
        }

        return deck_infos_list;
    }

    /// <summary>
    /// デッキセットの送信
    /// </summary>
    /// <returns>変更デッキがある場合はtrue</returns>
    public bool CardDeckSetSend( DeckInfo[] deck_infos )
    {
        // No request is made when nothing changed, and the method then returns false, so callers
        // waiting for OnCardDeckSetFunc must not expect a reply in that case.
        List<DeckInfo> deck_infos_list = GetChangeDeckList(deck_infos);

        if (0 == deck_infos_list.Count)
        {
            return false;
        }

        CardDeckSetSendData send_data = new CardDeckSetSendData();

        send_data.decks = deck_infos_list.ToArray();

        ProtoMgr.instance.CardDeckSetSend( send_data );

        return true;
    }

    /// <summary>
    /// デッキセットの受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardDeckSet( ref CardDeckSetReceiveData data, CommonReceiveData cmd_data )
    {
        m_is_busy = false;

        if ( cmd_data.res_code < 0 )
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
            return;
        }

        // The server's decks replace the whole cached array rather than being merged.
        this.m_cardshow_data.decks = data.decks;

        if ( this.OnCardDeckSetFunc != null )
            this.OnCardDeckSetFunc.Invoke( data, cmd_data );
        this.OnCardDeckSetFunc = null;
    }

    /// <summary>
    /// デッキ名セットの送信
    /// </summary>
    /// <param name="arthur_type">アルテファクトタイプ</param>
    /// <param name="deck_idx">デッキID</param>
    /// <param name="deck_name">デッキ名</param>
    public bool CardDeckNameSetSend(ARTHUR_TYPE arthur_type, int deck_idx, string deck_name)
    {
        // The local deck name is not changed here; callers rely on the reply callback, and the
        // method always returns true.
        m_is_busy = true;

        CardDeckNameSetSendData send_data = new CardDeckNameSetSendData();

        send_data.deck_arthur_type = (sbyte)arthur_type;
        send_data.deck_idx = (sbyte)deck_idx;
        send_data.deck_name = deck_name;

        ProtoMgr.instance.CardDeckNameSetSend(send_data);

        return true;
    }

    /// <summary>
    /// デッキ名セットの受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardDeckNameSet(ref CardDeckNameSetReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if ( cmd_data.res_code < 0 )
        {
            // The dialog closes without leaving the scene, and the callback below runs even after
            // an error, so callbacks must check cmd_data themselves.
            TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE );
        }

        if (OnCardDeckNameSetFunc != null)
        {
            OnCardDeckNameSetFunc(data, cmd_data);
        }
        OnCardDeckNameSetFunc = null;
    }

    /// <summary>
    /// コスチュームの変更情報の受け取り
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cmdData"></param>
    public void onCostumeSet(ref CostumeSetReceiveData data, CommonReceiveData cmdData)
    {
        // The busy flag is not touched by this handler.
        if (cmdData.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmdData, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            return;
        }

        if (m_cardshow_data.avatars != null &&
            data.arthur_type != (sbyte)ARTHUR_TYPE.NONE)
        {
            // Same arthur_type - 1 indexing as GetAvatarDataInfo; a type past the array end is
            // ignored.
            int idx = data.arthur_type - 1;
            if (idx < m_cardshow_data.avatars.Length)
            {
                m_cardshow_data.avatars[idx].costumeid = data.costumeid;
                if (TSceneBaseBehaviourSingleton<DeckSl>.instance != null)
                {
                    TSceneBaseBehaviourSingleton<DeckSl>.instance.OnCostumeSet();
                }
            }
        }
    }

    /// <summary>
    /// カードロックの送信
    /// </summary>
    /// <param name="uniqid"></param>
    public void CardLockSend(long uniqid)
    {
        ProtoMgr prot_mgr = ProtoMgr.instance;

        CardWarehouseMgr cwm = TSingleton<CardWarehouseMgr>.instance;
        // A card that CardWarehouseMgr knows by this uniqid is locked through the container
        // request, and any other card through the normal one; the reply then arrives at the
        // matching handler.
        if (cwm != null && cwm.GetCardInfoFromUniqID(uniqid) != null)
        {
            CardContainerLockSendData sendData = new CardContainerLockSendData();
            sendData.uniqid = uniqid;
            m_is_busy = true;
            prot_mgr.CardContainerLockSend(sendData);
        }
        else
        {
            CardLockSendData sendData = new CardLockSendData();
            sendData.uniqid = uniqid;
            m_is_busy = true;
            prot_mgr.CardLockSend(sendData);
        }
    }

    /// <summary>
    /// カードロックの送信
    /// </summary>
    /// <param name="uniqid"></param>
    public void CardLockSend(CardInfo card_info)
    {
        // Needs a non-null card_info; only its uniqid is used.
        CardLockSend(card_info.uniqid);
    }

    /// <summary>
    /// カードロックの受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardLock(ref CardLockReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        // When CardInfoWindow is open it receives every result, errors included; otherwise only
        // errors are shown. The cached card's lock state is not changed here.
        if (CardInfoWindow.Instance == null)
        {
            if (cmd_data.res_code < 0)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
        }
        else
        {
            CardInfoWindow.Instance.onCardLock(cmd_data);
        }
    }

    public void onCardContainerLock(ref CardContainerLockReceiveData data, CommonReceiveData cmd_data)
    {
        // Same handling as onCardLock for the container lock reply.
        m_is_busy = false;

        if (CardInfoWindow.Instance == null)
        {
            if (cmd_data.res_code < 0)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
        }
        else
        {
            CardInfoWindow.Instance.onCardLock(cmd_data);
        }
    }

    /// <summary>
    /// カードロック解除の送信
    /// </summary>
    /// <param name="uniqid"></param>
    public void CardUnlockSend(long uniqid)
    {
        ProtoMgr prot_mgr = ProtoMgr.instance;

        CardWarehouseMgr cwm = TSingleton<CardWarehouseMgr>.instance;
        // Same warehouse check as CardLockSend decides between the container and the normal unlock
        // request.
        if (cwm != null && cwm.GetCardInfoFromUniqID(uniqid) != null)
        {
            CardContainerUnlockSendData sendData = new CardContainerUnlockSendData();
            sendData.uniqid = uniqid;
            m_is_busy = true;
            prot_mgr.CardContainerUnlockSend(sendData);
        }
        else
        {
            CardUnlockSendData sendData = new CardUnlockSendData();
            sendData.uniqid = uniqid;
            m_is_busy = true;
            prot_mgr.CardUnlockSend(sendData);
        }
    }

    /// <summary>
    /// カードロック解除の送信
    /// </summary>
    /// <param name="uniqid"></param>
    public void CardUnlockSend(CardInfo card_info)
    {
        // Needs a non-null card_info; only its uniqid is used.
        CardUnlockSend(card_info.uniqid);
    }

    /// <summary>
    /// カードロック解除の受信
    /// </summary>
    /// <param name="data"></param>
    public void onCardUnlock(ref CardUnlockReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (CardInfoWindow.Instance == null)
        {
            if (cmd_data.res_code < 0)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
        }
        else
        {
            // A screen wall is created before the window handles the unlock result.
            TSingleton<ScreenEffectMgr>.instance.createWall();
            CardInfoWindow.Instance.onCardUnlock(cmd_data);
        }
    }
    public void onCardContainerUnlock(ref CardContainerUnlockReceiveData data, CommonReceiveData cmd_data)
    {
        // Same handling as onCardUnlock for the container unlock reply, including the screen wall.
        m_is_busy = false;

        if (CardInfoWindow.Instance == null)
        {
            if (cmd_data.res_code < 0)
            {
                TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
            }
        }
        else
        {
            TSingleton<ScreenEffectMgr>.instance.createWall();
            CardInfoWindow.Instance.onCardUnlock(cmd_data);
        }
    }

    /// <summary>
    /// カード経験値加算の送信
    /// </summary>
    /// <param name="uniqid">カードのユニークID</param>
    /// <param name="use_items">使用アイテム</param>
    public void CardLoveUpSend( long uniqid, UseLoveUpItemInfo[] use_items )
    {
        ProtoMgr prot_mgr = ProtoMgr.instance;

        // base_uniqid names the card that receives love; the used items travel with it.
        CardLoveUpSendData send_data = new CardLoveUpSendData();
        send_data.base_uniqid = uniqid;
        send_data.use_items = use_items;
        m_is_busy = true;

        prot_mgr.CardLoveUpSend( send_data );
    }

    /// <summary>
    /// カード経験値加算の受信
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cmd_data"></param>
    public void onCardLoveUp(CardLoveUpReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if ( cmd_data.res_code < 0 )
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE );
            return;
        }

        // The cache, items and gold are updated before any window is told, so the windows read the
        // new values.
        updateCardInfo( data.base_card );

        if (TSingleton<ItemCache>.instance != null) {
            TSingleton<ItemCache>.instance.UpdateItemInfoCacheFromArray(data.item);
        }

        TSingleton<GameMgr>.instance.user_info.gold = data.gold;


        if ( CardInfoWindow.Instance != null )
        {
            CardInfoWindow.Instance.onCardLoveUp();
        }

        if ( CardLoveUpWindow.Instance != null )
        {
            CardLoveUpWindow.Instance.onCardLoveUp( data );
        }
    }

    /// <summary>
    /// 自動合成初期化情報を取得する送信
    /// </summary>
    public void AutoFusionShowSend()
    {
        m_is_busy = true;
        // Fetches the current auto fusion settings; onAutoFusionShow stores them.
        ProtoMgr.instance.AutoFusionShowSend(new AutoFusionShowSendData());
    }

    /// <summary>
    /// 自動合成初期化情報を取得する受信
    /// </summary>
    /// <param name="data">自動合成関連情報</param>
    /// <param name="cmd_data">コマンド共通受信データ。</param>
    public void onAutoFusionShow(AutoFusionShowReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // The reply object itself becomes the settings that onAutoFusionSet later updates in
        // place.
        m_auto_fusion_settings = data;
    }

    /// <summary>
    /// 自動合成設定を変更する送信
    /// </summary>
    /// <param name="uniqids"></param>
    /// <param name="rarity_less_equal"></param>
    /// <param name="is_prefer_same_card"></param>
    /// <param name="is_lv1only"></param>
    /// <param name="is_ignore_evolution_material"></param>
    /// <param name="is_fusion_material_only"></param>
    /// <param name="notify_type"></param>
    public void AutoFusionSetSend(long[] uniqids, RARITY rarity_less_equal, bool isPreferSameCard, bool is_lv1only, bool is_ignore_evolution_material, bool is_fusion_material_only, AUTO_FUSION_NOTIFY_TYPE notify_type)
    {
        ProtoMgr prot_mgr = ProtoMgr.instance;

        // Flags are sent as 0 or 1 and enums as ints; the object is kept so the reply handler can
        // apply the same values locally.
        m_auto_fusion_send_data = new AutoFusionSetSendData();
        m_auto_fusion_send_data.uniqids = uniqids;
        m_auto_fusion_send_data.rarity_less_equal = (int)rarity_less_equal;
        m_auto_fusion_send_data.is_prefer_same_card = isPreferSameCard ? (sbyte)1 : (sbyte)0;
        m_auto_fusion_send_data.is_lv1only = is_lv1only ? (sbyte)1 : (sbyte)0;
        m_auto_fusion_send_data.is_ignore_evolution_material = is_ignore_evolution_material ? (sbyte)1 : (sbyte)0;
        m_auto_fusion_send_data.is_fusion_material_only = is_fusion_material_only ? (sbyte)1 : (sbyte)0;
        m_auto_fusion_send_data.notify_type = (int)notify_type;
        m_is_busy = true;

        prot_mgr.AutoFusionSetSend(m_auto_fusion_send_data);
    }

    /// <summary>
    /// 自動合成設定を変更する受信
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cmd_data">コマンド共通受信データ。</param>
    public void onAutoFusionSet(AutoFusionSetReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // The values sent are copied into the cached settings only after the server accepts them;
        // this needs an earlier successful show reply, since the settings object is not created
        // here.
        m_auto_fusion_settings.uniqids = m_auto_fusion_send_data.uniqids;
        m_auto_fusion_settings.rarity_less_equal = m_auto_fusion_send_data.rarity_less_equal;
        m_auto_fusion_settings.is_prefer_same_card = m_auto_fusion_send_data.is_prefer_same_card;
        m_auto_fusion_settings.is_lv1only = m_auto_fusion_send_data.is_lv1only;
        m_auto_fusion_settings.is_ignore_evolution_material = m_auto_fusion_send_data.is_ignore_evolution_material;
        m_auto_fusion_settings.is_fusion_material_only = m_auto_fusion_send_data.is_fusion_material_only;
        m_auto_fusion_settings.notify_type = m_auto_fusion_send_data.notify_type;

        // This event is not cleared after it fires, so its subscribers stay for later replies.
        if (OnAutoFusionSetReceiveFunc != null)
        {
            OnAutoFusionSetReceiveFunc();
        }
    }

    /// <summary>
    /// 愛注入設定を取得する送信
    /// </summary>
    public void AutoLoveupShowSend()
    {
        m_is_busy = true;
        // Fetches the auto love-up settings; onAutoLoveupShow stores them.
        ProtoMgr.instance.AutoLoveupShowSend(new AutoLoveupShowSendData());
    }

    /// <summary>
    /// 自動愛注入初期化情報を取得する受信
    /// </summary>
    /// <param name="data">自動愛注入関連情報</param>
    /// <param name="cmd_data">コマンド共通受信データ。</param>
    public void onAutoLoveupShow(AutoLoveupShowReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // The reply object becomes the cached settings used by onAutoLoveupSet.
        m_auto_loveup_settings = data;
    }

    /// <summary>
    /// 自動愛注入設定を変更する送信
    /// </summary>
    /// <param name="uniqids"></param>
    /// <param name="notify_type"></param>
    public void AutoLoveupSetSend(long[] uniqids, AUTO_FUSION_NOTIFY_TYPE notify_type)
    {
        ProtoMgr prot_mgr = ProtoMgr.instance;

        m_auto_loveup_send_data = new AutoLoveupSetSendData();
        // The request is kept so the reply handler can mirror it into auto_loveup_settings.
        m_auto_loveup_send_data.uniqids = uniqids;
        m_auto_loveup_send_data.is_favorite_only = 0;   // お気に入りのみ使用は削除したので0決め打ち
        m_auto_loveup_send_data.notify_type = (int)notify_type;
        m_is_busy = true;

        prot_mgr.AutoLoveupSetSend(m_auto_loveup_send_data);
    }

    /// <summary>
    /// 自動愛注入設定を変更する受信
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cmd_data">コマンド共通受信データ。</param>
    public void onAutoLoveupSet(AutoLoveupSetReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // As with fusion, the sent values are applied to the cached settings only on success, and
        // this needs a prior show reply.
        m_auto_loveup_settings.uniqids = m_auto_loveup_send_data.uniqids;
        m_auto_loveup_settings.is_favorite_only = 0;   // お気に入りのみ使用は削除したので0決め打ち
        m_auto_loveup_settings.notify_type = m_auto_loveup_send_data.notify_type;

        if (OnAutoLoveupSetReceiveFunc != null)
        {
            OnAutoLoveupSetReceiveFunc();
        }
    }

  /// <summary>
  /// サポートカードスロット解放送信
  /// </summary>
  public void SupportCardSlotUnlockSend(sbyte arthur_type)
  {
    var hm = TSingleton<HttpMgr>.instance;
    var pm = ProtoMgr.instance;
    var send_data = new SupportCardSlotUnlockSendData();

    // Busy is set before the send; the temporary error callback clears it only for errors raised
    // while SupportCardSlotUnlockSend runs.
    m_is_busy = true;

    send_data.arthur_type = arthur_type;

    hm.setTempErrorCallback(() => {
        m_is_busy = false;
    });

    pm.SupportCardSlotUnlockSend(send_data);

    hm.setTempErrorCallback(null);
  }

  /// <summary>
  /// サポートカードスロット解放送信
  /// </summary>
  public void SupportCardSlotUnlockSend(ARTHUR_TYPE arthur_type)
  {
    // Convenience overload that casts the enum to sbyte.
    SupportCardSlotUnlockSend((sbyte)arthur_type);
  }

    /// <summary>
    /// サポートカードスロット解放受信
    /// </summary>
    /// <param name="data">サポートカードスロット解放情報</param>
    /// <param name="cmd_data">コマンド共通受信データ。</param>
    public void onSupportCardSlotUnlock(ref SupportCardSlotUnlockReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;

        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // デッキ
        CardMgr.CardShowData cardInfo = TSingleton<CardMgr>.instance.cardshow_data;
        // The reply's slots replace the cached slots for all arthur types, not only for the
        // unlocked one.
        cardInfo.support_slots = data.support_card_slots;

        // ユーザ
        UserInfo user_info = TSingleton<GameMgr>.instance.user_info;
        user_info.gold = data.gold;

        // Only the deck scene is told to refresh; in other scenes the cache update is the only
        // effect.
        switch ((scene.SCENE_ID)TSingleton<scene.SimpleSceneMgr>.instance.nowSceneID)
        {
            case scene.SCENE_ID.SCENE_DECK:
            {
              TSceneBaseBehaviourSingleton<Deck>.instance.onSupportCardSlotUnlock();
              break;
            }
        }
    }

    /// <summary>
    /// アクティブなデッキ情報を返す
    /// </summary>
    public DeckInfo GetActiveDeckInfo(sbyte arthur_type)
    {
        // Returns the lowest-index deck that is both complete and not OFF; incomplete decks
        // flagged active are skipped, and null comes back when user_info is missing.
        if (TSingleton<GameMgr>.instance.user_info == null) {
            return null;
        }

        int deck_max = TSingleton<GameMgr>.instance.user_info.deck_max_per_arthur;
        for (sbyte i = 0; i < deck_max; i++)
        {
            DeckInfo di = GetDeckInfo(arthur_type, i);
            if (isValidDeckInfo(di) && di.is_active != (sbyte)eIsActive.OFF)
            {
                return di;
            }
        }
        return null;
    }

    /// <summary>
    /// 各アルテファクトのアクティブデッキのINDEX配列を返す。
    /// 明示的にアクティブにできていない場合は引数で指定した値を返す
    /// </summary>
    /// <returns></returns>
    public sbyte[] GetArthurActiveDeckIndexes(sbyte defIndex = (sbyte)-1)
    {
        int FIRST_ARTHUR_TYPE = (int)ARTHUR_TYPE.MERCENARY;
        int LAST_ARTHUR_TYPE = (int)ARTHUR_TYPE.SINGER;
        // The array has one slot per Arthur type from MERCENARY to SINGER, assuming MERCENARY is 1 so that
        // slot i maps to type i+1. Types with no active deck get defIndex.
        sbyte[] ret = new sbyte[LAST_ARTHUR_TYPE];

        for (sbyte i = 0; i < LAST_ARTHUR_TYPE; i++)
        {
            DeckInfo di = GetActiveDeckInfo((sbyte)(FIRST_ARTHUR_TYPE + i));
            // A type with no active deck gets defIndex, which is -1 unless the caller gives
            // another value.
            ret[i] = di != null ? di.idx : defIndex;
        }

        return ret;
    }

  /// <summary>
  /// どうやってカードを入手するか情報取得(リスト取得)の送信
  /// </summary>
  public void SendHowToGetCard( int cardid, Action callback )
  {
    OnHowToGetCardReceiveFunc = callback;
    // The request is skipped when the cached entry already belongs to this cardid; the callback
    // then runs at once, before this method returns.
    if ( m_how_to_get_card_list_data == null ||
            ( m_how_to_get_card_list_data != null && m_how_to_get_card_list_data.cardid != cardid ) )
    {
      ProtoMgr prot_mgr = ProtoMgr.instance;
      HowToGetCardShowSendData send_data = new HowToGetCardShowSendData();
      send_data.cardids = new int[ 1 ];
      send_data.cardids[ 0 ] = cardid;
      m_is_busy = true;
      // The wall shown here is cleared in onHowToGetCard, which runs before the error check there.
      TSingleton<ScreenEffectMgr>.instance.createWall();
      prot_mgr.HowToGetCardShowSend( send_data );
    }
    else
    {
      if ( this.OnHowToGetCardReceiveFunc != null )
      {
        OnHowToGetCardReceiveFunc();
        OnHowToGetCardReceiveFunc = null;
      }
    }
  }

  /// <summary>
  /// どうやってカードを入手するか情報取得(リスト取得)の受信
  /// </summary>
  public void onHowToGetCard( ref HowToGetCardShowReceiveData data, CommonReceiveData cmd_data )
  {
    // The wall is cleared first so that it is removed on the error path too.
    m_is_busy = false;
        TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
    if ( cmd_data.res_code < 0 )
    {
      TSingleton<DialogMgr>.instance.openErrorDialogDefault( ref cmd_data, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE );
      return;
    }

    // Only the first entry is cached, because the request asks about one cardid. A reply without a
    // list keeps the previous cache, and the callback still fires.
    if ( data.how_to_list != null )
    {
      m_how_to_get_card_list_data = data.how_to_list[ 0 ];
    }

    if ( OnHowToGetCardReceiveFunc != null )
    {
      OnHowToGetCardReceiveFunc();
      OnHowToGetCardReceiveFunc = null;
    }
  }

    public void CardCategoryGetSend()
    {
        HttpMgr http_mgr = TSingleton<HttpMgr>.instance;
        ProtoMgr prot_mgr = ProtoMgr.instance;

        CardCategoryGetSendData send_data = new CardCategoryGetSendData();
        m_is_busy = true;
        // The temporary error callback clears busy only for errors raised while the send call
        // runs.
        http_mgr.setTempErrorCallback(() => {
            m_is_busy = false;
        });
        prot_mgr.CardCategoryGetSend(send_data);
        http_mgr.setTempErrorCallback(null);
    }
    public void onCardCategoryGet(CardCategoryGetReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;
        if (cmd_data.res_code < 0)
        {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }

        // The reply is handed to CardGroupDataContainer when it exists; nothing is cached here.
        if (TSingleton<CardGroupDataContainer>.instance != null)
        {
            TSingleton<CardGroupDataContainer>.instance.addSVData(data);
        }
    }
    
    public void DeckLimitCardFilterSend(Action callbackRewrite = null)
    {
        // Decided once here, but the table property picks its cache again on every access, so both
        // should agree while this runs.
        bool hasUserCardCollection = TSceneBaseBehaviourSingleton<CardCl>.instance != null;
        //判定すべきカード情報があるか？
        List<int> bossIdList = new List<int>();
        SortedList<int, CardGroupCsvData> csvTble = TSingleton<CardGroupDataContainer>.instance.masterGroupData;
        for (int i=0; i<csvTble.Count; ++i) {
            // Groups without a positive deck_limit_bossid are skipped.
            int bossId = csvTble[i].deck_limit_bossid;
            if (bossId <= 0) {
                continue;
            }
            // Boss ids not yet cached are requested. Cached entries with uniqids are removed and
            // requested again, while cached entries with no uniqids are kept and not requested.
            // Example: boss 10 missing, boss 11 cached with two uniqids and boss 12 cached with
            // none give a request for 10 and 11.
            if (!m_deck_limit_filter_data.table.ContainsKey(bossId)) {
                bossIdList.Add(bossId);
                continue;
            }
            DeckLimitCardFilterInfo info = m_deck_limit_filter_data.table[bossId];
            if (info.uniqids == null || info.uniqids.Length <= 0) {
                continue;
            }
            bossIdList.Add(bossId);
            m_deck_limit_filter_data.table.Remove(bossId);
        }
        // When nothing needs fetching, the callback runs at once and no request is made.
        if (bossIdList.Count <= 0) {
            if (callbackRewrite != null) {
                callbackRewrite();
            }
            return;
        }
        //関係あるカードをサーバーへ取りに行く
        m_is_busy = true;
        DeckLimitCardFilterSendData sendData = new DeckLimitCardFilterSendData();
        sendData.is_card_collection = (sbyte)(hasUserCardCollection ? 1 : 0); //カードコレクションからか、所持カードからか？
        sendData.bossids = bossIdList.ToArray();
        // The callback is stored only when a request is made, and replaces any earlier pending
        // one.
        this.OnDeckLimitCardFilterFunc = callbackRewrite;
        ProtoMgr.instance.DeckLimitCardFilterSend(sendData);
    }
    public void onDeckLimitCardFilter( DeckLimitCardFilterReceiveData data, CommonReceiveData cmd_data)
    {
        m_is_busy = false;
        if (cmd_data.res_code < 0) {
            TSingleton<DialogMgr>.instance.openErrorDialogDefault(ref cmd_data, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            return;
        }
        if (data.filters != null) {
            for (int i=0; i<data.filters.Length; ++i) {
                int bossId = data.filters[i].bossid;
                // When a bossId is already cached, the first entry stays; the reply does not
                // overwrite it.
                if (m_deck_limit_filter_data.table.ContainsKey(bossId)) {
                    //すでに問い合わせている場合は追加しない
                    continue;
                }
                m_deck_limit_filter_data.table.Add(bossId, data.filters[i]);
            }
        }
        // The callback fires once and is cleared, also when the reply had no filters.
        if (this.OnDeckLimitCardFilterFunc != null) {
            this.OnDeckLimitCardFilterFunc();
            this.OnDeckLimitCardFilterFunc = null;
        }
    }
    public DeckLimitCardFilterInfo getDeckLimitCardFilterInfo(int bossId)
    {
        // Zero means no boss and gives null; otherwise the lookup uses the table for the current
        // scene.
        if (bossId == 0) {
            return null;
        }
        if (!m_deck_limit_filter_data.table.ContainsKey(bossId)) {
            return null;
        }
        return m_deck_limit_filter_data.table[bossId];
    }

    /// <summary>
    /// Maps a stacked cardid to how many copies are owned; addCardStackInfo fills it,
    /// removeCardData decrements it, and isStackCard depends on its keys.
    /// </summary>
    private Dictionary<int, int> m_stack_cards_num = new Dictionary<int, int>();
}
