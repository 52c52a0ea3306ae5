/*
 * Loads a CSV of fixed strings into a static dictionary keyed by main, sub and item id, keeping
 * only the text column for the chosen language, and serves lookups from it. initialize must run
 * and its callback report true before lookups return text; until then, or for unknown keys,
 * lookups give an empty string. StrTable falls back to this table for keys it lacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticStrTable
{
	public enum MAIN_ID
	{
		SYSTEM = 0,
		LOGIN = 10,
		SAVEDATA = 11,
		PROTO_ERR = 99,
		COMMON = 100,
		DOWNLOAD = 218,
		TITLE = 230,
		INHERIT = 300,
		INTRO = 500,
		WEB = 1000
	}

	public enum SAVEDATA_SUB_ID
	{
		MES_DELETE = 0,		// セーブデータ削除のお知らせ(項目 0:読込失敗 1:バージョン違い)
	}

	private const string CSV_FILE_PATH = "settings/static_str_table.csv";

	private static Dictionary<ulong, string> m_table = new Dictionary<ulong, string>();

	private static Global.LANGUAGE m_language = Global.LANGUAGE.JP;

	/// <summary>
	/// Set while a load is pending; a load requested meanwhile returns at once and its callback is
	/// never called.
	/// </summary>
	private static bool m_is_busy = false;

	public static void initialize(Global.LANGUAGE language, Action<bool> a_end_callback)
	{
		StaticStrTable.m_language = language;
		StaticStrTable.load(a_end_callback);
	}

	public static string getString(StaticStrTable.MAIN_ID main_id, int sub_id, int item_id)
	{
		return StaticStrTable.getString((int)main_id, sub_id, item_id);
	}

	public static string getString(int main_id, int sub_id, int item_id)
	{
		return StaticStrTable.find(main_id, sub_id, item_id);
	}

	/// <summary> 項目IDを省略した場合は項目 0 </summary>
	public static string getString(StaticStrTable.MAIN_ID main_id, int sub_id)
	{
		return StaticStrTable.getString((int)main_id, sub_id, 0);
	}

	/// <summary> 項目IDを省略した場合は項目 0 </summary>
	public static string format(StaticStrTable.MAIN_ID main_id, int sub_id)
	{
		return StaticStrTable.format(main_id, sub_id, 0);
	}


	/// <summary>
	/// The looked-up text has its markup tags converted before string.Format, so braces in the text
	/// act as format placeholders.
	/// </summary>
	public static string format(StaticStrTable.MAIN_ID main_id, int sub_id, int item_id, params object[] prm)
	{
		return string.Format(StrTable.convTag(StaticStrTable.getString(main_id, sub_id, item_id)), prm);
	}

	private static void load(Action<bool> a_end_callback)
	{
		if (StaticStrTable.m_is_busy)
		{
			return;
		}
		StaticStrTable.m_is_busy = true;
		try
		{
			// Cleared before the asynchronous load starts, so lookups made before the callback
			// finishes return empty strings.
			StaticStrTable.m_table.Clear();
			ServiceLocator<FileLoader>.Instance.loadAsync("settings/static_str_table.csv", delegate(string file_name, UnityEngine.Object obj)
			{
				TextAsset textAsset = obj as TextAsset;
				if (textAsset == null)
				{
					Dbg.LogError("StrMgr::load: not found! file_name=" + file_name);
					if (a_end_callback != null)
					{
						a_end_callback(false);
					}
					StaticStrTable.clearBusy();
					return;
				}
				CSV csv = new CSV();
				csv.setData(textAsset, ',');
				while (!csv.isLineEnd())
				{
					string firstField = csv.popString(string.Empty);
					// Rows whose first field is empty or starts with '#' are skipped as blanks or
					// comments.
					if (firstField.CompareTo(string.Empty) != 0 && firstField[0] != '#')
					{
						int mainId = Global.parseInt(firstField, 0);
						int subId = csv.popInt(0);
						int itemId = csv.popInt(0);
						// Text columns follow the three ids, one per language; the loop skips as
						// many as the language's enum value, e.g. a value of 2 skips two and reads
						// the third. A later row with the same ids overwrites an earlier one.
						for (int i = 0; i < (int)StaticStrTable.m_language; i++)
						{
							csv.nextParam();
						}
						StaticStrTable.m_table[StrTableConst.genKey(mainId, subId, itemId)] = csv.popString(string.Empty);
					}
					csv.nextLine();
				}
				if (a_end_callback != null)
				{
					a_end_callback(true);
				}
				StaticStrTable.clearBusy();
			}, null, 0, false);
		}
		catch (Exception ex)
		{
			StaticStrTable.clearBusy();
			Dbg.LogError("str_tbl_load: Excpeption Occurred --- " + ex.Message);
		}
	}

	private static void clearBusy()
	{
		StaticStrTable.m_is_busy = false;
	}

	private static string find(int main_id, int sub_id, int item_id)
	{
		string value = null;
		if (StaticStrTable.m_table.TryGetValue(StrTableConst.genKey(main_id, sub_id, item_id), out value))
		{
			return value;
		}
		return string.Empty;
	}
}
