/*
 * Shows an enemy's name label with a group of condition icons beside it. Awake records the icon
 * group's base x and its background's base scale, then hides the icons. SetName shifts the group
 * by half the label's width change. setCondIcon fills the icon list and grows the background to
 * fit the icon count. GetCondIcon reads the current list by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui.battle {
	public class EnemyName : INSMonoBehaviour {

		[SerializeField] private ui.common.AdjustSpriteOnLabelSize	nameLabel;
    [SerializeField] protected ui.common.DynamicList buffIconList;
    [SerializeField] private UISprite spriteIconBg;
    [SerializeField] private GameObject buffObj;
    [SerializeField] private int itemSize = 0;
    [SerializeField] private int itemSpace = 0;

    /// <summary>
    /// Null or empty means the icon group is hidden.
    /// </summary>
    private List<BattleCondIcon.Cond> condList = null;
    private float                 	basePosX;
		private float 								baseBGSizeW;
		private float 								baseBGSizeH;

    public BattleCondIcon.Cond GetCondIcon(int idx)
    {
      if (this.condList == null)
      {
        return null;
      }
      // Returns null when no list is set or idx is past its end.
      if (idx >= this.condList.Count)
      {
        return null;
      }
      return this.condList[idx];
    }

    protected void Awake()
    {
			basePosX = this.buffObj.transform.localPosition.x;
			baseBGSizeW = this.spriteIconBg.transform.localScale.x;
			baseBGSizeH = this.spriteIconBg.transform.localScale.y;
      this.setCondIcon(null);
    }

    public void SetName(string name) {
			this.nameLabel.numberText = name;
			// Moves the icon group by half of what GetDiffWidth reports and keeps its y and z.
			this.buffObj.transform.localPosition = new Vector3(this.basePosX + this.nameLabel.GetDiffWidth() / 2f, this.buffObj.transform.localPosition.y, this.buffObj.transform.localPosition.z);
    }

    public void SetNameVisible(bool isVisible) {
      
      UI_InOut modelRoot = this.GetComponent<UI_InOut>();
      if(modelRoot == null)
          return;

      if (isVisible)
      {
          modelRoot.ChangeInOut(UI_InOut.ANIMATION.In);
      }
      else
      {
          modelRoot.ChangeInOut(UI_InOut.ANIMATION.Out);
      }
    }

    public void setCondIcon(List<BattleCondIcon.Cond> condList) {
      this.condList = condList;
      if (this.condList != null)
      {
        if (this.condList.Count == 0)
        {
          this.buffObj.SetActive(false);
        }
        else
        {
          this.buffObj.SetActive(true);
          this.buffIconList.setItemCount(this.condList.Count);
          this.buffIconList.updateItems();
					
					float bgW = baseBGSizeW;
					float bgH = baseBGSizeH;
					int itemWidth = this.itemSize + this.itemSpace;
					// Widens the background one item at a time while the running width exceeds it,
					// stopping at one row's column count. For example, with item width 40, base
					// width 100, 4 icons and 5 columns: 120 exceeds 100, giving 140, then 160
					// exceeds 140, giving 180.
					if (itemWidth * condList.Count > bgW)
					{
						for (int i = 0; i < condList.Count; i++)
						{
							if (itemWidth * (i + 1) > bgW)
							{
								bgW += itemWidth;
							}
							if (i + 1 >= buffIconList.item_count_x)
							{
								break;
							}
						}
					}
					if (condList.Count > buffIconList.item_count_x)
					{
						// Integer division: 7 icons with 5 columns adds one row of itemWidth
						// height.
						int addRow = condList.Count / buffIconList.item_count_x;
						bgH += addRow * itemWidth;
					}
					// The scale is written only when it differs from the current one.
					if (bgW != this.spriteIconBg.gameObject.transform.localScale.x ||
						bgH != this.spriteIconBg.gameObject.transform.localScale.y)
					{
						this.spriteIconBg.gameObject.transform.localScale = new Vector3(bgW, bgH, this.spriteIconBg.gameObject.transform.localScale.z);
					}
        }
      }
      else
      {
        this.buffObj.SetActive(false);
      }
    }
	}
}
