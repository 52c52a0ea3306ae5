/*
 * Selectable arthur button that reports its clicks to the group; select rewrites the last two
 * characters of its sprite name to 01 when selected and 00 when not.
 */
using UnityEngine;

public class AvatarSelectArthurBtn : INSMonoBehaviour
{
	[SerializeField]
	UISprite		m_btn_sprite;
	[SerializeField]
	ARTHUR_TYPE		m_arthur_type;

	AvatarSelectArthur	m_master;

	public ARTHUR_TYPE ArthurType
	{
		get { return m_arthur_type; }
	}

	public void initialize(AvatarSelectArthur master)
	{
		m_master = master;
	}

	public void select(bool is_enable)
	{
		string sprite_name = m_btn_sprite.spriteName;
		
		m_btn_sprite.spriteName = string.Format("{0}{1:D2}", sprite_name.Substring(0, sprite_name.Length-2), is_enable ? 1 : 0); 
	}

	private void onClick()
	{
        m_master.notifyClickBtn(this);
	}

}
