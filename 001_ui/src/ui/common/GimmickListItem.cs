/*
 * List entry that shows a team battle gimmick icon and a count label. The count is kept only as
 * label text, and num parses it back.
 */
using System;
using UnityEngine;

namespace ui.common
{
	public class GimmickListItem : INSMonoBehaviour
	{
		[SerializeField]
		private UITexture m_icon;

		[SerializeField]
		private UILabel m_num_lbl;

		private int m_id;

		private TEAMBATTLE_GIMMICK_TYPE m_type;

		public int id
		{
			get
			{
				return m_id;
			}
			private set
			{
				m_id = value;
			}
		}

		public TEAMBATTLE_GIMMICK_TYPE type
		{
			get
			{
				return m_type;
			}
			private set
			{
				m_type = value;
			}
		}

		public int num
		{
			get
			{
				int result = 0;
				// Yields 0 when the localized label text isn't a plain number.
				int.TryParse(m_num_lbl.text, out result);
				return result;
			}
		}

		protected override void OnDestroy()
		{
			if (m_icon != null)
			{
				UnityEngine.Object.Destroy(m_icon);
				m_icon = null;
			}
			base.OnDestroy();
		}

		public void initialize(int a_id)
		{
			id = a_id;
			// Starts on the sizeof_TEAMBATTLE_GIMMICK_TYPE value with a count of 0.
			type = TEAMBATTLE_GIMMICK_TYPE.sizeof_TEAMBATTLE_GIMMICK_TYPE;
			updateItemIcon(type);
			updateItemNum(0);
		}

		public void showSwitch(bool b)
		{
			base.gameObject.SetActive(b);
		}

		public void updateItemIcon(TEAMBATTLE_GIMMICK_TYPE a)
		{
			// Values above 6 are replaced by the sizeof value; the icon changes only when
			// TeamRaceMgr returns a texture, otherwise the previous one stays.
			if ((int)a > 6)
			{
				a = TEAMBATTLE_GIMMICK_TYPE.sizeof_TEAMBATTLE_GIMMICK_TYPE;
			}
			type = a;
			Texture2D gimmickIcon = TSingleton<TeamRaceMgr>.getInstance().getGimmickIcon((int)type);
			if (gimmickIcon != null)
			{
				m_icon.mainTexture = gimmickIcon;
			}
		}

		public void updateItemNum(int n)
		{
			if (n < 0)
			{
				n = 0;
			}
			// Negative counts show as 0, and 0 uses its own string instead of the formatted count.
			m_num_lbl.text = ((n != 0) ? string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 10, 1), n) : StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 10, 0));
		}
	}
}
