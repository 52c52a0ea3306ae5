/*
 * Sizes the picker to AvatarMgr's buy_res reward count, selects index 0 and redraws its items.
 */
using UnityEngine;

public class AvatarResultList : UI_InOutObject {

	public void setItem() {
		var instance = TSingleton<AvatarMgr>.getInstance();
		m_picker.setItemCount(instance.buy_res.result_rewards.Length, true);
		m_picker.setItemIndex(0, false);
		m_picker.updateItems();
	}


	[SerializeField]
	ui.common.DynamicPicker m_picker;
}
