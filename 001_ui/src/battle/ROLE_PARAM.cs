/// <summary>
/// Index into a skill role's role_params; slot 0 holds the damage value type (0 physical,
/// otherwise magic).
/// </summary>
public enum ROLE_PARAM
{
	VALUE_TYPE,
}
