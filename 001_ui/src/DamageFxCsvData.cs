/// <summary>
/// One damage effect row with an effect name, position, attribute and value; val defaults to -1.
/// </summary>
public class DamageFxCsvData {
	public string fx_name = string.Empty;
	public BUFF_EFFECT_POS effect_pos;
	public int attr;
	public int val = -1;
}
