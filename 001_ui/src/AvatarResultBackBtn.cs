/*
 * onClick calls notifyBack on the AvatarResult that initialize stored beforehand.
 */
using UnityEngine;
public class AvatarResultBackBtn : UI_InOutObject {

	public void initialize(AvatarResult a_instance) {
		m_scene_base = a_instance;
	}

	void onClick() {
		m_scene_base.notifyBack();
	}

	AvatarResult m_scene_base;
}
