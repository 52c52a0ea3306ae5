/*
 * Holds card groups and categories in two SortedLists keyed by display order rather than by id.
 * Base entries come from two CSV files and get keys 0, 1, 2… in load order, while addSVData
 * replaces every non-base entry with server data keyed by its order field. Lookups by id scan the
 * values linearly and return null on a miss. prevLoadCsvData chains the group and category file
 * loads, and loadCsvData picks the row parser by file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CardGroupCsvData
{
	//フィルターのタイプ.
	public card_filtersort.FILTER_CONFIG filter_config;
	/// <summary>
	/// Set only for the SEX and RARITYPLUS filters, where it holds a single bit; other filters
	/// leave it 0.
	/// </summary>
	public int	filter_value;

	//解放条件.
	public int	deck_limit_bossid;

	public int		id			= -1;
	public string	name		= string.Empty;
	public bool		is_base;
	public int		category_id	= -1;

	public CardGroupCsvData()
	{

	}
}

[Serializable]
public class CardCategoryCsvData
{
	public CARD_CATEGORY_VIEW_TYPE view_type;
	public bool		is_base;
	public int		id			= -1;
	public string	name		= string.Empty;

	public CardCategoryCsvData()
	{

	}
}

public class CardGroupDataContainer : DataContainerBase<CardGroupDataContainer>
{
	static private readonly string	CARD_BASE_GROUP_CSV_FILE_PATH	= "Container/card/card_base_group.csv";
	static private readonly string	CARD_BASE_CATEGORY_CSV_FILE_PATH	= "Container/card/card_base_category.csv";

	public static readonly int		CATEGORY_ALL_ID	= 1;

	/// <summary>
	/// The key is an ordering position, not the group id, which is why getGroupCsvData scans the
	/// values.
	/// </summary>
	protected SortedList<int, CardGroupCsvData> m_group_datacontainer = new SortedList<int, CardGroupCsvData>();

	public SortedList<int, CardGroupCsvData> masterGroupData
	{
		get { return m_group_datacontainer; }
	}

	protected SortedList<int, CardCategoryCsvData> m_category_datacontainer = new SortedList<int, CardCategoryCsvData>();
	public SortedList<int, CardCategoryCsvData> masterCategoryData
	{
		get { return m_category_datacontainer; }
	}

	public CardGroupDataContainer()
	{
   
	}

	/// <summary>
	/// Both lists are emptied so that the next load restarts base keys at 0.
	/// </summary>
	public override void clear()
	{
		base.clear();

		m_group_datacontainer.Clear();
		m_category_datacontainer.Clear();
	}

	public CardGroupCsvData getGroupCsvData(int _group_id)
	{
		// On a miss, FirstOrDefault yields a default KeyValuePair whose Value is null, so an
		// unknown id returns null.
		return m_group_datacontainer.FirstOrDefault(x => x.Value.id == _group_id).Value;
	}

	public CardGroupCsvData[] getGroupCsvDatas(int _category_id)
	{
		// CATEGORY_ALL_ID (1) short-circuits to every group, whatever its category_id.
		if(_category_id == CATEGORY_ALL_ID)
		{
			return m_group_datacontainer.Values.ToArray();
		}

		return m_group_datacontainer.Where(x => 
		{
			if (x.Value.category_id != _category_id) return false;
			return true;
		}).Select(x => x.Value).ToArray();
	}

	/// <summary>
	/// A null array returns every group; unknown ids are dropped, so the result can be shorter than
	/// the input and is not index-aligned with it.
	/// </summary>
	public CardGroupCsvData[] getGroupCsvDatas(int[] _group_ids)
	{
		if(_group_ids != null)
		{
			List<CardGroupCsvData> groups = new List<CardGroupCsvData>();
			for (int i = 0; i < _group_ids.Length; i++)
			{
				CardGroupCsvData group = getGroupCsvData(_group_ids[i]);
				if(group == null)
				{
					continue;
				}
				groups.Add(group);
			}
			return groups.ToArray();
		}
		return m_group_datacontainer.Values.ToArray();
	}

	public CardCategoryCsvData getCategoryCsvData(int _category_id)
	{
		return m_category_datacontainer.FirstOrDefault(x => x.Value.id == _category_id).Value;
	}

	/// <summary>
	/// Same rules as getGroupCsvDatas(int[]): null returns all categories, and unknown ids are
	/// dropped.
	/// </summary>
	public CardCategoryCsvData[] getCategoryCsvDatas(int[] _category_ids)
	{
		if(_category_ids != null)
		{
			List<CardCategoryCsvData> categories = new List<CardCategoryCsvData>();
			for (int i = 0; i < _category_ids.Length; i++)
			{
				CardCategoryCsvData category = getCategoryCsvData(_category_ids[i]);
				if (category == null)
				{
					continue;
				}
				categories.Add(category);
			}
			return categories.ToArray();
		}
		return m_category_datacontainer.Values.ToArray();
	}

	public void addSVData(proto.CardCategoryGetReceiveData svData)
	{
		// Non-base keys are collected first and removed after the loop, because a SortedList
		// cannot be modified while it is being enumerated; base entries from the CSV files are
		// kept.
		List<int> keys = new List<int>();
		foreach (var item in m_group_datacontainer)
		{
			if (item.Value.is_base)
			{
				continue;
			}
			keys.Add(item.Key);
		}
		for (int i = 0; i < keys.Count; i++)
		{
			m_group_datacontainer.Remove(keys[i]);
		}


		keys.Clear();
		foreach (var item in m_category_datacontainer)
		{
			if (item.Value.is_base)
			{
				continue;
			}
			keys.Add(item.Key);
		}
		for (int i = 0; i < keys.Count; i++)
		{
			m_category_datacontainer.Remove(keys[i]);
		}


		if (svData.groups != null)
		{
			for (int i = 0; i < svData.groups.Length; i++)
			{
				proto.CardGroup sv = svData.groups[i];
				if (sv == null)
				{
					continue;
				}
				// Server entries are keyed by sv.order, and one whose order already exists is
				// skipped, including a clash with a base entry's load-position key. For example,
				// with base groups at keys 0 to 2, a server group with order 2 is dropped while
				// one with order 5 is added.
				if (m_group_datacontainer.ContainsKey(sv.order))
				{
					continue;
				}
				CardGroupCsvData data = new CardGroupCsvData();
				data.id = sv.groupid;
				data.name = sv.name;
				data.category_id = sv.categoryid;
				data.filter_config = card_filtersort.FILTER_CONFIG.GROUP;
				data.deck_limit_bossid = sv.deck_limit_bossid;
				data.is_base = false;
				m_group_datacontainer.Add(sv.order, data);
			}
		}

		if (svData.categories != null)
		{
			for (int i = 0; i < svData.categories.Length; i++)
			{
				proto.CardCategory sv = svData.categories[i];
				if (sv == null)
				{
					continue;
				}
				if (m_category_datacontainer.ContainsKey(sv.order))
				{
					continue;
				}
				CardCategoryCsvData data = new CardCategoryCsvData();
				data.id = sv.categoryid;
				data.name = sv.name;
				data.view_type = sv.view_type;
				data.is_base = false;
				m_category_datacontainer.Add(sv.order, data);
			}
		}
	}

	private void onBaseGroupCsvParser(CSV _csv)
	{
		var str	= _csv.popString();
		if(str.CompareTo(string.Empty) == 0 || str[0] == '#'){
			return;
		}

		CardGroupCsvData data = new CardGroupCsvData();

		/// id | name | category_id | filter_type
		data.id = Global.parseInt(str, -1);
		data.name				= _csv.popString();
		data.category_id		= _csv.popInt(-1);

		// Each filter type maps to a filter_config; the SEX and RARITYPLUS families also set
		// filter_value to distinct powers of two (1, 2, 4, 8 and 1, 2, 4) to tell their variants
		// apart.
		FILTER_TYPE filter_type	= _csv.popEnum(FILTER_TYPE.GROUP);
		switch(filter_type)
		{
			case FILTER_TYPE.GROUP:
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.GROUP; break;
			}
			case FILTER_TYPE.EVO_GOD: 
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_EVO_GOD;
			} break;
			case FILTER_TYPE.EVO_GOD_MAT:
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_EVO_GOD_MAT;
			} break;
			case FILTER_TYPE.LIMIT_BREAK:
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.EXCEPT_ONLY_LIMIT_BREAK;
			} break;
			case FILTER_TYPE.SEX_MALE:
			case FILTER_TYPE.SEX_FEMALE:
			case FILTER_TYPE.SEX_INTERSEX:
			case FILTER_TYPE.SEX_UNKNOWN:
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.SEX;
				switch(filter_type)
				{
					case FILTER_TYPE.SEX_MALE:		{ data.filter_value = 1;	} break;
					case FILTER_TYPE.SEX_FEMALE:	{ data.filter_value = 2;	} break;
					case FILTER_TYPE.SEX_INTERSEX:	{ data.filter_value = 4;	} break;
					case FILTER_TYPE.SEX_UNKNOWN:	{ data.filter_value = 8;	} break;
				}
			} break;
			case FILTER_TYPE.RARITYPLUS_NONE:
			case FILTER_TYPE.RARITYPLUS_PURPLE:
			case FILTER_TYPE.RARITYPLUS_WHITE:
			{
				data.filter_config = card_filtersort.FILTER_CONFIG.RARITYPLUS;
				switch(filter_type)
				{
					case FILTER_TYPE.RARITYPLUS_NONE:	{ data.filter_value = 1;	} break;
					case FILTER_TYPE.RARITYPLUS_PURPLE:	{ data.filter_value = 2;	} break;
					case FILTER_TYPE.RARITYPLUS_WHITE:	{ data.filter_value = 4;	} break;
				}
			} break;
		}

		// Base groups carry no unlock boss, unlike server groups, which copy deck_limit_bossid
		// from the response.
		data.deck_limit_bossid = 0;
		data.is_base = true;

		// The current count becomes the key, so base rows take keys 0, 1, 2… in file order; these
		// are the keys that server orders in addSVData can collide with.
		m_group_datacontainer.Add( m_group_datacontainer.Count, data);
	}

	private void onBaseCategoryCsvParser(CSV _csv)
	{
		var str	= _csv.popString();
		if(str.CompareTo(string.Empty) == 0 || str[0] == '#'){
			return;
		}

		CardCategoryCsvData data = new CardCategoryCsvData();

		///id | name | view_type
		data.id = Global.parseInt(str, -1);
		data.name = _csv.popString();
		data.view_type = _csv.popEnum<CARD_CATEGORY_VIEW_TYPE>(CARD_CATEGORY_VIEW_TYPE.S);
		data.is_base = true;

		m_category_datacontainer.Add(m_category_datacontainer.Count, data);
	}

	protected override void prevLoadCsvData()
	{
		// The category file is requested inside the group file's callback, so the two loads are
		// chained through the base class.
		prevLoadCsvData(CARD_BASE_GROUP_CSV_FILE_PATH, () => 
		{
			prevLoadCsvData(CARD_BASE_CATEGORY_CSV_FILE_PATH);
		} );
	}

	protected override bool loadCsvData(string _fileStr, string _filePath)
	{
		// Both files share this override, so the path decides which row parser runs; any other
		// path is ignored and still reports true.
		if (string.Compare(_filePath, CARD_BASE_GROUP_CSV_FILE_PATH) == 0)
		{
			CSV.parser(_fileStr, onBaseGroupCsvParser, ',');
		}
		else if(string.Compare(_filePath, CARD_BASE_CATEGORY_CSV_FILE_PATH) == 0)
		{
			CSV.parser(_fileStr, onBaseCategoryCsvParser, ',');
		}
		return true;
	}
}
