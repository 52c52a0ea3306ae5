/*
 * Data holders for a single avatar part id, and for a typed, indexed deck of part ids.
 */
namespace proto
{
	public class AvatarPartsInfo
	{
		public int partsid;
	}
	public class AvatarPartsDeckInfo
	{
		public sbyte arthur_type;

		public sbyte idx;

		public int[] avatar_partsids;
	}
}
