/*
 * Shows one content entry of a shop set lineup as a row in a dynamic list. Awake starts async
 * creation of an item icon and a chat icon under the same link. updateItem then fetches the entry
 * for index from windowInstance and shows the icon that matches buy_type, hiding the other. Until
 * the needed icon exists, updateItem returns false.
 */
using UnityEngine;
using ui.common;
using proto;

public class ShopSetItemDetailListItem : DynamicListItem
{
 [SerializeField]
 private Transform itemLink;
 [SerializeField]
 private ShopSetItemDetailWindow windowInstance;

 private ItemIcon10_00 itemIcon;
 private ChatSelectIcon chatIcon;

 protected override void Awake()
 {
  base.Awake();

  if (itemIcon == null) {
   UIMgr.create2DAsync(
    "Item/Item10_00",
    itemLink,
    OnCreateItemIcon,
    this );
  }

  if ( chatIcon == null ) {
   UIMgr.create2DAsync(
    "Chat/Chat_00",
    itemLink,
    OnCreateChatIcon,
    this );
  }
 }

 private void OnCreateItemIcon( GameObject go )
 {
  if ( go == null )
  {
   return;
  }

  itemIcon = go.GetComponent<ItemIcon10_00>();

  //コライダーを無効にする
  foreach ( Collider collider in go.GetComponentsInChildren<Collider>() )
  {
   collider.enabled = false;
  }
 }

 private void OnCreateChatIcon( GameObject go )
 {
  if ( go == null )
  {
   return;
  }

  chatIcon = go.GetComponent<ChatSelectIcon>();
 }
	
 protected override bool updateItem()
 {
  proto.ItemShopLineupInteriorInfo info = windowInstance.GetLineupInteriorInfo(index);
  if (info == null) {
   return false;
  }

  // ITEM uses buy_typeid as an item id and shows num. STAMP uses the chat icon. Any other type
  // treats buy_typeid as a picture id and hides the count.
  switch ( info.buy_type )
  {
   case ITEM_SHOP_BUY_TYPE.ITEM:
    if ( itemIcon == null ) {
     return false;
    }
    itemIcon.gameObject.SetActive(true);
    itemIcon.setDataFromID( info.buy_typeid );
    itemIcon.setNum( info.num );
    if ( chatIcon != null ) {
     chatIcon.gameObject.SetActive(false);
    }
    break;
   case ITEM_SHOP_BUY_TYPE.STAMP:
    if ( chatIcon == null ) {
     return false;
    }
    chatIcon.gameObject.SetActive(true);
    chatIcon.setDataFromID( info.buy_typeid );
    if ( itemIcon != null ) {
     itemIcon.gameObject.SetActive(false);
    }
    break;
   default:
    if ( itemIcon == null ) {
     return false;
    }
    itemIcon.gameObject.SetActive(true);
    itemIcon.setImageFromPictID( info.buy_typeid );
    itemIcon.setNumVisible( false );
    if ( chatIcon != null ) {
     chatIcon.gameObject.SetActive(false);
    }
    break;
  }

  return true;
 }
}
