/*
 * Two-layer route marker: the base icon is always shown, and the front icon is switched on and
 * off, starting off from Awake.
 */
using UnityEngine;

namespace ui.common {
	public class RouteItem : INSMonoBehaviour {

		public UnityEngine.GameObject front_icon {
			get { return m_front_icon; }
		}
		[SerializeField]
		private UnityEngine.GameObject m_base_icon;
		[SerializeField]
		private UnityEngine.GameObject m_front_icon;

		private void Awake() {
			setEnable(false);
		}
		public void setEnable(bool isEnable) {
			m_base_icon.SetActive(true);
			m_front_icon.SetActive(isEnable);
		}
	}
}
