/*
 * Loads six skill CSV tables: four filter tables whose rows become FilterCsvData, a same-role
 * table mapping names to role sets, and a same-target table mapping each SKILL_SAME_TARGET to role
 * and skill targets. prevLoadCsvData chains the six file requests, and loadCsvData receives each
 * buffer with its path and picks the loader. The filter loaders convert their parameter cells
 * through getRoleParam, whose result depends on the row's parameter type. Filter rows are later
 * fetched by row index and the two maps by key, with null for anything absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using skill_filter;

/// <summary>
/// Role and skill targets for one SKILL_SAME_TARGET key; loadSameTargetData replaces both lists
/// with the ones it parsed.
/// </summary>
[Serializable]
public class SameSkillTarget
{
	public skill_filter.SKILL_SAME_TARGET target;
	public List<SKILL_ROLE_TARGET> role_target;
	public List<SKILL_TARGET> skill_target;
	public SameSkillTarget()
	{
		role_target = new List<SKILL_ROLE_TARGET>();
		skill_target = new List<SKILL_TARGET>();
	}
};

[Serializable]
public class SameSkillRole
{
	public string type;
	public List<SKILL_ROLE> roles;
	public SameSkillRole()
	{
		roles = new List<SKILL_ROLE>();
	}
};

/// <summary>
/// Skill part of a filter row: param holds zero to two values converted by getRoleParam according
/// to param_type, and the exc_ pair holds one exclusion value converted by exc_param_type.
/// </summary>
[Serializable]
public class FilterSkillParam
{
	public string type;
	public SKILL_ROLE_PARAM param_type;
	public List<int> param;

	//除外設定
	public SKILL_ROLE_PARAM exc_param_type;
	public int exc_param;

	public FilterSkillParam()
	{
		type = string.Empty;
		param_type = SKILL_ROLE_PARAM.NULL;
		param = new List<int>();

		exc_param_type = SKILL_ROLE_PARAM.NULL;
		exc_param = 0;
	}

	public FilterSkillParam(FilterSkillParam data)
	{
		type = data.type;
		param_type = data.param_type;
		// The list is assigned by reference, so the copy and its source share one param list, and
		// an entry added through either shows in both.
		param = data.param;
		exc_param_type = data.exc_param_type;
		exc_param = data.exc_param;
	}
}

/// <summary>
/// One row of a filter table, looked up by its row index in the list it was loaded into.
/// </summary>
[Serializable]
public class FilterCsvData
{
	public string name;
	public skill_filter.SKILL_SAME_TARGET target;
	public FilterSkillParam skill;

	public FilterCsvData()
	{
		name = string.Empty;
		target = skill_filter.SKILL_SAME_TARGET.NONE;
		skill = new FilterSkillParam();
	}

	public FilterCsvData(FilterCsvData data)
	{
		name = data.name;
		target = data.target;
		// The skill object itself is new, so reassigning the copy's skill fields leaves the source
		// untouched, though the param list inside stays shared.
		skill = new FilterSkillParam(data.skill);
	}
}

public class SkillFilterContainer : DataContainerBase<SkillFilterContainer>
{
	/// <summary>
	/// Same-role name to its role set; SortedList keeps keys ordered and throws on a duplicate key
	/// in Add.
	/// </summary>
	protected SortedList<string, HashSet<SKILL_ROLE>> m_role_datacontainer = new SortedList<string, HashSet<SKILL_ROLE>>();
	protected SortedList<skill_filter.SKILL_SAME_TARGET, SameSkillTarget> m_target_datacontainer = new SortedList<skill_filter.SKILL_SAME_TARGET, SameSkillTarget>();

	/// <summary>
	/// Each of these four lists holds one filter CSV's rows in file order, with blank and # rows
	/// left out.
	/// </summary>
	protected List<FilterCsvData> m_skill_filter_datacontainer = new List<FilterCsvData>();
	protected List<FilterCsvData> m_support_skill_filter_datacontainer = new List<FilterCsvData>();
	protected List<FilterCsvData> m_buddy_skill_filter_datacontainer = new List<FilterCsvData>();
	protected List<FilterCsvData> m_buddy_passive_skill_filter_datacontainer = new List<FilterCsvData>();

	//CSVファイルパス
	private static readonly string SKILL_FILTER_DATA_CSV_FILE_PATH = "Container/skill/skill_filter.csv";
	private static readonly string SUPPORT_SKILL_FILTER_DATA_CSV_FILE_PATH = "Container/skill/support_skill_filter.csv";
	private static readonly string SAME_ROLE_DATA_CSV_FILE_PATH = "Container/skill/skill_same_role.csv";
	private static readonly string SAME_TARGET_DATA_CSV_FILE_PATH = "Container/skill/skill_same_target.csv";
	private static readonly string BUDDY_SKILL_FILTER_DATA_CSV_FILE_PATH = "Container/skill/buddy_skill_filter.csv";
	private static readonly string BUDDY_PASSIVE_SKILL_FILTER_DATA_CSV_FILE_PATH = "Container/skill/buddy_passive_skill_filter.csv";

	//防衛隊外しデータ
	public int cnt_exc_skill_list { get; private set; }

	//救援外しデータ
	public int cnt_exc_support_skill_list { get; private set; }

	//助っ人外しデータ
	public int cnt_exc_buddy_skill_list { get; private set; }

	//助っ人固有スキル外しデータ
	public int cnt_exc_buddy_passive_skill_list { get; private set; }

	public List<FilterCsvData> skill_filter_list { get { return m_skill_filter_datacontainer; } }
	// 絞り込みなしのフィルターID（先頭行。保存値が無い時も先頭行が使われる）
	public int DefaultFilter { get { return 0; } }
	public int ExDefaultFilter { get { return 0; } }
	public List<FilterCsvData> support_skill_filter_list { get { return m_support_skill_filter_datacontainer; } }
	public List<FilterCsvData> buddy_skill_filter_list { get { return m_buddy_skill_filter_datacontainer; } }
	public List<FilterCsvData> buddy_passive_skill_filter_list { get { return m_buddy_passive_skill_filter_datacontainer; } }
	// 各表の最終行 (絞り込みの判定で読み飛ばす行)
	public int NORMAL_SKILL_LAST_INDEX { get { return skill_filter_list.Count - 1; } }
	/// <summary>
	/// Each of these is -1 while its list is empty.
	/// </summary>
	public int SUPPORT_SKILL_LAST_INDEX { get { return support_skill_filter_list.Count - 1; } }
	public int BUDDY_SKILL_LAST_FILTER_INDEX { get { return buddy_skill_filter_list.Count - 1; } }
	public int BUDDY_PASSIVE_LAST_INDEX { get { return buddy_passive_skill_filter_list.Count - 1; } }

	/// <summary>
	/// The loaders only append, so without emptying the tables here a second load would add every
	/// row again.
	/// </summary>
	public override void clear()
	{
		m_role_datacontainer.Clear();
		m_target_datacontainer.Clear();

		m_skill_filter_datacontainer.Clear();
		m_support_skill_filter_datacontainer.Clear();
		m_buddy_skill_filter_datacontainer.Clear();
		m_buddy_passive_skill_filter_datacontainer.Clear();

		base.clear();
	}

	/// <summary>
	/// Returns the stored set itself, not a copy, or null for a name no row defined.
	/// </summary>
	public HashSet<SKILL_ROLE> getSameRole(string key)
	{
		HashSet<SKILL_ROLE> roll;
		if(m_role_datacontainer.TryGetValue(key, out roll)) {
			return roll;
		}
		return null;
	}

	public SameSkillTarget getSameRoleTarget(SKILL_SAME_TARGET key)
	{
		SameSkillTarget target;
		if(m_target_datacontainer.TryGetValue(key, out target)) {
			return target;
		}
		return null;
	}

	/// <summary>
	/// ElementAtOrDefault gives null instead of throwing when key is negative or past the end, for
	/// example key 5 on a three-row list.
	/// </summary>
	public FilterCsvData getFilterCsvData(int key)
	{
		return skill_filter_list.ElementAtOrDefault(key);
	}

	public FilterCsvData getExSkillFilterCsvData(int key)
	{
		return support_skill_filter_list.ElementAtOrDefault(key);
	}

	public FilterCsvData getBuddySkillFilterCsvData(int key)
	{
		return buddy_skill_filter_list.ElementAtOrDefault(key);
	}

	public FilterCsvData getBuddyPassiveSkillFilterCsvData(int key)
	{
		return buddy_passive_skill_filter_list.ElementAtOrDefault(key);
	}

	/// <summary>
	/// Each later file is requested only inside the callback given for the one before, so the six
	/// requests are chained in this order rather than issued at once.
	/// </summary>
	protected override void prevLoadCsvData()
	{
		//CSVロードとオリジナルコンテナへの登録処理
		prevLoadCsvData(SKILL_FILTER_DATA_CSV_FILE_PATH, () =>
		{
			prevLoadCsvData(SAME_ROLE_DATA_CSV_FILE_PATH, () =>
			{
				prevLoadCsvData(SAME_TARGET_DATA_CSV_FILE_PATH, () =>
				{
					prevLoadCsvData(SUPPORT_SKILL_FILTER_DATA_CSV_FILE_PATH, () =>
					{
						prevLoadCsvData(BUDDY_SKILL_FILTER_DATA_CSV_FILE_PATH, () =>
						{
							prevLoadCsvData(BUDDY_PASSIVE_SKILL_FILTER_DATA_CSV_FILE_PATH, null);
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// The path must match one of the six constants exactly; any other path returns false.
	/// </summary>
	protected override bool loadCsvData(string csv_buffer, string file_path)
	{
		bool ret = false;
		if(file_path.CompareTo(SKILL_FILTER_DATA_CSV_FILE_PATH) == 0) {
			ret = loadSkillFilterData(csv_buffer, file_path);
		}
		else if(file_path.CompareTo(SAME_ROLE_DATA_CSV_FILE_PATH) == 0) {
			ret = loadSameRoleData(csv_buffer, file_path);
		}
		else if(file_path.CompareTo(SAME_TARGET_DATA_CSV_FILE_PATH) == 0) {
			ret = loadSameTargetData(csv_buffer, file_path);
		}
		else if(file_path.CompareTo(SUPPORT_SKILL_FILTER_DATA_CSV_FILE_PATH) == 0) {
			ret = loadExSkillFilterData(csv_buffer, file_path);
		}
		else if(file_path.CompareTo(BUDDY_SKILL_FILTER_DATA_CSV_FILE_PATH) == 0) {
			ret = loadBuddySkillFilterData(csv_buffer, file_path);
		}
		else if(file_path.CompareTo(BUDDY_PASSIVE_SKILL_FILTER_DATA_CSV_FILE_PATH) == 0) {
			ret = loadBuddyPassiveSkillFilterData(csv_buffer, file_path);
		}
		return ret;
	}

	/// <summary>
	/// Row layout: name, SKILL_SAME_TARGET, skill type text, param type, two param cells, exclusion
	/// param type, exclusion cell.
	/// </summary>
	protected bool loadSkillFilterData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found SkillFilter csv data!! file_path=" + file_path);
			return false;
		}

		cnt_exc_skill_list = 0;

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			// The empty check comes first, so sName[0] is never read on an empty string.
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#' && sName.Length > 0) {

				FilterCsvData filter = new FilterCsvData();
				filter.name = sName;
				filter.target = csv_data.popEnum<skill_filter.SKILL_SAME_TARGET>();
				filter.skill.type = csv_data.popString();
				filter.skill.param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();

				filter.skill.param = new List<int>();
				// A param cell is kept only if non-empty, except under VALUE, where an empty cell
				// still adds 0; so a VALUE row always has two entries, while an ATTR row with only
				// its first cell filled has one.
				for(int i = 0; i < 2; i++) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0 || filter.skill.param_type == SKILL_ROLE_PARAM.VALUE) {
						filter.skill.param.Add(getRoleParam(sParam, filter.skill.param_type));
					}
				}

				//除外設定
				filter.skill.exc_param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();
				filter.skill.exc_param = getRoleParam(csv_data.popString(), filter.skill.exc_param_type);

				m_skill_filter_datacontainer.Add(filter);
			}
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Same row layout and rules as loadSkillFilterData, filling the table behind
	/// getExSkillFilterCsvData.
	/// </summary>
	protected bool loadExSkillFilterData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found ExSkillFilter csv data!! file_path=" + file_path);
			return false;
		}

		cnt_exc_support_skill_list = 0;

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#' && sName.Length > 0) {

				FilterCsvData filter = new FilterCsvData();
				filter.name = sName;
				filter.target = csv_data.popEnum<skill_filter.SKILL_SAME_TARGET>();
				filter.skill.type = csv_data.popString();
				filter.skill.param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();

				filter.skill.param = new List<int>();
				for(int i = 0; i < 2; i++) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0 || filter.skill.param_type == SKILL_ROLE_PARAM.VALUE) {
						filter.skill.param.Add(getRoleParam(sParam, filter.skill.param_type));
					}
				}

				//除外設定
				filter.skill.exc_param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();
				filter.skill.exc_param = getRoleParam(csv_data.popString(), filter.skill.exc_param_type);

				m_support_skill_filter_datacontainer.Add(filter);
			}
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Same layout and rules, filling the buddy table.
	/// </summary>
	protected bool loadBuddySkillFilterData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found BuddySkillFilter csv data!! file_path=" + file_path);
			return false;
		}

		cnt_exc_buddy_skill_list = 0;

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#' && sName.Length > 0) {

				FilterCsvData filter = new FilterCsvData();
				filter.name = sName;
				filter.target = csv_data.popEnum<skill_filter.SKILL_SAME_TARGET>();
				filter.skill.type = csv_data.popString();
				filter.skill.param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();

				filter.skill.param = new List<int>();
				for(int i = 0; i < 2; i++) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0 || filter.skill.param_type == SKILL_ROLE_PARAM.VALUE) {
						filter.skill.param.Add(getRoleParam(sParam, filter.skill.param_type));
					}
				}

				//除外設定
				filter.skill.exc_param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();
				filter.skill.exc_param = getRoleParam(csv_data.popString(), filter.skill.exc_param_type);

				m_buddy_skill_filter_datacontainer.Add(filter);
			}
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Same layout and rules, filling the buddy passive table.
	/// </summary>
	protected bool loadBuddyPassiveSkillFilterData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found BuddyPassiveSkillFilter csv data!! file_path=" + file_path);
			return false;
		}

		cnt_exc_buddy_passive_skill_list = 0;

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#' && sName.Length > 0) {

				FilterCsvData filter = new FilterCsvData();
				filter.name = sName;
				filter.target = csv_data.popEnum<skill_filter.SKILL_SAME_TARGET>();
				filter.skill.type = csv_data.popString();
				filter.skill.param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();

				filter.skill.param = new List<int>();
				for(int i = 0; i < 2; i++) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0 || filter.skill.param_type == SKILL_ROLE_PARAM.VALUE) {
						filter.skill.param.Add(getRoleParam(sParam, filter.skill.param_type));
					}
				}

				//除外設定
				filter.skill.exc_param_type = csv_data.popEnum<SKILL_ROLE_PARAM>();
				filter.skill.exc_param = getRoleParam(csv_data.popString(), filter.skill.exc_param_type);

				m_buddy_passive_skill_filter_datacontainer.Add(filter);
			}
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Each row is a name followed by any number of role cells up to the end of the line; empty
	/// cells are skipped.
	/// </summary>
	protected bool loadSameRoleData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found SameRole csv data!! file_path=" + file_path);
			return false;
		}

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#') {

				HashSet<SKILL_ROLE> type = new HashSet<SKILL_ROLE>();
				while(!csv_data.isParamEnd()) {
					string sType = csv_data.popString();
					if(sType.Length != 0) {
						// SKILL_ROLE.NULL is passed as the fallback for unreadable cells, and the
						// HashSet keeps each role once however often it is listed.
						SKILL_ROLE role = Global.parseEnum<SKILL_ROLE>(sType, SKILL_ROLE.NULL);
						type.Add(role);
						Dbg.Log(role);
					}
				}
				// When a name repeats, the first row's set is kept and later rows are dropped.
				if(!m_role_datacontainer.ContainsKey(sName)) {
					m_role_datacontainer.Add(sName, type);
				}
			}
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Each entry spans two lines: the first holds the target name and its role targets, the second
	/// an ignored first cell followed by skill targets.
	/// </summary>
	protected bool loadSameTargetData(string csv_buffer, string file_path)
	{
		CSV csv_data = new CSV();

		if(!csv_data.setData(csv_buffer)) {
			Dbg.LogWarning("not found SameTarget csv data!! file_path=" + file_path);
			return false;
		}

		while(!csv_data.isLineEnd()) {

			string sName = csv_data.popString();
			if(sName.CompareTo(string.Empty) != 0 && sName[0] != '#') {
				SKILL_SAME_TARGET target = Global.parseEnum<SKILL_SAME_TARGET>(sName, SKILL_SAME_TARGET.NONE);

				List<SKILL_ROLE_TARGET> role_target_list = new List<SKILL_ROLE_TARGET>();
				while(!csv_data.isParamEnd()) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0) {
						role_target_list.Add(Global.parseEnum<SKILL_ROLE_TARGET>(sParam, SKILL_ROLE_TARGET.SELECT));
					}
				}

				// Moves to the entry's second line; its first cell is read and dropped so the loop
				// below starts at the skill targets.
				csv_data.nextLine();
				csv_data.popString(); //('◆'ON/OFF情報:未使用)

				List<SKILL_TARGET> skill_target_list = new List<SKILL_TARGET>();
				while(!csv_data.isParamEnd()) {
					string sParam = csv_data.popString();
					if(sParam.Length != 0) {
						skill_target_list.Add(Global.parseEnum<SKILL_TARGET>(sParam, SKILL_TARGET.SELF));
					}
				}

				SameSkillTarget sameSkillTarget = new SameSkillTarget();
				sameSkillTarget.role_target = role_target_list;
				sameSkillTarget.skill_target = skill_target_list;

				// Add throws on a duplicate key, so each target may appear once; names that fail
				// to parse all map to NONE and so count as the same key.
				m_target_datacontainer.Add(target, sameSkillTarget);
			}
			// Steps past the entry's second line.
			csv_data.nextLine();
		}
		return true;
	}

	/// <summary>
	/// Turns one cell into an int according to type: a plain number, an enum index, or a single-bit
	/// mask built from an enum index.
	/// </summary>
	protected int getRoleParam(string param_str, SKILL_ROLE_PARAM type)
	{
		switch(type) {
			case SKILL_ROLE_PARAM.NULL:
				return 0;
			case SKILL_ROLE_PARAM.VALUE:
				// ALL becomes -1 and an empty cell 0; other text is parsed with 0 passed as the
				// fallback.
				if(param_str == "ALL") {
					return -1;
				}
				if(!string.IsNullOrEmpty(param_str)) {
					return Global.parseInt(param_str, 0);
				}
				else {
					return 0;
				}
			case SKILL_ROLE_PARAM.SKILL_KIND:
				if(!string.IsNullOrEmpty(param_str)) {
					return Global.parseEnum2Int<SKILL_KIND>(param_str, 0);
				}
				// An empty kind cell breaks out to the final return of -1, not 0.
				break;
			case SKILL_ROLE_PARAM.SKILL_KIND_BIT:
				if(param_str == "ALL") {
					return -1;
				}

				// The kind's index becomes one set bit: index 3 gives 0x01 << 3 = 8. ALL's -1 has
				// every bit set, so as a mask it covers every kind.
				int skill_kind = Global.parseEnum2Int<SKILL_KIND>(param_str, 0);
				return 0x01 << skill_kind;
			case SKILL_ROLE_PARAM.ATTR:
				if(!string.IsNullOrEmpty(param_str)) {
					return Global.parseEnum2Int<ATTR>(param_str, 0);
				}
				break;
			case SKILL_ROLE_PARAM.ATTR_BIT:
				if(param_str == "ALL") {
					return -1;
				}

				if(!string.IsNullOrEmpty(param_str)) {
					int attr_type = Global.parseEnum2Int<ATTR>(param_str, 0);
					return 0x01 << attr_type;
				}
				// As with ATTR, an empty cell ends at -1.
				break;
			case SKILL_ROLE_PARAM.SKILL_ROLE_BATTLE_PARAM:
				return Global.parseEnum2Int<SKILL_ROLE_BATTLE_PARAM>(param_str, 0);
			case SKILL_ROLE_PARAM.SKILL_PHYSICS_TYPE: // enum SKILL_PHYSICS_TYPE
				return Global.parseEnum2Int<SKILL_PHYSICS_TYPE>(param_str, 0);
			case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_DEBUFF: //enum SKILL_ROLE_KIND_DEBUFF
				return Global.parseEnum2Int<SKILL_ROLE_KIND_DEBUFF>(param_str, 0);
			case SKILL_ROLE_PARAM.SKILL_ROLE_KIND_BUFF: //enum SKILL_ROLE_KIND_BUFF
				return Global.parseEnum2Int<SKILL_ROLE_KIND_BUFF>(param_str, 0);
			case SKILL_ROLE_PARAM.DOT: //enum SKILL_ROLE_DOT
				return Global.parseEnum2Int<SKILL_ROLE_DOT>(param_str, 0);
		}
		// Reached by the breaks above and by any type with no case.
		return -1;
	}
}
