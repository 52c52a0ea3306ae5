/*
 * Colours a label by inventory state: the first ColorDesc whose mode matches wins, otherwise the
 * default colour is used. The child colour changer is then refreshed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ui.card_inve
{
	public class InfoLabelColorChange : INSMonoBehaviour
	{
		[Serializable]
		public class ColorDesc
		{
			public global::card_inve.InventoryStateKind m_mode;

			public Color m_color = Color.white;
		}

		[SerializeField]
		private UILabel m_target_label;

		[SerializeField]
		private WidgetChildColorChange m_color_change;

		[SerializeField]
		private InfoLabelColorChange.ColorDesc[] m_color_descs;

		[SerializeField]
		private Color m_default_color = Color.white;

		public void updateColor(global::card_inve.InventoryStateKind a)
		{
			global::card_inve.InventoryStateKind mode = a;
			// Only the first match counts, so duplicate modes in m_color_descs have no effect.
			InfoLabelColorChange.ColorDesc colorDesc = this.m_color_descs.FirstOrDefault((InfoLabelColorChange.ColorDesc d) => d.m_mode == mode);
			if (colorDesc != null)
			{
				this.m_target_label.color = colorDesc.m_color;
			}
			else
			{
				this.m_target_label.color = this.m_default_color;
			}
			this.m_color_change.updateWidgetList(true, true);
		}
	}
}
