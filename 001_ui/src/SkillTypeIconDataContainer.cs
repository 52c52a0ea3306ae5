/*
 * Gives the icon ID for a skill role, reading skill_type_icon.csv into the base's m_datacontainer
 * keyed by SKILL_ROLE, and picks a skill's icon from its role list.
 */
using UnityEngine;
using System;

[Serializable]
public class SkillTypeIconData
{
	public SKILL_ROLE skill_type;
	public int icon_id = -1;
}

public class SkillTypeIconDataContainer : DataContainerBase<SkillTypeIconDataContainer, SKILL_ROLE, SkillTypeIconData> {

	///////////////////////////////////////////////////////////////////////////
	//	CSVファイルパス.
	//	プロパティファイルを作って文字列管理しても良いが、CsvContainerの構造から外れることと、プロパティファイルはRuntime上では再出力できないので、直書きで定義させてもらう
	private static readonly string SKILL_TYPE_ICON_DATA_CSV_FILE_PATH = "Container/icon/skill_type_icon.csv";

	public override void clear()
	{
		base.clear();
	}

	public SkillTypeIconData getSkillTypeIconData(SKILL_ROLE key)
	{
		if(m_datacontainer.ContainsKey(key) == false) {
			return null;
		}

		SkillTypeIconData data = m_datacontainer[key];
		// Loaded rows are stored under their own skill_type, so this only fails for entries whose
		// stored type differs from the key.
		if(data.skill_type == key) {
			return data;
		}

		return null;
	}

	/// <summary>
	/// Uses the first non-null role that is not one of the three bonus roles and returns its lookup
	/// as is, null included, without trying later roles; an empty list, or one holding only nulls
	/// and bonus roles, gives null.
	/// </summary>
	public SkillTypeIconData getSkillTypeIconData(SkillRoleCsvData.ROLE[] role_list)
	{
		for(int i = 0; i < role_list.Length; ++i) {
			if(role_list[i] == null) {
				continue;
			}
			SKILL_ROLE role = role_list[i].role;
			switch(role) {
				case SKILL_ROLE.PARAM_UP_SKILL_BONUS:
				case SKILL_ROLE.LIMIT_BREAK_BONUS:
				case SKILL_ROLE.BURST_GAUGE_UP_BONUS:
					continue;//効果が上がるときは、それ以外のタイプで判断する
			}

			SkillTypeIconData data = getSkillTypeIconData(role);
			return data;
		}

		return null;
	}

	protected override void prevLoadCsvData()
	{
		//CSVロードとオリジナルコンテナへの登録処理
		prevLoadCsvData(SKILL_TYPE_ICON_DATA_CSV_FILE_PATH, null);
	}

	protected override bool loadCsvData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found skill_type csv data!! file_path=" + SKILL_TYPE_ICON_DATA_CSV_FILE_PATH);
			return false;
		}

		while(!csv_data.isLineEnd()) {

			string sType = csv_data.popString();
			if(sType.CompareTo(string.Empty) != 0 && sType[0] != '#') {

				SkillTypeIconData data = new SkillTypeIconData();
				// Unreadable role names become SKILL_ROLE.NONE, and -1 is passed as the popInt
				// fallback for the icon cell.
				data.skill_type = Global.parseEnum<SKILL_ROLE>(sType, SKILL_ROLE.NONE);
				data.icon_id = csv_data.popInt(-1);

				m_datacontainer.Add(data.skill_type, data);
			}
			csv_data.nextLine();
		}
		return true;
	}
}
