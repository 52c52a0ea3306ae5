/*
 * A text input window with a title, a body and one center button that hands the typed text to
 * OnCenterButtonFunc. DefInputText must be set before initialization, because DoInitialize writes
 * it to the input label, arranges to select the input once the open animation ends, and hides the
 * window. Update swaps between the placeholder label and the input label depending on whether any
 * text has been typed.
 */
using UnityEngine;
using System;

namespace ui.cmn
{
	public class CmnInputWindow : CmnWindowBase
	{
		[SerializeField] private UIInput input;

		[SerializeField] private UILabel titleLabel;

		[SerializeField] private UILabel bodyLabel;

		[SerializeField] private UILabel defaultLabel;

		[SerializeField] private UILabel centerButtonLabel;

		protected string m_def_input_text = string.Empty;

		public event Action<string> OnCenterButtonFunc;

		public string DefInputText
		{
			get
			{
				return m_def_input_text;
			}
			set
			{
				m_def_input_text = value;
			}
		}

		protected void Update()
		{
			if (input != null && input.label != null && defaultLabel != null)
			{
				// With an empty value, the placeholder is shown and the input label is hidden; one
				// typed character reverses this.
				bool hasInput = 0 < input.value.Length;
				defaultLabel.gameObject.SetActive(!hasInput);
				input.label.gameObject.SetActive(hasInput);
			}
		}

		protected override bool DoInitialize()
		{
			// A null DefInputText skips both the label text and the automatic selection.
			if (m_def_input_text != null && input != null)
			{
				input.label.text = m_def_input_text;
				endedOpenAnimationFunc += (Action)delegate
				{
					input.isSelected = true;
				};
			}
			base.gameObject.SetActive(false);
			return true;
		}

		public void SetTitleText(string str)
		{
			titleLabel.text = str;
		}

		public void SetBodyText(string str)
		{
			bodyLabel.text = str;
		}

		public void SetCenterButtonText(string str)
		{
			centerButtonLabel.text = str;
		}

		public void SetMaxInputChars(int count)
		{
			if (input != null)
			{
				input.maxChars = count;
			}
		}

		private void OnCenterButton(GameObject obj)
		{
			if (this.OnCenterButtonFunc != null)
			{
				// Sends an empty string when no input is assigned.
				this.OnCenterButtonFunc((!(input != null)) ? string.Empty : input.value);
			}
		}

		private void OnCloseButton(GameObject obj)
		{
			Close();
		}
	}
}
