/*
 * Fills one pooled entry of the arthur list for the index its list assigns. The static
 * isOpenArthurs array, shared by every entry, pairs an arthur type with an open flag and must be
 * filled before updateItem can show anything. updateItem reads the DeckSl screen state and picks
 * one of four fill paths, either for the player's own decks or for a partner's. Each path either
 * shows the lock overlay or sets the face sprite, fame, four stats, rank sprite and avatar icon,
 * taking deck data from DeckSl and card, costume and rank data from the global containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpExtension;
using decksl;
using proto;
using ui.common;
using UnityEngine;

namespace ui.decksl
{
    public class DeckArthurListItem : DynamicListItem
    {
        [Serializable]
        private struct ARTHUR_DECK_STATUS
        {
            public GameObject deckBase;

            public UISprite arthurSprite;

            public UILabel famelabel;

            /// <summary>
            /// Sets the sprite first, then shows the base, sprite and fame label together.
            /// </summary>
            public void SetStatu(string name)
            {
                arthurSprite.spriteName = name;
                SetActive(a: true);
            }

            public void SetActive(bool a)
            {
                deckBase.SetActive(a);
                arthurSprite.gameObject.SetActive(a);
                famelabel.gameObject.SetActive(a);
            }
        }

        [SerializeField]
        private UITexture arthurTexture;

        [SerializeField]
        private GameObject lockObject;

        [SerializeField]
        private UILabel lockLabel;

        [SerializeField]
        private UISprite deckRankSprite;

        [SerializeField]
        private UILabel hpLabel;

        [SerializeField]
        private UILabel atkLabel;

        [SerializeField]
        private UILabel intLabel;

        [SerializeField]
        private UILabel mndLabel;

        [SerializeField]
        private ARTHUR_DECK_STATUS arthurDeck;

        [SerializeField]
        private ARTHUR_DECK_STATUS arthurDeck_T;

        /// <summary>
        /// Indexed by item_index; item1 is the arthur type and item2 says whether it is open.
        /// </summary>
        public static CSharpExtension.Tuple<ARTHUR_TYPE, bool>[] isOpenArthurs;

        public static ARTHUR_TYPE[] openArthurTypes;

        public static JOB_TYPE[] selectJobTypes;

        protected override bool updateItem()
        {
            // Returning false reports that nothing was drawn, which happens when the shared array
            // is unset or too short for this index.
            if (isOpenArthurs == null)
            {
                return false;
            }
            if (isOpenArthurs.Length <= item_index)
            {
                return false;
            }
            bool result = false;
            if (TSceneBaseBehaviourSingleton<DeckSl>.instance.IsPartnerDeckView)
            {
                // Partner views choose between the screen's selected deck index and each arthur's
                // own selected deck, depending on whether the screen opened as ClearDeckView.
                if (DeckSlDefs.isOpenType(OpenType.ClearDeckView))
                {
                    result = updatePartnerClearDeck();
                }
                else
                {
                    result = updatePartnerDeck();
                }
            }
            else if (TSceneBaseBehaviourSingleton<DeckSl>.instance.IsMyDeckView)
            {
                result = updateMyDeckView();
            }
            else
            {
                result = updateMyDeck();
            }
            return result;
        }

        protected bool updateMyDeck()
        {
            DeckSl instance = TSceneBaseBehaviourSingleton<DeckSl>.instance;
            DeckInfo deckInfo = null;
            // Open arthurs load the deck chosen for that arthur; closed ones show the lock
            // overlay.
            if (isOpenArthurs[item_index].item2)
            {
                lockObject.SetActive(value: false);
                deckInfo = instance.GetDeckInfoProxy(isOpenArthurs[item_index].item1, instance.GetArthurSelectedDeckIndex(isOpenArthurs[item_index].item1));
                // A missing deck, or one whose card uniq ids are all 0, counts as empty and shows
                // placeholder text instead of stats.
                if (deckInfo == null || deckInfo.card_uniqid.All((long a) => a == 0L))
                {
                    // SetDeckStatu runs before any fame text because SetFameLabel only writes to
                    // labels that are active, and this call decides which face is active.
                    SetDeckStatu(deckInfo);
                    setDefault();
                }
                else
                {
                    SetDeckStatu(deckInfo);
                    // Fame comes from the leader card, found by its uniq id at leader_card_idx; a
                    // card not found in CardMgr gives the placeholder string.
                    CardInfo cardInfoFromUniqID = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(deckInfo.card_uniqid[deckInfo.leader_card_idx]);
                    if (cardInfoFromUniqID != null)
                    {
                        SetFameLabel(cardInfoFromUniqID.fame.ToString());
                    }
                    else
                    {
                        SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
                    }
                    int[] deckParam = DeckUtility.GetDeckParam(deckInfo);
                    // GetDeckParam's first four values are shown as hp, atk, int and mnd, in that
                    // order.
                    setParam(deckParam[0], deckParam[1], deckParam[2], deckParam[3]);
                    SetDeckRankSprite(deckInfo);
                }
            }
            else
            {
                lockObject.SetActive(value: true);
                setLock();
            }
            // The avatar icon is set for locked and open arthurs alike, using the arthur type
            // narrowed to sbyte as the avatar key.
            setAvatar(TSingleton<CardMgr>.instance.GetAvatarDataInfo((sbyte)isOpenArthurs[item_index].item1), item_index);
            return true;
        }

        /// <summary>
        /// Same flow as updateMyDeck, but the deck is taken at the index from
        /// GetArthurSelectedMyDeckParamIndex, which is also logged.
        /// </summary>
        protected bool updateMyDeckView()
        {
            DeckSl instance = TSceneBaseBehaviourSingleton<DeckSl>.instance;
            DeckInfo deckInfo = null;
            if (isOpenArthurs[item_index].item2)
            {
                lockObject.SetActive(value: false);
                int arthurSelectedMyDeckParamIndex = instance.GetArthurSelectedMyDeckParamIndex(isOpenArthurs[item_index].item1);
                Debug.Log($"[updateMyDeckView] index_deck({arthurSelectedMyDeckParamIndex})");
                deckInfo = instance.GetDeckInfoProxy(isOpenArthurs[item_index].item1, instance.GetArthurSelectedMyDeckParamIndex(isOpenArthurs[item_index].item1));
                if (deckInfo == null || deckInfo.card_uniqid.All((long a) => a == 0L))
                {
                    SetDeckStatu(deckInfo);
                    setDefault();
                }
                else
                {
                    SetDeckStatu(deckInfo);
                    CardInfo cardInfoFromUniqID = TSingleton<CardMgr>.instance.GetCardInfoFromUniqID(deckInfo.card_uniqid[deckInfo.leader_card_idx]);
                    if (cardInfoFromUniqID != null)
                    {
                        SetFameLabel(cardInfoFromUniqID.fame.ToString());
                    }
                    else
                    {
                        SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
                    }
                    int[] deckParam = DeckUtility.GetDeckParam(deckInfo);
                    setParam(deckParam[0], deckParam[1], deckParam[2], deckParam[3]);
                    SetDeckRankSprite(deckInfo);
                }
            }
            else
            {
                lockObject.SetActive(value: true);
                setLock();
            }
            setAvatar(TSingleton<CardMgr>.instance.GetAvatarDataInfo((sbyte)isOpenArthurs[item_index].item1), item_index);
            return true;
        }

        protected bool updatePartnerDeck()
        {
            DeckSl instance = TSceneBaseBehaviourSingleton<DeckSl>.instance;
            PartnerDeckInfo partnerDeckInfo = null;
            // Unlike the own-deck paths, this path also rejects a negative item_index.
            if (item_index < 0 || isOpenArthurs.Length <= item_index)
            {
                return false;
            }
            // The deck index is the one selected on the screen, not this item's own selection.
            partnerDeckInfo = instance.getPartnerDeckInfo(isOpenArthurs[item_index].item1, instance.SelectedDeckIndex);
            if (isOpenArthurs[item_index].item2)
            {
                lockObject.SetActive(value: false);
                // A missing partner deck, or one with no cards, shows placeholders and the plain
                // character icon, since setAvatar falls back when given null.
                if (partnerDeckInfo == null || partnerDeckInfo.deck.Length <= 0)
                {
                    SetDeckStatu(partnerDeckInfo);
                    setDefault();
                    setAvatar(null, item_index);
                }
                else
                {
                    SetDeckStatu(partnerDeckInfo);
                    PartnerCardInfo partnerCardInfo = partnerDeckInfo.deck[partnerDeckInfo.leader_card_idx];
                    if (partnerCardInfo != null)
                    {
                        SetFameLabel(partnerCardInfo.fame.ToString());
                    }
                    else
                    {
                        SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
                    }
                    // Partner stats come straight from the partner record rather than being
                    // computed from cards.
                    setParam(partnerDeckInfo.hp, partnerDeckInfo.atkp, partnerDeckInfo.intp, partnerDeckInfo.mndp);
                    deckRankSprite.gameObject.SetActive(value: true);
                    // The rank number is padded to two digits, so deck_rank 3 gives Deck_Rank_03.
                    deckRankSprite.spriteName = $"Deck_Rank_{partnerDeckInfo.deck_rank:d2}";
                    setAvatar(partnerDeckInfo.avatar, item_index);
                }
            }
            else
            {
                // A locked partner entry loads no avatar, so the texture keeps whatever the pooled
                // item showed before.
                lockObject.SetActive(value: true);
                setLock();
            }
            return true;
        }

        /// <summary>
        /// Same as updatePartnerDeck except the deck index comes from each arthur's own selection
        /// instead of DeckSl.SelectedDeckIndex.
        /// </summary>
        protected bool updatePartnerClearDeck()
        {
            DeckSl instance = TSceneBaseBehaviourSingleton<DeckSl>.instance;
            PartnerDeckInfo partnerDeckInfo = null;
            if (item_index < 0 || isOpenArthurs.Length <= item_index)
            {
                return false;
            }
            partnerDeckInfo = instance.getPartnerDeckInfo(isOpenArthurs[item_index].item1, instance.GetArthurSelectedDeckIndex(isOpenArthurs[item_index].item1));
            if (isOpenArthurs[item_index].item2)
            {
                lockObject.SetActive(value: false);
                if (partnerDeckInfo == null || partnerDeckInfo.deck.Length <= 0)
                {
                    SetDeckStatu(partnerDeckInfo);
                    setDefault();
                    setAvatar(null, item_index);
                }
                else
                {
                    SetDeckStatu(partnerDeckInfo);
                    PartnerCardInfo partnerCardInfo = partnerDeckInfo.deck[partnerDeckInfo.leader_card_idx];
                    if (partnerCardInfo != null)
                    {
                        SetFameLabel(partnerCardInfo.fame.ToString());
                    }
                    else
                    {
                        SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
                    }
                    setParam(partnerDeckInfo.hp, partnerDeckInfo.atkp, partnerDeckInfo.intp, partnerDeckInfo.mndp);
                    deckRankSprite.gameObject.SetActive(value: true);
                    deckRankSprite.spriteName = $"Deck_Rank_{partnerDeckInfo.deck_rank:d2}";
                    setAvatar(partnerDeckInfo.avatar, item_index);
                }
            }
            else
            {
                lockObject.SetActive(value: true);
                setLock();
            }
            return true;
        }

        private void setDefault()
        {
            // The labels keep their active state and only their text becomes the placeholder; the
            // rank sprite is hidden.
            SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
            hpLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
            atkLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
            intLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
            mndLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
            deckRankSprite.gameObject.SetActive(value: false);
        }

        private void setParam(int hp, int atkp, int intp, int mndp)
        {
            // The stat labels are shown again because a reused item may have hidden them in
            // setLock.
            hpLabel.gameObject.SetActive(value: true);
            atkLabel.gameObject.SetActive(value: true);
            intLabel.gameObject.SetActive(value: true);
            mndLabel.gameObject.SetActive(value: true);
            hpLabel.text = hp.ToString();
            atkLabel.text = atkp.ToString();
            intLabel.text = intp.ToString();
            mndLabel.text = mndp.ToString();
        }

        private void setLock()
        {
            // The stat labels and rank are hidden, while the fame text still goes to whichever
            // face is currently active.
            lockLabel.text = StrTable.getString(StrTable.MAIN_ID.MENU, 10, 0);
            SetFameLabel(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10));
            hpLabel.gameObject.SetActive(value: false);
            atkLabel.gameObject.SetActive(value: false);
            intLabel.gameObject.SetActive(value: false);
            mndLabel.gameObject.SetActive(value: false);
            deckRankSprite.gameObject.SetActive(value: false);
        }

        private void setAvatar(AvatarInfo avInfo, int idx)
        {
            // If a costume record is found for the avatar, the avatar icon is loaded by its
            // picture id. If there is no costume or no avatar at all, the character icon for this
            // entry's arthur type is used instead.
            if (avInfo != null)
            {
                CostumeCsvData data = TSingleton<CostumeContainer>.instance.getData(avInfo.costumeid);
                if (data != null)
                {
                    TextureMgr.loadAvatarIconAsync(80, 70, data.pict_id, 0, -1, delegate (Texture2D a)
                    {
                        // The texture is assigned when the asynchronous load calls back, not
                        // before the method returns.
                        arthurTexture.mainTexture = a;
                    }, this);
                }
                else
                {
                    TextureMgr.loadCharIconAsync(80, 30, (int)isOpenArthurs[idx].item1, 0, -1, delegate (Texture2D a)
                    {
                        arthurTexture.mainTexture = a;
                    }, this);
                }
            }
            else
            {
                TextureMgr.loadCharIconAsync(80, 30, (int)isOpenArthurs[idx].item1, 0, -1, delegate (Texture2D a)
                {
                    arthurTexture.mainTexture = a;
                }, this);
            }
        }

        private void SetDeckStatu(DeckInfo partnerDeck)
        {
            // With no GameMgr or no deck, the faces are left as they were.
            if (!(TSingleton<GameMgr>.instance == null) && partnerDeck != null)
            {
                List<CSharpExtension.Tuple<ARTHUR_TYPE, bool>> list = TSingleton<GameMgr>.instance.IsBurstArthurChecks();
                // The burst check list is indexed by arthur_type minus 1, so the type must be 1 or
                // more. A true flag picks the T face; for example, type 2 gives
                // Deck_T_ArthurFace02_00.
                if (list[partnerDeck.arthur_type - 1].item2)
                {
                    arthurDeck_T.SetStatu($"Deck_T_ArthurFace{partnerDeck.arthur_type:d2}_00");
                    arthurDeck.SetActive(a: false);
                }
                else
                {
                    arthurDeck.SetStatu($"Deck_ArthurFace{partnerDeck.arthur_type:d2}_00");
                    arthurDeck_T.SetActive(a: false);
                }
            }
        }

        private void SetDeckStatu(PartnerDeckInfo partnerDeck)
        {
            if (partnerDeck != null)
            {
                // Partner data carries its own is_burst value, so the T face is chosen from it
                // rather than from the local check list.
                if (partnerDeck.is_burst > 0)
                {
                    arthurDeck_T.SetStatu($"Deck_T_ArthurFace{partnerDeck.arthur_type:d2}_00");
                    arthurDeck.SetActive(a: false);
                }
                else
                {
                    arthurDeck.SetStatu($"Deck_ArthurFace{partnerDeck.arthur_type:d2}_00");
                    arthurDeck_T.SetActive(a: false);
                }
            }
        }

        private void SetDeckRankSprite(DeckInfo deck_info)
        {
            // The rank is computed from the deck, the user's job record at the deck's job_type,
            // and the card, skill and rank tables, then shown as a two-digit sprite name.
            DECK_RANK dECK_RANK = DeckUtility.CalcDeckRank(deck_info, TSingleton<GameMgr>.instance.user_info.jobs[deck_info.job_type], TSingleton<CardDataContainer>.instance, TSingleton<SkillDataContainer>.instance, TSingleton<ArthurStatusRankContainer>.instance, TSingleton<SkillRankContainer>.instance);
            deckRankSprite.gameObject.SetActive(value: true);
            deckRankSprite.spriteName = $"Deck_Rank_{(int)dECK_RANK:d2}";
        }

        private void SetFameLabel(string str)
        {
            // Only faces active in the hierarchy get the text; a hidden face's label keeps its old
            // value until it is shown and set again.
            if (arthurDeck.famelabel.gameObject.activeInHierarchy)
            {
                arthurDeck.famelabel.text = str;
            }
            if (arthurDeck_T.famelabel.gameObject.activeInHierarchy)
            {
                arthurDeck_T.famelabel.text = str;
            }
        }
    }
}
