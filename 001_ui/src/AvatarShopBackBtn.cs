/*
 * onClick calls notifyShop… no: notifyBack on the AvatarShop stored by initialize.
 */
using UnityEngine;

public class AvatarShopBackBtn : UI_InOutObject {

	public void initialize(AvatarShop a_instance) {
		m_scene_base = a_instance;
	}

	void onClick() {
		m_scene_base.notifyBack();
	}

	AvatarShop m_scene_base;
}
