/*
 * One row of the crystal shop picker. updateItem reads StoreMgr.item_list at this row's index and
 * fills in the name, the formatted price and the icon, then sets the purchase button state. Start
 * subscribes onMonthryPurchase to StoreMgr's monthry_purchase_callback and OnDestroy removes it,
 * so the button state is refreshed whenever that callback fires. A click passes the row index to
 * ShopMgr.PurchaseCrystal.
 */
using System;
using UnityEngine;
using ui.common;

using proto;

public class ShopCrystalListItem : DynamicPickerItem
{
	[SerializeField] private UITexture m_item_texture;
	[SerializeField] private UISprite m_purchase_btn;
	[SerializeField] private BoxCollider m_purchase_btn_box;
	[SerializeField] private UILabel[] m_purchase_btn_label;
	[SerializeField] private UILabel m_name;
	[SerializeField] private UILabel m_price;

	// **************************************************
	// 定数、列挙.
	// **************************************************

	// **************************************************
	// 変数.
	// **************************************************


	// **************************************************
	// public methods.
	// **************************************************


	// **************************************************
	// private methods.
	// **************************************************
	protected void Start()
	{
		ServiceLocator<StoreMgr>.Instance.monthry_purchase_callback += this.onMonthryPurchase;
	}

	override protected void OnDestroy()
	{
		ServiceLocator<StoreMgr>.Instance.monthry_purchase_callback -= this.onMonthryPurchase;

		base.OnDestroy();
	}

	override protected bool updateItem()
	{
		StoreMgr store_mgr = ServiceLocator<StoreMgr>.instanceNoCreate;
		// The row reports no content if StoreMgr has not been created yet, if the index is past
		// the end of item_list, or if the entry is null.
		if(store_mgr == null) return false;

		if(store_mgr.item_list.Count <= index)  return false;
		if(store_mgr.item_list[index] == null) return false;

		StoreMgr.ItemData item_data = store_mgr.item_list[index];

		// 名前
		SetName( item_data.title );

		// コイン数
		SetPrice( item_data.formattedPrice );

		// 画像
		SetImage( item_data.info );

		// 購入状況反映
		onMonthryPurchase();

		return true;
	}

	private void SetBtn(bool purchase_btn_enable)
	{
		// The last two characters of the current sprite name are replaced with 00 (enabled) or 02
		// (disabled). For example, "btn_buy00" becomes "btn_buy02". The sprite name must be at
		// least two characters long.
		m_purchase_btn.spriteName = string.Format("{0}{1:D2}"
			                                       ,m_purchase_btn.spriteName.Substring(0, m_purchase_btn.spriteName.Length -2)
			                                       ,purchase_btn_enable ? 0 : 2
		                                       );
		// Turning off the collider blocks clicks on a disabled button.
		m_purchase_btn_box.enabled = purchase_btn_enable;
		// The label array needs two entries: index 0 is shown while purchasing is enabled, and
		// index 1 is shown otherwise.
		m_purchase_btn_label[0].gameObject.SetActive( purchase_btn_enable);
		m_purchase_btn_label[1].gameObject.SetActive(!purchase_btn_enable);
	}
	
	private void SetName(string name)
	{
		m_name.text = name;
	}

	private void SetPrice(string formattedPrice)
	{
		m_price.text = formattedPrice;
	}

	private void SetImage(PurchaseProductInfo info)
	{
		// The texture loads asynchronously, and OnSetImage applies it when it arrives.
		TextureMgr.loadItemIconAsyncFromPictID(10050, 1, 0
          ,new System.Action<Texture2D>(this.OnSetImage)
          ,this);

	}

	private void OnSetImage(Texture2D tex)
	{
		// A null texture leaves whatever texture was shown before.
		if(tex == null) return;
		m_item_texture.mainTexture = tex;
	}

	private void onClick()
	{
		ShopMgr shop_mgr = ServiceLocator<ShopMgr>.instanceNoCreate;
		if(shop_mgr != null)
		{
			shop_mgr.PurchaseCrystal( index );
		}
	}

	private void onMonthryPurchase()
	{
		// The row's button is enabled or disabled directly from StoreMgr's IsMonthryPurchaseItem
		// result for this index.
		this.SetBtn( ServiceLocator<StoreMgr>.Instance.IsMonthryPurchaseItem(index) );
	}
}
