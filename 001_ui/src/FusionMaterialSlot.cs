/*
 * Applies the same long-press handling as the base slot to one material slot, identified by
 * m_slotID. A click sends OnMaterialSelectButton unless the held press opened the card info. This
 * class adds no UIButtonMessage components itself.
 */
using UnityEngine;

public class FusionMaterialSlot : INSMonoBehaviour {
	
    [SerializeField]
    private ExpFusion m_expFusion;
    [SerializeField]
    private int m_slotID;
	
	/// <summary>
	/// カード情報表示のために長押ししているかどうか.
	/// </summary>
	private bool m_is_pressed;
    private bool m_is_long;
	
	void Update() {

		if(m_is_pressed)
		{
			if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
			{
				// When the info opens, m_is_long becomes false and the click that follows is
				// skipped.
				m_is_long = !m_expFusion.OpenMaterialCardInfo(m_slotID);
				m_is_pressed = false;
			} else {
                m_is_long = true;
			}
		}
    }

	
	
	//--- UIButtonMessage ---
	void OnClickIcon(GameObject target)
	{
        if(m_is_long) {
            m_expFusion.SendMessage("OnMaterialSelectButton", target, SendMessageOptions.DontRequireReceiver);
        }
	}
	
	private void OnPressIcon(GameObject target) {
		m_is_pressed = true;
    }
	
	private void OnReleaseIcon(GameObject target) {
		m_is_pressed = false;
	}
}
