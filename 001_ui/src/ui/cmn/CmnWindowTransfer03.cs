/*
 * Dialog showing an issued number with a live countdown to its expiry, plus three callbacks. Open
 * fills the labels, stores the expiry and the callbacks, then opens. Each button calls its own
 * callback, or closes the window when that callback is null.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnWindowTransfer03 : CmnWindowBase
	{
		// NGUI
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel body1Label;
		[SerializeField] private UILabel numberLabel;
		[SerializeField] private UILabel body2Label;
		[SerializeField] private UILabel leftButtonLabel;
		[SerializeField] private UILabel rightButtonLabel;

		//--------------
		private Action<CmnWindowTransfer03> onSubmitFunc;
		private Action<CmnWindowTransfer03> onReissueFunc;
		private Action<CmnWindowTransfer03> onCloseFunc;

		/// <summary>
		/// Stays null until the first Update, so the countdown label is always written once after
		/// opening.
		/// </summary>
		private int? remain = null;
		private int expire;

		public string title { set { titleLabel.text = value; } }
		public bool showLabel1 { set { body1Label.gameObject.SetActive(value); } }

		//--------------------------------
		private void OnLeftButton(GameObject go)
		{
			if(onSubmitFunc != null)
				onSubmitFunc(this);
			else
				Close();
		}

		//--------------------------------
		private void OnRightButton(GameObject go)
		{
			if(onReissueFunc != null)
				onReissueFunc(this);
			else
				Close();
		}

		//--------------------------------
		private void OnCloseButton()
		{
			if(onCloseFunc != null)
				onCloseFunc(this);
			else
				Close();
		}

		//--------------------------------
		public void Open(string number, int expire, bool showLabel1,
			Action<CmnWindowTransfer03> onSubmit, Action<CmnWindowTransfer03> onReissue, Action<CmnWindowTransfer03> onClose)
		{
			numberLabel.text = number;
			body1Label.text = StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 5, 1);
			leftButtonLabel.text = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 5, 4);
			rightButtonLabel.text = StaticStrTable.getString(StaticStrTable.MAIN_ID.INHERIT, 5, 3);

			this.showLabel1 = showLabel1;

			this.expire = expire;
			onSubmitFunc = onSubmit;
			onReissueFunc = onReissue;
			onCloseFunc = onClose;

			Open();
		}

		//--------------------------------
		private void Update()
		{
			// Remaining seconds are the expiry minus the current server time, clamped at 0. For
			// example, expire 1000 with now 940 gives 60, and any time past 1000 gives 0. The
			// label is reformatted only when that number changes.
			int _remain = System.Math.Max(0, expire - (int)Global.UnixTime.ToUnixTime(TSingleton<SVTime>.Instance.GetNow()));
			if(remain == _remain)
				return;

			body2Label.text = StaticStrTable.format(StaticStrTable.MAIN_ID.INHERIT, 5, 2, Global.convIntToTime(_remain, false, true, true, true));
			remain = _remain;
		}
	}
} // namespace ui.cmn
