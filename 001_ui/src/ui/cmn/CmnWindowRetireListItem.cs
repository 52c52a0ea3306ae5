/*
 * List row that shows one reward from the retreat window's reward list, chosen by m_index. The
 * icon prefab is created asynchronously the first time the row updates and is reused afterwards.
 * Its picture and count are filled in once it exists, and it is destroyed together with the row.
 */
using UnityEngine;
using proto;

using ui.common;

namespace ui.cmn
{
public class CmnWindowRetireListItem : ui.common.DynamicListItem
{
	[SerializeField]
	protected GameObject	m_link_item;

	protected ui.common.ItemIcon10_00 m_item_icon = null;

	override protected void OnDestroy()
	{
		if(m_item_icon != null)
		{
			Destroy(m_item_icon.gameObject);
			m_item_icon = null;
		}

		base.OnDestroy();
	}

	private void setItemNum(int in_num)
	{
		if(m_item_icon != null)
		{
			m_item_icon.setNum(in_num);
		}
	}

	override protected bool updateItem()
	{
		// Returns false when there is no retreat window or when the index is past the end of its
		// reward list; the row is not filled in that case.
		if(CmnWindowRetire.Instance == null)
		{
			return false;
		}

		if(m_index >= CmnWindowRetire.Instance.rewardinfo_list.Count)
			return false;

		RewardInfo reward = CmnWindowRetire.Instance.rewardinfo_list[m_index];

		// アイテムアイコンを作成する
		if(null == m_item_icon)
		{
			// The icon loads asynchronously, so its image and count are set in the callback. The
			// count is set right away only if the icon already exists.
			UIMgr.create2DAsync(
				"Item/Item10_00", m_link_item.transform,
				OnCreateItemIcon,
				this
			);
		}
		else
		{
			OnSetupItemIcon();
		}

		setItemNum(reward.num);

		return true;
	}

	//アイテムアイコンが作られたら呼ばれる
	private void OnCreateItemIcon(GameObject in_obj)
	{
		if(null == in_obj)
			return;

		// If an earlier request has already produced an icon, the late duplicate is destroyed and
		// the existing icon is refreshed instead.
		if(null != m_item_icon)
		{
			UnityEngine.GameObject.Destroy(in_obj);
			OnSetupItemIcon();
			return;
		}

		// クリックされないようにする・・・
		in_obj.GetComponent<Collider>().enabled = false;
		
		m_item_icon = in_obj.GetComponent<ItemIcon10_00>();
		
		
		OnSetupItemIcon();

	}

	// アイテムアイコンの作成を待った後
	private void OnSetupItemIcon()
	{
		RewardInfo reward = CmnWindowRetire.Instance.rewardinfo_list[m_index];

		ItemDataContainer itemDataContainer = TSingleton<ItemDataContainer>.Instance;

		// アイテムアイコンを変更します
		ItemCsvData itcd = itemDataContainer.getItemCsvData(reward.reward_typeid);
		
		// The picture id comes from the item table when the reward id is found there, and
		// otherwise from the reward type and id.
		int pictID = reward.reward_typeid;
		if(itcd != null)
		{
			pictID = itcd.pict_id;
		}
		else
		{
			pictID = TextureMgr.getRewardPictID((REWARD_TYPE)reward.type, reward.reward_typeid);
		}
		m_item_icon.setImageFromPictID(pictID);
		setItemNum(reward.num);
	}
}

} // namespace ui.cmn
