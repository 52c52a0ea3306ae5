/*
 * Fills the character-select info panel for one character. Three labels come from the INTRO string
 * table, and the name sprite is switched by rewriting its two-digit suffix.
 */
using UnityEngine;

#region CLASS

/// <summary>
/// キャラ選択：情報
/// </summary>
public class IntroSlPlInfo : UI_InOutObject
{
	#region SERIALIZE

	[SerializeField]
	UILabel     m_cv_label          = null;

    [SerializeField]
    UILabel     m_illust_label      = null;

    [SerializeField]
    UILabel     m_info_label        = null;

    [SerializeField]
    UISprite    m_name_sprite       = null;

	#endregion // SERIALIZE


	#region PUBLIC

	public void	SetArthur(ARTHUR_TYPE a_arthur_type)
	{
		// String entries are indexed from zero while the type counts from one, so type 3 reads
		// entry 2 of groups 10, 20 and 30.
		int	i_index	= (int)(a_arthur_type - 1);

		m_info_label.text	= StrTable.getString(StrTable.MAIN_ID.INTRO, 10, i_index);
        m_cv_label.text     = StrTable.getString(StrTable.MAIN_ID.INTRO, 20, i_index);
        m_illust_label.text = StrTable.getString(StrTable.MAIN_ID.INTRO, 30, i_index);

        // 最後の 2 桁以外を再取得
        string i_name_base  = m_name_sprite.spriteName.Substring(0, m_name_sprite.spriteName.Length - 2);

        // 最後 2 桁を書き換えて再設定
		m_name_sprite.spriteName	= string.Format("{0}{1:D2}", i_name_base, (int)a_arthur_type);
	}

	#endregion // PUBLIC
}

#endregion // CLASS
