/*
 * Wraps the player's honor deck and collected honor ids with name and lookup helpers, and adds
 * static helpers that query HonorDataContainer. HonorDeck reads its ids as three normal slots (0
 * to 2), whose names are joined, or a special slot 3 that wins when it is positive. HonorCollect
 * holds owned and new ids and gets HonorData lists for them from the container. Each static
 * HonorDefs method returns an empty result when the singleton it needs is null.
 */
namespace honor
{
	public class HonorDeck
	{
		public int[] ids;

		public HonorDeck()
		{

		}

		//	有効かどうか
		public bool IsValid()
		{
			return (ids != null);
		}

		//	設定済みかどうか
		public bool IsSetHonor()
		{
			if(!IsValid())
			{
				return false;
			}

			// Any nonzero id counts as set, so the all-zero default deck from HonorMgr reads as
			// unset.
			for(int i = 0;i < ids.Length; ++i)
			{
				if(ids[i] != 0)
				{
					return true;
				}
			}

			return false;
		}

		//	どちらの称号を使用しているか
		public HONOR_DECK_TYPE GetHonorDeckType()
		{
			if(!IsSetHonor())
			{
				return HONOR_DECK_TYPE.UNKNOWN;
			}

			// This reads slot 3, so it needs at least four slots. For example, {10,11,12,0} is
			// NORMAL and {0,0,0,20} is SP; a positive slot 3 wins even when slots 0 to 2 are also
			// set.
			return (ids[3] > 0) ? HONOR_DECK_TYPE.SP : HONOR_DECK_TYPE.NORMAL;
		}

		public string GetHonorDeckName()
		{
			// Names come from HonorMgr, so a null singleton gives an empty name.
			if(TSingleton<HonorMgr>.instance == null)
			{
				return string.Empty;
			}

			if(!IsSetHonor())
			{
				return string.Empty;
			}

			switch(GetHonorDeckType())
			{
				case HONOR_DECK_TYPE.NORMAL:
					return TSingleton<HonorMgr>.instance.GetHonorDeckName(ids[0], ids[1], ids[2]);

				case HONOR_DECK_TYPE.SP:
					return TSingleton<HonorMgr>.instance.GetHonorDeckName(ids[3]);

				default:
					return string.Empty;
			}
		}
	}

	public class HonorCollect
	{
		public int[] ids;
		public int[] new_ids;

		public HonorCollect()
		{

		}

		//	有効かどうか
		public bool IsValid()
		{
			// Both arrays must be present; HonorMgr.OnHonorShow fills them with empty arrays when
			// the server omits them.
			return ((ids != null) && (new_ids != null));
		}

		//	新着称号一覧を取得
		public System.Collections.Generic.List<HonorData> GetHonorDataList()
		{
			if(!IsValid() || TSingleton<HonorDataContainer>.instance == null)
			{
				return new System.Collections.Generic.List<HonorData>();
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataList(ids);
		}

		//	タイプごとの取得済み称号一覧を取得
		public System.Collections.Generic.List<HonorData>[] GetHonorDataTypeLists()
		{
			if(!IsValid() || TSingleton<HonorDataContainer>.instance == null)
			{
				// The fallback holds four empty lists, so callers can index each type without
				// checking for null.
				System.Collections.Generic.List<HonorData>[] empty_list = new System.Collections.Generic.List<HonorData>[4];
				for(int i = 0;i < empty_list.Length; ++i)
				{
					empty_list[i] = new System.Collections.Generic.List<HonorData>();
				}

				return empty_list;
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataTypeLists(ids);
		}

		//	新着称号であるか
		public bool IsNew(int honorid)
		{
			if(!IsValid())
			{
				return false;
			}

			// Linear scan of the new ids; an empty array means no honor is new.
			for(int i = 0;i < new_ids.Length; ++i)
			{
				if(new_ids[i] == honorid)
				{
					return true;
				}
			}

			return false;
		}
	}

	public sealed class HonorDefs
	{
		//	保持称号名取得
		public static string getSelfHonorDeckName()
		{
			if(TSingleton<HonorMgr>.instance == null) return string.Empty;
			return TSingleton<HonorMgr>.instance.honorDeck.GetHonorDeckName();
		}

		//	称号名取得
		public static string getHonorDeckName(int[] honor_ids)
		{
			// Builds a temporary deck so any id array is named by the same slot rules as the
			// player's own deck.
			var deck = new HonorDeck(){ ids = honor_ids };
			return deck.GetHonorDeckName();
		}

		//	同じカードIDを指定している称号データ群を一気に引く
		public static System.Collections.Generic.List<HonorData> getHonorDataListFromSameCardID(int card_id)
		{
			if(TSingleton<HonorDataContainer>.instance == null)
			{
				return new System.Collections.Generic.List<HonorData>();
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataListFromSameCardID(card_id);
		}

		//	カードを指定して有効な称号を引く
		public static System.Collections.Generic.List<HonorData> getHonorDataListFromCardCsvData(CardCsvData card_data)
		{
			if(TSingleton<HonorDataContainer>.instance == null)
			{
				return new System.Collections.Generic.List<HonorData>();
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataListFromCardCsvData(card_data);
		}

		//	カードを指定して有効な称号を引く
		public static System.Collections.Generic.List<HonorData> getHonorDataListFromCardID(int card_id)
		{
			if(TSingleton<HonorDataContainer>.instance == null)
			{
				return new System.Collections.Generic.List<HonorData>();
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataListFromCardID(card_id);
		}

		//	相棒を指定して有効な称号を引く
		public static HonorData getHonorDataFromBuddyCsvData(BuddyCsvData buddy_data)
		{
			if(TSingleton<HonorDataContainer>.instance == null)
			{
				// Returns a new, empty HonorData rather than null when the container is missing.
				return new HonorData();
			}

			return TSingleton<HonorDataContainer>.instance.getHonorDataFromBuddyCsvData(buddy_data);
		}
	}
}
