/*
 * A DynamicList whose rows can differ in height. It keeps m_view_item_num row objects and stacks
 * them top to bottom by each row's own size. It also computes the scroll length from those sizes,
 * using the template's pitch for entries that have no row. UpdateList should be called after
 * setItemCount so that the length and the row positions follow the new count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.common;

namespace ui.cmn
{
  public class CmnWindowDeckConflictList : DynamicList
  {
    // 同時に表示する行数(行の高さが行ごとに違うので、表示サイズからは求めない)
    [SerializeField] protected int m_view_item_num = 1;


    /// <summary>
    /// Length comes first, because the scroll applied next depends on the length just computed.
    /// </summary>
    public void UpdateList()
    {
      this.calcLength();
      this.applyScroll();
    }

    /// <summary>
    /// A single column of m_view_item_num rows. Existing rows are reused and only the missing ones
    /// are cloned: with a view count of 4 and 1 existing row, 3 clones are made. If there are
    /// already more rows than the view count, needNum is negative, the loop does not run, and the
    /// extra rows are kept.
    /// </summary>
    protected override void createShowItem()
    {
      this.m_item_show_count_x = 1;
      this.m_item_show_count_y = this.m_view_item_num;
      this.m_item_show_count = this.m_view_item_num;
      int needNum = this.m_item_show_count - (this.m_items != null ? this.m_items.Length : 0);
      List<DynamicListItem> itemList = new List<DynamicListItem>();
      if (this.m_items != null)
        itemList.AddRange((IEnumerable<DynamicListItem>) (DynamicListItem[]) this.m_items);
      for (int i = 0; i < needNum; ++i)
      {
        // Each clone comes from the template row and is parented under m_connect_obj.
        GameObject gameObject = Object.Instantiate<GameObject>(this.m_org_item.gameObject);
        GameObjectMgr.setTransform(ref gameObject, this.m_connect_obj.transform, true, true);
        itemList.Add(gameObject.gameObject.GetComponent<DynamicListItem>());
      }
      this.m_items = itemList.ToArray();
      // Every row is activated, including rows with no entry. Those rows reject their entry in
      // their own updateItem.
      foreach (CtrlClipItem item in this.m_items)
        item.gameObject.SetActive(true);
    }

    protected override void applyScroll()
    {
      base.applyScroll();
      // Only as many rows as there are entries are stacked, up to the view count.
      int showNum = this.item_count_y < this.m_view_item_num ? this.item_count_y : this.m_view_item_num;
      float posY = 0.0f;
      if (this.m_items != null && this.m_items.Length > 0)
      {
        // Rows go in entry order: a scrolled list hands its rows to entries out of array order, and
        // the spare rows of a short list (negative index) go last.
        DynamicListItem[] rows = ((DynamicListItem[]) this.m_items).OrderBy(item => (uint) item.index).ToArray();
        // The lowest-indexed row keeps its current y and becomes the top of the stack.
        posY = rows[0].transform.localPosition.y;
        for (int index = 0; index < rows.Length; ++index)
        {
          if (index < showNum)
          {
            rows[index].gameObject.transform.localPosition = new Vector3(rows[index].gameObject.transform.localPosition.x, posY, rows[index].gameObject.transform.localPosition.z);
            // Each row starts where the previous one ends. With heights 90 and 45 and a top at 0,
            // the rows sit at 0 and -90.
            posY -= rows[index].size.y;
          }
        }
      }
    }

    /// <summary>
    /// Height is the sum of the visible rows' sizes, plus the template's pitch for each entry past
    /// them, minus the outer margin and padding. The fixed-pitch formula is used only before any
    /// rows exist.
    /// </summary>
    protected override void calcLength()
    {
      // The number of visible columns, capped at the view count. This feeds only the horizontal
      // range.
      int displayNum = this.m_item_count_x < this.m_view_item_num ? this.m_item_count_x : this.m_view_item_num;
      int showNum = this.item_count_y < this.m_view_item_num ? this.item_count_y : this.m_view_item_num;
      if (this.m_org_item == null)
        return;
      // The padding is the template's offset from the list's base position, and it is applied on
      // both sides.
      this.m_patting.Set(this.m_org_item.transform.localPosition.x - this.m_base_pos.x, this.m_org_item.transform.localPosition.y - this.m_base_pos.y);
      this.m_item_w = this.m_org_item.size.x;
      this.m_item_h = this.m_org_item.size.y;
      this.m_im_w = this.m_item_w + this.m_margin.x;
      // Example: width 100, margin 10, 3 columns, padding 5 gives 110 × 3 − 10 + 10 = 330.
      this.m_range.x = this.m_im_w * (float) this.m_item_count_x + -this.m_margin.x + (this.m_patting.x + this.m_patting.x);
      this.m_item_range.x = this.m_im_w * (float) displayNum + -this.m_margin.x + (this.m_patting.x + this.m_patting.x);
      // The length is how far the content overflows the view, or 0 when it fits.
      if ((double) this.m_size.x <= (double) this.m_item_range.x)
        this.m_length.x = this.m_item_range.x - this.m_size.x;
      else
        this.m_length.x = 0.0f;
      this.m_im_h = this.m_item_h + this.m_margin.y;
      if (this.m_items != null)
      {
        // Starting from the negative margin and padding means the sum of row heights below yields
        // the content height net of them.
        this.m_range.y = (float) (-(double) this.m_margin.y + -((double) this.m_patting.y + (double) this.m_patting.y));
        this.m_item_range.y = (float) (-(double) this.m_margin.y + -((double) this.m_patting.y + (double) this.m_patting.y));
        for (int index = 0; index < this.m_items.Length; ++index)
        {
          if (index < showNum)
          {
            // Only the first showNum rows, in array order, are measured.
            this.m_range.y += this.m_items[index].size.y;
            this.m_item_range.y += this.m_items[index].size.y;
          }
        }
        // Entries past the view's rows have no row to measure, so they count at the template's pitch.
        this.m_range.y += this.m_im_h * (float) (this.item_count_y - showNum);
        this.m_item_range.y += this.m_im_h * (float) (this.item_count_y - showNum);
      }
      else
      {
        // With no rows yet, every entry counts at the template's pitch. With height 40 and margin
        // 5 (a pitch of 45), 10 entries and no padding, the height is 450 − 5 = 445.
        this.m_range.y = this.m_im_h * (float) this.item_count_y + -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
        this.m_item_range.y = this.m_im_h * (float) showNum + -this.m_margin.y + -(this.m_patting.y + this.m_patting.y);
      }
      if ((double) this.m_size.y <= (double) this.m_item_range.y)
        this.m_length.y = this.m_item_range.y - this.m_size.y;
      else
        this.m_length.y = 0.0f;
      // With no scrollbar attached, only the lengths are updated.
      if (!(this.m_scrollbar != null))
        return;
      if (this.m_scrollbar.isDirH())
      {
        // The range is never smaller than the view, so short content gives a bar that fills the
        // whole page.
        this.m_scrollbar.setRange(0.0f, (double) this.m_item_range.x <= (double) this.m_size.x ? this.m_size.x : this.m_item_range.x);
        this.m_scrollbar.setPage(this.m_size.x);
      }
      else if (this.m_scrollbar.isDirV())
      {
        this.m_scrollbar.setRange(0.0f, (double) this.m_item_range.y <= (double) this.m_size.y ? this.m_size.y : this.m_item_range.y);
        this.m_scrollbar.setPage(this.m_size.y);
      }
      // The scrollbar is shown only while its whole value is above zero.
      this.m_scrollbar.gameObject.SetActive((double) this.m_scrollbar.whole > 0.0);
    }
  }
}
