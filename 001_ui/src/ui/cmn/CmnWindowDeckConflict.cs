/*
 * Finds support cards, spheres and buddies that appear in more than one of the given decks, and
 * lists each one as a row in a scrolling window. set runs three passes that share one scheme: sort
 * the decks by arthur_type, then compare each item against the items of every later deck. Each
 * pass appends CARD_CONFLICT_DATA entries to m_card_conflict_data_list, and m_list is then sized
 * and refreshed from that list. List rows read the entries through the static instance, which is
 * set in DoInitialize and cleared in DoDestroy, so set must be called while the window is
 * initialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.cmn
{
  public class CmnWindowDeckConflict : CmnWindowBase
  {
    [SerializeField]
    protected UILabel m_title_lbl;
    [SerializeField]
    protected UILabel m_body_lbl;
    [SerializeField]
    protected UILabel m_btn_l_lbl;
    [SerializeField]
    protected UILabel m_btn_r_lbl;
    [SerializeField]
    protected CmnWindowDeckConflictList m_list;
    /// <summary>
    /// Entries are appended in pass order: support cards first, then spheres, then buddies. A list
    /// row's index is its position in this list.
    /// </summary>
    protected List<CARD_CONFLICT_DATA> m_card_conflict_data_list = new List<CARD_CONFLICT_DATA>();
    /// <summary>
    /// Holds the window most recently initialized, and is null again once that window is destroyed.
    /// </summary>
    protected static CmnWindowDeckConflict m_instance = (CmnWindowDeckConflict) null;

    public static CmnWindowDeckConflict instance
    {
      get
      {
        return CmnWindowDeckConflict.m_instance;
      }
    }

    public List<CARD_CONFLICT_DATA> cardConflictDataList
    {
      get
      {
        return this.m_card_conflict_data_list;
      }
    }

    /// <summary>
    /// With a null array or fewer than two decks, this returns before Clear, so the entries from
    /// the previous call stay on screen.
    /// </summary>
    public void set(proto.DeckInfo[] _deck_infos)
    {
      if (_deck_infos == null || _deck_infos.Length < 2)
        return;
      this.m_card_conflict_data_list.Clear();
      this.SetConflictExDeckData(_deck_infos);
      this.SetConflictSphereData(_deck_infos);
      this.SetConflictBuddyData(_deck_infos);
      // The item count is set only after all three passes, so the list sizes itself to the full
      // set of conflicts.
      this.m_list.setItemCount(this.m_card_conflict_data_list.Count);
      this.m_list.UpdateList();
    }

    /// <summary>
    /// Reports support cards shared between decks as conflict_type 0. Each item is compared only
    /// with the items of later decks, and every match is removed from the later deck, so each
    /// shared card yields one entry naming all the decks that hold it.
    /// </summary>
    private void SetConflictExDeckData(proto.DeckInfo[] _deck_infos)
    {
      List<proto.DeckInfo> deckInfoList = new List<proto.DeckInfo>();
      // Insertion sort by arthur_type. Because the scan moves past equal keys, decks with the same
      // type keep their input order. For types 3, 1, 3 the result is 1, then the first 3, then the
      // second 3.
      for (int srcIndex = 0; srcIndex < _deck_infos.Length; ++srcIndex)
      {
        proto.DeckInfo deckInfo = _deck_infos[srcIndex];
        int insertIndex;
        for (insertIndex = 0; insertIndex < deckInfoList.Count && deckInfoList[insertIndex].arthur_type <= deckInfo.arthur_type; ++insertIndex)
          ;
        deckInfoList.Insert(insertIndex, deckInfo);
      }
      // Parallel per-deck lists: element i of the info list and element i of the csv list describe
      // the same card. They are new lists, so the removals below leave the deck's uniqid array
      // untouched.
      List<proto.CardInfo>[] cardInfoListArray = new List<proto.CardInfo>[deckInfoList.Count];
      List<CardCsvData>[] cardCsvListArray = new List<CardCsvData>[deckInfoList.Count];
      for (int deckInfoIndex = 0; deckInfoIndex < deckInfoList.Count; ++deckInfoIndex)
      {
        proto.DeckInfo _deck_info = deckInfoList[deckInfoIndex];
        proto.CardInfo[] cardInfoArray = TSingleton<CardMgr>.instance.GetCardInfoArrayFromUniqIDArray(_deck_info.support_card_uniqid);
        CardCsvData[] cardCsvDataArray = TSingleton<CardDataContainer>.instance.getCardCsvDataArray(cardInfoArray);
        cardInfoListArray[deckInfoIndex] = new List<proto.CardInfo>();
        cardInfoListArray[deckInfoIndex].AddRange((IEnumerable<proto.CardInfo>) cardInfoArray);
        cardCsvListArray[deckInfoIndex] = new List<CardCsvData>();
        cardCsvListArray[deckInfoIndex].AddRange((IEnumerable<CardCsvData>) cardCsvDataArray);
      }
      // The last deck has no later deck to compare with, so the outer loop stops one deck early.
      for (int deckIndex = 0; deckIndex < deckInfoList.Count - 1; ++deckIndex)
      {
        proto.DeckInfo deckInfo1 = deckInfoList[deckIndex];
        List<proto.CardInfo> cardInfoList1 = cardInfoListArray[deckIndex];
        List<CardCsvData> cardCsvDataList1 = cardCsvListArray[deckIndex];
        for (int cardIndex = 0; cardIndex < cardInfoList1.Count; ++cardIndex)
        {
          proto.CardInfo cardInfo1 = cardInfoList1[cardIndex];
          CardCsvData cardCsvData = cardCsvDataList1[cardIndex];
          bool conflictFound = false;
          List<ARTHUR_TYPE> arthurTypeList = new List<ARTHUR_TYPE>();
          List<string> deckNameList = new List<string>();
          // Only later decks are scanned, so each pair of decks is compared once, in sorted order.
          for (int compareDeckIndex = deckIndex + 1; compareDeckIndex < deckInfoList.Count; ++compareDeckIndex)
          {
            proto.DeckInfo deckInfo2 = deckInfoList[compareDeckIndex];
            List<proto.CardInfo> cardInfoList2 = cardInfoListArray[compareDeckIndex];
            List<CardCsvData> cardCsvDataList2 = cardCsvListArray[compareDeckIndex];
            int compareCardIndex = 0;
            while (compareCardIndex < cardInfoList2.Count)
            {
              proto.CardInfo cardInfo2 = cardInfoList2[compareCardIndex];
              CardCsvData _card_csv2 = cardCsvDataList2[compareCardIndex];
              // Any comparison result other than None counts as the same card.
              if (CardUtility.IsSameCard(cardInfo1, cardCsvData, cardInfo2, _card_csv2, false, 2) != (int)global::card_inve.CardCmpType.None)
              {
                // The source deck is recorded once, on the first match. After that, every matching
                // card adds its own deck, so a later deck holding two matching copies is listed
                // twice.
                if (!conflictFound)
                {
                  conflictFound = true;
                  arthurTypeList.Add((ARTHUR_TYPE) deckInfo1.arthur_type);
                  deckNameList.Add(deckInfo1.name);
                }
                arthurTypeList.Add((ARTHUR_TYPE) deckInfo2.arthur_type);
                deckNameList.Add(deckInfo2.name);
                // The matched card is removed so that it is not reported again when its own deck
                // becomes the source deck. The index is not advanced, because the next card has
                // shifted into this slot. If decks A, B and C all hold card X, the pass makes one
                // entry, A, B, C, and B and C no longer hold X afterwards.
                cardInfoList2.RemoveAt(compareCardIndex);
                cardCsvDataList2.RemoveAt(compareCardIndex);
              }
              else
                ++compareCardIndex;
            }
          }
          // A non-empty list always has at least two decks, because the first match adds both the
          // source deck and the matching deck.
          if (arthurTypeList.Count != 0)
          {
            // A support card entry takes its arthur type and attribute from the card's csv data.
            // conflict_type 0 makes the row show the card job icon.
            CARD_CONFLICT_DATA card_conflict_data = new CARD_CONFLICT_DATA()
            {
              card_arthur_type = cardCsvData.GetArthurType(),
              deck_arthur_type_list = arthurTypeList,
              deck_name_list = deckNameList,
              card_name = cardCsvData.name,
              card_attr = cardCsvData.GetAttr(false),
              conflict_type = 0
            };
            this.m_card_conflict_data_list.Add(card_conflict_data);
          }
        }
      }
    }

    /// <summary>
    /// Same scheme as SetConflictExDeckData, for spheres, as conflict_type 1. A deck whose sphere
    /// info or csv lookup returns null keeps a null slot, and that deck is skipped both as a source
    /// and as a comparison target.
    /// </summary>
    private void SetConflictSphereData(proto.DeckInfo[] _deck_infos)
    {
      List<proto.DeckInfo> deckInfoList = new List<proto.DeckInfo>();
      for (int srcIndex = 0; srcIndex < _deck_infos.Length; ++srcIndex)
      {
        proto.DeckInfo deckInfo = _deck_infos[srcIndex];
        int insertIndex;
        for (insertIndex = 0; insertIndex < deckInfoList.Count && deckInfoList[insertIndex].arthur_type <= deckInfo.arthur_type; ++insertIndex)
          ;
        deckInfoList.Insert(insertIndex, deckInfo);
      }
      List<proto.SphrInfo>[] sphrInfoListArray = new List<proto.SphrInfo>[deckInfoList.Count];
      List<SphrCsvData>[] sphrCsvListArray = new List<SphrCsvData>[deckInfoList.Count];
      for (int deckInfoIndex = 0; deckInfoIndex < deckInfoList.Count; ++deckInfoIndex)
      {
        proto.DeckInfo _deck_info = deckInfoList[deckInfoIndex];
        proto.SphrInfo[] sphrInfoArray = TSingleton<CardMgr>.instance.GetSphrInfoArrayFromUniqIDArray(_deck_info.sphr_uniqid);
        // Both lists stay null unless both lookups succeed, so the index pairing between the two
        // lists always holds.
        if (sphrInfoArray != null)
        {
          SphrCsvData[] sphrCsvDataArray = TSingleton<SphrContainer>.instance.getSphrCsvDataArray(sphrInfoArray);
          if (sphrCsvDataArray != null)
          {
            sphrInfoListArray[deckInfoIndex] = new List<proto.SphrInfo>();
            sphrInfoListArray[deckInfoIndex].AddRange((IEnumerable<proto.SphrInfo>) sphrInfoArray);
            sphrCsvListArray[deckInfoIndex] = new List<SphrCsvData>();
            sphrCsvListArray[deckInfoIndex].AddRange((IEnumerable<SphrCsvData>) sphrCsvDataArray);
          }
        }
      }
      for (int deckIndex = 0; deckIndex < deckInfoList.Count - 1; ++deckIndex)
      {
        proto.DeckInfo deckInfo1 = deckInfoList[deckIndex];
        List<proto.SphrInfo> sphrInfoList1 = sphrInfoListArray[deckIndex];
        List<SphrCsvData> sphrCsvDataList1 = sphrCsvListArray[deckIndex];
        // A deck with no sphere data cannot be a source of conflicts.
        if (sphrInfoList1 == null)
          continue;
        for (int sphrIndex1 = 0; sphrIndex1 < sphrInfoList1.Count; ++sphrIndex1)
        {
          proto.SphrInfo outInfo = sphrInfoList1[sphrIndex1];
          SphrCsvData outCsv = sphrCsvDataList1[sphrIndex1];
          bool conflictFound = false;
          List<ARTHUR_TYPE> arthurTypeList = new List<ARTHUR_TYPE>();
          List<string> deckNameList = new List<string>();
          for (int deckCompareIndex = deckIndex + 1; deckCompareIndex < deckInfoList.Count; ++deckCompareIndex)
          {
            proto.DeckInfo deckInfo2 = deckInfoList[deckCompareIndex];
            List<proto.SphrInfo> sphrInfoList2 = sphrInfoListArray[deckCompareIndex];
            List<SphrCsvData> sphrCsvDataList2 = sphrCsvListArray[deckCompareIndex];
            if (sphrInfoList2 == null)
              continue;
            int sphrIndex2 = 0;
            while (sphrIndex2 < sphrInfoList2.Count)
            {
              proto.SphrInfo inInfo = sphrInfoList2[sphrIndex2];
              SphrCsvData inCsv = sphrCsvDataList2[sphrIndex2];
              if (CardUtility.IsSameSphr(outInfo, outCsv, inInfo, inCsv, false) != (int)global::card_inve.CardCmpType.None)
              {
                if (!conflictFound)
                {
                  conflictFound = true;
                  arthurTypeList.Add((ARTHUR_TYPE) deckInfo1.arthur_type);
                  deckNameList.Add(deckInfo1.name);
                }
                arthurTypeList.Add((ARTHUR_TYPE) deckInfo2.arthur_type);
                deckNameList.Add(deckInfo2.name);
                sphrInfoList2.RemoveAt(sphrIndex2);
                sphrCsvDataList2.RemoveAt(sphrIndex2);
              }
              else
                ++sphrIndex2;
            }
          }
          if (arthurTypeList.Count != 0)
          {
            // A sphere has no attribute of its own here, so the attribute comes from its player
            // skill. If the skill is not found, the attribute is ATTR.NULL.
            SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(outCsv.skill_id);
            // Spheres carry no arthur type (ARTHUR_TYPE.NULL), so the row hides the card job icon.
            CARD_CONFLICT_DATA card_conflict_data = new CARD_CONFLICT_DATA()
            {
              card_arthur_type = ARTHUR_TYPE.NULL,
              deck_arthur_type_list = arthurTypeList,
              deck_name_list = deckNameList,
              card_name = outCsv.name,
              card_attr = skillCsvData != null ? skillCsvData.attr : ATTR.NULL,
              conflict_type = 1
            };
            this.m_card_conflict_data_list.Add(card_conflict_data);
          }
        }
      }
    }

    /// <summary>
    /// Same scheme as SetConflictSphereData, for buddies, as conflict_type 2. Decks whose buddy
    /// lookups return null are skipped in the same way.
    /// </summary>
    private void SetConflictBuddyData(proto.DeckInfo[] _deck_infos)
    {
      List<proto.DeckInfo> deckInfoList = new List<proto.DeckInfo>();
      for (int srcIndex = 0; srcIndex < _deck_infos.Length; ++srcIndex)
      {
        proto.DeckInfo deckInfo = _deck_infos[srcIndex];
        int insertIndex;
        for (insertIndex = 0; insertIndex < deckInfoList.Count && deckInfoList[insertIndex].arthur_type <= deckInfo.arthur_type; ++insertIndex)
          ;
        deckInfoList.Insert(insertIndex, deckInfo);
      }
      List<proto.BuddyInfo>[] buddyInfoListArray = new List<proto.BuddyInfo>[deckInfoList.Count];
      List<BuddyCsvData>[] buddyCsvListArray = new List<BuddyCsvData>[deckInfoList.Count];
      for (int deckInfoIndex = 0; deckInfoIndex < deckInfoList.Count; ++deckInfoIndex)
      {
        proto.DeckInfo _deck_info = deckInfoList[deckInfoIndex];
        proto.BuddyInfo[] buddyInfoArray = TSingleton<CardMgr>.instance.GetBuddyInfoArrayFromUniqIDArray(_deck_info.buddy_uniqid);
        // The info and csv lists are filled only in pairs, so index i in one list always matches
        // index i in the other.
        if (buddyInfoArray != null)
        {
          BuddyCsvData[] buddyCsvDataArray = TSingleton<BuddyDataContainer>.instance.getBuddyCsvDataArray(buddyInfoArray);
          if (buddyCsvDataArray != null)
          {
            buddyInfoListArray[deckInfoIndex] = new List<proto.BuddyInfo>();
            buddyInfoListArray[deckInfoIndex].AddRange((IEnumerable<proto.BuddyInfo>) buddyInfoArray);
            buddyCsvListArray[deckInfoIndex] = new List<BuddyCsvData>();
            buddyCsvListArray[deckInfoIndex].AddRange((IEnumerable<BuddyCsvData>) buddyCsvDataArray);
          }
        }
      }
      for (int deckIndex = 0; deckIndex < deckInfoList.Count - 1; ++deckIndex)
      {
        proto.DeckInfo deckInfo1 = deckInfoList[deckIndex];
        List<proto.BuddyInfo> buddyInfoList1 = buddyInfoListArray[deckIndex];
        List<BuddyCsvData> buddyCsvDataList1 = buddyCsvListArray[deckIndex];
        if (buddyInfoList1 == null)
          continue;
        for (int buddyIndex1 = 0; buddyIndex1 < buddyInfoList1.Count; ++buddyIndex1)
        {
          proto.BuddyInfo outInfo = buddyInfoList1[buddyIndex1];
          BuddyCsvData outCsv = buddyCsvDataList1[buddyIndex1];
          bool conflictFound = false;
          List<ARTHUR_TYPE> arthurTypeList = new List<ARTHUR_TYPE>();
          List<string> deckNameList = new List<string>();
          for (int deckCompareIndex = deckIndex + 1; deckCompareIndex < deckInfoList.Count; ++deckCompareIndex)
          {
            proto.DeckInfo deckInfo2 = deckInfoList[deckCompareIndex];
            List<proto.BuddyInfo> buddyInfoList2 = buddyInfoListArray[deckCompareIndex];
            List<BuddyCsvData> buddyCsvDataList2 = buddyCsvListArray[deckCompareIndex];
            if (buddyInfoList2 == null)
              continue;
            int buddyIndex2 = 0;
            while (buddyIndex2 < buddyInfoList2.Count)
            {
              proto.BuddyInfo inInfo = buddyInfoList2[buddyIndex2];
              BuddyCsvData inCsv = buddyCsvDataList2[buddyIndex2];
              if (CardUtility.IsSameBuddy(outInfo, outCsv, inInfo, inCsv, false) != (int)global::card_inve.CardCmpType.None)
              {
                if (!conflictFound)
                {
                  conflictFound = true;
                  arthurTypeList.Add((ARTHUR_TYPE) deckInfo1.arthur_type);
                  deckNameList.Add(deckInfo1.name);
                }
                arthurTypeList.Add((ARTHUR_TYPE) deckInfo2.arthur_type);
                deckNameList.Add(deckInfo2.name);
                buddyInfoList2.RemoveAt(buddyIndex2);
                buddyCsvDataList2.RemoveAt(buddyIndex2);
              }
              else
                ++buddyIndex2;
            }
          }
          if (arthurTypeList.Count != 0)
          {
            // A buddy's attribute comes from its passive skill. If the skill is not found, the
            // attribute is ATTR.NULL.
            SkillCsvData skillCsvData = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(outCsv.skill_id.passive_skillid);
            // conflict_type 2 makes the row show the buddy icon instead of the emblem.
            CARD_CONFLICT_DATA card_conflict_data = new CARD_CONFLICT_DATA()
            {
              card_arthur_type = ARTHUR_TYPE.NULL,
              deck_arthur_type_list = arthurTypeList,
              deck_name_list = deckNameList,
              card_name = outCsv.name,
              card_attr = skillCsvData != null ? skillCsvData.attr : ATTR.NULL,
              conflict_type = 2
            };
            this.m_card_conflict_data_list.Add(card_conflict_data);
          }
        }
      }
    }

    public void OnButtonLeft()
    {
      // Requests a change to the deck scene. This window is not closed here.
      TSingleton<scene.SimpleSceneMgr>.instance.setNextSceneID((int)scene.SCENE_ID.SCENE_DECK, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT, false, null, true, 0L);
    }

    public void OnButtonRight()
    {
      this.Close();
    }

    protected override bool DoInitialize()
    {
      // Registers this window before any row can call updateItem, which reads the entries through
      // instance.
      CmnWindowDeckConflict.m_instance = this;
      // All four labels come from the TEAM_BATTLE string table.
      this.m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 21, 10);
      this.m_body_lbl.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 21, 11);
      this.m_btn_l_lbl.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 21, 12);
      this.m_btn_r_lbl.text = StrTable.format(StrTable.MAIN_ID.TEAM_BATTLE, 21, 13);
      return true;
    }

    protected override void DoDestroy()
    {
      // Cleared so that rows updated after destruction return false instead of reading a destroyed
      // window.
      CmnWindowDeckConflict.m_instance = (CmnWindowDeckConflict) null;
    }

    /// <summary>
    /// Back input does the same as the right button and closes the window.
    /// </summary>
    protected override void DoNotifyBack()
    {
      this.OnButtonRight();
    }

    /// <summary>
    /// One conflicting item. deck_arthur_type_list and deck_name_list are parallel and in the same
    /// order, source deck first. conflict_type is 0 for a support card, 1 for a sphere and 2 for a
    /// buddy.
    /// </summary>
    public struct CARD_CONFLICT_DATA
    {
      public List<ARTHUR_TYPE> deck_arthur_type_list;
      public List<string> deck_name_list;
      public ARTHUR_TYPE card_arthur_type;
      public ATTR card_attr;
      public string card_name;
      public int conflict_type;
    }
  }
}
