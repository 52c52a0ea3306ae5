/// <summary>
/// Three effect kinds valued 0 to 2; the sizeof member equals 3.
/// </summary>
public enum TEAMBATTLE_GIMMICK_EFFECT_TYPE
{
	ESCAPE,
	POINT,
	SKILL,
	sizeof_TEAMBATTLE_GIMMICK_EFFECT_TYPE
}
