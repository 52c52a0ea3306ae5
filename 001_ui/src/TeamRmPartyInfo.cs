using UnityEngine;

/// <summary>
/// ルーム情報.
/// </summary>
public class TeamRmPartyInfo : UI_InOutObject
{
    [SerializeField]
    private UILabel m_password_label;

		/// <summary>
		/// パスワードをセット.
		/// </summary>
		public void SetPassword(string str)
		{
				// The label shows the string exactly as passed; null or empty leaves it blank.
				this.m_password_label.text = str;
		}
}
