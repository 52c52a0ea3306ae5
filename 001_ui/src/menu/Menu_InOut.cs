/*
 * Plays this menu's in/out animation with EndCallback as its callback; EndCallback plays the In
 * animation of the stored next object's Menu_InOut, but only once this object has no Animation
 * component or it is no longer playing.
 */
using UnityEngine;

namespace menu
{
	public class Menu_InOut : UI_InOut
	{
		protected GameObject m_open_object;

		public virtual bool Move(UI_InOut.ANIMATION anim, GameObject next)
		{
			m_open_object = next;
			return ChangeInOut(anim, new System.Action(EndCallback));
		}

		protected void EndCallback()
		{
			if (m_open_object != null)
			{
				if (base.GetComponent<Animation>() == null || !base.GetComponent<Animation>().isPlaying)
				{
					Menu_InOut inOut = m_open_object.GetComponent<Menu_InOut>();
					if (inOut != null)
					{
						inOut.ChangeInOut(UI_InOut.ANIMATION.In);
					}
					m_open_object = null;
				}
			}
		}
	}
}
