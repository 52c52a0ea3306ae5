/*
 * initialize stores the Avatar that onClick notifies through notifyShop. When GameMgr's
 * notification info flags the avatar shop as new, it asynchronously creates a Menu_Pop02 instance
 * under m_new_icon_link, and OnDestroy destroys that instance.
 */
using UnityEngine;

public class AvatarShopBtn : UI_InOutObject {

	protected override void OnDestroy() {
		if (m_new_icon != null) {
			Destroy(m_new_icon);
			m_new_icon = null;
		}
		base.OnDestroy();
	}

	public void initialize(Avatar a_instance) {
		m_scene_base = a_instance;
		var notification_info = TSingleton<GameMgr>.getInstance().NotificationInfo;
		if (notification_info != null && notification_info.is_avatar_shop_new != 0) {
			UIMgr.create2DAsync("Menu_Pop02", m_new_icon_link.transform, (a_prefab)=> {
				m_new_icon = a_prefab;
			}, this);
		}
	}

	void onClick() {
		m_scene_base.notifyShop();
	}

	[SerializeField]
	GameObject m_new_icon_link;

	Avatar m_scene_base;
	GameObject m_new_icon;
}
