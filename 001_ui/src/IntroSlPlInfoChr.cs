/*
 * Shows the character portrait in the character-select info panel; Start sets up the image once,
 * and each SetArthur call afterwards only changes which character it shows.
 */
using UnityEngine;

#region CLASS

/// <summary>
/// キャラ選択：情報：キャラ
/// </summary>
public class IntroSlPlInfoChr : UI_InOutObject
{
    #region SERIALIZE

    [SerializeField]
    ui.common.ArthurImage   m_arthur_image  = null;

    #endregion // SERIALIZE


    // Use this for initialization
    protected void Start ()
    {
        m_arthur_image.initialize(80, IDTableCharacter.INDEXES.ICON_L, -1);
    }
	
	#region PUBLIC

	public void	SetArthur(ARTHUR_TYPE a_arthur_type)
    {
        m_arthur_image.setType((int)a_arthur_type);
	}

	#endregion // PUBLIC
}

#endregion // CLASS
