/*
 * Holds the main localized string table, which is loaded from a CSV the same way as StaticStrTable
 * and falls back to it for keys it lacks. Its markup is turned into the color-code format the UI
 * shows. format looks a string up, converts its tags with convTag, then applies string.Format;
 * getNotIncludeTagLen measures text without those tags. BattleHintAutoColor colors the element
 * characters that follow the enemy attribute and weak point labels in battle hints.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class StrTable
{
	public enum MAIN_ID
	{
		SYSTEM = 0,
		LOGIN = 10,
		SAVEDATA = 11,
		PROTO_ERR = 99,
		COMMON = 100,
		CMN = 101,
		HOME = 110,
		STORY = 111,
		BATTLE = 112,
		BATTLE_BURST = 122,
		EXPLORE = 115,
		TEAM_BATTLE = 200,
		RESULT = 209,
		CARD_FUSION = 210,
		GACHA = 211,
		FRIEND = 212,
		CARD_INFO = 213,
		OPTION = 214,
		SHOP = 215,
		PRESENT_BOX = 216,
		MENU = 217,
		ITEM_INVENTORY = 219,
		DECK = 220,
		CARD_SELL = 221,
		CARD_COMMON = 222,
		CARD_WAREHOUSE = 223,
		CARD_INVENTORY = 224,
		AUTO_FUSION = 225,
		CARD_COLLECTION = 226,
		TITLE = 230,
		PVP = 240,
		TEAM_RACE = 241,
		MISSION = 250,
		AVATAR = 260,
		STAGE = 270,
		CARD_EXCAHGE = 280,
		TOWER_QUEST = 290,
		HONOR = 291,
		ARTHUR = 300,
		BRIDGE = 400,
		INTRO = 500,
		TUTORIAL = 501,
		POPUP = 600,
		WEB = 1000,
		LOBI = 1001
	}

	/// <summary> CARD_INFO のサブID </summary>
	public enum CARD_SUB_INFO
	{
		HOW_TO_GET_STR = 30,	// 入手方法(項目は HOW_TO_GET_CARD_TYPE)
	}

	/// <summary> CARD_INFO のサブID 0 の項目ID </summary>
	public enum CARD_INFO
	{
		NOT_EXIST_SKILL = 0,			// スキルなし
		BONUS_SKILL_INFO = 1,			// ボーナススキル説明
		LOVE_BEFORE_SKILL_NAME = 2,		// 愛情度解放前のスキル名
		LOVE_BEFORE_SKILL_LOCK = 3,		// 愛情度解放前のスキル説明
	}

	/// <summary> サブID別の項目ID (SUB_ID.メインID._サブID._項目ID) </summary>
	public static class SUB_ID
	{
		public static class STAGE
		{
			public enum _50 { _10 = 10, _11 = 11 }
			public enum _100 { _0 = 0, _1 = 1, _2 = 2, _3 = 3 }
		}
		public static class COMMON
		{
			public enum _0 { _2 = 2 }
		}
	}


	private const string STR_TABLE_CSV_FILE_PATH = "settings/str_table.csv";

	private static Dictionary<ulong, string> m_table = new Dictionary<ulong, string>();

	private static Global.LANGUAGE m_language = Global.LANGUAGE.JP;

	private static bool m_is_busy = false;

	/// <summary>
	/// Parallel to tags_conv: the tag at each index is replaced by the entry at the same index, so
	/// both arrays must keep the same length and order. Matching against them is case-insensitive.
	/// </summary>
	private static readonly string[] tags = new string[]
	{
		"<br>",
		"</color>",
		"<color red>",
		"<color green>",
		"<color blue>",
		"<color yellow>",
		"<color white>",
		"<color magenta>"
	};

	private static readonly string[] tags_conv = new string[]
	{
		Environment.NewLine,
		"</color>",
		"[ff0000]",
		"[00ff00]",
		"[0000ff]",
		"[ffff00]",
		"[ffffff]",
		"[ff00ff]"
	};

	/// <summary>
	/// The character class holds the five element characters plus '&lt;', 'b', 'r' and '&gt;' one
	/// by one, so a run split by a &lt;br&gt; tag is still caught as one match.
	/// </summary>
	private static Regex enemyAttribute = new Regex("(敵属性:)([火氷風光闇<br>]+)");

	private static Regex weakPoint = new Regex("(弱点:)([火氷風光闇<br>]+)");

	public static void initialize(Global.LANGUAGE language, Action<bool> a_end_callback)
	{
		StrTable.m_language = language;
		StrTable.load(a_end_callback);
	}

	public static string getString(StrTable.MAIN_ID main_id, int sub_id, int item_id)
	{
		return StrTable.getString((int)main_id, sub_id, item_id);
	}

	public static string getString(int main_id, int sub_id, int item_id)
	{
		return StrTable.find(main_id, sub_id, item_id);
	}

	/// <summary> 項目IDを省略した場合は項目 0 </summary>
	public static string getString(StrTable.MAIN_ID main_id, int sub_id)
	{
		return StrTable.getString((int)main_id, sub_id, 0);
	}

	/// <summary> 項目IDを省略した場合は項目 0 </summary>
	public static string format(StrTable.MAIN_ID main_id, int sub_id)
	{
		return StrTable.format((int)main_id, sub_id, 0);
	}


	public static string format(StrTable.MAIN_ID main_id, int sub_id, int item_id, params object[] prm)
	{
		return StrTable.format((int)main_id, sub_id, item_id, prm);
	}

	public static string format(int main_id, int sub_id, int item_id, params object[] prm)
	{
		return string.Format(StrTable.convTag(StrTable.getString(main_id, sub_id, item_id)), prm);
	}

	public static string convTag(string src)
	{
		StringBuilder stringBuilder = new StringBuilder(src.Length);
		// Scans character by character; only a '<' can start a tag, and a '<' that matches no
		// entry in tags is copied as is.
		for (int i = 0; i < src.Length; i++)
		{
			if (src[i] != '<')
			{
				stringBuilder.Append(src[i]);
			}
			else
			{
				bool replaced = false;
				for (int j = 0; j < StrTable.tags.Length; j++)
				{
					if (string.Compare(src, i, StrTable.tags[j], 0, StrTable.tags[j].Length, true) == 0)
					{
						// A color opening tag is converted only if a closing tag follows it; the
						// text between is copied unchanged, so tags inside it are not converted,
						// and the close becomes "[-]". E.g. "<color red>A</color>B": the
						// 11-character opening gives "[ff0000]", i moves to 11, "A" is copied, i
						// reaches 12, then moves to 19 so the loop's increment lands on "B",
						// giving "[ff0000]A[-]B".
						if (0 == string.Compare(StrTable.tags[j], 0, "<color ", 0, "<color ".Length, true))
						{
							int closeIndex = src.IndexOf("</color>", i, StringComparison.OrdinalIgnoreCase);
							if (closeIndex != -1)
							{
								stringBuilder.Append(StrTable.tags_conv[j]);
								i += StrTable.tags[j].Length;
								int innerLength = closeIndex - i;
								stringBuilder.Append(src, i, innerLength);
								i += innerLength;
								stringBuilder.Append("[-]");
								i += "</color>".Length - 1;
							}
							else
							{
								// With no closing tag only the '<' is written, and scanning goes
								// on at the next character, so the rest of the tag stays as plain
								// text.
								stringBuilder.Append(src[i]);
							}
						}
						else
						{
							stringBuilder.Append(StrTable.tags_conv[j]);
							// Minus one because the for loop's increment moves past the last tag
							// character.
							i += StrTable.tags[j].Length - 1;
						}
						replaced = true;
						break;
					}
				}
				if (!replaced)
				{
					stringBuilder.Append(src[i]);
				}
			}
		}
		return stringBuilder.ToString();
	}

	public static void clearBusy()
	{
		StrTable.m_is_busy = false;
	}

	public static int getNotIncludeTagLen(string src)
	{
		// Starts from the full length and subtracts each recognized tag, e.g. "<br>ab" gives 6 - 4
		// = 2; closing tags count too, and unrecognized '<' sequences stay in the length.
		int length = src.Length;
		for (int i = 0; i < src.Length; i++)
		{
			if (src[i] == '<')
			{
				for (int j = 0; j < StrTable.tags.Length; j++)
				{
					if (string.Compare(src, i, StrTable.tags[j], 0, StrTable.tags[j].Length, true) == 0)
					{
						length -= StrTable.tags[j].Length;
						i += StrTable.tags[j].Length - 1;
						break;
					}
				}
			}
		}
		return length;
	}

	private static void load(Action<bool> a_end_callback)
	{
		if (StrTable.m_is_busy)
		{
			return;
		}
		StrTable.m_is_busy = true;
		try
		{
			StrTable.m_table.Clear();
			ServiceLocator<FileLoader>.Instance.loadAsync("settings/str_table.csv", delegate(string file_name, UnityEngine.Object obj)
			{
				TextAsset textAsset = obj as TextAsset;
				if (textAsset == null)
				{
					Dbg.LogError("StrMgr::load: not found! file_name=" + file_name);
					if (a_end_callback != null)
					{
						a_end_callback(false);
					}
					StrTable.clearBusy();
					return;
				}
				CSV csv = new CSV();
				csv.setData(textAsset, ',');
				while (!csv.isLineEnd())
				{
					string firstField = csv.popString(string.Empty);
					if (firstField.CompareTo(string.Empty) != 0 && firstField[0] != '#')
					{
						int mainId = Global.parseInt(firstField, 0);
						int subId = csv.popInt(0);
						int itemId = csv.popInt(0);
						// Same row layout as StaticStrTable: three ids, then one text column per
						// language, skipping as many columns as the language's enum value.
						for (int i = 0; i < (int)StrTable.m_language; i++)
						{
							csv.nextParam();
						}
						StrTable.m_table[StrTableConst.genKey(mainId, subId, itemId)] = csv.popString(string.Empty);
					}
					csv.nextLine();
				}
				if (a_end_callback != null)
				{
					a_end_callback(true);
				}
				StrTable.clearBusy();
			}, null, 0, false);
		}
		catch (Exception ex)
		{
			StrTable.clearBusy();
			Dbg.LogError("str_tbl_load: Excpeption Occurred --- " + ex.Message);
		}
	}

	private static string find(int main_id, int sub_id, int item_id)
	{
		string value = null;
		if (StrTable.m_table.TryGetValue(StrTableConst.genKey(main_id, sub_id, item_id), out value))
		{
			return value;
		}
		// A key missing here is looked up in StaticStrTable, which returns an empty string if it
		// lacks the key as well.
		return StaticStrTable.getString(main_id, sub_id, item_id);
	}

	private static string ColoredString(string value)
	{
		// Each element character becomes "[rrggbb]char[-]"; the inserted codes contain no element
		// characters, so later replacements do not re-wrap earlier ones.
		value = value.Replace("火", "[ff0000]火[-]");
		value = value.Replace("氷", "[00ffff]氷[-]");
		value = value.Replace("風", "[99cc00]風[-]");
		value = value.Replace("光", "[ffcc00]光[-]");
		value = value.Replace("闇", "[ff00ff]闇[-]");
		return value;
	}

	public static string BattleHintAutoColor(string value)
	{
		// Group 1, the label, is kept as is; only the matched character run in group 2 is colored,
		// so text outside the labelled runs is unchanged.
		value = StrTable.enemyAttribute.Replace(value, (Match m) => ((Capture)m.Groups[1]).Value + StrTable.ColoredString(((Capture)m.Groups[2]).Value));
		value = StrTable.weakPoint.Replace(value, (Match m) => ((Capture)m.Groups[1]).Value + StrTable.ColoredString(((Capture)m.Groups[2]).Value));
		return value;
	}
}
