/// <summary>
/// Buff kinds of a skill role, read by name from the skill CSVs and sent by the native battle by
/// number; NULL is 0, 1 &lt;&lt; value is a buff's bit in buff flags, and
/// sizeof_SKILL_ROLE_KIND_BUFF (the count) also stands for "all buffs".
/// </summary>
public enum SKILL_ROLE_KIND_BUFF
{
	NULL,
	ENDURE,
	CT_DOWN,
	sizeof_SKILL_ROLE_KIND_BUFF,

	/// <summary>No buff; the same value as NULL.</summary>
	NONE = NULL,
}
