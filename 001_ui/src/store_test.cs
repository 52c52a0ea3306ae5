/*
 * Store test scene that lists crystal products and reports purchases in a common dialog. PostStart
 * runs Setup, which requests the dialog asynchronously and hooks the StoreMgr product-list and
 * purchase callbacks before initializing the store. A product list resizes the crystal list and
 * opens it. A purchase fills the dialog's title and body and opens the dialog. OnDestroy destroys
 * the dialog it created.
 */
using System.Collections;
using ui.cmn;
using UnityEngine;

public class store_test : SceneBaseBehaviour
{
	[SerializeField]
	private ShopCrystal m_crystal_list;

	private CmnWindow03 m_window;

	protected override void OnDestroy()
	{
		if (m_window != null)
		{
			Object.Destroy(m_window.gameObject);
			m_window = null;
		}
		base.OnDestroy();
	}

	protected override IEnumerator PostStart()
	{
		Setup();
		yield return null;
		yield break;
	}

	private void Open()
	{
		m_crystal_list.Open();
	}

	private void Close()
	{
		m_crystal_list.Close();
	}

	private void Setup()
	{
		CreateWindow();
		// The callbacks are added and Initialize is called only when no StoreMgr instance exists
		// yet.
		if ((ServiceLocator<StoreMgr>.instanceNoCreate != null))
		{
			return;
		}
		ServiceLocator<StoreMgr>.instance.product_list_callback += onProductList;
		ServiceLocator<StoreMgr>.instance.purchase_callback += onPurchase;
		ServiceLocator<StoreMgr>.instance.Initialize();
	}

	private void onProductList()
	{
		// The count is set to zero before the real count is set, so the list rebuilds even when
		// the number of items stays the same. A null item_list gives zero items.
		m_crystal_list.list.setItemCount(0);
		StoreMgr instance = ServiceLocator<StoreMgr>.instance;
		int itemCount = ((instance.item_list != null) ? instance.item_list.Count : 0);
		m_crystal_list.list.setItemCount(itemCount);
		Open();
	}

	private void onPurchase(StoreMgr.PurchaseItemData purchasedData)
	{
		if (purchasedData != null && purchasedData.item != null)
		{
			// The body names the item's title and price. The <br> tag goes through
			// StrTable.convTag in OpenWindow.
			string arg = $"{purchasedData.item.title}を<br>{purchasedData.item.price}で購入しました。";
			OpenWindow(arg, "PurchaseSuccess");
		}
		else
		{
			OpenWindow("アイテムデータなし", "PurchaseSuccess");
		}
	}

	private bool CreateWindow()
	{
		if (m_window != null)
		{
			return true;
		}
		// Creation is asynchronous, so m_window stays null until this callback runs, and
		// CreateWindow returns true before that happens.
		UIMgr.create2DAsync("Cmn_Window03", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		{
			if (obj != null)
			{
				m_window = obj.GetComponent<CmnWindow03>();
				if (m_window == null)
				{
					Object.Destroy(obj);
					return;
				}
			}
			// Both buttons only close the dialog.
			m_window.onLeftButtonFunc += NotifiWindowOnBtn;
			m_window.onRightButtonFunc += NotifiWindowOnBtn;
			m_window.SetLeftButtonText("OK");
			m_window.SetRightButtonText("OK");
			// The dialog starts hidden and appears only through OpenWindow.
			m_window.gameObject.SetActive(value: false);
		}, this);
		return true;
	}

	private void NotifiWindowOnBtn()
	{
		if (m_window != null)
		{
			m_window.Close();
		}
	}

	public void OpenWindow(string body_text, string title_text)
	{
		// Calls made before the async creation finishes do nothing.
		if (!(m_window == null))
		{
			m_window.SetTitleText(title_text);
			m_window.SetBodyText(StrTable.convTag(body_text));
			m_window.Open();
		}
	}
}
