/// <summary>
/// The evolutions of one base card from card_evolution.csv: one EvoInfo per row with that base id,
/// in file order, filled by CardEvoDataContainer.
/// </summary>
[System.Serializable]
public class CardEvoCsvData
{
	[System.Serializable]
	public class EvoInfo
	{
		/// <summary>
		/// One material slot: the card id, the fame it needs and how many.
		/// </summary>
		[System.Serializable]
		public struct MatInfo
		{
			public int cardid;
			public int fame;
			public int num;
		}

		/// <summary>
		/// Shared entry for a row whose type column is blank; callers must not write into it.
		/// </summary>
		public static readonly EvoInfo Empty = new EvoInfo();

		public EVOLUTION_TYPE type;
		public bool           is_lv_takeover;	// 進化でレベルを受け継ぐ.
		public int            price;
		public int            cardid;			// 進化後のカードID.
		public MatInfo[]      mat_infos = new MatInfo[ Const.CARD_EVOLUTION_ADD_CARD_MAX ];
	}

	public int       base_cardid;
	public EvoInfo[] evo_infos;
}
