/*
 * Popup listing the contents of a shop set lineup. SetLineupInteriorInfos must be called before
 * opening, because DoOpen sizes the list from interiorInfos.Length. Each row then pulls its entry
 * back through GetLineupInteriorInfo.
 */
using UnityEngine;
using ui.cmn;
using ui.common;
using proto;

public class ShopSetItemDetailWindow : CmnWindowBase
{
 [SerializeField]
 private UILabel titleLabel;
 [SerializeField]
 private DynamicList itemList;

 private ItemShopLineupInteriorInfo[] interiorInfos = null;

 protected override void DoOpen()
 {
  itemList.setItemCount( interiorInfos.Length, true );
  itemList.updateItems();
 }

 public void SetTitleLabel(string text)
 {
  titleLabel.text = text;
 }

 public void SetLineupInteriorInfos(ItemShopLineupInteriorInfo[] interiorInfos)
 {
  this.interiorInfos = interiorInfos;
 }

 private void OnCloseButton(GameObject go) {
  this.Close();
 }

 public ItemShopLineupInteriorInfo GetLineupInteriorInfo(int idx)
 {
  // Returns null when no array has been set or when idx is past its end.
  if (interiorInfos == null) {
   return null;
  }
  if (idx >= interiorInfos.Length) {
   return null;
  }
  return interiorInfos[idx];
 }
}
