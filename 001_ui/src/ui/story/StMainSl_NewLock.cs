/*
 * Sets the text of its single level label from whatever string the caller passes.
 */
using UnityEngine;

namespace ui.story
{
	public class StMainSl_NewLock : TMonoBehaviourSingleton<StMainSl_NewLock>
	{
		/* ============
		 * SerializeFiled
		 */
		[SerializeField] private UILabel m_lvnum_lbl;


		/* =====
		 * public
		 */
		public void unlockText( string lock_text )
		{
			m_lvnum_lbl.text = lock_text;
		}
	}
}
