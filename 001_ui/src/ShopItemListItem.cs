/*
 * Displays one item-shop lineup entry as a row in a dynamic picker: the product icon, name,
 * payment icon, price, stock, note and sales deadline. updateItem takes the entry at index from
 * the ShopMgr list for the current tab and feeds it through the setters. Icons are created
 * asynchronously the first time and reused afterwards, and their callbacks fill them from
 * m_item_info and m_pict_id. Update checks the deadline every frame, and a click forwards index to
 * ShopMgr.ItemShopBuy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using proto;

public class ShopItemListItem : DynamicPickerItem
{
 [SerializeField]
 private UISprite m_purchase_btn;
 [SerializeField]
 private UILabel m_possession_num;
 [SerializeField]
 private UILabel m_price_lbl;
 [SerializeField]
 private UILabel m_item_name;
 [SerializeField]
 private UILabel m_limit_text;
 [SerializeField]
 private UILabel m_limit_date;
 [SerializeField]
 private UILabel m_limit_time;
 private DateTime m_limit_timer = new DateTime();
 /// <summary>
 /// Latches to true once the sales deadline has passed, so the button is swapped only once per
 /// entry. SetLimitTimer clears it.
 /// </summary>
 private bool m_is_limit = false;
 [SerializeField]
 private UILabel m_stock_num;
 [SerializeField]
 private UILabel m_explanatory_text;
 [SerializeField]
 private Transform m_item_icon_link;
 [SerializeField]
 private Transform m_chat_icon_link;
 [SerializeField]
 private Transform m_pay_item_icon_link;
 private ItemIcon10_00 m_item_icon;
 private ChatSelectIcon m_chat_icon;
 private ItemIcon10_00 m_pay_item_icon;
 private ShopMgr.ItemShopData m_item_info;
 /// <summary>
 /// A nonzero value means the item icon shows this picture id. Zero means the icon is drawn from
 /// the first interior's buy_typeid. It is read when the icon is set, which can be later, inside an
 /// async callback.
 /// </summary>
 private int m_pict_id = 0;

 protected override void OnDestroy()
 {
  if (m_item_icon != null) {
   GameObject.Destroy( m_item_icon.gameObject );
   m_item_icon = null;
  }

  base.OnDestroy();
 }

 private void Update()
 {
  UpdateTimer();
 }

 protected override bool updateItem()
 {
  ShopMgr mgr = ServiceLocator<ShopMgr>.instance;
  List<ShopMgr.ItemShopData> itemData = mgr.GetItemShopDataList( mgr.CurrentTabType );
  // An index past the end of the current tab's list gives false. For example, index 5 fails when
  // there are 5 entries.
  if ( itemData.Count <= index ) {
   return false;
  }
  m_item_info = itemData[index];

  if (m_item_info == null) {
   return false;
  }

  SetProductIcon();
  SetItemName(m_item_info.info.lineup_name);
  SetPayItemIcon(m_item_info.info.pay_type, m_item_info.info.pay_typeid);
  SetPrice(m_item_info.info.price);
  SetStockNum(m_item_info.info.stock_remain_num, m_item_info.info.stock_type);
  SetExplanatoryText(m_item_info.info.note);
  // Runs last because it first resets the button to purchasable and may then grey it out.
  SetLimit();

  return true;
 }

 /// <summary>
 /// Swaps the last two characters of the current sprite name for 00 (purchasable) or 02 (not), so
 /// "X_00" becomes "X_02". The name must have at least two characters.
 /// </summary>
 private void SetBtn( bool is_purchase )
 {
  string sprite_name = m_purchase_btn.spriteName;
  m_purchase_btn.spriteName = string.Format(
    "{0}{1:D2}",
    sprite_name.Substring(0, sprite_name.Length - 2),
    (is_purchase) ? 0 : 2 );
 }

 private void SetPrice( int price ){
  m_price_lbl.text = price.ToString();
 }

 private void SetItemName( string name ){
  m_item_name.text = name;
 }

 private void SetLimit()
 {
  // Resetting here keeps a reused row from keeping the expired look of the entry it showed before.
  SetBtn(true);

  if ( m_item_info.is_sales_period ) {
   SetLimitTimer();
  }
  else {
   m_limit_text.gameObject.SetActive( false );
   m_limit_date.gameObject.SetActive( false );
   m_limit_time.gameObject.SetActive( false );
  }
 }

 private void SetLimitTimer()
 {
  // Clears the latch so UpdateTimer checks the new entry's deadline again.
  m_is_limit = false;

  m_limit_text.gameObject.SetActive( true );
  m_limit_date.gameObject.SetActive( true );
  m_limit_time.gameObject.SetActive( true );

  SetLimitDate( m_item_info.sales_period.Year, m_item_info.sales_period.Month, m_item_info.sales_period.Day );
  SetLimitTime( m_item_info.sales_period.Hour, m_item_info.sales_period.Minute );

  // Checking at once gives an already expired entry the disabled button without waiting for the
  // next frame.
  UpdateTimer();
 }

 private void SetLimitDate( int year, int month, int day )
 {
  m_limit_date.text = string.Format( "{0:D}/{1:D2}/{2:D2}", year, month, day );
 }

 private void SetLimitTime( int hour, int minute )
 {
  // Zero-pads both fields; for example, hour 9 and minute 5 give "09:05".
  m_limit_time.text = string.Format( "{0:D2}:{1:D2}", hour, minute );
 }

 private void SetStockNum(int stock_num, int stock_type){
  // A stock_type of 0 hides the label. Otherwise the string-table text chosen by stock_type is
  // formatted with stock_num as {0}.
  if (stock_type != 0) {
   this.m_stock_num.gameObject.SetActive(true);
   this.m_stock_num.text = string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 20, stock_type), stock_num);
  }
  else {
   this.m_stock_num.gameObject.SetActive(false);
  }
 }

 private void SetExplanatoryText(string txt){
  this.m_explanatory_text.text = txt;
 }

 /// <summary>
 /// Both icon roots are hidden first, and only the chosen one is shown again by its setter. A
 /// nonzero pictid picks the item icon with that picture. Otherwise the first interior's buy_type
 /// decides: STAMP shows the chat icon and any other type shows the item icon. That path needs
 /// interiors to have at least one element.
 /// </summary>
 private void SetProductIcon()
 {
  this.m_item_icon_link.gameObject.SetActive(false);
  this.m_chat_icon_link.gameObject.SetActive(false);

  if ( m_item_info.info.pictid != 0 )
  {
   //画像を指定した場合
   m_pict_id = m_item_info.info.pictid;

   if ( m_item_icon == null ) {
    UIMgr.create2DAsync(
     "Item/Item10_00",
     m_item_icon_link,
     OnCreateItemIcon,
     this );
   }
   else {
    OnSetItemIcon();
   }
  }
  else
  {
   m_pict_id = 0;
   ItemShopLineupInteriorInfo info = m_item_info.info.interiors[0];
   switch ( info.buy_type )
   {
    case ITEM_SHOP_BUY_TYPE.STAMP:
     //スタンプの場合
     if ( m_chat_icon == null )
     {
      UIMgr.create2DAsync(
       "Chat/Chat_00",
       m_chat_icon_link,
       OnCreateChatIcon,
       this );
     }
     else
     {
      OnSetChatIcon();
     }
     break;
    default:
     //それ以外は、アイテムアイコンを表示する
     if ( m_item_icon == null )
     {
      UIMgr.create2DAsync(
       "Item/Item10_00",
       m_item_icon_link,
       OnCreateItemIcon,
       this );
     }
     else
     {
      OnSetItemIcon();
     }
     break;
   }
  }
 }

 private void OnCreateItemIcon(GameObject go)
 {
  if ( go == null )
  {
   return;
  }

  // If an icon was assigned while this request was pending, the newly created duplicate is
  // destroyed.
  if ( m_item_icon != null )
  {
   GameObject.Destroy( go );
   return;
  }

  m_item_icon = go.GetComponent<ItemIcon10_00>();

  //コライダーを無効にする
  foreach ( Collider collider in go.GetComponents<Collider>() )
  {
   collider.enabled = false;
  }

  if ( m_item_icon == null )
  {
   return;
  }

  OnSetItemIcon();
 }

 /// <summary>
 /// Reads m_pict_id and m_item_info when called, so a late callback shows the entry from the latest
 /// updateItem.
 /// </summary>
 private void OnSetItemIcon()
 {
  this.m_item_icon_link.gameObject.SetActive(true);

  if ( m_pict_id != 0 )
  {
   m_item_icon.setImageFromPictID( m_pict_id );
  }
  else
  {
   ItemShopLineupInteriorInfo info = m_item_info.info.interiors[0];
   m_item_icon.setDataFromID( info.buy_typeid );
  }
 }

 private void OnCreateChatIcon( GameObject go )
 {
  if ( go == null )
  {
   return;
  }

  if ( m_chat_icon != null )
  {
   GameObject.Destroy( go );
   return;
  }

  m_chat_icon = go.GetComponent<ChatSelectIcon>();

  if ( m_chat_icon == null )
  {
   return;
  }

  OnSetChatIcon();
 }

 private void OnSetChatIcon()
 {
  this.m_chat_icon_link.gameObject.SetActive(true);

  ItemShopLineupInteriorInfo info = m_item_info.info.interiors[0];
  m_chat_icon.setDataFromID( info.buy_typeid );
 }

 /// <summary>
 /// When the icon already exists, the given arguments are applied directly. After async creation,
 /// the callback reads the same values from m_item_info instead.
 /// </summary>
 private void SetPayItemIcon( PAY_TYPE pay_type, int pay_typeid )
 {
  if ( m_pay_item_icon == null ) {
   UIMgr.create2DAsync(
    "Item/Item10_00",
    m_pay_item_icon_link,
    OnCreatePayItemIcon,
    this );
  }
  else {
   OnSetPayItemIcon( pay_type, pay_typeid );
  }
 }

 private void OnCreatePayItemIcon( GameObject go )
 {
  if ( go == null )
  {
   return;
  }

  if ( m_pay_item_icon != null )
  {
   GameObject.Destroy( go );
   return;
  }

  m_pay_item_icon = go.GetComponent<ItemIcon10_00>();

  if ( m_pay_item_icon == null )
  {
   return;
  }

  OnSetPayItemIcon( m_item_info.info.pay_type, m_item_info.info.pay_typeid );
 }

 private void OnSetPayItemIcon( PAY_TYPE pay_type, int pay_typeid )
 {
  if ( m_pay_item_icon == null )
  {
   return;
  }

  // ITEM treats pay_typeid as an item id. Every other pay type becomes a reward type, and
  // TextureMgr turns that and the id into a picture id.
  switch ( pay_type )
  {
   case PAY_TYPE.ITEM:
    m_pay_item_icon.setDataFromID( pay_typeid );
    break;
   default:
    m_pay_item_icon.setImageFromPictID( TextureMgr.getRewardPictID( ShopMgr.ToRewardType( pay_type ), pay_typeid ) );
    break;
  }
 }

 private void UpdateTimer()
 {
  // Fires only for an entry with a sales period whose latch is not set yet, once server time from
  // SVTime reaches the period end.
  if ( m_item_info != null && m_item_info.is_sales_period && !m_is_limit && m_item_info.sales_period <= TSingleton<SVTime>.get().GetNow() ) {
   m_is_limit = true;
   SetBtn(false);
  }
 }

 private void onClick() {
  if (m_item_info != null)
  {
   // Passes the row index, not the entry, so ShopMgr resolves it against its own list.
   ServiceLocator<ShopMgr>.instance.ItemShopBuy( index );
  }
 }

 private void OnOpenDetailWindow( GameObject btn_obj ) {
  Dbg.Log("OnOpenDetailWindow");
  // Does nothing when the current scene is not a Shop.
  Shop shop = TSingleton<scene.SimpleSceneMgr>.get().nowScene as Shop;
  if (shop == null) {
   return;
  }

  shop.onOpenDetailWindow( (int)this.index );
 }
}
