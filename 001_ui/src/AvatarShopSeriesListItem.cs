/*
 * Picker row that shows one series name. On a click with bContinuity true, it sends that series id
 * to the owner list and plays the decide sound.
 */
using UnityEngine;

public class AvatarShopSeriesListItem : ui.common.DynamicPickerItem
{
	[SerializeField] private AvatarShopSeriesList m_admin;
	[SerializeField] private UILabel m_name_label;

	public override void notifyClick(bool bContinuity)
	{
		base.notifyClick(bContinuity);

		if (!bContinuity)
		{
			return;
		}

		AvatarShopSeriesList.Data data = m_admin.lineupList[itemIndex];
		m_admin.onClickSeries(data.series_data.id);
		Sound.SE_ID id = Sound.SE_ID.BUTTON_DECIDE00;
		Sound.onShotSE(id, 1.0f);
	}

	protected override bool updateItem()
	{
		// Out-of-range rows return false without changing the label.
		if (m_admin.lineupList.Count <= itemIndex)
		{
			return false;
		}

		AvatarShopSeriesList.Data data = m_admin.lineupList[itemIndex];

		m_name_label.text = data.series_data.name;
		return true;
	}
}
