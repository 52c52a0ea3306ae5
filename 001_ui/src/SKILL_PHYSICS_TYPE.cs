/// <summary>
/// PHYSICS is 0, MAGIC is 1 and ALL is 2; sizeof_SKILL_PHYSICS_TYPE is 3.
/// </summary>
public enum SKILL_PHYSICS_TYPE
{
	PHYSICS,
	MAGIC,
	ALL,
	sizeof_SKILL_PHYSICS_TYPE
}
