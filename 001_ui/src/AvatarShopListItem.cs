/*
 * Fills one row of the avatar parts shop list from the owner list's lineup_list entry at
 * itemIndex. Each refresh sets the name, series name, icon, job and slot icons, an exchange button
 * styled by whether any price set is affordable, a sale countdown and a new badge. updateItem does
 * the full refresh when the picker binds the row. setTimer rewrites only the countdown, and Update
 * calls it again once the refresh time from its last check passes. The click handlers pass the
 * same entry back to the owner list to open the purchase or series window.
 */
using UnityEngine;

/// <summary>
/// 装備ショップビュー アイテム
/// </summary>
public class AvatarShopListItem : ui.common.DynamicPickerItem
{
	/// <summary>
	/// Owner list: its lineup_list is indexed by itemIndex, and it opens the purchase and series
	/// windows for this row.
	/// </summary>
	[SerializeField] private AvatarShopList m_admin;
	[SerializeField] private UILabel m_name_label;
	[SerializeField] private UILabel m_text_label;
	[SerializeField] private UILabel m_timer_label;
	[SerializeField] private UILabel m_timer_text_label;
	[SerializeField] private UITexture m_avatar_tex;
	[SerializeField] private UISprite[] m_equip_job_icons;
	[SerializeField] private UISprite[] m_equip_slot_icons;
	[SerializeField] private GameObject m_series_btn_group;
	[SerializeField] private GameObject m_exchange_btn_group;
	[SerializeField] private UILabel m_exchange_btn_label;
    [SerializeField] private GameObject m_new_icon_link;
    [SerializeField] private UISprite m_button_sprite;

    /// <summary>
    /// Starts true, so Update does nothing until setTimer finds time left; m_update_time then holds
    /// when the countdown must be rewritten next.
    /// </summary>
    private bool                 m_is_timeout = true;

	private System.DateTime m_update_time;
	private GameObject m_new_icon;
	private Color ColorBlue;
	private Color ColorRed;

	///////////////////////////////////////////////////////////
	#region override
	///////////////////////////////////////////////////////////

	protected override void Awake()
	{
		base.Awake();
		// The badge link starts hidden. The badge prefab is created asynchronously under it and
		// kept in m_new_icon, so OnDestroy can destroy it.
		m_new_icon_link.SetActive(false);
		UIMgr.create2DAsync("Menu_Pop02", m_new_icon_link.transform, (obj) =>
		{
			m_new_icon = obj;
		}, this);
		// ColorRed styles the exchange label of an affordable row and ColorBlue every other row.
		ColorUtility.TryParseHtmlString("#153A63FF", out ColorBlue);
		ColorUtility.TryParseHtmlString("#7B1F0DFF", out ColorRed);
	}

	protected override void OnDestroy()
    {
		if (m_new_icon != null)
        {
			Destroy(m_new_icon);
			m_new_icon = null;
        }
        base.OnDestroy();
    }

	protected void Update()
	{
		if (!m_is_timeout && m_update_time <= TSingleton<SVTime>.instance.GetNow())
		{
			setTimer();
		}
	}

	protected override bool updateItem()
	{
		// An index past the lineup returns false and leaves the widgets unchanged.
		if (m_admin.lineup_list.Count <= itemIndex)
		{
			return false;
		}

		AvatarShopList.Data data = m_admin.lineup_list[itemIndex];

		m_name_label.text = data.parts_csv_data.name;
		AvatarSeriesCompleteCsvData series_comp_csv_data = data.parts_csv_data.series_complete;
		m_text_label.text = (series_comp_csv_data != null) ? series_comp_csv_data.name : string.Empty;

		// The texture stays hidden until a load returns a non-null texture. Callbacks registered
		// under this item are removed before the new request, which also registers under it.
		m_avatar_tex.enabled = false;
		ServiceLocator<FileLoader>.instance.removeCallback(this);
		TextureMgr.loadAvatarPartsIconAsync(data.parts_csv_data.icon_pict_id, (a) =>
		{
			if (a == null)
			{
				return;
			}

			m_avatar_tex.enabled = true;
			m_avatar_tex.mainTexture = a;
		}, this);

		// Each job icon keeps its sprite name minus the last two characters and adds 01 if the
		// part's arthur_mask allows that job, else 00. Icon i tests bit i+1, so icon 0 checks
		// value 2.
		for (int i = 0; i < Const.ARTHUR_TYPE_MAX; i++)
		{
			ARTHUR_TYPE job = (ARTHUR_TYPE)(1 + i);
			string name = m_equip_job_icons[i].spriteName;
			bool is_use = (0 != ((int)data.parts_csv_data.arthur_mask & (1 << ((int)job))));
			m_equip_job_icons[i].spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), ((is_use) ? 1 : 0));
		}

		// Slot icons use the reverse suffix: 00 when slot_mask contains the slot, 01 when it does
		// not.
		for (int i = 0; i < 7; i++)
		{
			chr.Slot slot = (chr.Slot)i;
			string name = m_equip_slot_icons[i].spriteName;
			bool is_use = chr.Extension.IsContain(data.parts_csv_data.slot_mask, slot);
			m_equip_slot_icons[i].spriteName = string.Format("{0}{1:D2}", name.Substring(0, name.Length - 2), ((is_use) ? 0 : 1));
		}

		// A price set is affordable when every price is at most the amount held for its pay type;
		// an unlisted pay type counts as 0 held. The row is exchangeable if any set is affordable.
		// Example: costs gold 500 and item 3 with 800 gold and 2 items fail, so another set must
		// pass.
		bool is_exchange_type = false;
		for (int i = 0; i < data.info.sales_list.Length; i++)
        {
			bool is_all_true = true;
			for (int j = 0; j < data.info.sales_list[i].sales.Length; j++)
            {
				int possession = 0;
				switch (data.info.sales_list[i].sales[j].pay_type)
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
						possession = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(data.info.sales_list[i].sales[j].pay_typeid);
						break;
				}

				if (is_all_true)
                {
					is_all_true = (data.info.sales_list[i].sales[j].price <= possession);
				}
            }

			if (!is_exchange_type)
            {
				is_exchange_type = is_all_true;
            }
        }

		m_exchange_btn_group.SetActive(true);
		if (m_exchange_btn_group.activeSelf)
		{
			// String 100 of the AVATAR table is picked by index 0 for exchangeable and 1
			// otherwise; the button sprite follows the same choice.
			m_exchange_btn_label.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 100, ((is_exchange_type) ? 0 : 1));
			m_exchange_btn_label.color = (is_exchange_type) ? ColorRed : ColorBlue;
			if (is_exchange_type)
            {
				m_button_sprite.spriteName = "Cmn_Btn21_00";
			} else
            {
				m_button_sprite.spriteName = "Cmn_Btn22_00";
			}
				
		}

		m_series_btn_group.SetActive(data.series_comp_csv_data != null);

		// The countdown appears only when appear_end is positive; otherwise the timer stays off,
		// so Update never calls setTimer.
		m_timer_label.gameObject.SetActive((0 < data.info.appear_end));
		if (m_timer_label.gameObject.activeSelf)
		{
			setTimer();
		}
		else
		{
			m_timer_text_label.gameObject.SetActive(false);
			m_is_timeout = true;
		}

		// new_appear_end is Unix time converted to local time. The badge shows only while it is
		// still later than the server's current time, and this check runs only on rebind.
		if (0 < data.info.new_appear_end)
        {
			System.DateTime new_appear_end = Global.UnixTime.FromUnixTime(data.info.new_appear_end).ToLocalTime();
			System.TimeSpan timeSpan = new_appear_end - TSingleton<SVTime>.instance.GetNow();

			m_new_icon_link.SetActive(0 < timeSpan.Ticks);
		} else
        {
			m_new_icon_link.SetActive(false);
		}
		return true;
	}
	#endregion

	///////////////////////////////////////////////////////////
	#region method
	///////////////////////////////////////////////////////////

	private void setTimer()
	{
		if (m_admin.lineup_list.Count <= itemIndex)
		{
			return;
		}

		AvatarShopList.Data data = m_admin.lineup_list[itemIndex];

		string str = string.Empty;
		// GetTimeLeft writes the display text and the next refresh time, and returns true once the
		// sale has ended. An ended sale also hides the exchange and series buttons.
		m_is_timeout = TSingleton<SVTime>.instance.GetTimeLeft(data.info.appear_end, ref m_update_time, ref str);

		if (m_is_timeout)
		{
			m_exchange_btn_group.SetActive(false);
			m_series_btn_group.SetActive(false);
			m_timer_text_label.gameObject.SetActive(false);
			m_timer_label.text = str;
		}
		else
        {
			m_timer_text_label.gameObject.SetActive(true);
			m_timer_label.text = str;
		}
	}

	private void onClickPurchase()
	{
		// No close callback is passed, so nothing is notified when the purchase window closes.
		m_admin.openPurchaseWindow(m_admin.lineup_list[itemIndex], null);
	}

	private void onClickSeries()
	{
		m_admin.openSeriesWindow(m_admin.lineup_list[itemIndex]);
	}
}
#endregion
