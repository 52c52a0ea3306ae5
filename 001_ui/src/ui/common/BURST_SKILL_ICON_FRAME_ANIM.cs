namespace ui.common
{
	/// <summary>
	/// Frame number of the burst skill icon background sprite (the sprite name's two-digit
	/// suffix): ON for a set skill, OFF for an empty slot.
	/// </summary>
	public enum BURST_SKILL_ICON_FRAME_ANIM
	{
		ON,
		OFF,
	}
}
