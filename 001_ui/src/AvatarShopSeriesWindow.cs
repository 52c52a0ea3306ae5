/*
 * Shows a series completion panel for one shop entry: a slot widget per part position, with the
 * series parts placed in matching slots, and up to AVATAR_PARTS_SERIES_COMP_REWARD_MAX completion
 * rewards. Clicking a part closes this window and opens the purchase window through admin.
 * Afterwards the panel is rebuilt if a purchase happened, or just reopened. Clicking a reward
 * opens the admin's reward window the same way. admin must be set before any click does anything.
 */
using proto;
using UnityEngine;
using ui.cmn;

public class AvatarShopSeriesWindow : CmnWindowBase
{
	[System.Serializable]
	public class AvatarParts
	{
		public AVATAR_PARTS_SLOT slot;
		public GameObject gameobject;
		public GameObject icon_link;
		public BoxCollider box_col;
		public UITexture have_icon;
		public UITexture icon_tex;
		public UISprite cover_sprite;

		public AvatarPartsCsvData parts_csv_data;

		/// <summary>
		/// Enabled shows the icon and owned badge and allows clicks; disabled shows only the cover
		/// sprite.
		/// </summary>
		public void setEnable(bool enable)
		{
			box_col.enabled = enable;
			icon_tex.enabled = enable;
			have_icon.gameObject.SetActive(enable);
			cover_sprite.gameObject.SetActive(!enable);
		}

		public void setEnableBoxCol(bool enable)
		{
			box_col.enabled = enable;
		}
	}

	[System.Serializable]
	public class CompleteReward
	{
		public GameObject gameobject;
		public ui.common.RewardIcon reward_icon;
		public AvatarSeriesCompleteCsvData.CompleteReward reward_data;
	}

	[SerializeField] private GameObject m_scale_obj;
	[SerializeField] private UILabel m_name_label;
	[SerializeField] private AvatarParts[] m_parts;
	[SerializeField] private CompleteReward[] m_comp_reward;

	private AvatarShopList.Data                                   m_open_data;
	private AvatarShopList m_admin;

	public AvatarShopList admin {
		get { return m_admin;	}
		set { m_admin = value; }
	}

	public void open(AvatarShopList.Data series_data)
	{
		m_open_data = series_data;
		gameObject.SetActive(true);
		m_scale_obj.SetActive(true);
		updateDisp();
		m_scale_obj.SetActive(false);
		Open();
	}

	private void updateDisp()
	{
		m_name_label.text = m_open_data.series_comp_csv_data.name;
		// Every slot is reset first, so only slots matched by a valid part of this series stay
		// enabled.
		for (int i = 0; i < Const.AVATAR_PARTS_SERIES_PARTSID_MAX; i++)
		{
			m_parts[i].setEnable(false);
		}

		foreach (int parts_id in m_open_data.series_comp_csv_data.valid_parts_ids)
		{
			AvatarPartsCsvData data = TSingleton<AvatarPartsContainer>.instance.getData(parts_id);
			for (int i = 0; i < Const.AVATAR_PARTS_SERIES_PARTSID_MAX; i++)
			{
				// A part fills each slot whose slot value is a set bit of its slot_mask. Slot 3
				// tests bit value 8, so a part with several bits fills several slots.
				if (0 != ((int)data.slot_mask & (1 << (int)m_parts[i].slot)))
				{
					bool is_have = TSingleton<AvatarMgr>.instance.isHaveParts(data.id);

					m_parts[i].icon_tex.enabled = false;
					// i is a single variable shared across all loop passes, so the async callback
					// captures a per-slot copy.
					int pats_idx = i;
					TextureMgr.loadAvatarPartsIconAsync(data.icon_pict_id, (a) =>
					{
						if (a == null)
						{
							return;
						}

						m_parts[pats_idx].icon_tex.enabled = true;
						m_parts[pats_idx].icon_tex.mainTexture = a;
					}, this);

					m_parts[i].setEnable(true);
					// Owned parts stay visible with their owned badge, but their collider is off
					// so they cannot be clicked to buy.
					m_parts[i].setEnableBoxCol(!is_have);
					m_parts[i].have_icon.gameObject.SetActive(is_have);
					m_parts[i].parts_csv_data = data;
				}
			}
		}

		// A reward slot shows only when the series has a non-null reward at that index; other
		// slots are hidden and keep their earlier reward_data.
		for (int i = 0; i < Const.AVATAR_PARTS_SERIES_COMP_REWARD_MAX; i++)
		{
			AvatarSeriesCompleteCsvData.CompleteReward reward_data = null;
			if (m_open_data.series_comp_csv_data != null)
			{ 
				if (i < m_open_data.series_comp_csv_data.rewards.Length)
                {
					if (m_open_data.series_comp_csv_data.rewards[i] != null)
                    { 
						reward_data = m_open_data.series_comp_csv_data.rewards[i];
					}
				}
			}
			
			m_comp_reward[i].gameobject.SetActive(reward_data != null);
			if (m_comp_reward[i].gameobject.activeSelf)
			{
				m_comp_reward[i].reward_data = reward_data;
				m_comp_reward[i].reward_icon.setReward(reward_data.getRewardInfo(), true);
			}
		}
	}

	private void openPurchaseWindow(AvatarPartsCsvData parts_data)
    {
		if (m_admin == null)
        {
			return;
        }

		if (parts_data == null)
        {
			return;
        }

		// Parts with no shop lineup info do nothing; otherwise a shop entry is built from that
		// info and part data for the purchase window.
		AvatarShopLineupInfo info = TSingleton<AvatarMgr>.instance.getLineupInfo(parts_data.id);
        if (info == null)
        {
			return;
		}

		AvatarShopList.Data data = new AvatarShopList.Data();
		data.info = info;
		data.parts_csv_data = parts_data;

		Close();
		m_admin.openPurchaseWindow(data, (is_purchase) =>
        {
			if (is_purchase)
            {
				// After a purchase the panel is reopened through open, which rebuilds it so the
				// part shows as owned; otherwise the window reappears unchanged.
				open(m_open_data);
			} else
            {
				Open();
			}
        });
    }

	private void openCompRewardWindow(AvatarSeriesCompleteCsvData.CompleteReward reward)
	{
		if (m_admin == null)
		{
			return;
		}

		if (reward == null)
		{
			return;
		}

		Close();
		m_admin.openCompRewardWindow(reward, () => 
        {
			Open();
		});
	}

	private void onCloseButton()
	{
		Close();
	}

	private void onClickParts01()
	{
		openPurchaseWindow(m_parts[0].parts_csv_data);
    }

	private void onClickParts02()
	{
		openPurchaseWindow(m_parts[1].parts_csv_data);
	}

	private void onClickParts03()
	{
		openPurchaseWindow(m_parts[2].parts_csv_data);
	}

	private void onClickParts04()
	{
		openPurchaseWindow(m_parts[3].parts_csv_data);
	}

	private void onClickParts05()
	{
		openPurchaseWindow(m_parts[4].parts_csv_data);
	}

	private void onClickParts06()
	{
		openPurchaseWindow(m_parts[5].parts_csv_data);
	}

	private void onClickParts07()
	{
		openPurchaseWindow(m_parts[6].parts_csv_data);
	}

	private void onClickComp01()
	{
		openCompRewardWindow(m_comp_reward[0].reward_data);
	}

	private void onClickComp02()
	{
		openCompRewardWindow(m_comp_reward[1].reward_data);
	}

	private void onClickComp03()
	{
		openCompRewardWindow(m_comp_reward[2].reward_data);
	}
}
