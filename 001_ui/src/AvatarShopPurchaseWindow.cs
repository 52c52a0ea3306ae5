/*
 * Purchase dialog for one shop part. It shows the part with a swipeable list of its price sets and
 * enables the buy button only when the centred set is affordable. open copies the data and builds
 * the list with the view enabled, then jumps to the first affordable set and animates in. Update
 * follows swipes and shows edge arrows. onClickPurchase sends the part id and chosen set index to
 * AvatarMgr. On success it either moves to the result scene or shows a belt message, then closes.
 * DoClose reports the outcome once to the caller's callback.
 */
using chr;
using proto;
using System;
using UnityEngine;
using ui.cmn;

public class AvatarShopPurchaseWindow : CmnWindowBase
{
	[SerializeField] protected GameObject m_scale_obj;
	[SerializeField] protected GameObject m_btn_obj;
	[SerializeField] protected UILabel m_name_label;
	[SerializeField] protected UILabel m_text_label;
	[SerializeField] protected UITexture m_avatar_tex;
	[SerializeField] protected ui.common.DynamicPicker m_need_item_set_list;
	[SerializeField] protected GameObject m_left_arrow;
	[SerializeField] protected GameObject m_right_arrow; 

	private AvatarShopList.Data m_open_data;
	/// <summary>
	/// Part id sent as the lineup id with the purchase request.
	/// </summary>
	private int m_lineupid;
	private Action<bool> m_close_callback;
	private bool m_is_purchase;
	/// <summary>
	/// Index of the price set shown and sent with a purchase. DoClose resets it to 0, so each open
	/// starts from the first set before InitItemIndex moves it.
	/// </summary>
	private int m_last_select_index;
	/// <summary>
	/// Blocks repeat purchase taps until the server replies; a null reply clears it.
	/// </summary>
	private bool is_busy = false;

	protected override void DoClose()
	{
		if (m_close_callback != null)
		{
			// The callback is cleared before it is called, so it runs at most once per open even
			// if closing happens again.
			Action<bool> callback = m_close_callback;
			m_close_callback = null;
			callback(m_is_purchase);
        }

		m_last_select_index = 0;
		base.DoClose();
	}

	public void open(AvatarShopList.Data data, Action<bool> purchase_callback)
    {
		is_busy = false;
		m_open_data = data;
		m_lineupid = data.info.partsid;
		m_close_callback = purchase_callback;
		m_is_purchase = false;
		gameObject.SetActive(true);
		m_scale_obj.SetActive(true);
		updateDisp();
		// The list gets one item per price set and is placed at m_last_select_index, which is
		// still 0 here.
		m_need_item_set_list.setItemCount(m_open_data.info.sales_list.Length, m_open_data.info.sales_list.Length);
		m_need_item_set_list.setItemIndex(m_last_select_index, false);
		m_need_item_set_list.updateItems();

		// If the first affordable set is not set 0, the view is rebuilt for it; with none
		// affordable, it stays on set 0.
		m_last_select_index = InitItemIndex();
		if (m_last_select_index != 0)
        {
			updateDisp();
        }

		// m_scale_obj stays enabled only while the contents are built, then is turned off before
		// Open animates the window in.
		m_scale_obj.SetActive(false);
		Open();
	}

	public AvatarShopList.Data GetSelectAvatarPartsData()
    {
		return m_open_data;
	}

	private void checkLoadIconEnd()
	{
		if (isOpened)
		{
			updateDisp();
		}
	}

	private void Update()
	{
		if (!isOpened) return;
		if (m_open_data == null) return;

		// Swiping changes item_select_index, and affordability is recalculated for the newly centred
		// set.
		if (m_last_select_index != m_need_item_set_list.item_select_index)
        {
			m_last_select_index = m_need_item_set_list.item_select_index;
			updateDisp();
        }

		// The left arrow hides at index 0 and the right one at the last index. Reshowing either
		// one goes through playSwipeAnimation, which restarts and shows both arrows.
		if (m_need_item_set_list.item_select_index <= 0)
        {
			m_left_arrow.SetActive(false);
		} else if (!m_left_arrow.activeSelf && 0 < m_need_item_set_list.item_select_index)
        {
			playSwipeAnimation(m_left_arrow.GetComponent<Animation>(), m_right_arrow.GetComponent<Animation>());
        }

		if (m_need_item_set_list.item_select_index >= m_need_item_set_list.item_count - 1)
        {
			m_right_arrow.SetActive(false);
		} else if (!m_right_arrow.activeSelf && !m_need_item_set_list.isScrollEnd())
        {
			playSwipeAnimation(m_left_arrow.GetComponent<Animation>(), m_right_arrow.GetComponent<Animation>());
        }
	}

	private void updateDisp()
	{
		m_name_label.text = m_open_data.parts_csv_data.name;
		m_avatar_tex.enabled = false;
		ServiceLocator<FileLoader>.instance.removeCallback(this);
		TextureMgr.loadAvatarPartsIconAsync(m_open_data.parts_csv_data.icon_pict_id, (a) =>
		{
			if (a == null)
			{
				return;
			}

			m_avatar_tex.enabled = true;
			m_avatar_tex.mainTexture = a;
		}, this);

		bool is_all_true = true;
		// Applies the same all-costs-covered test as the shop row to the selected set only.
		// Example: costs FP 100 and coin 50 with 120 FP and 40 coins give false, so the buy button
		// hides and string 11 is shown instead of 10.
		AvatarShopLineupSalesInfoList sales = m_open_data.info.sales_list[m_last_select_index];
		for (int i = 0; i < sales.sales.Length; i++)
        {
			int possession = 0;
			switch (sales.sales[i].pay_type)
			{
				case PAY_TYPE.GOLD:
					possession = TSingleton<GameMgr>.instance.User.gold;
					break;
				case PAY_TYPE.FP:
					possession = TSingleton<GameMgr>.instance.User.fp;
					break;
				case PAY_TYPE.COIN:
					possession = TSingleton<GameMgr>.instance.TotalCoin;
					break;
				case PAY_TYPE.SECURE_COIN:
					possession = TSingleton<GameMgr>.instance.User.coin;
					break;
				case PAY_TYPE.ITEM:
					possession = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(sales.sales[i].pay_typeid);
					break;
				default:
					Dbg.LogError("設定されていない支払いタイプです");
					break;
			}

			if (is_all_true)
			{
				is_all_true = (sales.sales[i].price <= possession);
			}
		}

		m_btn_obj.SetActive(is_all_true);
		m_text_label.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 105, (is_all_true) ? 10 : 11);
	}

	private void playSwipeAnimation(Animation oldAnim, Animation newAnim)
    {
		newAnim.Stop();
		newAnim.Play();
		newAnim.gameObject.SetActive(true);

		oldAnim.Stop();
		oldAnim.Play();
		oldAnim.gameObject.SetActive(true);
	}

	private void onCloseButton()
	{
		Close();
	}

	private void onClickPurchase()
	{
		if (is_busy)
        {
			return;
        }
		is_busy = true;

		// The reply callback gets the bought part's data, or null on failure, which just
		// re-enables tapping.
		TSingleton<AvatarMgr>.instance.avatarShopBuySend(m_lineupid, m_last_select_index, (parts_csv_data) =>
		{
			if (parts_csv_data == null)
			{
				is_busy = false;
				return;
			}

			if (TSingleton<AvatarMgr>.instance.buy_res.result_rewards != null)
			{
				// When the reply carries rewards, the close callback is dropped so the caller is
				// not notified, and the result scene is added without clearing the current one.
				m_close_callback = null;
				scene.SimpleSceneMgr simpleSceneMgr = TSingleton<scene.SimpleSceneMgr>.instance;
				simpleSceneMgr.setNextSceneID((int)scene.SCENE_ID.SCENE_AVATAR_RESULT, (int)scene.SimpleSceneMgr.ChangeMode.SCENE_ADD_NO_CLEAR, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, true, null, true, 0);
			} else
            {
				// Without rewards, a belt message naming the part is shown and removed when its
				// animation ends; its close handler does nothing.
				UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
				{
					if (obj == null)
					{
						return;
					}

					ui.cmn.CmnBeltWindow belt = obj.GetComponent<ui.cmn.CmnBeltWindow>();
					if (belt == null)
					{
						GameObject.Destroy(obj);
						return;
					}

					belt.SetText(StrTable.format(StrTable.MAIN_ID.AVATAR, 105, 20, parts_csv_data.name));
					belt.attr_DeletedWithAnimationEnd = true;
					belt.onCloseFunc += () =>
					{
                        // 報酬も無いのでメニューにも遷移しない
					};
				}, this);
			}

			// Set before Close, so DoClose passes true to a callback that is still registered.
			m_is_purchase = true;
			Close();
		});	
	}

	private void onLeftButton(GameObject go)
    {
		// Moves the list one set with animation; Update then detects the index change and
		// refreshes the view.
		m_need_item_set_list.setItemIndex(m_need_item_set_list.item_select_index - 1, true);
	}

	private void onRightButton(GameObject go)
    {
		m_need_item_set_list.setItemIndex(m_need_item_set_list.item_select_index + 1, true);
	}

	private int InitItemIndex()
    {
		// Returns the index of the first affordable set and moves the list there without
		// animation; if no set is affordable, it returns 0 and leaves the list in place.
		for (int i = 0; i < m_need_item_set_list.item_count; i++)
		{
			bool is_all_true = true;
			AvatarShopLineupSalesInfoList sales = m_open_data.info.sales_list[i];
			for (int j = 0; j < sales.sales.Length; j++)
			{
				int possession = 0;
				switch (sales.sales[j].pay_type)
				{
					case PAY_TYPE.GOLD:
						possession = TSingleton<GameMgr>.instance.User.gold;
						break;
					case PAY_TYPE.FP:
						possession = TSingleton<GameMgr>.instance.User.fp;
						break;
					case PAY_TYPE.COIN:
						possession = TSingleton<GameMgr>.instance.TotalCoin;
						break;
					case PAY_TYPE.SECURE_COIN:
						possession = TSingleton<GameMgr>.instance.User.coin;
						break;
					case PAY_TYPE.ITEM:
						possession = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(sales.sales[j].pay_typeid);
						break;
					default:
						Dbg.LogError("設定されていない支払いタイプです");
						break;
				}

				if (is_all_true)
				{
					is_all_true = (sales.sales[j].price <= possession);
				}
			}

			if (is_all_true)
			{
				m_need_item_set_list.setItemIndex(i, false);
				return i;
			}
		}

		return 0;
    }
}
