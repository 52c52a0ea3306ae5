/*
 * Wraps a UIInput so that a separate placeholder label shows while the field is empty and
 * unfocused, and the input's own label shows otherwise. Update polls the selected flag and acts
 * only when it changes: it swaps the labels and, when focus is lost, trims the text to
 * m_input_chars. The Text setter and Reset keep the same swap in step.
 */
using UnityEngine;
using System;

public class InputLabel : INSMonoBehaviour
{
	public event Action <string>	me_submit;		// SubmitFunc

	[SerializeField]
	protected UIInput		m_input;
	[SerializeField]
	protected int			m_input_chars = 0;	//0以下は無効

	[SerializeField]
	private UILabel	m_prev_input_label;
	private bool		m_input_select = false;

	public string		Text
	{
		get { return m_input.text; }
		set
		{
			m_input.text = value;
			// Setting Text from code does not go through Update's change check, so the labels are
			// swapped here.
			HideDefaultText( 0 < m_input.text.Length );
		}
	}

	public	int maxChars
	{
		get { return m_input.maxChars; }
		set{ m_input.maxChars = value; }
	}

	//入力オブジェクトのアクティブ状態
	public bool isActive
	{
		get { return m_input.gameObject.activeSelf; }
	}

	protected void Awake()
	{
		SetupActiveText();
	}

	protected void Update()
	{
		if( m_input.selected != m_input_select ){
			if( m_input.selected == true ){

				HideDefaultText( true );
			}
			else{
				HideDefaultText( 0 < m_input.text.Length );

				if( 0 < m_input_chars ){
					if( m_input_chars < m_input.text.Length ){
						// With m_input_chars 5, "abcdefg" becomes "abcde" on the frame focus is
						// lost.
						m_input.text = m_input.text.Substring(0, m_input_chars);
					}
				}
			}

			m_input_select = m_input.selected;
		}
	}

	public void InputStart()
	{
		m_input.selected = true;
	}

	// アクティブ設定
	public void SetActive( bool cond )
	{
		BoxCollider collider = m_input.GetComponentInChildren<BoxCollider> ();
		if (collider != null){
			collider.enabled = cond;
		}
	}

	public void Reset()
	{
		HideDefaultText( false );
		// Clearing the cached flag means the next Update treats any current selection as a change.
		m_input_select = false;

		m_input.text = string.Empty;
		m_input.label.text = string.Empty;
		m_input.defaultText = string.Empty;
	}

	public void SetDefault(string label)
	{
		m_prev_input_label.text = label;
	}

	public void HideDefaultText(bool is_hide)
	{
		m_prev_input_label.gameObject.SetActive(!is_hide);
		m_input.label.gameObject.SetActive(is_hide);
	}

	public void SetupActiveText()
	{
		HideDefaultText( 0 < m_input.text.Length );
	}

	private void onSubmit(string txt)
	{
		if( me_submit != null ){
			me_submit( txt );
		}
	}
}
