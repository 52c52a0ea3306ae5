using System;

/// <summary>
/// One row of field_gimmick.csv, filled by FieldGimmickContainer.
/// </summary>
[Serializable]
public class FieldGimmickCsvData
{
	public int id;
	public int skill_id;
	public int skill_lv;
	public int turn;
	public int period;
}
