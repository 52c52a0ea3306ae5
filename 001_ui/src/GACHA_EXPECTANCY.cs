/// <summary>
/// How promising a gacha draw looks; the value indexes the gacha result's unit materials
/// (GACHA_UNIT_MATERIAL_NAMES, 8 entries). LEGEND is the last, whose material name is empty because
/// it shows a unit object of its own.
/// </summary>
public enum GACHA_EXPECTANCY
{
	LEGEND = 7,
}
