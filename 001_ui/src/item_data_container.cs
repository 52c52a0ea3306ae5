/*
 * Loads item definitions from item.csv and love-up prices from card_loveup_price.csv into two
 * separate tables. Both are filled through the base class's single loadCsvData hook, which tells
 * the files apart by comparing the path argument with each constant, so the path strings must
 * match exactly. getItemCsvData returns null and getLoveUpPrice returns 0 for an unknown id. clear
 * empties the price table before the base clears the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ItemCsvData
{
	public int id;
	public string name;
	public int pict_id;
	public ITEM_TYPE item_type;
	public ITEM_ROLE item_role;
	public int value;
	public int num_max;
	public bool limit;
	public string description;

	public bool IsUseItem()
	{
		// Four item types count as usable. LOVE_UP is tested separately by IsLoveUpItem.
		if (item_type == ITEM_TYPE.USE ||
			item_type == ITEM_TYPE.AP_HEAL ||
			item_type == ITEM_TYPE.BP_HEAL ||
			item_type == ITEM_TYPE.GACHA)
		{
			return true;
		}

		return false;
	}

	public bool IsLoveUpItem()
	{
		return item_type == ITEM_TYPE.LOVE_UP;
	}
}

public class ItemDataContainer : DataContainerBase<ItemDataContainer, int, ItemCsvData>
{
	/// <summary>
	/// Love-up price by id. It is filled only by loadLoveUpPriceCsvData and emptied in clear.
	/// </summary>
	private SortedList<int, int> m_loveUpPriceDataContainer = new SortedList<int, int>();

	//======================================================================
	// Constants
	//======================================================================
	private static readonly string ITEM_CSV_FILE_PATH = "Container/item/item.csv";
	private static readonly string LOVEUP_PRICE_CSV_FILE_PATH = "Container/card/card_loveup_price.csv";

	//======================================================================
	// Access
	//======================================================================
	public override void clear()
	{
		m_loveUpPriceDataContainer.Clear();
		base.clear();
	}

	//----------------------------------------------------------------------
	public ItemCsvData
		getItemCsvData(int id)
	{
		if (m_datacontainer.ContainsKey(id))
			return m_datacontainer[id];
		return null;
	}

	//----------------------------------------------------------------------
	public int
		getLoveUpPrice(int id)
	{
		if (!m_loveUpPriceDataContainer.ContainsKey(id))
			return 0;
		return m_loveUpPriceDataContainer[id];
	}

	//----------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ITEM_CSV_FILE_PATH,
			() =>
			{
				// The price file is requested inside the callback passed along with the item file,
				// so its request comes from that callback rather than from this method directly.
				prevLoadCsvData(LOVEUP_PRICE_CSV_FILE_PATH);
			});
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string fileName, string path)
	{
		bool ret = false;

		// A path that matches neither constant leaves ret false, which reports failure for that
		// file.
		if (path.CompareTo(ITEM_CSV_FILE_PATH) == 0)
		{
			ret |= loadItemCsvData(fileName, path);
		}
		else if (path.CompareTo(LOVEUP_PRICE_CSV_FILE_PATH) == 0)
		{
			ret |= loadLoveUpPriceCsvData(fileName, path);
		}

		return ret;
	}

	//----------------------------------------------------------------------
	protected bool loadItemCsvData(string fileName, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(fileName, ','))
		{
			Dbg.Log("not found! file_path=" + ITEM_CSV_FILE_PATH);
			return false;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				ItemCsvData container = new ItemCsvData();

				int ID = Global.parseInt(sz_row);

				container.id = ID;
				container.name = csv.popString();
				container.pict_id = csv.popInt();
				container.item_type = csv.popEnum<ITEM_TYPE>(ITEM_TYPE.NULL);
				container.item_role = csv.popEnum<ITEM_ROLE>(ITEM_ROLE.NULL);
				container.value = csv.popInt();
				container.num_max = csv.popInt();
				// The nine columns are read in a fixed order. NULL, NULL and false are passed as
				// the fallbacks to popEnum and popBool.
				container.limit = csv.popBool(false);
				container.description = csv.popString();

				m_datacontainer.Add(ID, container);
			}
			csv.nextLine();
		} // while

		// ダミーのアイテムデータを追加
		foreach (ItemCsvData element in new List<ItemCsvData>() {
			new ItemCsvData()
			{
				id = 6032,
				pict_id = 60032,
				item_type = ITEM_TYPE.NULL
			},
			new ItemCsvData()
			{
				id = 6033,
				pict_id = 60033,
				item_type = ITEM_TYPE.NULL
			},
		})
		{
			// The two fixed entries are added after the CSV rows, with no check for an existing
			// key. They carry only id, pict_id and item_type NULL, so name and description stay
			// null.
			int key = element.id;
			m_datacontainer.Add(key, element);
		}

		return true;
	}

	//----------------------------------------------------------------------
	protected bool loadLoveUpPriceCsvData(string fileName, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(fileName, ','))
		{
			Dbg.LogWarning("not found! file_path=" + path);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				int k = Global.parseInt(sz_row);
				int v = csv.popInt();

				// When an id repeats, the first price read is kept and later ones are ignored.
				if (!m_loveUpPriceDataContainer.ContainsKey(k))
				{
					m_loveUpPriceDataContainer.Add(k, v);
				}
			}
			csv.nextLine();
		}

		return true;
	}
}
