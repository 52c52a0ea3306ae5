/*
 * Sends auto-fusion settings (card unique ids, a rarity_less_equal value, four sbyte flags and a
 * notify type) and gets an empty reply.
 */
namespace proto
{
	public class AutoFusionSetSendData
	{
		public long[] uniqids;
		public int rarity_less_equal;
		public sbyte is_prefer_same_card;
		public sbyte is_lv1only;
		public sbyte is_ignore_evolution_material;
		public sbyte is_fusion_material_only;
		public int notify_type;
	}

	public class AutoFusionSetReceiveData
	{
	}
}
