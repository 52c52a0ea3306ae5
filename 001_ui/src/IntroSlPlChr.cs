/*
 * Character tile on the character-select screen. At start it sets up its image for the configured
 * type. On click it plays the decide sound and passes that type to the scene's IntroSlPl.
 */
using UnityEngine;

#region CLASS

/// <summary>
/// キャラ選択：キャラ
/// </summary>
public class IntroSlPlChr : UI_InOutObject
{
    #region SERIALIZE

    [SerializeField]
    ui.common.ArthurImage   m_arthur_image  = null;

    [SerializeField]
    ARTHUR_TYPE             m_arthur_type;

    #endregion // SERIALIZE


    // Use this for initialization
    protected void Start ()
	{
        m_arthur_image.initialize(82, IDTableCharacter.INDEXES.ICON_L, -1);
        m_arthur_image.setType((int)m_arthur_type);
    }
	
	void OnClick()
	{
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, Sound.DEFAULT_SE_VOL);

		IntroSlPl	i_sl_pl	= TSceneBaseBehaviourSingleton<IntroSlPl>.Instance;

		i_sl_pl.OnSelect(m_arthur_type);
	}
}

#endregion // CLASS
