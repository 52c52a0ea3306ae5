/*
 * A progress bar with a numeric label for counted work. initialize must run before setProgress,
 * because it sets the bar's range to 0–100 and its value to 0.
 */
using UnityEngine;

namespace ui.cmn
{
	public class CmnDownloadBar : INSMonoBehaviour
	{
		[SerializeField] private ui.common.BarBase m_bar;

		[SerializeField] private UILabel m_lbl;

		private static readonly string PROGRESS_TEXT_FMT = "{0:d}/{1:d}  {2:d}%";

		public bool initialize()
		{
			m_bar.initialize();
			m_bar.setRange(0.0, 100.0);
			m_bar.setValue(0.0);
			return true;
		}

		public void setProgress(int now_num, int all_num, float progress)
		{
			float percent = progress * 100f;
			// The label drops the fraction of the percent. For example, a progress of 0.759 shows
			// 75% while the bar gets 75.9.
			m_lbl.text = string.Format(PROGRESS_TEXT_FMT, now_num, all_num, (int)percent);
			m_bar.setValue((double)percent);
		}

		public void setProgress(int now_num, int all_num)
		{
			// The fraction is 1 when all_num is 0 or less. For example, 3 of 4 gives 0.75, which
			// shows 3/4  75% and sets the bar to 75.
			setProgress(now_num, all_num, ((all_num > 0) ? ((float)now_num / (float)all_num) : 1f));
		}
	}
}
