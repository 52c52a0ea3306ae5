/*
 * Builds the list of older series for the shop's series tab. setItem makes one entry per
 * AvatarMgr.old_series_list item, using its series id to look up the series data. It then resets
 * the picker to the first entry and shows an empty message when there are none. Row clicks go
 * through onClickSeries to the current AvatarShop scene, and focusSeries scrolls to a series by
 * id.
 */
using System.Collections.Generic;
using UnityEngine;
using chr;

/// <summary>
/// 装備ショップ シリーズビュー ビュー
/// </summary>
public class AvatarShopSeriesList : UI_InOutObject
{
	public class Data
	{
		public AvatarSeriesCsvData series_data;
    }

	[SerializeField] private ui.common.DynamicPicker m_picker;
	[SerializeField] private GameObject m_empty_obj;
	[SerializeField] private UILabel m_empty_lbl;

	private List<AvatarShopSeriesList.Data> m_lineup_list = new List<AvatarShopSeriesList.Data>();

	public List<AvatarShopSeriesList.Data> lineupList { get { return m_lineup_list; } }

	public void setItem()
	{
		// lineupInfoからdata作る
		m_lineup_list.Clear();
		// Order follows old_series_list, so list index i maps to that list's item i.
		for (int i = 0; i < TSingleton<AvatarMgr>.instance.old_series_list.Count; i++)
		{
			AvatarMgr.AvatarSeriesLineupInfo lineup_info = TSingleton<AvatarMgr>.instance.old_series_list[i];
			AvatarSeriesCsvData data = TSingleton<AvatarSeriesContainer>.instance.getSeriesCsvData(lineup_info.series_id);

			AvatarShopSeriesList.Data add_data = new AvatarShopSeriesList.Data();
			add_data.series_data = data;
			m_lineup_list.Add(add_data);
		}

		m_picker.setItemCount(m_lineup_list.Count, true);
		m_picker.setItemIndex(0, false);
		m_picker.updateItems();

		// With no series, string 2 of AVATAR group 200 is shown in place of the list.
		if (m_lineup_list.Count <= 0)
        {
			m_empty_obj.SetActive(true);
			m_empty_lbl.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 200, 2);
		} else
        {
			m_empty_obj.SetActive(false);
        }
    }

	public void onClickSeries(int seriesId)
	{
		// The click is dropped unless the current scene is an AvatarShop.
		AvatarShop shop = TSingleton<scene.SimpleSceneMgr>.instance.nowScene as AvatarShop;
		if (shop == null)
		{
			return;
		}

		shop.onClickSeries(seriesId);
	}

	public void focusSeries(int seriesId)
	{
		int index = m_lineup_list.FindIndex((data) => 
        { 
            return (data.series_data.id == seriesId);
        });

		// An id not found gives -1, which is clamped so the picker falls back to index 0.
		m_picker.setItemIndex(Mathf.Max(0, index), false);
	}
}
