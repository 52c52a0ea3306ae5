/*
 * Manages badge icons on a main button and its sub buttons, for example a count badge or a lock
 * mark. Awake reads the badge type from the last two characters of the main link's name, then
 * loads the icon prefab asynchronously. The sub icons load on first Show. State for a sub link is
 * kept in parallel arrays, so calls made before an icon finishes loading are stored and replayed
 * in its load callback. After each sub change the main icon is recomputed: Batch shows the total
 * count, and Lock shows the main icon only when every sub link is locked.
 */
using UnityEngine;

namespace menu
{
	public class Menu_Pop : INSMonoBehaviour
	{
		/// <summary>
		/// Values double as the two-digit name suffix and prefab number: a main link named with
		/// suffix 05 gives Lock and loads Menu_Pop05.
		/// </summary>
		public enum TYPE
		{
			None,
			Batch,
			New,
			Emergency,
			Sale,
			Lock,
			Bonus,
			Rank,
			Race,
			sizeof_TYPE
		}

		[SerializeField]
		private GameObject m_main_link;
		[SerializeField]
		private GameObject[] m_sub_link;
		private TYPE m_type;
		private GameObject m_main_icon;
		private GameObject[] m_sub_icon;
		/// <summary>
		/// Indexed like m_sub_link: the visible flag, the count shown on each sub icon, and how
		/// many sub icons are shown.
		/// </summary>
		private bool[] m_sub_icon_visible;
		private int[] m_sub_icon_batch;
		private int m_sub_show_count;
		private UIButton m_main_btn;
		private UIButton[] m_sub_btn;
		private Color m_default_color;
		private Color m_disabled_color;

		public TYPE Type => m_type;

		public int SubLinkCount => (m_sub_link != null) ? m_sub_link.Length : 0;

		/// <summary>
		/// Destroys the icons this component created, which sit under the link objects.
		/// </summary>
		protected override void OnDestroy()
		{
			if (m_main_icon != null)
			{
				Object.Destroy(m_main_icon);
				m_main_icon = null;
			}
			if (m_sub_icon != null)
			{
				int i = 0;
				int iconCount = m_sub_icon.Length;
				for (; i < iconCount; i++)
				{
					if (m_sub_icon[i] != null)
					{
						Object.Destroy(m_sub_icon[i]);
						m_sub_icon[i] = null;
					}
				}
			}
			base.OnDestroy();
		}

		/// <summary>
		/// int.Parse throws when the last two characters are not digits. A value of 0 or 9 or more
		/// leaves m_type at None, so every public method below does nothing.
		/// </summary>
		protected void Awake()
		{
			if (!(m_main_link == null))
			{
				string name = m_main_link.name;
				string s = name.Substring(name.Length - 2);
				TYPE type = (TYPE)int.Parse(s);
				if (TYPE.None < type && type < TYPE.sizeof_TYPE)
				{
					m_type = type;
					m_main_btn = m_main_link.transform.parent.GetComponent<UIButton>();
					if (m_main_btn != null)
					{
						m_default_color = m_main_btn.defaultColor;
						m_disabled_color = m_main_btn.disabledColor;
					}
					if (m_sub_link != null)
					{
						int linkCount = m_sub_link.Length;
						m_sub_icon = new GameObject[linkCount];
						m_sub_icon_visible = new bool[linkCount];
						m_sub_icon_batch = new int[linkCount];
						m_sub_btn = new UIButton[linkCount];
						for (int i = 0; i < linkCount; i++)
						{
							m_sub_icon[i] = null;
							m_sub_icon_visible[i] = false;
							m_sub_icon_batch[i] = 0;
							m_sub_btn[i] = m_sub_link[i].transform.parent.GetComponent<UIButton>();
						}
					}
					// The sub icons are not created here; Show creates each one on first use.
					CreateMainPopIcon();
				}
			}
		}

		/// <summary>
		/// Sums the counts of all sub links; hidden subs hold 0, so only visible ones add to the
		/// total.
		/// </summary>
		public int GetBatchNum()
		{
			if (m_type == TYPE.None)
			{
				return 0;
			}
			if (m_sub_icon_batch == null)
			{
				return 0;
			}
			int total = 0;
			for (int i = 0; i < m_sub_icon_batch.Length; i++)
			{
				total += m_sub_icon_batch[i];
			}
			return total;
		}

		public int GetBatchNum(int index)
		{
			if (m_type == TYPE.None)
			{
				return 0;
			}
			if (m_sub_icon_batch == null)
			{
				return 0;
			}
			if (m_sub_icon_batch.Length <= index)
			{
				return 0;
			}
			return m_sub_icon_batch[index];
		}

		private void SetBatchNum(GameObject icon, int num)
		{
			// Only Batch icons show a number, written into their Label_Num child if it has one.
			if (!(icon == null) && m_type == TYPE.Batch)
			{
				Transform labelTransform = icon.gameObject.transform.FindChild("Label_Num");
				UILabel label = ((!(labelTransform != null)) ? null : labelTransform.GetComponent<UILabel>());
				if (label != null)
				{
					label.text = num.ToString();
				}
			}
		}

		public bool IsShow()
		{
			return IsShowMain() || IsShowSub();
		}

		public bool IsShowMain()
		{
			if (m_main_icon != null)
			{
				return m_main_icon.activeSelf;
			}
			return false;
		}

		public bool IsShowSub()
		{
			return 0 < m_sub_show_count;
		}

		public bool IsShowSub(int index)
		{
			if (m_sub_link != null && 0 <= index && index < m_sub_link.Length && m_sub_link[index] != null)
			{
				return m_sub_icon_visible[index];
			}
			return false;
		}

		public bool IsSubLink(int index)
		{
			return m_sub_link != null && 0 <= index && index < m_sub_link.Length && m_sub_link[index] != null;
		}

		/// <summary>
		/// A negative index, as from ShowMain, skips the sub-link part and only recomputes the main
		/// icon.
		/// </summary>
		public void Show(int index, int batch = 0)
		{
			int sub_idx = index;
			int batch_num = batch;
			if (m_type == TYPE.None)
			{
				return;
			}
			// The main icon has not loaded yet: only the request is recorded, and
			// CreateMainPopIcon replays it. m_sub_show_count is not counted yet.
			if (m_main_icon == null)
			{
				if (IsSubLink(sub_idx))
				{
					m_sub_icon_visible[sub_idx] = true;
					m_sub_icon_batch[sub_idx] = batch_num;
				}
				return;
			}
			if (IsSubLink(sub_idx))
			{
				if (m_sub_icon[sub_idx] == null)
				{
					CreatePopIcon(m_sub_link[sub_idx], delegate(GameObject icon)
					{
						// The flag is reset so the repeated call takes the not-visible branch and
						// counts the icon once.
						m_sub_icon[sub_idx] = icon;
						m_sub_icon_visible[sub_idx] = false;
						Show(sub_idx, batch_num);
					});
					return;
				}
				if (m_sub_icon_visible[sub_idx])
				{
					// For a visible Batch icon a new count of 0 or less hides it. Other types
					// ignore repeated Show calls.
					if (m_type == TYPE.Batch)
					{
						if (0 < batch_num)
						{
							m_sub_icon_batch[sub_idx] = batch_num;
							SetBatchNum(m_sub_icon[sub_idx], batch_num);
						}
						else
						{
							Hide(sub_idx);
						}
					}
				}
				else
				{
					bool visible = true;
					if (m_type == TYPE.Batch)
					{
						// A Batch icon with count 0 stays hidden and is not counted.
						visible = 0 < batch_num;
					}
					m_sub_icon[sub_idx].gameObject.SetActive(visible);
					if (visible)
					{
						m_sub_icon_visible[sub_idx] = true;
						m_sub_show_count++;
						m_sub_icon_batch[sub_idx] = batch_num;
						SetBatchNum(m_sub_icon[sub_idx], batch_num);
						if (m_type == TYPE.Lock)
						{
							SetSubBtnDisabledColor(true, sub_idx);
						}
					}
				}
			}
			// Activated first, then re-hidden in the cases below.
			if (m_main_icon != null)
			{
				m_main_icon.gameObject.SetActive(true);
				if (m_type == TYPE.Batch)
				{
					int batchNum = GetBatchNum();
					if (0 < batchNum)
					{
						SetBatchNum(m_main_icon, batchNum);
					}
					else
					{
						m_main_icon.gameObject.SetActive(false);
					}
				}
				else if (m_type == TYPE.Lock)
				{
					// With three sub links, showing two leaves the count at 2, so the main icon is
					// hidden; the third makes the count 3 and disables the main button.
					if (m_sub_show_count == SubLinkCount)
					{
						SetMainBtnDisabledColor(true);
					}
					else
					{
						m_main_icon.gameObject.SetActive(false);
					}
				}
			}
		}

		public void ShowMain()
		{
			Show(-1, 0);
		}

		/// <summary>
		/// A negative index, as from HideMain, skips the sub part and always hides the main icon.
		/// </summary>
		public void Hide(int index)
		{
			if (m_type == TYPE.None)
			{
				return;
			}
			if (IsSubLink(index) && m_sub_icon[index] != null && m_sub_icon_visible[index])
			{
				m_sub_icon[index].gameObject.SetActive(false);
				m_sub_icon_visible[index] = false;
				m_sub_icon_batch[index] = 0;
				m_sub_show_count--;
				if (m_type == TYPE.Lock)
				{
					SetSubBtnDisabledColor(false, index);
				}
			}
			if (!(m_main_icon != null))
			{
				return;
			}
			if (m_type == TYPE.Batch)
			{
				SetBatchNum(m_main_icon, GetBatchNum());
			}
			// The main icon hides when no sub icon is shown, when the index is negative, or for
			// Lock when not every sub link is locked.
			if (m_sub_show_count == 0 || index < 0 || (m_type == TYPE.Lock && m_sub_show_count != SubLinkCount))
			{
				m_main_icon.gameObject.SetActive(false);
				if (m_type == TYPE.Lock)
				{
					SetMainBtnDisabledColor(false);
				}
			}
		}

		public void HideMain()
		{
			Hide(-1);
		}

		public void AllHide()
		{
			if (m_type != TYPE.None)
			{
				if (m_sub_link != null)
				{
					// The visible array exists whenever the type is not None and sub links are
					// set, because Awake allocates both.
					for (int i = 0; i < m_sub_icon_visible.Length; i++)
					{
						if (m_sub_icon_visible[i])
						{
							Hide(i);
						}
					}
				}
				else
				{
					HideMain();
				}
			}
		}

		private string GetPopIconPath()
		{
			string path = string.Format("Menu_Pop{0:D2}", (int)Type);
			return path;
		}

		private void CreatePopIcon(GameObject parent, System.Action<GameObject> callback)
		{
			UIMgr.create2DAsync(GetPopIconPath(), parent.transform, callback, this);
		}

		private void CreateMainPopIcon()
		{
			CreatePopIcon(m_main_link, delegate(GameObject icon)
			{
				// Subs shown before this load are replayed. Their flag is reset first so that Show
				// creates and counts them.
				if (!(icon == null))
				{
					m_main_icon = icon;
					m_main_icon.gameObject.SetActive(false);
					if (m_sub_link != null)
					{
						int i = 0;
						int linkCount = m_sub_link.Length;
						for (; i < linkCount; i++)
						{
							if (m_sub_icon_visible[i])
							{
								m_sub_icon_visible[i] = false;
								Show(i, m_sub_icon_batch[i]);
							}
						}
					}
				}
			});
		}

		/// <summary>
		/// The collider is kept enabled even while the button is disabled. Default, hover and
		/// pressed all get one color, so the button looks the same on hover and press.
		/// </summary>
		private void SetBtnDisabledColor(bool disabled, UIButton button)
		{
			if (!(button == null))
			{
				Color color = ((!disabled) ? m_default_color : m_disabled_color);
				button.isEnabled = !disabled;
				button.GetComponent<Collider>().enabled = true;
				button.defaultColor = color;
				button.hover = color;
				button.pressed = color;
				button.UpdateColor(!disabled, false);
			}
		}

		private void SetMainBtnDisabledColor(bool disabled)
		{
			if (!(m_main_btn == null))
			{
				SetBtnDisabledColor(disabled, m_main_btn);
			}
		}

		private void SetSubBtnDisabledColor(bool disabled, int index)
		{
			if (m_sub_btn == null)
			{
				return;
			}
			// Indices past the button array are ignored; a negative index is not checked here.
			if (m_sub_btn.Length <= index)
			{
				return;
			}
			SetBtnDisabledColor(disabled, m_sub_btn[index]);
		}
	}
}
