namespace ui.battle
{
	/// <summary>
	/// Frame number of the skill cost background sprite (the sprite name's two-digit suffix).
	/// </summary>
	public enum BATTLE_SKILL_DTAIL_COST_ANIM
	{
		GET,
		CHOISE,
		SUCCESS,
	}
}
