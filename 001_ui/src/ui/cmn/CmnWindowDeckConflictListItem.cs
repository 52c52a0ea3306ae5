/*
 * A row of the deck conflict window. It reads its entry from CmnWindowDeckConflict.instance by
 * index, fills one icon and name slot per deck in the entry, and shows icons according to the
 * conflict type. A row listing two or fewer decks shrinks by m_line_height. The full heights are
 * cached once in Init, so every update starts from the prefab's values instead of the last shrunk
 * size.
 */
using System;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
  public class CmnWindowDeckConflictListItem : DynamicListItem
  {
    [SerializeField]
    protected UISprite[] m_job_icon = (UISprite[]) null;
    [SerializeField]
    protected UILabel[] m_deckname_lbl = (UILabel[]) null;
    [SerializeField]
    protected GameObject[] m_arthur_obj = (GameObject[]) null;
    [SerializeField]
    protected UILabel m_cardname_lbl = (UILabel) null;
    [SerializeField]
    protected UISprite m_card_job_icon = (UISprite) null;
    [SerializeField]
    protected UISprite m_card_emblem_icon = (UISprite) null;
    [SerializeField]
    protected UISprite buddyIcon = (UISprite) null;
    [SerializeField]
    protected UISprite m_conflict_type = (UISprite) null;
    [SerializeField]
    protected UISprite m_base_sprite = (UISprite) null;
    [SerializeField]
    protected float m_line_height = 45f;
    private float listItemSizeY;
    private float listItemHitSizeY;
    private float listItemBaseSizeHeight;
    private bool isInit;

    /// <summary>
    /// Caches the full-size heights of the item, its hit area and its base sprite. updateItem calls
    /// this on first use.
    /// </summary>
    public void Init()
    {
      this.isInit = true;
      this.listItemSizeY = this.m_size.y;
      this.listItemHitSizeY = this.m_hit_size.y;
      this.listItemBaseSizeHeight = this.m_base_sprite.gameObject.transform.localScale.y;
    }

    protected override bool updateItem()
    {
      if (!this.isInit)
        this.Init();
      // Returns false when no window is open or when the index is past the last entry.
      if (CmnWindowDeckConflict.instance == null)
        return false;
      if (this.m_index >= CmnWindowDeckConflict.instance.cardConflictDataList.Count)
        return false;
      CmnWindowDeckConflict.CARD_CONFLICT_DATA cardConflictData = CmnWindowDeckConflict.instance.cardConflictDataList[this.m_index];
      // Slots beyond the entry's deck count are hidden. m_arthur_obj and m_deckname_lbl must be at
      // least as long as m_job_icon.
      for (int index = 0; index < this.m_job_icon.Length; ++index)
      {
        bool active = index < cardConflictData.deck_name_list.Count;
        this.m_arthur_obj[index].SetActive(active);
        if (active)
        {
          // Replaces the last two characters of the sprite name with the two-digit arthur type. A
          // name ending in 01, with type 3, becomes one ending in 03.
          this.m_job_icon[index].spriteName = string.Format("{0}{1:d2}", (object) this.m_job_icon[index].spriteName.Substring(0, this.m_job_icon[index].spriteName.Length - 2), (object) (int) cardConflictData.deck_arthur_type_list[index]);
          this.m_deckname_lbl[index].text = cardConflictData.deck_name_list[index];
        }
      }
      // The height is derived from the cached full height, so it does not shrink again on repeated
      // updates. A full height of 135 with a line of 45 gives 90.
      CalcListLength(cardConflictData.deck_name_list.Count <= 2 ? this.listItemSizeY - this.m_line_height : this.listItemSizeY);
      CalcBaseLength(cardConflictData.deck_name_list.Count <= 2 ? this.listItemBaseSizeHeight - this.m_line_height : this.listItemBaseSizeHeight);
      this.m_cardname_lbl.text = cardConflictData.card_name;
      // Only support card entries (type 0) carry an arthur type, so only they show the job icon.
      this.m_card_job_icon.gameObject.SetActive(cardConflictData.conflict_type == 0);
      if (this.m_card_job_icon.gameObject.activeSelf)
        this.m_card_job_icon.spriteName = TextureMgr.getSkillArthurIconName(cardConflictData.card_arthur_type, 20);
      // Buddy entries show the buddy icon in place of the emblem. Card and sphere entries show the
      // emblem for their attribute.
      this.buddyIcon.gameObject.SetActive(cardConflictData.conflict_type == 2);
      this.m_card_emblem_icon.gameObject.SetActive(cardConflictData.conflict_type != 2);
      if (this.m_card_emblem_icon.gameObject.activeSelf)
        this.m_card_emblem_icon.spriteName = TextureMgr.getEmblemIconName(cardConflictData.card_attr, 20);
      // Replaces the sprite name's two-digit suffix with the conflict type, so type 1 selects the
      // name ending in 01.
      this.m_conflict_type.spriteName = string.Format("{0}{1:d2}", (object) this.m_conflict_type.spriteName.Substring(0, this.m_conflict_type.spriteName.Length - 2), (object) cardConflictData.conflict_type);
      return true;
    }

    /// <summary>
    /// The hit size is set along with the size, so the touch area keeps matching the visible row.
    /// </summary>
    private void CalcListLength(float sizeY)
    {
      Vector2 size = this.m_size;
      size.y = sizeY;
      this.m_size = size;
      this.m_hit_size = size;
    }

    /// <summary>
    /// The base sprite's height is set through its y scale, not through its size.
    /// </summary>
    private void CalcBaseLength(float length)
    {
      this.m_base_sprite.gameObject.transform.localScale = new Vector3(this.m_base_sprite.gameObject.transform.localScale.x, length, this.m_base_sprite.gameObject.transform.localScale.z);
    }
  }
}
