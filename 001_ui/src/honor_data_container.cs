/*
 * Loads honor.csv into HonorData entries keyed by honor id and answers queries by id, by slot type
 * and by same_card_id. Slot eligibility is a bit mask built at load time, one bit per
 * HONOR_SLOT_TYPE value, which IsTargetSlotType and the slot queries test. Card and buddy queries
 * resolve an id through the CardDataContainer or BuddyDataContainer singleton to its same_cardid,
 * then filter all honors by that value. getHonorDataListFromType keeps a per-slot cache that is
 * filled on first request.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HonorData
{
	public int				  honor_id;		//! ID
	/// <summary>
	/// Bit n set means the honor fits HONOR_SLOT_TYPE n. For example, 0b0101 fits slot types 0 and
	/// 2.
	/// </summary>
	public int				  slot_flag;	//! セットできる場所
	public string             name;			//! 称号名
	public int			      same_card_id;	//! 同キャラアイデンティティID
	public HONOR_GET_TYPE     get_type;		//! 称号入手カテゴリ

	//-------------------------------------------------------------------
	/**
	 * @param HONOR_SLOT_TYPE コスチュームスロットタイプ
	 * @return このデータが指定されたスロットにセットできるならtrue
	 */ 
	public bool IsTargetSlotType(HONOR_SLOT_TYPE honorSlotType)
	{
		// 装着可能スロット
		return !((slot_flag & (1 << (int)honorSlotType)) == 0);
	}
	
	//-------------------------------------------------------------------
	/**
	 * @return 有效かどうか
	 */ 
	public bool IsValid()
	{
		// Only honor_id 0 counts as invalid. The empty HonorData returned by the buddy lookups has
		// that id.
		bool is_invalid = (this.honor_id == 0);
		return !is_invalid;
	}

}


public class HonorDataContainer : DataContainerBase<HonorDataContainer, int, HonorData>
{
	/// <summary>
	/// Per-slot cache for getHonorDataListFromType. A null element means the list for that slot has
	/// not been built yet.
	/// </summary>
	private	List<HonorData>[]	m_honor_data_type_lists = new List<HonorData>[(int)HONOR_SLOT_TYPE.sizeof_HONOR_SLOT_TYPE];

	//======================================================================
	// Constants
	//======================================================================
	private static readonly string HONOR_CSV_FILE_PATH = "Container/honor/honor.csv";

	//======================================================================
	// neccessary initialize
	//======================================================================
	public override bool initialize(Action<bool> onInitialize = null)
	{
		m_need_download = true;
		return base.initialize(onInitialize);
	}

	//======================================================================
	// Access
	//======================================================================

	/*
	 * @brief ID指定でHonorデータを取得する
	 * @param honorID データ検索のためのID
	 * @return 指定されたIDの情報構造体
	 */
	public HonorData
		getHonorData(int honorID)
	{
		// ID指定が行われればデータを返す
		if (m_datacontainer.ContainsKey(honorID))
			return m_datacontainer[honorID];

		// データが無ければnullを返す
		return null;
	}

	//----------------------------------------------------------------------
	public List<HonorData>
		getHonorDataList(int[] HONOR_IDs)
	{
		// 返却用の称号リストを生成
		List<HonorData> ret_list_honor_datas = new List<HonorData>();
		// 称号ID配列がnullならば、空のリストを返す
		if (HONOR_IDs == null)
			return ret_list_honor_datas;

		// IDs with no record are dropped without notice, so the result can be shorter than the
		// input. An id repeated in the input appears twice.
		for (int count = 0; count < HONOR_IDs.Length; count++)
		{
			// ID指定でレコード取得
			HonorData table = getHonorData(HONOR_IDs[count]);
			// レコードが存在しないならばcontinue
			if (table == null)
				continue;

			// リストに加えて
			ret_list_honor_datas.Add(table);

		}
		return ret_list_honor_datas;
	}

	//----------------------------------------------------------------------
	public List<HonorData>[]
		getHonorDataTypeLists(int[] HONOR_IDs)
	{
		// 必要なリストを生成
		List<HonorData> honor_data_list = getHonorDataList(HONOR_IDs);

		// Every slot list is created up front, so callers get an empty list, never null, for a
		// slot with no honors.
		List<HonorData>[] honor_data_type_lists  = new List<HonorData>[(int)HONOR_SLOT_TYPE.sizeof_HONOR_SLOT_TYPE];
		// リストスロットの初期化
		for (int slot = 0; slot < honor_data_type_lists.Length; slot++)
		{
			 honor_data_type_lists[slot] = new List<HonorData>();
		}

		// One honor can land in several lists: slot_flag 0b0011 puts it in both A and B. Only the
		// A, B, C and S bits are tested here.
		for (int list_index = 0; list_index < honor_data_list.Count; list_index++)
		{
			// Listの要素を取ってくる
			HonorData honor_data = honor_data_list[list_index];

			//======================================================================
			// スロット種類によるデータの振り分け
			//======================================================================
			// 装着スロット種類フラグ先頭フラグが1なら表
			if ((honor_data.slot_flag & (1 << ((int)HONOR_SLOT_TYPE.A)))>0)
			{
				// スロットリストに加える
				honor_data_type_lists[(int)HONOR_SLOT_TYPE.A].Add(honor_data);
			}

			// 装着スロット種類フラグ２番目フラグが1なら裏
			if ((honor_data.slot_flag & (1 << ((int)HONOR_SLOT_TYPE.B))) > 0)
			{
				// スロットリストに加える
				honor_data_type_lists[(int)HONOR_SLOT_TYPE.B].Add(honor_data);
			}

			// 装着スロット種類フラグ3番目フラグが1なら武器
			if ((honor_data.slot_flag & (1 << ((int)HONOR_SLOT_TYPE.C))) > 0)
			{
				// スロットリストに加える
				honor_data_type_lists[(int)HONOR_SLOT_TYPE.C].Add(honor_data);
			}

			// 装着スロット種類フラグ4番目フラグが1ならアイコン
			if ((honor_data.slot_flag & (1 << ((int)HONOR_SLOT_TYPE.S))) > 0)
			{
				// スロットリストに加える
				honor_data_type_lists[(int)HONOR_SLOT_TYPE.S].Add(honor_data);
			}
		
		}
		return honor_data_type_lists;

	}

	//----------------------------------------------------------------------
	public List<HonorData>
		getHonorDataListFromType(HONOR_SLOT_TYPE honorHonorType)
	{
		int honor_type = (int)honorHonorType;
		// Built on the first request for each slot and then stored, so later calls return the same
		// list object without rescanning.
		if (m_honor_data_type_lists[honor_type] == null)
		{
			List<HonorData> all_honor_data_list          = new List<HonorData>(m_datacontainer.Values);
			List<HonorData> type_honor_data_list         = new List<HonorData>();
			// Slot type 2 gives type_flag 4, matching the bit that loadCsvData sets for the third
			// flag column.
			int             type_flag                    = 1 << honor_type;
			type_honor_data_list.AddRange(all_honor_data_list.FindAll(honor_data => ((honor_data.slot_flag & type_flag) != 0)));
			m_honor_data_type_lists[(int)honorHonorType] = type_honor_data_list;
		}

		return m_honor_data_type_lists[(int)honorHonorType];
	}

	//----------------------------------------------------------------------
	/**
	 * @param sameCardID 同キャラアイデンティティID
	 * @brief 同キャラアイデンティティID指定でHonorリストを取得する
	 * @return 指定された称号リスト
	 */
	public List<HonorData>
		getHonorDataListFromSameCardID(int sameCardID)
	{
		// Copies all values and filters them linearly on every call. No cache is kept for this
		// query.
		List<HonorData>  all_honor_data_list = new List<HonorData>(m_datacontainer.Values);
		return all_honor_data_list.FindAll(honor_data => (honor_data.same_card_id == sameCardID));
	}

	//----------------------------------------------------------------------
	public List<HonorData>
		getHonorDataListFromCardCsvData(CardCsvData cardData)
	{
		if (cardData == null)
		{
			return new List<HonorData>();
		}

		// Matching uses same_cardid, so every honor sharing the card's identity is returned, not
		// only those tied to this exact card id.
		return getHonorDataListFromSameCardID(cardData.same_cardid);
	}

	//----------------------------------------------------------------------
	public List<HonorData>
		getHonorDataListFromCardID(int cardID)
	{
		// With no card container instance the result is an empty list rather than null. The same
		// happens whenever getCardCsvData returns null, through the check in
		// getHonorDataListFromCardCsvData.
		if (TSingleton<CardDataContainer>.Instance == null)
		{
			return new List<HonorData>();
		}
		return getHonorDataListFromCardCsvData(TSingleton<CardDataContainer>.Instance.getCardCsvData(cardID));
	}

	//----------------------------------------------------------------------
	public HonorData
		getHonorDataFromSameBuddyID(int sameCardID)
	{
		List<HonorData>  all_honor_data_list = new List<HonorData>(m_datacontainer.Values);
		// Only an honor whose get_type is BUDDY matches, and the first one found is returned. No
		// match yields a new HonorData with honor_id 0.
		HonorData result                     = all_honor_data_list.Find(honor_data => honor_data.same_card_id == sameCardID && honor_data.get_type == HONOR_GET_TYPE.BUDDY);
		return result != null ? result : new HonorData();
	}

	//----------------------------------------------------------------------
	public HonorData
		getHonorDataFromBuddyCsvData(BuddyCsvData buddyData)
	{
		if (buddyData == null)
		{
			return new HonorData();
		}

		return getHonorDataFromSameBuddyID(buddyData.same_cardid);
	}

	//----------------------------------------------------------------------
	public HonorData
		getHonorDataFromBuddyID(int buddyID)
	{
		// This null check tests BuddyDataContainer, which the lookup below uses.
		if (TSingleton<BuddyDataContainer>.Instance == null)
		{
			return new HonorData();
		}
		return getHonorDataFromBuddyCsvData(TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddyID));
	}

	//======================================================================
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(HONOR_CSV_FILE_PATH);
	}

	//----------------------------------------------------------------------
	protected override bool loadCsvData(string fileName, string path)
	{
		CSV csv = new CSV();
		if (!csv.setData(fileName, ','))
		{
			Dbg.LogWarning("not found honor csv data!! file_path" + HONOR_CSV_FILE_PATH);

			// A file that cannot be read is logged and still reported as loaded, and no honors are
			// added.
			return true;
		}
		while (!csv.isLineEnd())
		{
			string sz_row = csv.popString();

			if (sz_row.CompareTo("") != 0 && sz_row[0] != '#')
			{
				// CSVから取ってきたデータを保持する変数を生成
				HonorData data = new HonorData();

				// ID
				int ID       = Global.parseInt(sz_row);
				data.name    = csv.popString();

				// Reads one column per slot type, in enum order. Any positive value sets the bit
				// for that slot, so the file needs exactly HONOR_SLOT_TYPE.sizeof_HONOR_SLOT_TYPE flag columns here.
				for (int index = 0; index < (int)HONOR_SLOT_TYPE.sizeof_HONOR_SLOT_TYPE; index++)
				{
					int trans_flag = csv.popInt();
					if (trans_flag > 0)
					{
						// スロットフラグを付ける
						data.slot_flag |= (1 << index);
					}
				}
				
				data.same_card_id = csv.popInt();
				// get_type is read only for rows tied to a card (same_card_id above 0), with CARD
				// passed as the fallback to popEnum. Other rows keep the enum's default value.
				if (data.same_card_id > 0)
				{
					data.get_type = csv.popEnum<HONOR_GET_TYPE>(HONOR_GET_TYPE.CARD);
				}
				
				m_datacontainer.Add(ID, data);
			}
			csv.nextLine();
		} // while

		return true;
	}


}
